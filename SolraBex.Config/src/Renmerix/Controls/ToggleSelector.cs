/*
 * Shows a row of toggle buttons inside a rounded border and wrap panel, and uses them as a
 * single-choice selector whose choice is an index into the panel's buttons. Buttons are added from
 * text, custom content or images, and each takes the current button styling fields. The styling
 * setters also push later changes to the buttons already present. A click always leaves its button
 * checked, the Checked handler turns that into a SelectedIndex change, and the setter unchecks the
 * others and raises SelectedIndexChanged. Tags offer a second way to find buttons, for selection
 * and for coloring.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Renmerix.CSContracts.Util;

namespace Renmerix.Controls;

internal class ToggleSelector : UserControl
{
    private readonly Border _border = new()
    {
        CornerRadius = new CornerRadius(3)
    };

    private readonly WrapPanel _panel = new()
    {
        Orientation = Orientation.Horizontal
    };

    /// <summary>
    /// -1 means no selection; setting SelectedIndex to -1, UnselectAll, Clear and Options reset
    /// it.
    /// </summary>
    private int _selectedIndex = -1;

    /// <summary>
    /// The defaults from here on are copied onto each new button. A null font size or background
    /// leaves the template's value in place.
    /// </summary>
    private double? _buttonFontSize = null;
    private string _buttonTemplateName = "RenmerixButton";
    private string _buttonFocusStyleName = "RenmerixFocusVisual";
    private FontWeight _buttonFontWeight = FontWeights.Normal;
    private Thickness _buttonMargin = new(2);
    private Thickness _buttonPadding = new(5);
    private Brush? _buttonBackground = null;

    public ToggleSelector()
    {
        Background = Brushes.Transparent;
        Content = _border;
        _border.Child = _panel;
    }

    public void AddToggleButtons(params string[] texts)
    {
        foreach (var text in texts)
        {
            AddToggleButton(text);
        }
    }

    public void AddToggleButton(string? text, object? content = null, double? w = null, double? h = null, object? tag = null)
    {
        // With no content given, a TextBlock shows the text; the text is also the tooltip in both
        // cases.
        content ??= new TextBlock { Text = text };

        var btn = new ToggleButton
        {
            Content = content,
            ToolTip = text,
            Padding = _buttonPadding,
            Margin = _buttonMargin,
            FontWeight = _buttonFontWeight,
            VerticalAlignment = VerticalAlignment.Center,
            HorizontalAlignment = HorizontalAlignment.Left,
            HorizontalContentAlignment = HorizontalAlignment.Center,
            VerticalContentAlignment = VerticalAlignment.Center,
            Template = (ControlTemplate)FindResource(_buttonTemplateName),
            Tag = tag,
            FocusVisualStyle = (Style)this.FindResource(_buttonFocusStyleName)
        };

        if (_buttonBackground != null)
        {
            btn.Background = _buttonBackground;
        }

        if (_buttonFontSize.HasValue)
        {
            btn.FontSize = _buttonFontSize.Value;
        }
        if (w.HasValue)
        {
            btn.Width = w.Value;
        }
        if (h.HasValue)
        {
            btn.Height = h.Value;
        }

        // Checked drives the selection and Click keeps a button checked; Clear removes both
        // handlers.
        btn.Checked += toggleButton_Checked;
        btn.Click += toggleButton_Click;
        _panel.Children.Add(btn);
    }

    public void AddImageTextToggleButton(string text, ImageSource? uncheckedImage, ImageSource? checkedImage, ImageSource? hoveredImage, double? w = null, double? h = null, bool showText = false, Orientation orientation = Orientation.Horizontal, object? tag = null)
    {
        var btn = new ImageTextToggleButton
        {
            UncheckedImage = uncheckedImage,
            CheckedImage = checkedImage,
            HoveredImage = hoveredImage,
            Padding = _buttonPadding,
            Margin = _buttonMargin,
            FontWeight = _buttonFontWeight,
            VerticalAlignment = VerticalAlignment.Center,
            HorizontalAlignment = HorizontalAlignment.Left,
            Orientation = orientation,
            Template = (ControlTemplate)FindResource(_buttonTemplateName),
            Tag = tag,
            FocusVisualStyle = (Style)this.FindResource(_buttonFocusStyleName)
        };

        // The image size comes from the first image present, in the order checked, unchecked,
        // hovered; with none, the size is left unset.
        if (checkedImage != null)
        {
            btn.ImageWidth = checkedImage.Width;
            btn.ImageHeight = checkedImage.Height;
        }
        else if (uncheckedImage != null)
        {
            btn.ImageWidth = uncheckedImage.Width;
            btn.ImageHeight = uncheckedImage.Height;
        }
        else if (hoveredImage != null)
        {
            btn.ImageWidth = hoveredImage.Width;
            btn.ImageHeight = hoveredImage.Height;
        }

        if (_buttonBackground != null)
        {
            btn.Background = _buttonBackground;
        }

        if (_buttonFontSize.HasValue)
        {
            btn.FontSize = _buttonFontSize.Value;
        }
        if (w.HasValue)
        {
            btn.Width = w.Value;
        }
        if (h.HasValue)
        {
            btn.Height = h.Value;
        }

        if (showText)
        {
            btn.Text = text;
        }
        else
        {
            // A hidden label still appears as the tooltip.
            btn.ToolTip = text;
        }

        btn.Checked += toggleButton_Checked;
        btn.Click += toggleButton_Click;
        _panel.Children.Add(btn);
    }

    public void AddImageTextToggleButton(string text, ImageSource image, double? w = null, double? h = null, bool showText = false, Orientation orientation = Orientation.Horizontal, object? tag = null)
    {
        // One image serves both states, and no hover image is set.
        AddImageTextToggleButton(text, image, image, null, w, h, showText, orientation, tag);
    }

    public void Clear()
    {
        // Handlers are removed before the children go, and the selected index is reset, so it
        // cannot point past the new buttons.
        ToggleButtons.ForEach(btn =>
        {
            btn.Checked -= toggleButton_Checked;
            btn.Click -= toggleButton_Click;
        });
        _panel.Children.Clear();
        _selectedIndex = -1;
    }

    public int ButtonCount => _panel.Children.Count;

    public void UnselectAll()
    {
        // Checked does not fire on uncheck, so the selected index is reset here.
        ToggleButtons.ForEach(btn => btn.IsChecked = false);
        _selectedIndex = -1;
    }

    private void toggleButton_Checked(object sender, RoutedEventArgs e)
    {
        // ToggleButtons builds a fresh list from the panel, so the index matches the buttons'
        // current order.
        SelectedIndex = ToggleButtons.IndexOf((ToggleButton)sender);
    }

    /// <summary>
    /// A click on a checked button would uncheck it, so it is checked again here. Checked then
    /// resolves to the same index, and the setter returns early, so nothing further happens.
    /// </summary>
    private void toggleButton_Click(object sender, RoutedEventArgs e)
    {
        ((ToggleButton)sender).IsChecked = true;
    }

    /// <summary>
    /// Each read builds a new list; non-ToggleButton children are skipped, so indexes count only
    /// toggle buttons.
    /// </summary>
    public System.Collections.Generic.List<ToggleButton> ToggleButtons => _panel.Children.OfType<ToggleButton>().ToList();

    public Orientation Orientation
    {
        get => _panel.Orientation;
        set => _panel.Orientation = value;
    }

    /// <summary>
    /// This hides the base Focus. It focuses the selected button, or the first button when none is
    /// selected, and does nothing when the panel is empty.
    /// </summary>
    public new void Focus()
    {
        if (SelectedIndex > -1)
        {
            ToggleButtons[SelectedIndex].Focus();
        }
        else
        {
            if (ToggleButtons.Any())
            {
                ToggleButtons[0].Focus();
            }
        }
    }

    public int SelectedIndex
    {
        get => _selectedIndex;
        set
        {
            // With no buttons, any value is ignored and _selectedIndex stays as it was.
            if (_selectedIndex == value || !ToggleButtons.Any())
            {
                return;
            }

            // A value past the last button throws here; -1 gives no button, and all are unchecked.
            var newBtn = value > -1 ? ToggleButtons[value] : null;
            if (newBtn != null)
            {
                // The Checked handler is detached around each change so that setting IsChecked
                // does not re-enter this setter.
                ToggleButtons.Except(new[] { newBtn }).ToList().ForEach(btn =>
                {
                    btn.Checked -= toggleButton_Checked;
                    btn.IsChecked = false;
                    btn.Checked += toggleButton_Checked;
                });

                newBtn.Checked -= toggleButton_Checked;
                newBtn.IsChecked = true;
                newBtn.Checked += toggleButton_Checked;
            }
            else
            {
                ToggleButtons.ForEach(btn => btn.IsChecked = false);
            }

            // The event fires after the buttons are updated, including for -1, so listeners read a
            // consistent state.
            _selectedIndex = value;
            OnSelectedIndexChanged(EventArgs.Empty);
        }
    }

    public object? SelectedTag
    {
        // Tag of the selected button, or null when nothing is selected.
        get => SelectedIndex != -1 ? ToggleButtons[SelectedIndex].Tag : null;
        set
        {
            // SingleOrDefault throws when two buttons have equal tags, so tags are expected to be
            // unique. When no tag matches, nothing changes.
            var selBtn = ToggleButtons.SingleOrDefault(obj => obj.Tag != null && obj.Tag.Equals(value));
            if (selBtn != null)
            {
                ToggleButtons.Except(new[] { selBtn }).ToList().ForEach(rb =>
                {
                    rb.IsChecked = false;
                });

                // Checking the button raises Checked, which sets SelectedIndex and fires
                // SelectedIndexChanged. If it was already checked, no event fires.
                selBtn.IsChecked = true;
            }
        }
    }

    public bool HasTag(object tag)
    {
        return ToggleButtons.Any(obj => obj.Tag != null && obj.Tag.Equals(tag));
    }

    public bool IsBorderVisible
    {
        set
        {
            // One setting controls both the border and the inner gap: 1 when visible, 0 when
            // hidden.
            _border.BorderThickness = value ? new Thickness(1) : new Thickness(0);
            _border.Padding = value ? new Thickness(1) : new Thickness(0);
        }
    }
    public Brush CustomBorderBrush
    {
        set => _border.BorderBrush = value;
    }

    public Brush BorderBackground
    {
        set => _border.Background = value;
    }

    public Brush? ButtonBackground
    {
        get => _buttonBackground;
        set
        {
            _buttonBackground = value;
            ToggleButtons.ForEach(btn => btn.Background = _buttonBackground);
        }
    }

    public string ButtonTemplateName
    {
        set
        {
            _buttonTemplateName = value;
            var template = (ControlTemplate)FindResource(_buttonTemplateName);
            ToggleButtons.ForEach(btn => btn.Template = template);
        }
        get => _buttonTemplateName;
    }

    public string ButtonFocusStyleName
    {
        get => _buttonFocusStyleName;
        set
        {
            _buttonFocusStyleName = value;
            var style = (Style)FindResource(_buttonFocusStyleName);
            ToggleButtons.ForEach(btn => btn.FocusVisualStyle = style);
        }
    }

    public double? ButtonFontSize
    {
        get => _buttonFontSize;
        set
        {
            _buttonFontSize = value;
            // Setting null stops later buttons from getting a size but leaves existing buttons at
            // their current size.
            if (_buttonFontSize.HasValue)
            {
                ToggleButtons.ForEach(btn => btn.FontSize = _buttonFontSize.Value);
            }
        }
    }

    public FontWeight ButtonFontWeight
    {
        get => _buttonFontWeight;
        set
        {
            _buttonFontWeight = value;
            ToggleButtons.ForEach(btn => btn.FontWeight = _buttonFontWeight);
        }
    }

    public Thickness ButtonMargin
    {
        set
        {
            _buttonMargin = value;
            ToggleButtons.ForEach(btn => btn.Margin = _buttonMargin);
        }
        get => _buttonMargin;
    }

    public Thickness ButtonPadding
    {
        get => _buttonPadding;
        set
        {
            _buttonPadding = value;
            ToggleButtons.ForEach(btn => btn.Padding = _buttonPadding);
        }
    }

    /// <summary>
    /// Semicolon-separated labels, for example "A;B;C" gives three buttons. Setting it replaces all
    /// buttons and resets the selection, without removing handlers.
    /// </summary>
    public string? Options
    {
        set
        {
            // In the designer the existing buttons are left untouched.
            if (WpfUtil.IsDesignMode())
            {
                return;
            }

            _panel.Children.Clear();
            _selectedIndex = -1;
            if (!string.IsNullOrEmpty(value))
            {
                // Example: "A;;B" gives three buttons, the middle one with an empty label.
                foreach (var t in value.Split(';'))
                {
                    AddToggleButton(t);
                }
            }
        }
    }

    public void SetOption(int index, string text)
    {
        // The string replaces any TextBlock or image content, while the tooltip keeps the old
        // label. An index outside the button list throws.
        ToggleButtons[index].Content = text;
    }

    public void SetForegroundByTag(object? tag, Brush foreground)
    {
        // A null tag never matches, because buttons with null tags are skipped in every tag
        // lookup.
        if (tag == null)
        {
            return;
        }

        var selBtn = ToggleButtons.SingleOrDefault(obj => obj.Tag != null && obj.Tag.Equals(tag));
        if (selBtn != null)
        {
            selBtn.Foreground = foreground;
        }
    }

    public event EventHandler SelectedIndexChanged;

    protected virtual void OnSelectedIndexChanged(EventArgs e)
    {
        SelectedIndexChanged?.Invoke(this, e);
    }
}
