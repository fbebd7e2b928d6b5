// Stand-in for UnityEngine.EventSystems.BaseInputModule and StandaloneInputModule: present on the event system's object, input comes from UnityStandIn.UIHost.
namespace UnityEngine.EventSystems
{
	public abstract class BaseInputModule : UIBehaviour
	{
	}

	public class StandaloneInputModule : BaseInputModule
	{
	}
}
