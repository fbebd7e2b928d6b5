/*
 * Pairs an ingestion trait with its set of hint description strings.
 */
using System;

[Serializable]
public struct IngestionClueHint
{
    public IngestionTraitAttribute attribute;

    public string[] description;
}
