/*
 * A panel that UIController shows and hides by name, optionally blurring the game screen and
 * pausing time while it is shown. Setup sets its starting visibility from showOnStartup, and
 * subclasses can extend OnShow and OnHide.
 */
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    public bool showOnStartup = false;
    public bool shouldBlurGameScreen = false;
    public bool shouldPauseGame = false;

    public MyAudioEventData showAudio;
    public MyAudioEventData hideAudio;

    /// <summary>
    /// Holds the timeScale from before this panel paused the game; it is restored on hide only
    /// while hasPausedGame is set.
    /// </summary>
    private float lastTimeScale = 0f;
    private bool hasPausedGame = false;

    public virtual void Initialize( bool useRealPlayerConfigs )
    {
    }

    public void Setup()
    {
        gameObject.SetActive( showOnStartup );
    }

    public void Show()
    {
        if ( showAudio != null )
            MyEventController.PlayAudioEvent( showAudio, Vector3.zero );

        gameObject.SetActive( true );

        OnShow();
    }

    public void Hide()
    {
        if ( hideAudio != null )
            MyEventController.PlayAudioEvent( hideAudio, Vector3.zero );

        gameObject.SetActive( false );

        OnHide();
    }

    protected virtual void OnShow()
    {
        if ( shouldBlurGameScreen )
            Singleton<CameraController>.instance.BlurGameScreen( true );

        if ( shouldPauseGame )
        {
            // The previous scale is saved only on the first show, and hiding restores it only
            // if this panel paused the game.
            if ( !hasPausedGame )
                lastTimeScale = Time.timeScale;
            hasPausedGame = true;
            Time.timeScale = 0f;
        }
    }

    protected virtual void OnHide()
    {
        if ( shouldBlurGameScreen )
            Singleton<CameraController>.instance.BlurGameScreen( false );

        if ( shouldPauseGame && hasPausedGame )
        {
            // For example, at scale 1 a first show saves 1 and sets 0; a second show keeps 1
            // saved, and the hide sets 1 back.
            Time.timeScale = lastTimeScale;
            hasPausedGame = false;
        }
    }
}
