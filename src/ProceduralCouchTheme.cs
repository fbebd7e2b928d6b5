/*
 * Unity component holding one couch theme value and a broken flag, with no behavior.
 */
using UnityEngine;

public class ProceduralCouchTheme : MonoBehaviour {

    public ProceduralCouchThemeType couchTheme;

    public bool isBroken;
}
