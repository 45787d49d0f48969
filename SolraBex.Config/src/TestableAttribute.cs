/*
 * Marker attribute with no data, for classes and methods.
 */
using System;


[AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
public sealed class TestableAttribute
    : Attribute;
