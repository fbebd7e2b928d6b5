/*
 * Decals are kept in five public sets chosen by their m_Kind, and all of them are reached through
 * one instance created on first use. AddDecal and RemoveDecal are the only methods here that
 * change which set holds a decal.
 */
using System.Collections.Generic;

/// <summary>
/// Keeps the enabled decals, one set per kind, for the DecalRenderers to draw.
/// </summary>
public class DecalSystem
{
    static DecalSystem m_Instance;

    public static DecalSystem instance
    {
        get
        {
            if (m_Instance == null)
                m_Instance = new DecalSystem();
            return m_Instance;
        }
    }

    public HashSet<Decal> m_DecalsDiffuse = new HashSet<Decal>();
    public HashSet<Decal> m_DecalsNormals = new HashSet<Decal>();
    public HashSet<Decal> m_DecalsBoth = new HashSet<Decal>();
    public HashSet<Decal> m_DecalsPost = new HashSet<Decal>();
    public HashSet<Decal> m_DecalsBloodPool = new HashSet<Decal>();

    public void AddDecal(Decal d)
    {
        // Clearing every set first keeps a decal in exactly one set. Re-adding a decal after its
        // m_Kind changed therefore moves it instead of listing it twice.
        RemoveDecal(d);
        SetOf(d.m_Kind).Add(d);
    }

    /// <summary>
    /// A decal that is in no set is simply not found, and nothing throws.
    /// </summary>
    public void RemoveDecal(Decal d)
    {
        m_DecalsDiffuse.Remove(d);
        m_DecalsNormals.Remove(d);
        m_DecalsBoth.Remove(d);
        m_DecalsPost.Remove(d);
        m_DecalsBloodPool.Remove(d);
    }

    HashSet<Decal> SetOf(Decal.Kind kind)
    {
        switch (kind)
        {
            case Decal.Kind.NormalsOnly: return m_DecalsNormals;
            case Decal.Kind.Both: return m_DecalsBoth;
            case Decal.Kind.Post: return m_DecalsPost;
            case Decal.Kind.BloodPool: return m_DecalsBloodPool;
            // Diffuse, and any kind not listed above, lands in this set.
            default: return m_DecalsDiffuse;
        }
    }
}
