using System;

/// <summary>
/// Specifies a name for the attributed object and permits multiple instances per target.
/// </summary>
[AttributeUsage(
    AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter,
    AllowMultiple = true
)]
public sealed class LabelAttribute2([TextKey] string name) : Attribute
{
    /// <summary>
    /// The name string.
    /// </summary>
    private readonly string _name = name;

    /// <summary>
    /// The name string.
    /// </summary>
    [TextKey]
    public string Name => _name;
}
