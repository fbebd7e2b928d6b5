/*
 * Holds a lazily created shared instance with the set of enabled Isolators; the HashSet keeps each
 * one at most once, and removing one that is absent does nothing.
 */
using System.Collections.Generic;

public class IsolatorSystem
{
    private static IsolatorSystem m_Instance;

	internal HashSet<Isolator> m_Isolators = new HashSet<Isolator>();

    public static IsolatorSystem instance
    {
        get
        {
            if (m_Instance == null)
                m_Instance = new IsolatorSystem();

            return m_Instance;
        }
    }

    public void AddIsolator(Isolator d)
    {
        RemoveIsolator(d);
        m_Isolators.Add(d);
    }

    public void RemoveIsolator(Isolator d)
    {
        m_Isolators.Remove(d);
    }
}
