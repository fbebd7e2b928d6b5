using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

/// <summary>
/// The purpose of this class is to cover the common functionality of all hotspot shenanigans
/// </summary>
public abstract class Hotspot : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{

    /// <summary>
    /// Holds the audio for when the player hovers over the hotspot
    /// </summary>
    public List<MyAudioEventData> hoverAudios;

    /// <summary>
    /// The things that get activated when player hover's over a hotspot
    /// </summary>
    public List<GameObject> mouseOverGos;


    /// <summary>
    /// Whether the hotspot is disabled or not
    /// </summary>
    private bool isDisabled;

    
    /// <summary>
    /// Enables or disables the hotspot (and all functionality)
    /// </summary>
    public void Enabled(bool state)
    {
        // Only clicks are blocked by this flag; hover highlighting and sounds still run while
        // disabled.
        isDisabled = !state;
    }


    /// <summary>
    /// Event comes in from the event system when the pointer enters
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        // Entering while hovering is blocked shows nothing, but leaving always hides, so visuals
        // cannot stay stuck on.
        if (MainMenuController.instance.CanHoverHotspots())
        {
            ShowHotspot(true);
        }
    }
    

    /// <summary>
    /// Event comes in from the event system when the pointer exits
    /// </summary>
    public void OnPointerExit(PointerEventData eventData)
    {
        ShowHotspot(false);
    }



    /// <summary>
    /// Shows the hotspot UI
    /// </summary>
    protected void ShowHotspot(bool state)
    {
        // Throws if mouseOverGos is null or holds a null entry; unlike hoverAudios it has no null
        // check.
        mouseOverGos.ForEach(x => x.SetActive(state));

        // Sounds play only when showing, never on hide, so leaving or clicking stays silent.
        if (state && hoverAudios != null)
        {
            foreach (MyAudioEventData hoverAudio in hoverAudios)
            {
                MyEventController.PlayAudioEvent(hoverAudio);
            }
        }
    }


    /// <summary>
    /// Abstract - has to be overridden in script that derives from this
    /// </summary>
    protected abstract void OnClickedHotspot();


    /// <summary>
    /// Awake called on init
    /// </summary>
    protected virtual void Awake()
    {
        // Requires a Button on the same GameObject; without one GetComponent returns null and
        // Awake throws.
        GetComponent<Button>().onClick.AddListener(() =>
        {
            // The flag is read at click time, so calling Enabled later takes effect without
            // re-adding the listener.
            if (!isDisabled)
            {
                OnClickedHotspot();
            }
        });
    }

}
