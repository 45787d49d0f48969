/*
 * Extends a text box with an optional action button on the right, a placeholder text and
 * validation helpers. The Configure methods swap in a template, apply it at once and look up the
 * button, icon and right container parts. Later calls act only on whichever parts were found. An
 * action runs on a button click or on F4, and a non-null result replaces the text and raises the
 * text-transformed handlers. Focus and text changes keep the placeholder and the right container's
 * visibility in step.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Renmerix.Wpf.Common.Utils;

namespace Editors
{
    internal class EnhancedTextBox : TextBox
    {
        private const string RightLinkContainerPart = "Border_RightLinkContainer";

        private Border _borderButton;
        private Image _imageIcon;
        /// <summary>
        /// Set by the synchronous ConfigureAction overload; RunActionAsync tries it before the
        /// asynchronous callback.
        /// </summary>
        private Func<string, string> _onClick;
        private Func<string, System.Threading.Tasks.Task<string>> _onClickAsync;
        private TextBlock _textBlockPlaceholder;
        private Border _rightLinkContainer;

        /// <summary>
        /// Holds the flag read by GetHintSuppressed and written by SetHintSuppressed; it drives the
        /// right container's visibility.
        /// </summary>
        private bool _visibility;
        /// <summary>
        /// Backing delegate for the text-transformed handlers, changed only through
        /// AddActionHandler and RemoveActionHandler.
        /// </summary>
        private EventHandler _textTransformed;

        public EnhancedTextBox()
        {
            // FindResource throws if the style key is not found anywhere in the resource lookup
            // chain.
            Style = (Style)FindResource("SimpleTextBoxStyle");
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // F4 runs the same action as the button, and the key still goes on to the base
            // handler.
            if (e.Key == Key.F4)
                RunActionAsync();

            base.OnKeyDown(e);
        }

        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            UpdatePlaceholderTextVisibility();

            base.OnGotKeyboardFocus(e);
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            UpdatePlaceholderTextVisibility();

            base.OnLostKeyboardFocus(e);
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            // The base call raises TextChanged first; the placeholder is then updated against the
            // new Text.
            base.OnTextChanged(e);

            UpdatePlaceholderTextVisibility();
        }

        public void ApplyDefaultTemplate()
        {
            // ApplyTemplate right after replacing Template builds the new visual tree now, so
            // GetTemplateChild below returns parts of this template.
            Template = (ControlTemplate)FindResource("RightLinkFrameInputTemplate");
            ApplyTemplate();

            _rightLinkContainer = GetTemplateChild(RightLinkContainerPart) as Border;
            if (_rightLinkContainer != null)
                _rightLinkContainer.ToolTip = Renmerix.CSContracts.Localization.Localizer.Localize("TextBoxWithLinkOnRight_ShowPassword");

            UpdatePlaceholderTextVisibility();
        }

        public void ConfigureAction(ImageSource icon, string tooltip, Func<string, string> onClick)
        {
            Template = (ControlTemplate)FindResource("RightLinkFrameInputTemplate");
            ApplyTemplate();

            // A missing part gives null and skips the wiring; the direct cast throws if the part
            // exists but is not a Border.
            _borderButton = (Border)GetTemplateChild("Border_Button");
            if (_borderButton != null)
            {
                _onClick = onClick;
                // The handler is removed before it is added, so calling this more than once on the
                // same template instance still runs the action once per click.
                _borderButton.MouseLeftButtonUp -= new MouseButtonEventHandler(ActionButton_MouseLeftButtonUp);
                _borderButton.MouseLeftButtonUp += new MouseButtonEventHandler(ActionButton_MouseLeftButtonUp);
            }

            _imageIcon = (Image)GetTemplateChild("Image_Icon");
            if (_imageIcon != null)
            {
                _imageIcon.Source = icon;
                _imageIcon.ToolTip = tooltip;
            }

            _rightLinkContainer = GetTemplateChild(RightLinkContainerPart) as Border;
            if (_rightLinkContainer != null)
                _rightLinkContainer.ToolTip = Renmerix.CSContracts.Localization.Localizer.Localize("TextBoxWithLinkOnRight_ShowPassword");

            UpdatePlaceholderTextVisibility();
        }

        /// <summary>
        /// RunActionAsync prefers _onClick, so the callback stored here only runs while no
        /// synchronous callback is set.
        /// </summary>
        public void ConfigureAction(ImageSource icon, string tooltip, Func<string, Task<string>> onClickAsync)
        {
            Template = (ControlTemplate)FindResource("RightLinkFrameInputTemplate");
            ApplyTemplate();

            _borderButton = (Border)GetTemplateChild("Border_Button");
            if (_borderButton != null)
            {
                _onClickAsync = onClickAsync;
                _borderButton.MouseLeftButtonUp -= new MouseButtonEventHandler(AsyncActionButton_MouseLeftButtonUp);
                _borderButton.MouseLeftButtonUp += new MouseButtonEventHandler(AsyncActionButton_MouseLeftButtonUp);
            }

            _imageIcon = (Image)GetTemplateChild("Image_Icon");
            if (_imageIcon != null)
            {
                _imageIcon.Source = icon;
                _imageIcon.ToolTip = tooltip;
            }

            _rightLinkContainer = GetTemplateChild(RightLinkContainerPart) as Border;
            if (_rightLinkContainer != null)
                _rightLinkContainer.ToolTip = Renmerix.CSContracts.Localization.Localizer.Localize("TextBoxWithLinkOnRight_ShowPassword");

            UpdatePlaceholderTextVisibility();
        }

        /// <summary>
        /// Turns the button into a clear button that starts disabled; Instance_TextChanged enables
        /// it whenever the text is not empty.
        /// </summary>
        public void ConfigureWithoutAction()
        {
            Template = (ControlTemplate)FindResource("RightLinkFrameInputTemplate");
            ApplyTemplate();

            _borderButton = (Border)GetTemplateChild("Border_Button");
            if (_borderButton != null)
            {
                _borderButton.MouseLeftButtonUp += new MouseButtonEventHandler(Clear_MouseLeftButtonUp);
            }

            _imageIcon = (Image)GetTemplateChild("Image_Icon");
            if (_imageIcon != null)
            {
                _imageIcon.Source = ImageUtil.Load("TOOLBAR-folder-48.png");
                _imageIcon.ToolTip = Renmerix.CSContracts.Localization.Localizer.Localize("Clear");
            }

            _rightLinkContainer = GetTemplateChild(RightLinkContainerPart) as Border;
            if (_rightLinkContainer != null)
                _rightLinkContainer.ToolTip = Renmerix.CSContracts.Localization.Localizer.Localize("TextBoxWithLinkOnRight_ShowPassword");

            SetActionEnabled(false);
            TextChanged += new TextChangedEventHandler(Instance_TextChanged);
        }

        /// <summary>
        /// The button must exist and be enabled. A null result leaves the text alone. Otherwise the
        /// text is replaced, which also raises TextChanged, and then the text-transformed handlers
        /// run.
        /// </summary>
        public async void RunActionAsync()
        {
            if (_borderButton == null || !_borderButton.IsEnabled)
                return;

            if (_onClick != null)
            {
                string result = _onClick(Text);
                if (result != null)
                {
                    Text = result;
                    OnTextTransformed(EventArgs.Empty);
                }
            }
            else if (_onClickAsync != null)
            {
                string result = await _onClickAsync(Text);
                if (result != null)
                {
                    Text = result;
                    OnTextTransformed(EventArgs.Empty);
                }
            }
        }

        public void SetActionEnabled(bool isEnabled)
        {
            if (_borderButton != null && _imageIcon != null)
            {
                _borderButton.IsEnabled = isEnabled;
                // A disabled action dims the icon to 30% opacity; nothing changes unless both
                // parts were found.
                _imageIcon.Opacity = isEnabled ? 1d : 0.3;
            }
        }

        public void HideActionButton()
        {
            if (_borderButton != null)
            {
                WpfUtil.SetVisibility(false, _borderButton);
            }
        }

        public virtual void SetPlaceholder(string content)
        {
            // Switches to the placeholder template; RequiredTextBox overrides this to keep its own
            // template and only fill in the text.
            Template = (ControlTemplate)FindResource("TextBoxPlaceholderTemplate");

            ShowPlaceholder(content);
        }

        public void ShowPlaceholder(string content)
        {
            // The template is applied first so the placeholder part can be found even before the
            // control is loaded.
            ApplyTemplate();

            _textBlockPlaceholder = (TextBlock)GetTemplateChild("TextBlockPlaceholder");
            if (_textBlockPlaceholder != null)
            {
                _textBlockPlaceholder.Text = content;
            }

            UpdatePlaceholderTextVisibility();
        }

        private void UpdatePlaceholderTextVisibility()
        {
            if (_rightLinkContainer != null)
            {
                // The right container is shown exactly when the hint-suppressed flag is true.
                WpfUtil.SetVisibility(GetHintSuppressed(), _rightLinkContainer);
            }

            if (_textBlockPlaceholder != null)
            {
                // Example: an unfocused box whose Text is three spaces shows the placeholder;
                // typing "a" or focusing the box hides it.
                bool placeholderVisible = !IsKeyboardFocusWithin && string.IsNullOrWhiteSpace(Text);

                WpfUtil.SetVisibility(placeholderVisible, _textBlockPlaceholder);
            }
        }

        public bool TryRunValidated(string error, bool showErrorNow, Action onError, bool focusWhenError)
        {
            // Hands the required-field check and the error display to QuickValidator and returns
            // its result.
            return QuickValidator.ValidateFilled(this, error, showErrorNow, onError, focusWhenError);
        }

        public bool ValidateEmail(Action onError)
        {
            // Surrounding whitespace is trimmed before the check. On failure the callback runs
            // first, then focus moves here and a validation alert is attached to this control.
            if (!Renmerix.CSContracts.Util.HelperUtil.IsValidEmail(Text.Trim()))
            {
                if (onError != null)
                    onError();

                Focus();

                UserAlert.CreateValidationError("TextBoxWithLinkOnRight_ValidationError", this);
                return false;
            }

            return true;
        }

        public void SetBackdropBrush(Brush background)
        {
            // Both container setters apply the template first; a template without
            // Border_TextBoxContainer makes them do nothing.
            ApplyTemplate();

            Border borderContainer = GetTemplateChild("Border_TextBoxContainer") as Border;
            if (borderContainer != null)
                borderContainer.Background = background;
        }

        public void SetCornerRadius(double cornerRadius)
        {
            ApplyTemplate();

            Border borderContainer = GetTemplateChild("Border_TextBoxContainer") as Border;
            if (borderContainer != null)
                borderContainer.CornerRadius = new CornerRadius(cornerRadius);
        }

        public bool GetHintSuppressed()
        {
            return _visibility;
        }

        public void SetHintSuppressed(bool visibility)
        {
            _visibility = visibility;
            UpdatePlaceholderTextVisibility();
        }

        public void AddActionHandler(EventHandler handler)
        {
            // A lock-free add. Delegates are immutable, so a combined copy is built and swapped in
            // only if the field still holds the value that was read; otherwise the loop retries
            // with the newer value.
            EventHandler current = _textTransformed;
            EventHandler previous;
            do
            {
                previous = current;
                EventHandler combined = (EventHandler)Delegate.Combine(previous, handler);
                current = Interlocked.CompareExchange(ref _textTransformed, combined, previous);
            }
            while (current != previous);
        }

        public void RemoveActionHandler(EventHandler handler)
        {
            EventHandler current = _textTransformed;
            EventHandler previous;
            do
            {
                previous = current;
                // Uses the same compare-and-swap loop as AddActionHandler; removing a handler that
                // was never added leaves the list unchanged.
                EventHandler remaining = (EventHandler)Delegate.Remove(previous, handler);
                current = Interlocked.CompareExchange(ref _textTransformed, remaining, previous);
            }
            while (current != previous);
        }

        protected virtual void OnTextTransformed(EventArgs e)
        {
            // The null-conditional invoke does nothing when no handler is registered.
            _textTransformed?.Invoke(this, e);
        }

        private void ActionButton_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            RunActionAsync();

            // Both button handlers go through RunActionAsync, so the button's enabled state is
            // checked; marking the event handled stops it from bubbling further.
            e.Handled = true;
        }

        private void AsyncActionButton_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            RunActionAsync();

            e.Handled = true;
        }

        private void Clear_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Clearing the text raises TextChanged, which disables the button again through
            // Instance_TextChanged.
            this.Text = String.Empty;

            e.Handled = true;
        }

        private void Instance_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.SetActionEnabled(!string.IsNullOrEmpty(Text));
        }

    }
}
