using System;

/// <summary>
/// Marks a property, field or parameter.
/// </summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter)]
public sealed class MemberMarkerAttribute : Attribute;
