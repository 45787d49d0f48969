using System;

/// <summary>
/// Marks a method.
/// </summary>
[AttributeUsage(AttributeTargets.Method)]
public sealed class MarkedMethodAttribute : Attribute
{
}
