/*
 * Small model types: a collection of grid column definitions, a name and display-name pair with an
 * optional tag, a menu-entry placeholder, an action editor holding a project-error delegate, a
 * configuration factory, and two static classes with no members.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using Renmerix.CSContracts;
using Renmerix.CSContracts.Errors;

/// <summary>
/// Column definitions
/// </summary>
internal sealed class ItemCollection : Collection<GridColumnDefinition>
{
    public ItemCollection()
    {
    }
}

/// <summary>
/// An item with a name and a display name
/// </summary>
internal sealed class NamedItem
{
    private string m_name;
    private string m_displayName;
    private object m_tag;

    /// <summary>
    /// The tag defaults to null; the name and display name are stored as given, without a null
    /// check.
    /// </summary>
    public NamedItem(string name, string displayName, object tag = null)
    {
        m_name = name;
        m_displayName = displayName;
        m_tag = tag;
    }

    public string Name
    {
        get => m_name;
        set => m_name = value;
    }

    public string DisplayName
    {
        get => m_displayName;
        set => m_displayName = value;
    }
}

internal sealed class PlaceholderBase : MenuEntry
{
    public PlaceholderBase()
    {
    }
}

internal sealed class ProjectErrorHandler : ActionEditorBase
{
    /// <summary>
    /// The delegate's payload pairs an Error with the Project it belongs to.
    /// </summary>
    private ObjectEventHandler<Tuple<Error, Project>> m_errorOccurred;

    public ProjectErrorHandler()
    {
    }
}

public sealed class ConfigurationFactory
{
    public ConfigurationFactory()
    {
    }
}

public static class ItemsHostHelper
{
}

internal static class Iterators
{
}
