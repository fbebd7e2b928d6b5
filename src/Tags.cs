/// <summary>
/// String constants for the Unity tags used in code, each field's value equal to its name. Unity
/// matches tags by exact text, so every value must equal a tag defined in the project's tag
/// settings, and Unity reports an undefined tag as an error. Because the fields are static readonly
/// rather than const, they are not compile-time constants and cannot be used as switch case labels
/// or attribute arguments.
/// </summary>
public class Tags
{
	public static readonly string Player = "Player";
	public static readonly string Camera = "Camera";
	public static readonly string Level = "Level";
	public static readonly string Canvas = "Canvas";
	public static readonly string CarInventory = "CarInventory";
	public static readonly string TriggerMono = "TriggerMono";
	public static readonly string RoomControllerHelper = "RoomControllerHelper";
	public static readonly string Enemy = "Enemy";
	public static readonly string TentacleController = "TentacleController";
	public static readonly string TentacleSpawnArea = "TentacleSpawnArea";
	public static readonly string EventSystem = "EventSystem";
	public static readonly string ProceduralFurnitureTransform = "ProceduralFurnitureTransform";
	public static readonly string MinLevelBoundary = "MinLevelBoundary";
	public static readonly string MaxLevelBoundary = "MaxLevelBoundary";
	public static readonly string BossEnemy = "BossEnemy";
	public static readonly string LoadingController = "LoadingController";
	public static readonly string GameDataController = "GameDataController";
	public static readonly string IgnoreHighlight = "IgnoreHighlight";
	public static readonly string TentacleAttackTrigger = "TentacleAttackTrigger";
	public static readonly string RoomBuilderParent = "RoomBuilderParent";
	public static readonly string ClueCenter = "ClueCenter";
	public static readonly string DriveIntoMissionWaypoints = "DriveIntoMissionWaypoints";
	public static readonly string TentacleActivateTrigger = "TentacleActivateTrigger";
	public static readonly string ExteriorGroundFloor = "ExteriorGroundFloor";
	public static readonly string LevelBoundaryCollider = "LevelBoundaryCollider";
	public static readonly string EnemyFallThroughFloorCollider = "EnemyFallThroughFloorCollider";
	public static readonly string PlayerJointBone = "PlayerJointBone";
}
