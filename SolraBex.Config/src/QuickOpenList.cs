/*
 * Defines an item made of an icon, text, an optional duplicate id, a tooltip and a value. It also
 * defines a user control that places a two-column grid inside a scrolling container, wrapped in a
 * border with corners of radius 2. The control keeps a list of draggable check boxes, two string
 * event handlers, a selected duplicate id and a boolean flag.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Renmerix.CSContracts;
using Renmerix.Wpf.Common.Themes;
using Renmerix.Wpf.Common.Utils;
using Views;

using MCW = Renmerix.Wpf.Common.Utils.WpfUtil;


internal sealed partial class IconItem
{
    private ImageSource? _icon;
    private string? _text;
    private int? _dupId;
    /// <summary>
    /// The tooltip starts as a shared token from StringConsts, not as an empty string.
    /// </summary>
    private string _tooltip = StringConsts.WpfEmptyModificationToken;
    private string _value = string.Empty;

    public IconItem(int dupId, string value)
    {
        SetDupId(dupId);
        SetValue(value);
    }

    /// <summary>
    /// This constructor leaves the duplicate id null.
    /// </summary>
    public IconItem(string value)
    {
        SetValue(value);
    }
}


internal sealed class LabeledField
    : UserControl
{
    private bool _suppressItemSelectedChanged;
    private int? _selectedDupId;
    private readonly ScrollContainer _scrollContainer;
    private readonly Border _border;
    private readonly Grid _grid;
    private StringEventHandler? _itemSelected;
    private StringEventHandler? _itemOpened;
    private List<DraggableCheckBox> _items = new();
    private Thickness _margin = new Thickness(5, 0, 0, 0);

    public LabeledField()
    {
        _grid = new Grid();
        // Column 0 sizes to its content and column 1 takes the rest of the width.
        MCW.AddGridColumns(_grid, GridLength.Auto, new GridLength(1, GridUnitType.Star));

        // The scroll container wraps the grid and shows each scroll bar only when the content
        // overflows.
        _scrollContainer = ControlFactory.Create(_grid, false, new Thickness(1), ScrollBarVisibility.Auto, ScrollBarVisibility.Auto, null);

        _border = ControlFactory.Create(
            _scrollContainer,
            ResourceLookup.GetString(-1159784109),
            ResourceLookup.GetString(-1159784137),
            null,
            null,
            new CornerRadius(2),
            null);

        Content = _border;
    }
}
