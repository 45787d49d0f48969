using System;

/// <summary>
/// Marks a property, field or parameter with a hint.
/// </summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter)]
public sealed class PropertyHintAttribute : Attribute;
