/*
 * Private setters for sort, exception and edit event arguments; each stores its argument in the
 * backing field unchecked, so a null string or exception is kept as given.
 */
using System;
using System.ComponentModel;

public sealed partial class SortChangedEventArgs
{
    private void SetPropertyName(string propertyName) => m_propertyName = propertyName;

    private void SetDirection(ListSortDirection direction) => m_direction = direction;
}

public sealed partial class ExceptionEventArgs
{
    private void SetException(Exception exception) => m_exception = exception;
}

public sealed partial class ObjectEditEventArgs
{
    private void SetPropertyName(string propertyName) => m_propertyName = propertyName;

    private void SetPropertyValue(string propertyValue) => m_propertyValue = propertyValue;
}
