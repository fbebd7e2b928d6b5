/*
 * Unity component holding one dining seating theme and a broken flag, with no behavior.
 */
using UnityEngine;

public class ProceduralDiningSittingTheme : MonoBehaviour {

    public ProceduralDiningSittingThemeType diningSittingTheme;

    public bool isBroken;

}
