/// <summary>
/// Serializable data tying one named event to its audio and spawn events.
/// </summary>
[System.Serializable]
public class MyEventData  {

	public string name;
    public MyEvent myEvent;

    public System.Collections.Generic.List<MyAudioEventData> audioEvents;
    public System.Collections.Generic.List<MySpawnEventData> spawnEvents;

}
