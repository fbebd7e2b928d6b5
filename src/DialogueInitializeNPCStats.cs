/*
 * Dialogue actor that copies its name and portrait from npcStats in Start; GetGameName returns the
 * separate gameName that DialogueController shows.
 */
using UnityEngine;

public class DialogueInitializeNPCStats : NodeCanvas.DialogueTrees.DialogueActor
{
  public NPCStats npcStats;

  public string GetGameName()
  {
    return npcStats.gameName;
  }

  void Start()
  {
    _name = npcStats.actualName;
    _portrait = npcStats.portrait;
  }


}
