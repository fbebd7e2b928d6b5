using UnityEngine;

/// <summary>
/// Moves this object to the target's position every frame (position only, not rotation). With
/// maintainOffset it keeps the offset it had from the target when it was enabled. The world-space
/// counterpart of TranslateFollowUI.
/// </summary>
public class TranslateFollow : MonoBehaviour
{
	public GameObject target;
	public bool maintainOffset;

	private Vector3 offset;
	private GameObject offsetTarget;

	private void OnEnable()
	{
		CaptureOffset();
	}

	private void LateUpdate()
	{
		if (target == null)
		{
			return;
		}
		// A new target set while enabled takes its offset on the first frame it is followed.
		if (offsetTarget != target)
		{
			CaptureOffset();
		}
		transform.position = target.transform.position + offset;
	}

	private void CaptureOffset()
	{
		offsetTarget = target;
		offset = maintainOffset && target != null ? transform.position - target.transform.position : Vector3.zero;
	}
}
