using System;

/// <summary>
/// Associates an optional type name with the attributed method.
/// </summary>
[AttributeUsage(AttributeTargets.Method)]
public sealed class MethodNameAttribute : Attribute
{
    /// <summary>
    /// Associates no type name with the attributed method.
    /// </summary>
    public MethodNameAttribute()
    {
    }

    /// <summary>
    /// Associates a type name with the attributed method.
    /// </summary>
    /// <param name="xmlTypeName">The xml type name.</param>
    public MethodNameAttribute([TextKey] string xmlTypeName)
    {
        // Only this overload sets the name; the parameterless constructor leaves it null.
        _xmlTypeName = xmlTypeName;
    }

    /// <summary>
    /// Null means no type name was associated with the method.
    /// </summary>
    private readonly string? _xmlTypeName;
}
