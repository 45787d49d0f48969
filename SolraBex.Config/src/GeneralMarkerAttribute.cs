using System;

/// <summary>
/// Marks the attributed element.
/// </summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct |
                AttributeTargets.Method | AttributeTargets.Property |
                AttributeTargets.Field | AttributeTargets.Interface |
                AttributeTargets.Parameter | AttributeTargets.GenericParameter)]
public sealed class GeneralMarkerAttribute : Attribute;
