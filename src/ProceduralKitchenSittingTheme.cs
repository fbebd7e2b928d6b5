/*
 * Unity component holding one kitchen seating theme and a broken flag, with no behavior.
 */
using UnityEngine;

public class ProceduralKitchenSittingTheme : MonoBehaviour {

    public ProceduralKitchenSittingThemeType kitchenSittingTheme;
    public bool isBroken;

}
