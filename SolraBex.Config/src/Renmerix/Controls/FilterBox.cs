/*
 * Text box for filter input whose template provides a clear button, an outer border and a search
 * icon. The constructor applies the style and template at once so the template parts can be found
 * right away. The clear button is enabled only while there is text, and clicking it empties the
 * box. ShowFilterIcon and CustomBorderBrush act on the parts found in the template.
 */
using System.Windows;
using System.Windows.Controls;
using Renmerix.CSContracts;
using Renmerix.CSContracts.Localization;
using Renmerix.CSContracts.Util;

namespace Renmerix.Controls
{
    internal class FilterBox : TextBoxEx
    {
        private Border? _border;
        private Border _buttonBorder;

        private bool _showFilterIcon = true;
        public bool ShowFilterIcon
        {
            get
            {
                return _showFilterIcon;
            }
            set
            {
                _showFilterIcon = value;
                this.SetFilterIconVisibility();
            }
        }

        public FilterBox()
        {
            this.Style = (Style)this.FindResource("RenmerixFilterBoxStyle");

            // Applying the template here lets ShowFilterIcon and CustomBorderBrush reach their
            // parts before the control is first laid out.
            this.ApplyTemplate();
        }

        public override void OnApplyTemplate()
        {
            _buttonBorder = this.GetTemplateChild("PART_ButtonBorder") as Border;
            if (_buttonBorder is not null)
            {
                _buttonBorder.ToolTip = Localizer.Localize("Clear");
                _buttonBorder.MouseLeftButtonUp += (sender, e) => this.Clear();
            }

            _border = this.GetTemplateChild("PART_Border") as Border;
            this.SetAvailabilityOfControls();

            base.OnApplyTemplate();
        }

        protected override void OnTextChanged(System.Windows.Controls.TextChangedEventArgs e)
        {
            this.SetAvailabilityOfControls();
            base.OnTextChanged(e);
        }

        private void SetAvailabilityOfControls()
        {
            if (_buttonBorder != null)
            {
                // With empty or null Text the clear button is disabled, so after a click on it
                // clears the box, the resulting text change disables it again.
                _buttonBorder.IsEnabled = !string.IsNullOrEmpty(this.Text);
            }
        }

        public bool ValidateRequired(string fieldName)
        {
            if (string.IsNullOrEmpty(this.Text))
            {
                this.Focus();
                // Focus moves first so the user lands on the empty field; any non-empty text
                // passes, whitespace included.
                MessageBoxHelper.ErrorMessageBox(fieldName + " is not specified.", this);

                return false;
            }

            return true;
        }

        public System.Windows.Media.Brush? CustomBorderBrush
        {
            get
            {
                // Without the PART_Border part the getter returns null and the setter does
                // nothing.
                return _border?.BorderBrush;
            }
            set
            {
                if (_border != null)
                {
                    _border.BorderBrush = value;
                }
            }
        }

        private void SetFilterIconVisibility()
        {
            // ApplyTemplate is called in case the template is not yet built, since the icon part
            // exists only after that.
            this.ApplyTemplate();
            var searchIconBorder = (Border)this.GetTemplateChild("PART_SearchIconBorder");
            if (searchIconBorder != null)
            {
                WpfUtil.SetVisibility(_showFilterIcon, searchIconBorder);
            }
        }
    }
}
