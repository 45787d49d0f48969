using System;

/// <summary>
/// Associates a parameter kind with the attributed parameter.
/// </summary>
[AttributeUsage(AttributeTargets.Parameter)]
public sealed class ParameterAttribute(ParameterKind kind) : Attribute
{
    /// <summary>
    /// Holds the kind given in the constructor; it cannot change afterwards.
    /// </summary>
    private readonly ParameterKind _kind = kind;
}
