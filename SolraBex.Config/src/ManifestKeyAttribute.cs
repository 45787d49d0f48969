using System;

/// <summary>
/// Associates a short name with the attributed assembly, property or field.
/// </summary>
[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true)]
public sealed class ManifestKeyAttribute : Attribute
{
    private readonly string _shortName;

    public ManifestKeyAttribute([TextKey] string shortName)
    {
        // Several short names may be stored on one target because the attribute allows multiple
        // instances.
        _shortName = shortName;
    }
}
