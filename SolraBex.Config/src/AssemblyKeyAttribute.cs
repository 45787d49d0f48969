using System;

/// <summary>
/// Specifies a name for the attributed object.
/// </summary>
[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true)]
public sealed class AssemblyKeyAttribute([TextKey] string name) : Attribute
{
    /// <summary>
    /// Several names may be stored on one target because the attribute allows multiple instances.
    /// </summary>
    private readonly string _name = name;
}
