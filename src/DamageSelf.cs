using ParadoxNotion.Design;
using NodeCanvas.Framework;

[Category ("Prototype")]
public class DamageSelf : ActionTask {
	public float damage = 0;

	protected override void OnExecute () {
		// Only the first Enemy found is damaged. The task ends right after.
		var enemy = agent.GetComponentInChildren<Enemy> ();
		if (enemy != null) {
			enemy.TakeDamage (damage, 0);
		}
		EndAction (true);
	}
}
