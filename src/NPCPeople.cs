/*
 * Eight characters numbered zero to seven in declaration order.
 */
using System;

[Serializable]
public enum NPCPeople
{
    Redback,
    Banjo,
    Zoe,
    Noah,
    Bouncer,
    Bartender,
    Kenny,
    Helix
}
