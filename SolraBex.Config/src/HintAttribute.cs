using System;

/// <summary>
/// Attaches an optional hint text to a property, field or parameter.
/// </summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter)]
public sealed class HintAttribute : Attribute
{
    /// <summary>
    /// Attaches no hint text.
    /// </summary>
    public HintAttribute()
    {
    }

    /// <summary>
    /// Attaches the given hint text.
    /// </summary>
    /// <param name="variableID">The hint text.</param>
    public HintAttribute([TextKey] string variableID)
    {
        // Only this overload stores the text; the parameterless constructor leaves it null.
        _variableID = variableID;
    }

    private readonly string? _variableID;
}
