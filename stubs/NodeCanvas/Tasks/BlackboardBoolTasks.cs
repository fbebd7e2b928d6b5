// Stand-in for NodeCanvas's own blackboard tasks CheckBoolean and SetBoolean: a graph reads and sets a bool variable
// of its blackboard (a variable the game sets from outside, e.g. the bar's "isPhoneCall").
using NodeCanvas.Framework;

namespace NodeCanvas.Tasks.Conditions
{
	public class CheckBoolean : ConditionTask
	{
		public BBParameter<bool> valueA;
		public BBParameter<bool> valueB = true;

		protected override bool OnCheck() { return valueA.value == valueB.value; }
	}
}

namespace NodeCanvas.Tasks.Actions
{
	public class SetBoolean : ActionTask
	{
		public enum BoolSetModes { False, True, Toggle }

		public BBParameter<bool> boolVariable;
		public BoolSetModes setTo = BoolSetModes.True;

		protected override void OnExecute()
		{
			boolVariable.value = setTo == BoolSetModes.Toggle ? !boolVariable.value : setTo == BoolSetModes.True;
			EndAction();
		}
	}
}
