/*
 * Adds no behaviour of its own and never calls EndAction, so it keeps running until stopped.
 */
using UnityEngine;

using NodeCanvas.Framework;
using ParadoxNotion.Design;


[Category("Prototype")]
[Name("Wait Forever")]
public class MyWaitForever : ActionTask
{
}
