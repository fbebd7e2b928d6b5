/*
 * Five mutable static integers, 0 through 4, numbering the named grid graph kinds.
 */
using UnityEngine;

public class AStarSettings : MonoBehaviour
{
    public static int GridGraphBigPhysical;
    public static int GridGraphSmallPhysical = 1;
    public static int GridGraphEthereal = 2;
    public static int GridGraphShadowRoom = 3;
    public static int GridGraphBlacklight = 4;
}
