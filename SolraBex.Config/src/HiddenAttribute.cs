/*
 * Marker attribute with no data, for properties, fields and parameters.
 */
using System;


[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter)]
public sealed class HiddenAttribute
    : Attribute;
