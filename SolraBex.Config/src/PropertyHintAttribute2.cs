/*
 * Marker attribute with no data, valid only on properties.
 */
using System;


[AttributeUsage(AttributeTargets.Property)]
public sealed class PropertyHintAttribute2
    : Attribute;
