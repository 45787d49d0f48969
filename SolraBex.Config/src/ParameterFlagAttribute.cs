using System;

/// <summary>
/// Flags the attributed parameter.
/// </summary>
[AttributeUsage(AttributeTargets.Parameter)]
public sealed class ParameterFlagAttribute : Attribute
{
    /// <summary>
    /// Flags the attributed parameter.
    /// </summary>
    public ParameterFlagAttribute()
    {
    }
}
