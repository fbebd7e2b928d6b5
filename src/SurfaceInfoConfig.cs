using System.Collections.Generic;
using System.Linq;
using UnityEngine;

//this is used to store and load scriptable objects
public class SurfaceInfoConfig
{
    SurfaceInfoStats defaultSurfaceInfoStats;
    List<SurfaceInfoStats> allSurfaceInfoStats;

    public SurfaceInfoConfig()
    {
        allSurfaceInfoStats = new List<SurfaceInfoStats>();
        // Loads every asset under Config/Env/Surfaces once, at construction.
        var arr = Resources.LoadAll<SurfaceInfoStats>("Config/Env/Surfaces");
        foreach (var su in arr)
        {
            // Any asset whose name contains "default" becomes the default; if several do, the last
            // one loaded wins, and if none do the default stays null.
            if (su.name.Contains("default", System.StringComparison.OrdinalIgnoreCase))
                defaultSurfaceInfoStats = su;
            allSurfaceInfoStats.Add(su);
        }
    }

    public SurfaceInfoStats GetDefaultSurfaceInfoStats()
    {
        return defaultSurfaceInfoStats;
    }

    public SurfaceInfoStats GetSurfaceInfoStats(string surfaceName)
    {
        //has to be made with this prefix bcos cant use surfacename as a key because 2 surfaces can have the same name
        return allSurfaceInfoStats.FirstOrDefault(x => x.name.Equals("Surface_" + surfaceName, System.StringComparison.OrdinalIgnoreCase));
    }
}
