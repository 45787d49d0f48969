using System;

/// <summary>
/// Tags the attributed property.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public sealed class PropertyTagAttribute : Attribute;
