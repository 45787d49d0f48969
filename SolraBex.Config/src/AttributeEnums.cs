/// <summary>
/// Severity given to a UsageAttribute or a PermissionAttribute.
/// </summary>
public enum Severity
{
    All
}

/// <summary>
/// Mode given to a UsageAttribute or a PermissionAttribute.
/// </summary>
public enum Mode
{
    Normal,
    Default
}

/// <summary>
/// Kind of parameter named by a ParameterAttribute.
/// </summary>
public enum ParameterKind
{
}

/// <summary>
/// Rule named by a ValidatorAttribute.
/// </summary>
public enum ValidationRule
{
}
