/*
 * Holds one named blackboard variable with a typed value, so a serialized list of these can later
 * be written into a NodeCanvas Blackboard through SetValue.
 */
using System;
using NodeCanvas.Framework;

[Serializable]
public class BlackboardValueSetter
{
    public BlackboardValueSetterType variableType;
    public string variableName;
    public bool boolValue;
    public int intValue;
    public float floatValue;
    public string stringValue;

    /// <summary>
    /// Only the value field that matches variableType is written, and the other fields are ignored.
    /// A type outside the four checked cases writes nothing. Bool, int and float values are boxed
    /// to object before they are passed.
    /// </summary>
    public void SetValue(Blackboard blackboard)
    {
        if (this.variableType == BlackboardValueSetterType.Boolean)
        {
            blackboard.SetValue(this.variableName, (object)this.boolValue);
            return;
        }
        if (this.variableType == BlackboardValueSetterType.Int)
        {
            blackboard.SetValue(this.variableName, (object)this.intValue);
            return;
        }
        if (this.variableType == BlackboardValueSetterType.Float)
        {
            blackboard.SetValue(this.variableName, (object)this.floatValue);
            return;
        }
        if (this.variableType == BlackboardValueSetterType.String)
        {
            blackboard.SetValue(this.variableName, this.stringValue);
        }
    }
}
