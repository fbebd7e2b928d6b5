/*
 * Fades named float and color properties on the materials of every Decal under this object,
 * inactive ones included. Each fade step lerps every FloatFade and ColorFade by the ArtFader
 * opacity and writes the result to all collected materials.
 */
using System.Collections.Generic;
using UnityEngine;

public class DecalFade : ArtFader {
	public List<FloatFade> floats;
    public List<ColorFade> colors;

    private List<Material> materials;
    private Decal decal;

    public override void Awake() {
        GetMaterials();
        base.Awake();
    }

    public override void ProcessAllFades(float inputTime) {
        float opacity = GetOpacity(inputTime);

        foreach (FloatFade f in floats) {
            ApplyFade(f, opacity);
        }
        foreach (ColorFade f in colors) {
            ApplyFade(f, opacity);
        }
    }

    public void ApplyFade(FloatFade f, float fadeOpacity) {
        // The materials are collected lazily if a fade arrives before Awake has gathered them.
        if (materials == null) GetMaterials();
        if (materials != null) {
            foreach(Material m in materials) {
                m.SetFloat(f.name, Mathf.Lerp(f.min, f.max, fadeOpacity));
            }
        }
    }

    public void ApplyFade(ColorFade f, float fadeOpacity) {
        if (materials == null) GetMaterials();
        if (materials != null) {
            foreach (Material m in materials) {
                m.SetColor(f.name, Color.Lerp(f.min, f.max, fadeOpacity));
            }
        }
    }

    /// <summary>
    /// The list is rebuilt on every call, and properties are set on the materials each decal's
    /// InstantiateMaterial returns.
    /// </summary>
    private void GetMaterials() {
        List<Decal> decals = new List<Decal>();
        foreach (Decal d in GetComponentsInChildren<Decal>(true)) {
			decals.Add(d);
		}
        materials = new List<Material>();
        foreach(Decal d in decals) {
            Material m = d.InstantiateMaterial();
            materials.Add(m);
        }
    }
}
