using System;

/// <summary>
/// Marks the attributed element as holding a text key.
/// </summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Method |
                AttributeTargets.Property | AttributeTargets.Field |
                AttributeTargets.Event | AttributeTargets.Interface |
                AttributeTargets.Parameter | AttributeTargets.Delegate |
                AttributeTargets.GenericParameter)]
public sealed class TextKeyAttribute : Attribute;
