/*
 * A serializable record that pairs a clue family with its keywords and a multiline description.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class JournalClueTypeDescriptions
{
    public ClueFamilyType ClueFamilyType;
    public List<string> KeyWords;
    [Multiline]
    public string Description;
}
