/*
 * Cycles a UI Image through a sprite array at fps frames per second, started by Animate or
 * automatically from Awake when playOnAwake is set. Awake must cache the Image before any
 * animation runs, because both the coroutine and the alpha property read it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AnimatedImage : MonoBehaviour {

    [SerializeField] Sprite[] sprites;

    [SerializeField] int fps;

    [SerializeField] bool playOnAwake;

    [SerializeField] bool loop;

    [SerializeField] bool setNativeSize;

    [SerializeField] bool destroyOnFinish;

    Image image;

    public float alpha {
        get { return image.color.a; }
        set { image.color = new Color(image.color.r, image.color.g, image.color.b, value); }
    }

    public void Animate() {
        StartCoroutine(AnimateCo());
    }

    IEnumerator AnimateCo() {
        // Each sprite is held for one frame period; e.g. fps 12 holds each sprite for 1/12, about
        // 0.083 s.
        float waitDuration = 1f / fps;
        do {
            for (int i = 0; i < sprites.Length; i++) {
                image.sprite = sprites[i];
                if (setNativeSize) {
                    image.SetNativeSize();
                }
                yield return new WaitForSeconds(waitDuration);
            }
            if (destroyOnFinish) {
                Destroy(gameObject);
            }
        }
        while (loop);
    }

	void Awake () {
        this.image = GetComponent<Image>();
        if (playOnAwake) {
            Animate();
        }
	}
}
