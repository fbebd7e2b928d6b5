/*
 * NPC character asset. GetPortraitAsSprite builds a new Sprite covering the whole portrait
 * texture, pivoted at its centre, on every call.
 */
using System;
using UnityEngine;

[Serializable]
[CreateAssetMenu(menuName = "NPC/Character")]
public class NPCStats : ScriptableObject
{
    public NPCPeople npcType;
    public string actualName;
    public string gameName;

    public Texture2D portrait;

    public Sprite GetPortraitAsSprite()
    {
        return Sprite.Create(this.portrait, new Rect(0, 0, this.portrait.width, this.portrait.height), new Vector2(0.5f, 0.5f));
    }
}
