/*
 * While enabled, also in edit mode, caches its renderer's shared material and mesh and keeps
 * itself registered in IsolatorSystem's set.
 */
using UnityEngine;

using System;

[ExecuteInEditMode]
public class Isolator : MonoBehaviour
{
    public Type m_Type = Type.TorchArc;

    [HideInInspector]
    public Material m_Material;
    [HideInInspector]
    public Mesh mesh;
    bool instantiatedMaterial = false;

    public enum Type
    {
        TorchArc = 0,
		Test = 10
    }

    public void OnEnable()
    {
        m_Material = GetComponent<Renderer>().sharedMaterial;
        mesh = GetComponent<MeshFilter>().sharedMesh;
        IsolatorSystem.instance.AddIsolator(this);
    }

    public void Start()
    {
        // AddIsolator tolerates repeats, so registering in both OnEnable and Start is harmless.
        IsolatorSystem.instance.AddIsolator(this);
    }

    public void OnDisable()
    {
        IsolatorSystem.instance.RemoveIsolator(this);
    }
}
