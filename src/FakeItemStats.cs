/*
 * Placeholder item asset with a fake item type. GetItemType returns null, and IsJournalPage
 * reports whether the type is one of the five journal page types.
 */
using System;
using UnityEngine;

[Serializable]
[CreateAssetMenu(menuName = "Weapon/Fake Item")]
public class FakeItemStats : ItemStats
{
    public FakeItemType fakeItemType;

    public override Type GetItemType()
    {
        return null;
    }

    public bool IsJournalPage()
    {
        return this.fakeItemType == FakeItemType.JournalBansheePage ||
               this.fakeItemType == FakeItemType.JournalKelpiePage ||
               this.fakeItemType == FakeItemType.JournalNightmarePage ||
               this.fakeItemType == FakeItemType.JournalShadowPage ||
               this.fakeItemType == FakeItemType.JournalWerewolfPage;
    }
}
