/*
 * Shows a line of note text beside a thin coloured strip, with a link row below it that starts out
 * hidden, all framed by a border. The constructor builds the layout and a tooltip, and the Note
 * dependency property routes each change through OnNoteChanged.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Renmerix.CSContracts;
using Renmerix.CSContracts.Parameters;
using Renmerix.Wpf.Common.Utils;
using Renmerix.Controls;
using Renmerix.Util;
using WpfUtil = Renmerix.CSContracts.Util.WpfUtil;

/// <summary>
/// A framework element that shows a line of note text, an optional link and a tooltip.
/// </summary>
internal sealed partial class NoteControl : UserControl
{
    private readonly TextBlock _noteText;
    private readonly ToolTip _toolTip;
    private readonly TextBlock _toolTipText;
    private readonly HyperlinkLabel _linkButton;
    private int _lineCount;
    private Link? _link;
    private string _text = string.Empty;

    public NoteControl()
    {
        #region Create Base

        Grid grid = new();
        // The 6-unit column holds the strip, and the star column takes the rest for the text and
        // link. The two rows are sized to their content.
        WpfUtil.AddGridColumns(grid, new GridLength(6), new GridLength(1, GridUnitType.Star));
        WpfUtil.AddGridRows(grid, GridLength.Auto, GridLength.Auto);

        Rectangle strip = new()
        {
            Fill = (Brush)Application.Current.FindResource(ResourceLookup.rd(-1159784814)),
        };
        // The strip sits in column 0 and spans both rows, so it runs beside the text and the link
        // alike.
        WpfUtil.AddToGrid(strip, grid, 0, 0, 1, 2);

        _noteText = ControlFactories.CreateTextBlock(null, new Thickness(10, 5, 5, 5), HorizontalAlignment.Stretch, VerticalAlignment.Center, false, true, false);
        // Caps the note at 60 units high, so long text cannot make the control grow without limit.
        _noteText.MaxHeight = 60;
        WpfUtil.AddToGrid(_noteText, grid, 1, 0, 1, 1);

        _linkButton = ControlFactories.CreateHyperlinkLabel(string.Empty, new Thickness(10, 5, 5, 5), OnLinkClick, null, VerticalAlignment.Center);
        // Hidden at first, so the second row takes no height until the link is shown.
        WpfUtil.SetVisibility(false, _linkButton);
        WpfUtil.AddToGrid(_linkButton, grid, 1, 1, 1, 1);

        Content = ControlFactories.CreateBorder(
            grid,
            ResourceLookup.rd(-1159784587),
            ResourceLookup.rd(-1159784137),
            new Thickness(0),
            null,
            null,
            null);

        #endregion

        #region Create Tooltip

        // The tooltip text is built here but not attached to any element in this constructor.
        _toolTipText = ControlFactories.CreateTextBlock(null, null, HorizontalAlignment.Stretch, VerticalAlignment.Center, true, false, false);

        // A maximum width of 600 units keeps long tooltip text from spreading across the screen.
        _toolTip = new()
        {
            MaxWidth = 600,
            Content = _toolTipText,
        };

        #endregion
    }

    /// <summary>
    /// The note text that should be applied to this control.
    /// </summary>
    public readonly static DependencyProperty NoteProperty =
        DependencyProperty.Register(ResourceLookup.rd(-1159784625), typeof(string), typeof(NoteControl),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(OnNoteChanged)));

    /// <summary>
    /// Gets/sets the line of text to apply to this control.
    /// </summary>
    public string Note { get => (string)GetValue(NoteProperty); set => SetValue(NoteProperty, value); }
}
