/*
 * Attribute that stores one validation rule, for constructors, methods and properties.
 */
using System;


[AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property)]
public sealed class ValidatorAttribute
    : Attribute
{
    private readonly ValidationRule _rule;

    public ValidatorAttribute(ValidationRule rule)
    {
        _rule = rule;
    }
}
