using System;

/// <summary>
/// Tags the attributed method.
/// </summary>
[AttributeUsage(AttributeTargets.Method)]
public sealed class MethodTagAttribute : Attribute;
