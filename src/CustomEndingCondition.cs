/*
 * Custom A* ending condition that ends the search at the first visited node lying strictly closer
 * than distance to targetPosition, instead of at an exact end node.
 */
using Pathfinding;
using UnityEngine;

public class CustomEndingCondition : ABPathEndingCondition
{
	public Vector3 targetPosition;
	public float distance = 0.25f;

	public CustomEndingCondition(ABPath path, Vector3 targetPosition, float distance) : base(path)
	{
		this.targetPosition = targetPosition;
		this.distance = distance;
	}

	public override bool TargetFound(Pathfinding.PathNode node)
	{
		// The node's x and z form a 2D point, and the Vector3 target is implicitly converted to a
		// Vector2 (its x and y) for the comparison.
		var nodePosition = new Vector2(node.node.position.x, node.node.position.z);
		return Vector2.Distance(nodePosition, this.targetPosition) < this.distance;
	}
}
