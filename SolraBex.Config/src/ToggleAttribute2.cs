/*
 * Property attribute that stores one boolean value.
 */
using System;


[AttributeUsage(AttributeTargets.Property)]
public sealed class ToggleAttribute2
    : Attribute
{
    private readonly bool _value;

    public ToggleAttribute2(bool value)
    {
        _value = value;
    }
}
