/*
 * Marker attribute with no data, for methods, properties, fields and parameters.
 */
using System;


[AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter)]
public sealed class ValidationTargetAttribute
    : Attribute;
