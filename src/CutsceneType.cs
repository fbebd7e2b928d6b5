/*
 * Three cutscenes in story order: Intro, Midgame, EndGame.
 */
using System;
using System.Runtime.CompilerServices;

[Serializable]
public enum CutsceneType
{
    Intro,
    Midgame,
    EndGame
}
