/*
 * Declares sealed attributes whose constructors copy their arguments into private fields. Each
 * AttributeUsage limits where the attribute may be placed and whether it may repeat on one target.
 * Many string parameters carry TextKey.
 */
using System;

[AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter | AttributeTargets.Delegate, AllowMultiple = true)]
public sealed class RangeAttribute : Attribute
{
    /// <summary>
    /// Typed as object so the same pair of fields can hold either a boxed long or a boxed ulong,
    /// depending on which constructor ran.
    /// </summary>
    private readonly object m_minimum;
    private readonly object m_maximum;

    /// <summary>
    /// For int literals such as Range(0, 10), C# prefers this signed overload over the ulong one. A
    /// literal above long.MaxValue is typed ulong and selects the ulong overload instead.
    /// </summary>
    public RangeAttribute(long minimum, long maximum)
    {
        m_minimum = minimum;
        m_maximum = maximum;
    }

    public RangeAttribute(ulong minimum, ulong maximum)
    {
        m_minimum = minimum;
        m_maximum = maximum;
    }

    /// <summary>
    /// Single-value form: minimum and maximum get the same value, so Range(5) records the bounds 5
    /// to 5.
    /// </summary>
    public RangeAttribute(long value)
    {
        m_minimum = m_maximum = value;
    }

    public RangeAttribute(ulong value)
    {
        m_minimum = m_maximum = value;
    }
}

/// <summary>
/// Applied at assembly level; AllowMultiple lets one assembly carry several labels.
/// </summary>
[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
public sealed class AssemblyLabelAttribute : Attribute
{
    private readonly string m_name;

    public AssemblyLabelAttribute([TextKey] string name)
    {
        m_name = name;
    }

    [TextKey]
    public string Name => m_name;
}

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public sealed class ClassTagAttribute : Attribute
{
    private readonly string m_tag;

    public ClassTagAttribute([TextKey] string tag)
    {
        m_tag = tag;
    }
}

[AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter, AllowMultiple = true)]
public sealed class ArgumentInfoAttribute : Attribute
{
    private string m_name;
    private int m_index;
    private string m_description;

    public ArgumentInfoAttribute()
    {
    }
}

[AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter)]
public sealed class HelpTextAttribute : Attribute
{
    private readonly string m_text;

    /// <summary>
    /// The parameterless constructor leaves m_text null; the other constructor stores the given
    /// text.
    /// </summary>
    public HelpTextAttribute()
    {
    }

    public HelpTextAttribute([TextKey] string text)
    {
        m_text = text;
    }
}

[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Interface)]
public sealed class TypeMarkerAttribute : Attribute
{
    public TypeMarkerAttribute()
    {
    }
}

[AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter)]
public sealed class LookupKeyAttribute : Attribute
{
    private readonly string m_key;

    /// <summary>
    /// As with HelpTextAttribute, the parameterless form leaves the key null.
    /// </summary>
    public LookupKeyAttribute()
    {
    }

    public LookupKeyAttribute([TextKey] string key)
    {
        m_key = key;
    }
}

[AttributeUsage(AttributeTargets.Method)]
public sealed class MethodLabelAttribute : Attribute
{
    private readonly string m_label;

    public MethodLabelAttribute()
    {
    }

    public MethodLabelAttribute([TextKey] string label)
    {
        m_label = label;
    }
}

/// <summary>
/// Unlike most attributes here, this one can also be placed on an assembly, and it may repeat on
/// the same target.
/// </summary>
[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true)]
public sealed class GroupAttribute : Attribute
{
    private readonly string m_group;

    public GroupAttribute([TextKey] string group)
    {
        m_group = group;
    }
}

[AttributeUsage(AttributeTargets.Method)]
public sealed class ExecutableAttribute : Attribute
{
    public ExecutableAttribute()
    {
    }
}

/// <summary>
/// AttributeTargets.All lets this attribute be placed on any kind of declaration.
/// </summary>
[AttributeUsage(AttributeTargets.All)]
public sealed class UsageAttribute : Attribute
{
    private readonly Severity m_severity;
    private readonly Mode m_mode;

    /// <summary>
    /// The shorter constructors chain to the two-argument one and fill in Severity.All or
    /// Mode.Normal for whatever is omitted. For example, Usage(mode) stores Severity.All together
    /// with that mode.
    /// </summary>
    public UsageAttribute() : this(Severity.All, Mode.Normal)
    {
    }

    public UsageAttribute(Severity severity) : this(severity, Mode.Normal)
    {
    }

    public UsageAttribute(Mode mode) : this(Severity.All, mode)
    {
    }

    public UsageAttribute(Severity severity, Mode mode)
    {
        m_severity = severity;
        m_mode = mode;
    }
}

[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
public sealed class AssemblyTagAttribute : Attribute
{
    private readonly string m_tag;

    public AssemblyTagAttribute([TextKey] string tag)
    {
        m_tag = tag;
    }
}

[AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter)]
public sealed class IgnoreAttribute : Attribute
{
    public IgnoreAttribute()
    {
    }
}

[AttributeUsage(AttributeTargets.Method)]
public sealed class TestMarkerAttribute : Attribute
{
    public TestMarkerAttribute()
    {
    }
}

[AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
public sealed class PreviewAttribute : Attribute
{
    public PreviewAttribute()
    {
    }
}

[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter)]
public sealed class LabelAttribute : Attribute
{
    private readonly string m_name;

    public LabelAttribute()
    {
    }

    public LabelAttribute([TextKey] string name)
    {
        m_name = name;
    }

    [AnnotationAttribute2]
    public string Name => m_name;
}

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
[BaseType(typeof(Attribute))]
public sealed class BaseTypeAttribute : Attribute
{
    private readonly Type m_baseType;

    public BaseTypeAttribute([TextKey] Type baseType)
    {
        m_baseType = baseType;
    }
}

/// <summary>
/// Same targets as IgnoreAttribute, plus delegates.
/// </summary>
[AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter | AttributeTargets.Delegate)]
public sealed class SkipAttribute : Attribute
{
    public SkipAttribute()
    {
    }
}
