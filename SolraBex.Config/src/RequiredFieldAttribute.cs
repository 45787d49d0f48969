/*
 * Marker attribute with no data, for properties and parameters.
 */
using System;


[AttributeUsage(AttributeTargets.Property | AttributeTargets.Parameter)]
public sealed class RequiredFieldAttribute
    : Attribute;
