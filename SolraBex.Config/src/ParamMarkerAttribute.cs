/*
 * Marker attribute with no data, valid only on parameters.
 */
using System;


[AttributeUsage(AttributeTargets.Parameter)]
public sealed class ParamMarkerAttribute
    : Attribute;
