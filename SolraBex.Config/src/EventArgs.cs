/*
 * Defines three event-argument types that take their values in the constructor and store them
 * through Set methods rather than direct field writes. Sort changes carry a property name and a
 * direction, exception events carry an exception, and object edits add a property name and value
 * to the cancellable object arguments of their base.
 */
using System;
using System.ComponentModel;

/// <summary>
/// Sort change arguments
/// </summary>
public sealed partial class SortChangedEventArgs : EventArgs
{
    private ListSortDirection m_direction;
    /// <summary>
    /// Starts as an empty string rather than null, before the constructor assigns it.
    /// </summary>
    private string m_propertyName = string.Empty;

    // Ctor
    public SortChangedEventArgs(string propertyName, ListSortDirection direction)
    {
        SetPropertyName(propertyName);
        SetDirection(direction);
    }
}

/// <summary>
/// Exception arguments
/// </summary>
public sealed partial class ExceptionEventArgs : EventArgs
{
    private Exception m_exception;

    // Ctor
    public ExceptionEventArgs(Exception exception)
    {
        SetException(exception);
    }
}

/// <summary>
/// Object edit arguments
/// </summary>
public sealed partial class ObjectEditEventArgs : Renmerix.CSContracts.CancelObjectEventArgs
{
    private string m_propertyName = string.Empty;
    private string m_propertyValue = string.Empty;

    // Ctor
    public ObjectEditEventArgs(object obj, string propertyName, string propertyValue) : base(obj)
    {
        SetPropertyName(propertyName);
        SetPropertyValue(propertyValue);
    }
}
