using UnityEngine;

/// <summary>
/// A box-projected decal. While enabled it is listed in the DecalSystem under its kind, and each
/// DecalRenderer draws it with m_Material in the pass for that kind.
/// </summary>
[ExecuteInEditMode]
public class Decal : MonoBehaviour
{
    public enum Kind
    {
        DiffuseOnly,
        NormalsOnly,
        Both,
        Post,
        BloodPool
    }

    public Kind m_Kind;
    public Material m_Material;

    /// <summary>
    /// Gives this decal its own copy of its material, so fading it leaves other decals alone.
    /// </summary>
    public Material InstantiateMaterial()
    {
        m_Material = new Material(m_Material);
        return m_Material;
    }

    void OnEnable()
    {
        DecalSystem.instance.AddDecal(this);
    }

    void OnDisable()
    {
        DecalSystem.instance.RemoveDecal(this);
    }
}
