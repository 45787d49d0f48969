using System;

/// <summary>
/// Associates a key with the attributed assembly, property or field.
/// </summary>
/// <remarks>Multiple instances of this attribute can be applied to the same target.</remarks>
[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true)]
public sealed class BindingKeyAttribute([TextKey] string fileName) : Attribute
{
    /// <summary>
    /// Several keys may be stored on one target because the attribute allows multiple instances.
    /// </summary>
    private readonly string _fileName = fileName;
}
