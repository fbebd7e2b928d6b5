using UnityEngine;

/// <summary>
/// Tags a cabinet with its theme flags, its cabinet type and whether it is broken.
/// </summary>
public class ProceduralCabinetTheme : MonoBehaviour {

    /// <summary>
    /// Theme is a flags field, so one cabinet can belong to several themes at once.
    /// </summary>
    [EnumMultiSelectFlags]
    public ProceduralCabinetThemeType cabinetThemes;
    //a cabinet could be a nightstand, be a waffle pan, be an oven, etc..
    public FurnitureCabinetType cabinetType;
    public bool isBroken;

}
