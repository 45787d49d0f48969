/*
 * Assembly-level attribute that stores a name and a value; one assembly may carry several of them.
 */
using System;


[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
public sealed class AssemblyTagAttribute3
    : Attribute
{
    private readonly string _name;
    private readonly string _value;

    public AssemblyTagAttribute3([TextKey] string name, [TextKey] string value)
    {
        _name = name;
        _value = value;
    }
}
