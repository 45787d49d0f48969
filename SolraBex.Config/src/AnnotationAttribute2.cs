using System;

/// <summary>
/// Annotates the attributed element.
/// </summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Method |
                AttributeTargets.Property | AttributeTargets.Field |
                AttributeTargets.Event | AttributeTargets.Interface |
                AttributeTargets.Parameter | AttributeTargets.Delegate |
                AttributeTargets.GenericParameter)]
public sealed class AnnotationAttribute2 : Attribute
{
    /// <summary>
    /// Annotates the attributed element.
    /// </summary>
    public AnnotationAttribute2()
    {
    }
}
