/*
 * Holds layer names as string fields. Each value must match the project's layer name exactly,
 * spaces and brackets included, because name-based lookups such as LayerMask.NameToLayer compare
 * the text.
 */
using UnityEngine;

public class Layers
{
    /// <summary>
    /// These are static readonly rather than const, so they are not compile-time constants and
    /// cannot serve as switch case labels or attribute arguments.
    /// </summary>
    public static readonly string Nothing = "Nothing";
    public static readonly string Default = "Default";
    public static readonly string Water = "Water";
    public static readonly string Player = "Player";
    public static readonly string Walls = "Walls";
    public static readonly string RoomColliders = "RoomColliders";
    public static readonly string Highlight = "Highlight";
    public static readonly string Doors = "Doors";
    public static readonly string Blacklight = "Blacklight";
    public static readonly string IgnoreInteraction = "IgnoreInteraction";
    public static readonly string Floor = "Floor";
    /// <summary>
    /// The value contains a space, unlike the field name.
    /// </summary>
    public static readonly string IgnoreRaycast = "Ignore Raycast";
    public static readonly string ghsttest = "ghsttest";
    public static readonly string Thermal = "Thermal";
    public static readonly string Furniture = "Furniture";
    public static readonly string Enemies = "Enemies";
    /// <summary>
    /// The value carries a bracketed suffix that the field name leaves out.
    /// </summary>
    public static readonly string EnemiesIgnoreDoors = "EnemiesIgnoreDoors (+wraithtest)";
    public static readonly string EnemyJoints = "EnemyJoints";
    public static readonly string Particles = "Particles";
    public static readonly string SurfaceInfo = "SurfaceInfo";
    public static readonly string BossFX = "BossFX";
}
