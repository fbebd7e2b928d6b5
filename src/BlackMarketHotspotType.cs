/*
 * Five black market hotspots, four goods sections, then Shopkeeper at four.
 */
using UnityEngine;

public enum BlackMarketHotspotType
{
    Guns,
    Gear,
    Gadgets,
    TrapsBaits,
    Shopkeeper
}
