/*
 * Serializable wrapper for one Unity layer index, exposed both as the index and as a single-bit
 * mask.
 */
using UnityEngine;
using UnityEngine;

[System.Serializable]
public class SingleUnityLayer
{
    [SerializeField]
    private int m_LayerIndex;

    public int LayerIndex
    {
        get { return m_LayerIndex; }
    }
 
    public void Set(int _layerIndex)
    {
        // Values outside 1–31, including layer 0, are ignored and the previous index stays.
        if(_layerIndex > 0 && _layerIndex < 32){
            m_LayerIndex = _layerIndex;
        }
    }

    public int Mask
    {
        // Example: layer 8 gives 1 << 8 = 256.
        get { return 1 << m_LayerIndex; }
    }
}
