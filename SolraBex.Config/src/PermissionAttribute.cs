/*
 * Records a severity and a mode for classes, parameters and generic parameters. The shorter
 * constructors chain to the two-argument one, with Severity.All and Mode.Default as the defaults.
 */
using System;


[AttributeUsage(AttributeTargets.Class | AttributeTargets.Parameter | AttributeTargets.GenericParameter)]
public sealed class PermissionAttribute
    : Attribute
{
    private readonly Severity _severity;
    private readonly Mode _mode;

    public PermissionAttribute()
        : this(Severity.All, Mode.Default)
    {
    }

    public PermissionAttribute(Severity severity)
        : this(severity, Mode.Default)
    {
    }

    public PermissionAttribute(Mode mode)
        : this(Severity.All, mode)
    {
    }

    public PermissionAttribute(Severity severity, Mode mode)
    {
        _severity = severity;
        _mode = mode;
    }
}
