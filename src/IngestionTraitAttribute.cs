/*
 * Two ingestion traits, Carnivorous and Parasitic, used by IngestionClueHint.
 */
using System;

[Serializable]
public enum IngestionTraitAttribute
{
    Carnivorous,
    Parasitic
}
