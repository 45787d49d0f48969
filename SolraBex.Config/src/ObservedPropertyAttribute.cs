using System;

/// <summary>
/// Marks the attributed property as observed.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public sealed class ObservedPropertyAttribute : Attribute;
