/*
 * Extends the single-line text box with optional template parts: a helper button run by click or
 * F4, a clear button, a watermark, and a border that flags a missing value. Each Configure method
 * swaps in a named template, applies it at once and looks up the PART_ children. The part fields
 * stay null until one of these runs, and every later use checks for null. The helper callback
 * receives the current text and returns a replacement, or null to keep it; on a replacement the
 * text is set and EntryHelperCompleted fires. Focus and text changes re-run
 * SetAvailabilityOfControls, which shows the watermark and missing border only when they apply.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Renmerix.CSContracts.Localization;
using Renmerix.CSContracts.Util;
using Renmerix.Util;
using ControlsUtil = Renmerix.Util.ControlsUtil;

namespace Renmerix.Controls;

internal class TextBoxEx : TextBox
{
    private Border _buttonBorder;
    private Image _img;
    private TextBlock _tbWaterMark;
    private Border _bdrMissing;
    /// <summary>
    /// Set by ConfigureEntryHelperButton and checked before the async callback, so if both are set
    /// only this one runs.
    /// </summary>
    private Func<string, string> _entryHelperButtonClick;
    private Func<string, Task<string>> _entryHelperButtonClickAsync;
    private bool _isMissing = false;

    public TextBoxEx()
    {
        // FindResource throws when the key is not found, so the style resource must be reachable
        // when the control is created.
        Style = (Style)FindResource("RenmerixSingleLineTextBoxStyle");
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
        // F4 goes through the same path as a click, so it does nothing while no button part exists
        // or the button is disabled.
        if (e.Key == Key.F4)
        {
            InvokeEntryHelperButtonClick();
        }
        base.OnKeyDown(e);
    }

    protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
    {
        SetAvailabilityOfControls();
        base.OnGotKeyboardFocus(e);
    }

    protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
    {
        SetAvailabilityOfControls();
        base.OnLostKeyboardFocus(e);
    }

    protected override void OnTextChanged(TextChangedEventArgs e)
    {
        // The base call raises TextChanged first; visibility is then refreshed from the new Text.
        base.OnTextChanged(e);
        SetAvailabilityOfControls();
    }

    public void MakeMissable()
    {
        Template = (ControlTemplate)FindResource("RenmerixEntryHelperTextBox");
        // Applying the template now, not at the next layout pass, lets GetTemplateChild find the
        // part immediately.
        ApplyTemplate();

        _bdrMissing = GetTemplateChild("PART_MissingBorder") as Border;
        if (_bdrMissing != null)
        {
            _bdrMissing.ToolTip = Localizer.Localize("Missing");
        }
        SetAvailabilityOfControls();
    }

    public void ConfigureEntryHelperButton(ImageSource image, string toolTipText, Func<string, string> click)
    {
        Template = (ControlTemplate)FindResource("RenmerixEntryHelperTextBox");
        ApplyTemplate();

        // The MouseLeftButtonUp handler is removed before it is added, so configuring twice still
        // runs the helper once per click.
        _buttonBorder = (Border)GetTemplateChild("PART_ButtonBorder");
        if (_buttonBorder != null)
        {
            // The callback is stored only when the template has a button part; otherwise clicks
            // and F4 stay inert.
            _entryHelperButtonClick = click;
            _buttonBorder.MouseLeftButtonUp -= buttonBorder_MouseLeftButtonUp;
            _buttonBorder.MouseLeftButtonUp += buttonBorder_MouseLeftButtonUp;
        }

        _img = (Image)GetTemplateChild("PART_DialogIcon");
        if (_img != null)
        {
            _img.Source = image;
            _img.ToolTip = toolTipText;
        }

        _bdrMissing = GetTemplateChild("PART_MissingBorder") as Border;
        if (_bdrMissing != null)
        {
            _bdrMissing.ToolTip = Localizer.Localize("Missing");
        }
        SetAvailabilityOfControls();
    }

    private void buttonBorder_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
        InvokeEntryHelperButtonClick();
        // Marking the event handled keeps the mouse-up from reaching the text box after the helper
        // has run.
        e.Handled = true;
    }

    public event EventHandler EntryHelperCompleted;

    protected virtual void OnEntryHelperCompleted(EventArgs e)
    {
        EntryHelperCompleted?.Invoke(this, e);
    }

    public void ConfigureAsyncEntryHelperButton(ImageSource image, string toolTipText, Func<string, Task<string>> clickAsync)
    {
        Template = (ControlTemplate)FindResource("RenmerixEntryHelperTextBox");
        ApplyTemplate();

        _buttonBorder = (Border)GetTemplateChild("PART_ButtonBorder");
        if (_buttonBorder != null)
        {
            _entryHelperButtonClickAsync = clickAsync;
            _buttonBorder.MouseLeftButtonUp -= buttonBorder_MouseLeftButtonUp;
            _buttonBorder.MouseLeftButtonUp += buttonBorder_MouseLeftButtonUp;
        }

        _img = (Image)GetTemplateChild("PART_DialogIcon");
        if (_img != null)
        {
            _img.Source = image;
            _img.ToolTip = toolTipText;
        }

        _bdrMissing = GetTemplateChild("PART_MissingBorder") as Border;
        if (_bdrMissing != null)
        {
            _bdrMissing.ToolTip = Localizer.Localize("Missing");
        }
        SetAvailabilityOfControls();
    }

    public void ConfigureClearButton()
    {
        Template = (ControlTemplate)FindResource("RenmerixEntryHelperTextBox");
        ApplyTemplate();

        _buttonBorder = (Border)GetTemplateChild("PART_ButtonBorder");
        if (_buttonBorder != null)
        {
            // Clearing Text raises TextChanged, which disables the button through the handler
            // added at the end of this method.
            _buttonBorder.MouseLeftButtonUp += delegate(object sender, MouseButtonEventArgs e)
            {
                Text = string.Empty;
                e.Handled = true;
            };
        }

        _img = (Image)GetTemplateChild("PART_DialogIcon");
        if (_img != null)
        {
            _img.Source = ResourceHelper.GetImageSource("Clear");
            _img.ToolTip = "Clear";
        }

        _bdrMissing = GetTemplateChild("PART_MissingBorder") as Border;
        if (_bdrMissing != null)
        {
            _bdrMissing.ToolTip = Localizer.Localize("Missing");
        }
        // Starts enabled only when the box already holds text.
        EnableEntryHelperButton(!string.IsNullOrEmpty(Text));

        TextChanged += delegate(object s, TextChangedEventArgs e) { EnableEntryHelperButton(!string.IsNullOrEmpty(Text)); };
    }

    /// <summary>
    /// The method is async void so click and key handlers can call it without awaiting. After an
    /// await, the text is set on the captured UI context once the async callback completes.
    /// </summary>
    public async void InvokeEntryHelperButtonClick()
    {
        if (_buttonBorder == null || !_buttonBorder.IsEnabled)
        {
            return;
        }

        if (_entryHelperButtonClick != null)
        {
            string newVal = _entryHelperButtonClick(Text);
            // A null result leaves Text unchanged and raises no event; an empty string replaces
            // the text and does raise EntryHelperCompleted.
            if (newVal != null)
            {
                Text = newVal;
                OnEntryHelperCompleted(EventArgs.Empty);
            }
        }
        else if (_entryHelperButtonClickAsync != null)
        {
            var newVal = await _entryHelperButtonClickAsync(Text);
            if (newVal != null)
            {
                Text = newVal;
                OnEntryHelperCompleted(EventArgs.Empty);
            }
        }
    }

    public void EnableEntryHelperButton(bool isEnabled)
    {
        // Both the button and image parts must exist, or nothing changes. A disabled border also
        // blocks F4, because InvokeEntryHelperButtonClick checks IsEnabled.
        if (_buttonBorder != null && _img != null)
        {
            _buttonBorder.IsEnabled = isEnabled;
            _img.Opacity = isEnabled ? 1.0 : ButtonEx.DisabledButtonOpacity;
        }
    }

    public void HideEntryHelperButton()
    {
        if (_buttonBorder != null)
        {
            // Only visibility changes; IsEnabled stays as it was, so F4 can still run the helper.
            WpfUtil.SetVisibility(false, _buttonBorder);
        }
    }

    public void ConfigureWaterMark(string text)
    {
        Template = (ControlTemplate)FindResource("RenmerixWaterMarkTextBox");
        // SetWaterMark applies the new template before it looks up the watermark part.
        SetWaterMark(text);
    }

    public void SetWaterMark(string text)
    {
        ApplyTemplate();

        _tbWaterMark = (TextBlock)GetTemplateChild("PART_WaterMark");
        if (_tbWaterMark != null)
        {
            _tbWaterMark.Text = text;
        }
        SetAvailabilityOfControls();
    }

    private void SetAvailabilityOfControls()
    {
        if (_bdrMissing != null)
        {
            // The border shows only while IsMissing is true, and only after a template with
            // PART_MissingBorder has been applied.
            WpfUtil.SetVisibility(IsMissing, _bdrMissing);
        }
        if (_tbWaterMark != null)
        {
            // Example: unfocused text "   " counts as blank and shows the watermark; as soon as
            // focus enters, it is hidden.
            bool visible = !IsKeyboardFocusWithin && string.IsNullOrWhiteSpace(Text);
            WpfUtil.SetVisibility(visible, _tbWaterMark);
        }
    }

    public bool ValidateRequired(string name, bool allowWhiteSpace = false, Action beforeMessageCallback = null,
        bool plural = false)
    {
        return DesktopValidationUtil.ValidateRequiredTextBox(this, name, allowWhiteSpace, beforeMessageCallback, plural);
    }

    public bool ValidateEmailAddress(Action beforeMessageCallback = null)
    {
        if (!HelperUtil.IsValidEmail(Text.Trim()))
        {
            // The callback runs before focus moves and before the message box, so the caller can
            // prepare the view first.
            beforeMessageCallback?.Invoke();

            Focus();
            MessageBoxHelper.ErrorMessageBox("The specified email address is invalid.", this);
            return false;
        }

        return true;
    }

    public bool IsMissing
    {
        get => _isMissing;
        set
        {
            _isMissing = value;
            // The setter refreshes visibility immediately, so no focus or text change is needed
            // for the border to appear.
            SetAvailabilityOfControls();
        }
    }

    public void SetCustomBackground(Brush background)
    {
        // The template is applied first so PART_Border exists. A template assigned later builds a
        // new border without this background.
        ApplyTemplate();

        var parBorder = GetTemplateChild("PART_Border") as Border;
        if (parBorder != null)
        {
            parBorder.Background = background;
        }
    }

    public void SetCornerRadius(double cornerRadius)
    {
        ApplyTemplate();

        var parBorder = GetTemplateChild("PART_Border") as Border;
        if (parBorder != null)
        {
            parBorder.CornerRadius = new CornerRadius(cornerRadius);
        }
    }
}
