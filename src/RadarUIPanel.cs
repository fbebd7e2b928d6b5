/*
 * Draws a radar map of the rooms, showing only the walls of rooms marked explored and a player
 * icon in the current room. SetupRadars must run first: it copies a template room element once per
 * room collider, scaling collider positions and footprints onto the UI. It keeps the copies
 * grouped per room under the GhostRadar type. ShowRadar and HideRadar fade the panel in and out
 * and share one fade-out coroutine. The Ghast attack methods stop a shared alert sound and the
 * alpha-pulse coroutine on the attack indicator.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// One radar room, holding the "walls" child of every UI copy made for that room; explored starts
/// false, so its walls stay hidden.
/// </summary>
internal class RoomDetectorContainter
{
    public int roomNumber;
    public bool explored;
    public RadarType radarType;
    public System.Collections.Generic.List<GameObject> walls = new System.Collections.Generic.List<GameObject>();
    public RoomDetectorContainter(RadarType radarType, int roomNumber, System.Collections.Generic.List<GameObject> rooms)
    {
        this.roomNumber = roomNumber;
        this.radarType = radarType;

        foreach (GameObject room in rooms)
        {
            walls.Add(room.transform.FindChild("walls").gameObject);
        }
        explored = false;
    }

    public void ShowWalls(bool state)
    {
        foreach (GameObject wall in walls)
        {
            wall.SetActive(state);
        }
    }
}

public class RadarUIPanel : UIPanel
{
    [SerializeField]
    private float positionScale;
    [SerializeField]
    private float sizeScale;

    System.Collections.Generic.Dictionary<RadarType, GameObject> radarTypeHouses = new System.Collections.Generic.Dictionary<RadarType, GameObject>();
    System.Collections.Generic.Dictionary<RadarType, GameObject> radarTypePlayerIcons = new System.Collections.Generic.Dictionary<RadarType, GameObject>();

    System.Collections.Generic.Dictionary<RadarType, System.Collections.Generic.List<RoomDetectorContainter>> radarTypeRooms = new System.Collections.Generic.Dictionary<RadarType, System.Collections.Generic.List<RoomDetectorContainter>>();

    /// <summary>
    /// Pending fade-out; ShowRadar stops it so a delayed hide cannot switch off a house that has
    /// just been shown again.
    /// </summary>
    Coroutine coroutine_fadeOut;

    public void ShowRadar(RadarType radarType)
    {
        if (coroutine_fadeOut != null)
        {
            StopCoroutine(coroutine_fadeOut);
        }
        GetComponent<UiFadeOld>().FadeIn();

        foreach (GameObject house in radarTypeHouses.Values)
        {
            house.SetActive(false);
        }

        radarTypeHouses[radarType].SetActive(true);

        if (!PlayerController.instance.IsPlayerInNeutralZone())
        {
            radarTypePlayerIcons[radarType].gameObject.SetActive(true);
            // The current room number is used directly as an index into the list built by
            // SetupRadars, so it must equal the position at which that room was added; the icon
            // sits on the first copy's walls.
            radarTypePlayerIcons[radarType].transform.SetParent(radarTypeRooms[radarType][PlayerController.instance.GetCurrentRoomNumber()].walls[0].transform);
            radarTypePlayerIcons[radarType].transform.localPosition = Vector3.zero;
            radarTypePlayerIcons[radarType].transform.localScale = Vector3.one;
        }
        else
        {
            radarTypePlayerIcons[radarType].gameObject.SetActive(false);
        }

        foreach (RoomDetectorContainter roomContainer in radarTypeRooms[radarType])
        {
            roomContainer.ShowWalls(roomContainer.explored);
        }
    }

    /// <summary>
    /// Fades out and, after the fade time, deactivates only the house for the given radar type.
    /// </summary>
    public void HideRadar(RadarType radarType)
    {
        if (coroutine_fadeOut != null)
        {
            StopCoroutine(coroutine_fadeOut);
        }
        coroutine_fadeOut = StartCoroutine(FadeOutCo(radarType));
    }

    private IEnumerator FadeOutCo(RadarType radarType)
    {
        GetComponent<UiFadeOld>().FadeOut();
        yield return new WaitForSeconds(GetComponent<UiFadeOld>().fadeTimeOut);
        radarTypeHouses[radarType].SetActive(false);
    }

    AudioSource GhastAttackWaveAlertAudioSource;

    /// <summary>
    /// Stops and releases the alert sound, and stops the flash coroutine through GameController,
    /// the object it is stopped on.
    /// </summary>
    public void GhastAttackWaveEnded()
    {
        if (GhastAttackWaveAlertAudioSource != null)
        {
            GhastAttackWaveAlertAudioSource.Stop();
            GhastAttackWaveAlertAudioSource = null;
        }
        if (GhastAttackWaveImageFlashCoroutine != null)
        {
            GameController.instance.StopCoroutine(GhastAttackWaveImageFlashCoroutine);
            GhastAttackWaveImageFlashCoroutine = null;
        }
    }

    private IEnumerator DetectorFadeCo(UIImageElement image)
    {
        image.FadeToColor(Color.red, 0.15f, true);
        yield return new WaitForSeconds(0.2f);
        image.FadeToColor(Color.white, 6, true);
    }

    private void UpdateGhastAttackFill()
    {
    }

    Coroutine GhastAttackWaveImageFlashCoroutine;

    private IEnumerator GhastAttackWaveImageFlashCo()
    {
        bool goingDown = true;
        float speed = 0.1f;

        Image fillImage = UIController.instance.GetElement<UIImageElement>(RadarElementEnum.Image.GhastAttackIndicatorFill).image;

        // Alpha falls by 0.1 each fixed update to zero, then rises to one and falls again; once
        // the direction flips, the condition always holds, so it pulses until stopped, but if
        // alpha starts at zero it never runs.
        while (goingDown ? fillImage.color.a > 0 : fillImage.color.a < 1)
        {
            fillImage.color += new Color(0, 0, 0, goingDown ? -speed : speed);
            if (!goingDown)
            {
                if (fillImage.color.a >= 1)
                {
                    goingDown = true;
                }
            }
            else
            {
                if (fillImage.color.a <= 0)
                {
                    goingDown = false;
                }
            }
            yield return new WaitForFixedUpdate();
        }
    }

    public void SetupRadars()
    {
        // Dictionary.Add throws if the key is already there, so this method can run only once per
        // panel.
        radarTypeRooms.Add(RadarType.GhostRadar, new System.Collections.Generic.List<RoomDetectorContainter>());

        radarTypeHouses[RadarType.GhostRadar] = UIController.instance.GetElement<UIElement>(RadarElementEnum.GameObject.GhostHouse).gameObject;
        radarTypeHouses[RadarType.GhostRadar].SetActive(false);
        radarTypePlayerIcons[RadarType.GhostRadar] = UIController.instance.GetElement<UIElement>(RadarElementEnum.GameObject.GhostPlayerIcon).gameObject;

        GameObject roomAsset = UIController.instance.GetElement<UIElement>(RadarElementEnum.GameObject.Room).gameObject;

        foreach (RoomInfo roomInfo in RoomController.instance.GetRooms())
        {
            System.Collections.Generic.List<GameObject> roomObjects = new System.Collections.Generic.List<GameObject>();

            foreach (Collider collider in roomInfo.GetColliders())
            {
                // World x and z become UI x and y; for example with positionScale 2, a collider at
                // (3, 0, 5) is anchored at (6, 10), and its bounds' x by z footprint is multiplied
                // by sizeScale.
                Vector3 position = collider.transform.position * positionScale;
                Vector2 size = new Vector2(collider.bounds.size.x, collider.bounds.size.z) * sizeScale;
                GameObject room = Instantiate(roomAsset);
                room.SetActive(true);
                // Copies share the template's parent, so they are laid out in the same map space.
                room.transform.SetParent(roomAsset.transform.parent);
                room.transform.localScale = Vector3.one;
                roomObjects.Add(room);
                RectTransform rt = room.GetComponent<RectTransform>();
                rt.anchoredPosition = new Vector2(position.x, position.z);
                rt.sizeDelta = size;
            }

            radarTypeRooms[RadarType.GhostRadar].Add(new RoomDetectorContainter(RadarType.GhostRadar, roomInfo.GetRoomNumber(), roomObjects));
        }
    }

    private void OnPlayerEnteredRoom(RoomInfo roomInfo)
    {
        // Marks the matching room explored under every radar type; its walls appear the next time
        // ShowRadar runs.
        foreach (System.Collections.Generic.KeyValuePair<RadarType, System.Collections.Generic.List<RoomDetectorContainter>> roomTypePair in radarTypeRooms)
        {
            foreach (RoomDetectorContainter roomContainer in roomTypePair.Value)
            {
                if (roomContainer.roomNumber == roomInfo.GetRoomNumber())
                {
                    roomContainer.explored = true;
                }
            }
        }
    }
}
