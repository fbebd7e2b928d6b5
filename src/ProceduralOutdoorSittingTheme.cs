/*
 * Unity component holding one outdoor seating theme and a broken flag, with no behavior.
 */
using UnityEngine;

public class ProceduralOutdoorSittingTheme : MonoBehaviour {


    public ProceduralOutdoorSittingThemeType outdoorSittingTheme;
    public bool isBroken;
}
