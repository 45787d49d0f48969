/// <summary>
/// Declares attribute types that carry no behaviour of their own and only tag code elements for
/// whatever reads them through reflection. Each one's AttributeUsage limits where it may be
/// applied, and most of them have no state beyond an empty constructor. Only LookupNameAttribute
/// and AssemblyTagAttribute2 take a constructor string.
/// </summary>
[global::System.AttributeUsage(global::System.AttributeTargets.Property | global::System.AttributeTargets.Field | global::System.AttributeTargets.Parameter)]
public sealed class PropertyFieldParameterAttribute : global::System.Attribute
{
    public PropertyFieldParameterAttribute() : base()
    {
    }
}
[global::System.AttributeUsage(global::System.AttributeTargets.Method | global::System.AttributeTargets.Property | global::System.AttributeTargets.Field | global::System.AttributeTargets.Parameter | global::System.AttributeTargets.Delegate)]
public sealed class AnnotationAttribute : global::System.Attribute
{
    public AnnotationAttribute() : base()
    {
    }
}
[global::System.AttributeUsage(global::System.AttributeTargets.Method | global::System.AttributeTargets.Property)]
public sealed class MethodPropertyAttribute : global::System.Attribute
{
    public MethodPropertyAttribute() : base()
    {
    }
}
[global::System.AttributeUsage(global::System.AttributeTargets.Property | global::System.AttributeTargets.Field | global::System.AttributeTargets.Parameter)]
public sealed class LookupNameAttribute : global::System.Attribute
{
    private readonly string name;

    /// <summary>
    /// The name is stored exactly as passed, with no null or empty check, and Name hands back that
    /// same reference, so the attribute is read-only once it is applied.
    /// </summary>
    public LookupNameAttribute([TextKey] string name) : base()
    {
        this.name = name;
    }

    [TextKey]
    public string Name
    {
        get
        {
            return name;
        }
    }
}
[global::System.AttributeUsage(global::System.AttributeTargets.Method)]
public sealed class MethodMarkerAttribute : global::System.Attribute
{
    public MethodMarkerAttribute() : base()
    {
    }
}
/// <summary>
/// AllowMultiple = true lets the same assembly, property or field carry several of these tags, each
/// with its own group string, and reflection returns one instance per application.
/// </summary>
[global::System.AttributeUsage(global::System.AttributeTargets.Assembly | global::System.AttributeTargets.Property | global::System.AttributeTargets.Field, AllowMultiple = true)]
public sealed class AssemblyTagAttribute2 : global::System.Attribute
{
    private readonly string group;
    public AssemblyTagAttribute2(
    [TextKey]
    string group) : base()
    {
        this.group = group;
    }
}
/// <summary>
/// Only type declarations (classes, structs, enums and interfaces) may carry this marker, so the
/// compiler rejects it on members, parameters or the assembly.
/// </summary>
[global::System.AttributeUsage(global::System.AttributeTargets.Class | global::System.AttributeTargets.Struct | global::System.AttributeTargets.Enum | global::System.AttributeTargets.Interface)]
public sealed class TypeMarkerAttribute2 : global::System.Attribute
{
    public TypeMarkerAttribute2() : base()
    {
    }
}
