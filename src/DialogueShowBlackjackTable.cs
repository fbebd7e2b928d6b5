/*
 * A dialogue action that shows the bar's blackjack table and ends successfully straight away,
 * without waiting for the game to close.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;

[Category("Dialogue")]
[Name("Show Blackjack Table")]
public class DialogueShowBlackjackTable : ActionTask {

	protected override void OnExecute()
	{
		
		Singleton<BarController>.instance.blackjackController.Show ();
		EndAction (true);
	}
}
