/*
 * A trap variant that also looks up its tripwire child object in Awake.
 */
using UnityEngine;

public class TripWireTrapItemMono : TrapItemMono
{
    GameObject wireObject;

    protected override void Awake()
    {
        base.Awake();

        this.wireObject = transform.FindChild("tripwire_wire3").gameObject;
    }
}
