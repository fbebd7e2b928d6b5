// Stand-in for UnityEngine.Events.UnityAction delegates: the callbacks UnityEvents hold.
namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
}
