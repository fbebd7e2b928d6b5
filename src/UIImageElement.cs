using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIImageElement : UIElement
{
    // COMPONENTS
    public Image image { get; private set; }

    // COROUTINES
    private Coroutine ColorFadeCoroutine;

    // COLOR
    public override void SetColor( Color color )
    {
        image.color = color;
    }

    // IMAGE
    public void SetImage( Sprite sprite )
    {
        image.sprite = sprite;
    }

    // COLOR
    public void FadeToColor( Color color, float duration, bool ignoreTimeScale = true )
    {
        // Only one fade runs per element; a new fade stops the previous one, which runs on the
        // UIController.
        if ( ColorFadeCoroutine != null )
            Singleton<UIController>.instance.StopCoroutine( ColorFadeCoroutine );

        ColorFadeCoroutine = Singleton<UIController>.instance.StartCoroutine( FadeToColorCo( color, duration, ignoreTimeScale ) );
    }

    public IEnumerator FadeToColorCo( Color color, float duration, bool ignoreTimeScale )
    {
        while ( image != null && image.color != color )
        {
            // Lerp moves a fraction of the frame time per frame, so the color eases toward the target
            // and the loop ends only once Color equality is reached; ignoreTimeScale picks unscaled time.
            float deltaTime = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
            image.color = Color.Lerp( image.color, color, deltaTime / duration );

            yield return null;
        }

        ColorFadeCoroutine = null;
    }

    // SETUP
    public override void Setup()
    {
        base.Setup();

        image = GetComponent<Image>();
    }

    // UNITY METHODS
    private void Awake()
    {
        // Called again later by UIController, which just repeats the component lookups.
        Setup();
    }
}
