/*
 * Parameter attribute with an optional name; the parameterless constructor leaves the name null.
 */
using System;


[AttributeUsage(AttributeTargets.Parameter)]
public sealed class ValueNameAttribute
    : Attribute
{
    private readonly string? _name;

    public ValueNameAttribute()
    {
    }

    public ValueNameAttribute([TextKey][ValueName] string name)
    {
        _name = name;
    }
}
