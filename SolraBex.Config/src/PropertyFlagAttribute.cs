using System;

/// <summary>
/// Flags the attributed property.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public sealed class PropertyFlagAttribute : Attribute;
