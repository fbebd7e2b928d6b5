/*
 * Manages software mouse cursors in six sizes. Each CursorTypeTexture loads one texture per size
 * for its type from Resources and computes the click hotspot. MouseCursors keeps a static map from
 * type to these sets, filled once by Init. UpdateMouseIcon and GetCursor read the size from
 * LocalSettings, so Init must run before them or the map lookup throws KeyNotFoundException.
 * SaveMouseSettings and RevertMouseSettings snapshot and restore the last applied texture and the
 * cursor visibility.
 */
using UnityEngine;
using System.Collections.Generic;

 public struct CursorTypeTexture
{
    public CursorType cursorType;
    public Texture2D[] textures;

    public CursorTypeTexture(CursorType cursorType)
    {
        this.cursorType = cursorType;

        textures = new Texture2D[6];
        // Sizes 1 to 6 map to indexes 0 to 5. For Combat, size 3 loads
        // Textures/MouseIcons/Combat_3 into textures[2].
        for (int i = 1; i < 7; i++)
        {
            textures[i - 1] = Resources.Load<Texture2D>("Textures/MouseIcons/" + (cursorType.ToString() + "_" + i.ToString()));
        }
    }

    /// <summary>
    /// cursorSize must be 1 to 6; any other value falls outside the array and throws.
    /// </summary>
    public Texture2D GetCursorTexture(int cursorSize)
    {
        return textures[cursorSize - 1];
    }

    public Vector2 GetCursorHotspot(int cursorSize)
    {
        // By default the hotspot is the texture center, so a 64 by 64 texture gives (32, 32).
        // Generic and Search use fixed points per size instead, e.g. size 5 gives (25, 25).
        Vector2 hotspot = new Vector2(textures[cursorSize - 1].width / 2f, textures[cursorSize - 1].height / 2f);

        if (cursorType == CursorType.Generic || cursorType == CursorType.Search)
        {
            if(cursorSize == 1)
            {
                hotspot = new Vector2(20, 20);
            }
            else if (cursorSize == 2)
            {
                hotspot = new Vector2(17.5f, 17.5f);
            }
            else if(cursorSize == 3)
            {
                hotspot = new Vector2(15, 15);
            }
            else if(cursorSize == 4)
            {
                hotspot = new Vector2(20, 20);
            }
            else if(cursorSize == 5)
            {
                hotspot = new Vector2(25, 25);
            }
            else if(cursorSize == 6)
            {
                hotspot = new Vector2(30, 30);
            }
        }

        return hotspot;
    }
}

public class MouseCursors
{
    static bool mouseSettingsVisible;
    static Texture2D mouseSettingsCursorTexture;
    static Texture2D gameMouseSprite;
    static Vector2 mouseSettingsCursorHotspot;

    static bool hasInitialized = false;
    static Dictionary<CursorType, CursorTypeTexture> allCursors = new Dictionary<CursorType, CursorTypeTexture>();

    public static void Init()
    {
        // The flag makes repeated calls harmless; without it a second round of Dictionary.Add
        // calls would throw on duplicate keys.
        if(hasInitialized == true)
        {
            return;
        }

        allCursors.Add(CursorType.Hide, new CursorTypeTexture(CursorType.Hide));
        allCursors.Add(CursorType.Search, new CursorTypeTexture(CursorType.Search));
        allCursors.Add(CursorType.Combat, new CursorTypeTexture(CursorType.Combat));
        allCursors.Add(CursorType.CombatRetreat, new CursorTypeTexture(CursorType.CombatRetreat));
        allCursors.Add(CursorType.PrecisionGunMode, new CursorTypeTexture(CursorType.PrecisionGunMode));
        allCursors.Add(CursorType.CombatEnemy, new CursorTypeTexture(CursorType.CombatEnemy));
        allCursors.Add(CursorType.Generic, new CursorTypeTexture(CursorType.Generic));
        allCursors.Add(CursorType.Open, new CursorTypeTexture(CursorType.Open));
        allCursors.Add(CursorType.Pickup, new CursorTypeTexture(CursorType.Pickup));
        allCursors.Add(CursorType.Key, new CursorTypeTexture(CursorType.Key));
        allCursors.Add(CursorType.EmfScanner, new CursorTypeTexture(CursorType.EmfScanner));

        hasInitialized = true;
    }

    public static void UpdateMouseIcon(CursorType cursorType)
    {
        Texture2D cursorTexture = null;
        CursorTypeTexture selectedCursor = allCursors[cursorType];
        cursorTexture = selectedCursor.GetCursorTexture(LocalSettings.instance.localSettingsData.cursorSize);

        Vector2 hotsoptPint = allCursors[cursorType].GetCursorHotspot(LocalSettings.instance.localSettingsData.cursorSize);

        // ForceSoftware makes Unity draw the cursor itself instead of using the hardware cursor.
        // The hotspot is measured in pixels from the texture's top-left corner.
        Cursor.SetCursor(cursorTexture, hotsoptPint, CursorMode.ForceSoftware);
        mouseSettingsCursorTexture = cursorTexture;
        mouseSettingsCursorHotspot = hotsoptPint;
    }

    public static Texture2D GetCursor(CursorType cursorType)
    {
        return allCursors[cursorType].GetCursorTexture(LocalSettings.instance.localSettingsData.cursorSize);
    }

    public static void SaveMouseSettings()
    {
        gameMouseSprite = mouseSettingsCursorTexture;
        mouseSettingsVisible = Cursor.visible;
    }

    public static void RevertMouseSettings()
    {
        Cursor.visible = mouseSettingsVisible;
        // Only the texture and visibility are saved; the hotspot is the one stored by the latest
        // UpdateMouseIcon call.
        Cursor.SetCursor(gameMouseSprite, mouseSettingsCursorHotspot, CursorMode.ForceSoftware);
    }

    public static void ShowMouse(bool state)
    {
        Cursor.visible = state;
    }

    public static float GetCursorSizeAsMulti()
    {
        int cursorSize = LocalSettings.instance.localSettingsData.cursorSize;
        // Maps sizes 1 to 6 onto scale factors from 0.5 to 2, with size 3 giving 1. Any other
        // stored value also gives 1.
        if(cursorSize == 1)
        {
            return 0.5f;
        }
        else if (cursorSize == 2)
        {
            return 0.75f;
        }
        else if (cursorSize == 3)
        {
            return 1f;
        }
        else if (cursorSize == 4)
        {
            return 1.33f;
        }
        else if (cursorSize == 5)
        {
            return 1.66f;
        }
        else if (cursorSize == 6)
        {
            return 2f;
        }
        return 1f;
    }
}
