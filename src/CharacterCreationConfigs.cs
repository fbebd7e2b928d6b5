/*
 * Character creation settings asset listing the selectable classes and player portraits. Init must
 * run before the static so property is read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
[CreateAssetMenu(menuName = "Rpg/Character Creation Config")]
public class CharacterCreationConfigs : ScriptableObject
{
    public static CharacterCreationConfigs so { get; private set; }
    public List<CharacterCreationClassStats> classes;
    public List<Sprite> playerPortraits;

    public void Init()
    {
        // so is set to the asset loaded from Resources, while the class list below is written on
        // the instance Init was called on.
        CharacterCreationConfigs.so = Resources.Load<CharacterCreationConfigs>("Config/CharacterCreation/CharacterCreationConfig");
        classes = Resources.LoadAll<CharacterCreationClassStats>("Config/CharacterCreation/Classes").ToList();
    }
}
