/*
 * Text box for a required value, with a right-hand button that clears the text and is enabled only
 * while there is text. The style set in the constructor supplies the template, and OnApplyTemplate
 * finds the button and container border each time it is applied. ValidateRequired and the settable
 * container border brush support error display.
 */
using System.Windows;
using System.Windows.Controls;
using Renmerix.Wpf.Common.Utils;

namespace Editors
{
    internal sealed class RequiredTextBox : EnhancedTextBox
    {
        public RequiredTextBox()
        {
            this.Style = (Style)FindResource("SimpleTextBoxWithLinkOnRightPlaceholderStyle");
            // Applying the template at once runs OnApplyTemplate, so the parts are found before
            // first use.
            ApplyTemplate();
        }

        private Border _innerButton;
        private Border _rightLink;

        private bool _allowClear = true;

        public override void OnApplyTemplate()
        {
            _innerButton = GetTemplateChild("Border_Button") as Border;
            if(_innerButton != null)
            {
                _innerButton.ToolTip = Renmerix.CSContracts.Localization.Localizer.Localize("TOOLBAR-folder-48.png");

                _innerButton.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(ExternalClick);
            }

            _rightLink = GetTemplateChild("Border_TextBoxContainer") as Border;
            UpdateLink();

            base.OnApplyTemplate();
        }

        protected override void OnTextChanged(System.Windows.Controls.TextChangedEventArgs e)
        {
            UpdateLink();

            base.OnTextChanged(e);
        }

        /// <summary>
        /// Keeps this control's template and only fills in the placeholder text, unlike the base
        /// method, which swaps templates.
        /// </summary>
        public override void SetPlaceholder(string content)
        {
            ShowPlaceholder(content);
        }

        private void UpdateLink()
        {
            if (_innerButton != null)
                _innerButton.IsEnabled = !string.IsNullOrEmpty(this.Text);
        }

        public bool ValidateRequired(string placeholderName)
        {
            if (string.IsNullOrEmpty(this.Text))
            {
                Focus();

                // The alert key is the given prefix joined directly to the fixed suffix, so prefix
                // "Name" gives "NameTextBoxWithLinkOnRight_FilledValidationError".
                UserAlert.CreateValidationError(placeholderName + "TextBoxWithLinkOnRight_FilledValidationError", this);
                return false;
            }

            return true;
        }

        public bool GetValidationEnabled()
        {
            return _allowClear;
        }

        public void SetValidationEnabled(bool allow)
        {
            _allowClear = allow;

            UpdateAllowClear();
        }

        public System.Windows.Media.Brush ErrorBorderBrush
        {
            get
            {
                if(_rightLink != null)
                    return _rightLink.BorderBrush;

                return null;
            }
            set
            {
                if(_rightLink != null)
                    _rightLink.BorderBrush = value;
            }
        }

        private void UpdateAllowClear()
        {
            ApplyTemplate();

            Border allowClearBorderContainer = (Border)GetTemplateChild("Border_RightLinkContainer");
            if (allowClearBorderContainer != null)
            {
                // The right container is shown only while the flag set by SetValidationEnabled is
                // true.
                WpfUtil.SetVisibility(_allowClear, allowClearBorderContainer);
            }
        }

        private void ExternalClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // TextBox.Clear empties the text, and OnTextChanged then disables the button.
            Clear();
        }
    }
}
