/*
 * Pairs a success flag with a ClueMono for UV clue generation results.
 */
using System.Runtime.CompilerServices;

public struct GenerateUvClueResult
{
    public bool success;

    public ClueMono clueMono;
}
