using System;

/// <summary>
/// Marks the attributed method.
/// </summary>
[AttributeUsage(AttributeTargets.Method)]
public sealed class ActionMarkerAttribute : Attribute;
