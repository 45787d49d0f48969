using Renmerix.Controls;
using Renmerix.CSContracts.Localization;
using Renmerix.CSContracts.Parameters;
using Renmerix.CSContracts.Util;
using Renmerix.Util;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Renmerix.Parameters
{
    /// <summary>
    /// UI representation of a parameter.
    /// </summary>
    internal abstract class ParameterValueControlBase : UserControl
    {
        private Border _border;
        private Grid _grid;
        private TextBlockEx _tbTitle;
        private TextBlockEx _tbError;
        private bool _hasTitle;

        /// <summary>
        /// Gets or sets the value changed event, it is raised when the
        /// user has changed the value of control in the UI.
        /// </summary>
        public event EventHandler ValueChanged;

        /// <summary>
        /// Gets or sets the parameter this control is representing.
        /// </summary>
        public virtual ParameterBase Parameter
        {
            get
            {
                return _parameter;
            }
            set
            {
                // Title and note are applied only when a non-null parameter is set; setting null
                // keeps the old title and note in place.
                _parameter = value;

                if (_parameter != null)
                {
                    if (_hasTitle)
                    {
                        SetTitle(_parameter.DisplayName);
                    }

                    if (_parameter.HasNote)
                    {
                        // Each non-null assignment with a note adds another note row, so setting a
                        // parameter twice shows its note twice.
                        AddNote(_parameter.Note);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the name of the parameter currently in use. Can belong
        /// to a lower level task or the main task.
        /// </summary>
        public virtual string CurrentParameterName { get; set; } = string.Empty;

        /// <summary>
        /// Protected so derived controls and the base property share one field.
        /// </summary>
        protected ParameterBase _parameter;

        /// <summary>
        /// Initializes the control.
        /// </summary>
        /// <param name="hasTitle">True to show title.</param>
        /// <param name="content">Control content.</param>
        protected void Initialize(bool hasTitle, UIElement content)
        {
            // Has to be called once by each derived constructor before Parameter, AddNote or the
            // error methods, since they use _grid and _border.
            _hasTitle = hasTitle;

            _grid = new Grid();

            if (_hasTitle)
            {
                // Row 0 holds the title; without a title the content takes row 0.
                WpfUtil.AddGridRow(_grid);
                _tbTitle = ControlFactories.CreateTextBlockEx(string.Empty,
                    new Thickness(0, 0, 0, 5), HorizontalAlignment.Stretch,
                    VerticalAlignment.Center, false, true, true);
                _tbTitle.AddToGrid(_grid, 0, 0, 1, 1);
            }

            WpfUtil.AddGridRow(_grid);
            // Content goes in the last row, which is 1 with a title and 0 without.
            content.AddToGrid(_grid, 0, _grid.RowDefinitions.Count - 1, 1, 1);

            _border = ControlFactories.CreateBorder(_grid, "NormalBackgroundBrush",
                "NormalBorderBrush", new Thickness(0), null, null, null);

            Content = _border;
        }


        /// <summary>
        /// Called when the value changed.
        /// </summary>
        /// <param name="e">Event data.</param>
        protected virtual void OnValueChanged(EventArgs e)
        {
            ValueChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Localizes an (english language) string.
        /// </summary>
        /// <param name="str">String to localize.</param>
        /// <returns>Localized string.</returns>
        protected string Localize(string str)
        {
            return Localizer.Localize(this, str);
        }

        /// <summary>
        /// Adds a note to display below the parameter control.
        /// </summary>
        /// <param name="note">Note text.</param>
        public void AddNote(string note)
        {
            // Empty or null notes add no row.
            if (!string.IsNullOrEmpty(note))
            {
                WpfUtil.AddGridRow(_grid);
                new NoteControl
                {
                    Note = note,
                    Margin = new Thickness(0, 3, 0, 0)
                }.AddToGrid(_grid, 0, _grid.RowDefinitions.Count - 1, 1, 1);
            }
        }

        /// <summary>
        /// Add an error message.
        /// </summary>
        /// <param name="msg">Error message.</param>
        public void AddErrorMessage(string msg)
        {
            if (!string.IsNullOrEmpty(msg))
            {
                // Each call appends a row at the bottom, so remove the old error first; otherwise
                // only the newest message can be removed later.
                WpfUtil.AddGridRow(_grid);
                _tbError = ControlFactories.CreateTextBlockEx(msg,
                    new Thickness(0, 5, 0, 0), HorizontalAlignment.Stretch,
                    VerticalAlignment.Center, true, false, false);
                _tbError.AddToGrid(_grid, 0, _grid.RowDefinitions.Count - 1, 1, 1);

                // Switches to the error brushes and adds a visible border and padding around the
                // whole control.
                _border.Background = (System.Windows.Media.Brush)FindResource("ErrorBackgroundBrush");
                _border.BorderBrush = (System.Windows.Media.Brush)FindResource("ErrorBorderBrush");
                _border.BorderThickness = new Thickness(1);
                _border.Padding = new Thickness(5);
            }
        }

        /// <summary>
        /// Remove previously added error message.
        /// </summary>
        public void RemoveErrorMessage()
        {
            if (_tbError != null)
            {
                _grid.Children.Remove(_tbError);
                // Drops the last row, which assumes the error is still the bottom row and nothing
                // was added after it.
                _grid.RowDefinitions.RemoveAt(_grid.RowDefinitions.Count - 1);
                _tbError = null;

                _border.Background = (System.Windows.Media.Brush)FindResource("NormalBackgroundBrush");
                // Clears the border brush, so the frame stays hidden at zero thickness.
                _border.BorderBrush = null;
                _border.BorderThickness = new Thickness(0);
                _border.Padding = new Thickness(0);
            }
        }

        /// <summary>
        /// Sets the path to the project. Used for making relative
        /// paths absolute.
        /// </summary>
        public virtual string ProjectFilePath { set { } }

        /// <summary>
        /// Validates the value the user entered.
        /// </summary>
        /// <param name="beforeMessageCallback">
        /// The message box is about to open after validation failed.
        /// </param>
        /// <returns>Valid parameter or not.</returns>
        public virtual bool Validate(Action beforeMessageCallback = null)
        {
            // The base accepts any value; derived controls override this with their own checks.
            return true;
        }

        /// <summary>
        /// Gets or sets the value this control is representing.
        /// </summary>
        public virtual string Value { get; set; }

        /// <summary>
        /// Set parameter for additional data, like side content dockpanel for text parameters.
        /// </summary>
        /// <param name="parameter">Parameter.</param>
        public virtual void SetParameterForAdditionalData(ParameterBase parameter)
        { }

        /// <summary>
        /// Sets the title for the control.
        /// </summary>
        /// <param name="title">Title to set.</param>
        public virtual void SetTitle(string title)
        {
            // Controls built without a title have no title block, so the call does nothing.
            if (_hasTitle)
            {
                _tbTitle.Text = title;
            }
        }

        /// <summary>
        /// Gets or sets the parameters of the task currently in scope.
        /// </summary>
        public virtual ParameterCollection Parameters { get; set; }
    }
}
