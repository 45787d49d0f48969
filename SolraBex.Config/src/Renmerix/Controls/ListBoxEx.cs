/*
 * List box whose item template is built in code from binding paths given to Initialize, so callers
 * construct it first and then call Initialize to get a visible row layout. A style on each item
 * container routes the container's mouse and context-menu events to private handlers. These raise
 * item-level events: double click, mouse up, a check box toggle, a drag-sized move after a left
 * press, and context menu opening. The template part "PART_Border" is captured when the template
 * is applied and backs the custom border brush and thickness properties.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

using Renmerix.CSContracts;
using Renmerix.CSContracts.Util;
using Renmerix.Util;

namespace Renmerix.Controls
{
    /// <summary>
    /// This list box does multi line templates with TextBlocks and CheckBoxes, CheckBoxes are toggled by double click on the item.
    /// </summary>
    internal class ListBoxEx : ListBox
    {
        /// <summary>
        /// Filled from the template part in OnApplyTemplate and null until then, or when the
        /// template lacks a Border of that name; the custom border properties do nothing while it
        /// is null.
        /// </summary>
        private System.Windows.Controls.Border _border = null;

        // multi line support
        protected string _bindingPath = string.Empty;
        /// <summary>
        /// Each path is a Binding path resolved against the row's data item; a null or empty path
        /// means that property is left unbound.
        /// </summary>
        protected string _checkPath = string.Empty;
        protected string _toolTipPath = string.Empty;
        protected string _imagePath = string.Empty;
        protected string _imageToolTipPath = string.Empty;

        public ListBoxEx()
        {
            // FindResource throws when a key does not resolve, so the control must be created
            // where "RenmerixListBoxStyle", "RenmerixListBoxItemStyle", "NormalBorderBrush" and
            // "RenmerixCheckBox" are reachable.
            Style = (Style)FindResource("RenmerixListBoxStyle");

            // set a custom ListBox item style
            ItemContainerStyle = new Style(typeof(ListBoxItem));
            // Basing the new style on the shared item style keeps the common look while the
            // setters below add the per-container handlers.
            ItemContainerStyle.BasedOn = (Style)FindResource("RenmerixListBoxItemStyle");
            ItemContainerStyle.Setters.Add(new EventSetter(Control.MouseDoubleClickEvent, new MouseButtonEventHandler(this.HandleItemDoubleClick)));
            ItemContainerStyle.Setters.Add(new EventSetter(UIElement.PreviewMouseDownEvent, new MouseButtonEventHandler(this.HandleItemPreviewMouseDown)));
            ItemContainerStyle.Setters.Add(new EventSetter(UIElement.PreviewMouseMoveEvent, new MouseEventHandler(this.HandleItemPreviewMouseMove)));
            ItemContainerStyle.Setters.Add(new EventSetter(UIElement.PreviewMouseUpEvent, new MouseButtonEventHandler(this.HandleItemPreviewMouseUp)));
            ItemContainerStyle.Setters.Add(new EventSetter(ContextMenuOpeningEvent, new ContextMenuEventHandler(this.HandleItemContextMenuOpening)));

            // Forces the template now so OnApplyTemplate has set _border before CustomBorderBrush
            // is assigned below; without it that assignment would silently do nothing.
            ApplyTemplate();

            CustomBorderBrush = (Brush)FindResource("NormalBorderBrush");
        }

        /// <summary>
        /// Replaces ItemTemplate on every call. With hasCheckBoxes each row is a check box bound to
        /// checkPath beside a text block bound to bindingPath with a tooltip from toolTipPath;
        /// without it the row is only a text block bound to bindingPath and toolTipPath is not
        /// applied. Example: Initialize(true, "Name", "Enabled") shows a check box for each item's
        /// Enabled next to its Name.
        /// </summary>
        public void Initialize(bool hasCheckBoxes = false,
                               string bindingPath = null,
                               string checkPath = null,
                               string toolTipPath = null,
                               string imagePath = null,
                               string imageToolTipPath = null)
        {
            _hasCheckBoxes = hasCheckBoxes;
            _bindingPath = bindingPath;
            _checkPath = checkPath;
            _toolTipPath = toolTipPath;
            _imagePath = imagePath;
            _imageToolTipPath = imageToolTipPath;
            InitializeItemTemplate();
        }

        public override void OnApplyTemplate()
        {
            _border = GetTemplateChild("PART_Border") as Border;

            base.OnApplyTemplate();
        }

        /// <summary>
        /// The built template is both assigned to ItemTemplate and returned.
        /// </summary>
        private DataTemplate InitializeItemTemplate()
        {
            DataTemplate dataTemplate = new DataTemplate();
            dataTemplate.VisualTree = CreateItemFactory();
            ItemTemplate = dataTemplate;

            return dataTemplate;
        }

        // mouse related events
        // ----------------------------------------------------------------------------------------------------
        private void HandleItemDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The container's Content is passed as the event object; Handled stops the double
            // click from bubbling further up.
            OnItemDoubleClick(new ObjectEventArgs(((ListBoxItem)sender).Content));
            e.Handled = true;
        }

        /// <summary>
        /// ScrollIntoView follows the selection, so the row at index becomes visible after it is
        /// selected.
        /// </summary>
        public void SelectAndScrollTo(int index)
        {
            SelectedIndex = index;
            ScrollIntoView(SelectedItem);
        }

        // get / set
        // ----------------------------------------------------------------------------------------------------
        public string SelectedStringValue => SelectedItem?.ToString();

        /// <summary>
        /// Reads null and ignores writes while no border part has been found.
        /// </summary>
        public Brush CustomBorderBrush
        {
            get => _border?.BorderBrush;

            set
            {
                if(_border != null)
                {
                    _border.BorderBrush = value;
                }
            }
        }

        /// <summary>
        /// Reports a zero thickness while no border part has been found.
        /// </summary>
        public Thickness CustomBorderThickness
        {
            get
            {
                if(_border == null)
                {
                    return new Thickness(0);
                }

                return _border.BorderThickness;
            }

            set
            {
                if(_border != null)
                {
                    _border.BorderThickness = value;
                }
            }
        }

        public event ObjectEventHandler ItemDoubleClick;
        public event ObjectEventHandler ItemPreviewMouseUp;
        public event ObjectEventHandler CheckedChanged;

        /// <summary>
        /// Raised at most once per left press, when the pointer has moved far enough from the press
        /// point; BigMouseMoveDelta is passed as both the horizontal and the vertical threshold,
        /// and _ptStartMove holds the press point or null when no press is pending.
        /// </summary>
        public event MouseEventHandler BigMouseMove;
        private const int BigMouseMoveDelta = 3;
        private Point? _ptStartMove = null;

        // context menu handling
        // ----------------------------------------------------------------------------------------------------
        public event ContextMenuEventHandler ItemContextMenuOpening;
        /// <summary>
        /// Write-only; each assignment adds a ContextMenu setter to the item container style, and
        /// null clears the menu for containers created afterwards. WPF seals a style once it is in
        /// use, after which adding setters throws, so this must be set before item containers are
        /// generated.
        /// </summary>
        public ContextMenu ItemContextMenu
        {
            set
            {
                if(value != null)
                {
                    ItemContainerStyle.Setters.Add(new Setter(FrameworkElement.ContextMenuProperty, value));
                }
                else
                {
                    ItemContainerStyle.Setters.Add(new Setter(FrameworkElement.ContextMenuProperty, null));
                }
            }
        }

        /// <summary>
        /// The sender passed on is the ListBoxItem, not this list box.
        /// </summary>
        private void HandleItemContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            OnItemContextMenuOpening(sender, e);
        }

        private bool _hasCheckBoxes = false;

        // sets the selected item also on a right mouse click
        private void HandleItemPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // In Multiple or Extended mode the list's own selection handling is left alone, and no
            // press point is recorded, so BigMouseMove is not raised in those modes.
            if(SelectionMode != System.Windows.Controls.SelectionMode.Single)
            {
                return;
            }

            if(sender is ListBoxItem item)
            {
                SelectedItem = item;
                item.IsSelected = true;
            }

            // will be checked when mouse is moved later
            if(e.LeftButton == MouseButtonState.Pressed)
            {
                // Stored in list coordinates so the move handler can measure distance against
                // positions taken relative to the same element.
                _ptStartMove = e.GetPosition(this);
            }
        }

        // detect very big mouse move
        private void HandleItemPreviewMouseMove(object sender, MouseEventArgs e)
        {
            // All three conditions must hold: the left button is still down, a press point is
            // pending, and the distance reaches the threshold.
            if(e.LeftButton == MouseButtonState.Pressed && _ptStartMove.HasValue &&
                 ControlsUtil.IsBigMouseMove(_ptStartMove.Value, e.GetPosition(this), BigMouseMoveDelta, BigMouseMoveDelta))
            {
                // prevents that the big mouse move event is fired multiple times
                _ptStartMove = null;
                OnBigMouseMove(e);
            }
        }

        private void HandleItemPreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // necessary for the rare case that only the mouse up event is detected
            _ptStartMove = null;
            // The container's Content is the row's data item for generated containers.
            OnItemPreviewMouseUp(new ObjectEventArgs(((ListBoxItem)sender).Content));
        }

        // MULTI LINE SUPPORT
        // ----------------------------------------------------------------------------------------------------
        // multi line support
        // ----------------------------------------------------------------------------------------------------
        protected virtual FrameworkElementFactory CreateItemFactory()
        {
            // Virtual so derived lists can compose other row layouts from the protected factory
            // helpers below.
            if(_hasCheckBoxes)
            {
                FrameworkElementFactory fefPanelStack = CreateStackPanelFactory();
                fefPanelStack.AppendChild(CreateCheckBoxFactory(_checkPath));
                fefPanelStack.AppendChild(CreateTextBlockFactory(_bindingPath, _toolTipPath));
                return fefPanelStack;
            }

            return CreateTextBlockFactory(_bindingPath);
        }

        protected FrameworkElementFactory CreateStackPanelFactory()
        {
            // Horizontal so the check box sits to the left of the text on one line.
            FrameworkElementFactory fefFactory = new FrameworkElementFactory(typeof(StackPanel));
            fefFactory.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            return fefFactory;
        }

        protected FrameworkElementFactory CreateTextBlockFactory(string bindingPath = null,
                                                                 string toolTipPath = null,
                                                                 bool fontBold = false,
                                                                 int padding = 0)
        {
            FrameworkElementFactory fefFactory = new FrameworkElementFactory(typeof(TextBlock));
            // Names the element inside the row template, so it can be located by name within each
            // generated row.
            fefFactory.SetValue(TextBlock.NameProperty, "textBlock");

            if(fontBold)
            {
                fefFactory.SetValue(TextBlock.FontWeightProperty, FontWeights.Bold);
            }

            // padding is applied on all four sides; the default 0 gives no inner spacing.
            fefFactory.SetValue(TextBlock.PaddingProperty, new Thickness(padding));
            fefFactory.SetValue(TextBlock.VerticalAlignmentProperty, VerticalAlignment.Center);

            // The binding has no explicit source, so it resolves against the row's DataContext,
            // which is the data item.
            if (!string.IsNullOrEmpty(bindingPath))
            {
                Binding binding = new Binding(bindingPath);
                fefFactory.SetBinding(TextBlock.TextProperty, binding);
            }

            if (!string.IsNullOrEmpty(toolTipPath))
            {
                Binding binding = new Binding(toolTipPath);
                fefFactory.SetBinding(TextBlock.ToolTipProperty, binding);
            }

            return fefFactory;
        }

        protected FrameworkElementFactory CreateCheckBoxFactory(string checkPath = null)
        {
            FrameworkElementFactory fefFactory = new FrameworkElementFactory(typeof(CheckBox));
            fefFactory.SetValue(CheckBox.NameProperty, "checkBox");
            // Not focusable, so keyboard focus stays on the ListBoxItem rather than moving into
            // the check box.
            fefFactory.SetValue(CheckBox.FocusableProperty, false);
            fefFactory.SetValue(CheckBox.MarginProperty, new Thickness(3));
            // The check box template comes from resources, so the "RenmerixCheckBox" key must
            // resolve or FindResource throws.
            fefFactory.SetValue(CheckBox.TemplateProperty, (ControlTemplate)FindResource("RenmerixCheckBox"));
            fefFactory.SetValue(CheckBox.VerticalAlignmentProperty, VerticalAlignment.Center);
            // add binding
            if(!string.IsNullOrEmpty(checkPath))
            {
                // Binding IsChecked to checkPath lets a click on the check box write back to the
                // item's property.
                Binding bindingCheck = new Binding(checkPath);
                fefFactory.SetBinding(CheckBox.IsCheckedProperty, bindingCheck);
            }

            // add event to create special event if the check status has been changed
            fefFactory.AddHandler(CheckBox.CheckedEvent, new RoutedEventHandler(checkBox_CheckedChanged));
            // Checked and Unchecked share one handler, so listeners receive a single
            // CheckedChanged event for either direction.
            fefFactory.AddHandler(CheckBox.UncheckedEvent, new RoutedEventHandler(checkBox_CheckedChanged));
            return fefFactory;
        }

        protected FrameworkElementFactory CreateImageFactory(string imagePath = null,
                                                             string imageToolTipPath = null)
        {
            FrameworkElementFactory fefFactory = new FrameworkElementFactory(typeof(Image));
            fefFactory.SetValue(Image.NameProperty, "image");
            fefFactory.SetValue(Image.FocusableProperty, false);
            fefFactory.SetValue(Image.MarginProperty, new Thickness(3));
            fefFactory.SetValue(Image.VerticalAlignmentProperty, VerticalAlignment.Center);

            if (!string.IsNullOrEmpty(imagePath))
            {
                Binding binding = new Binding(imagePath);
                fefFactory.SetBinding(Image.SourceProperty, binding);
            }

            if (!string.IsNullOrEmpty(imageToolTipPath))
            {
                Binding binding = new Binding(imageToolTipPath);
                fefFactory.SetBinding(Image.ToolTipProperty, binding);
            }

            return fefFactory;
        }

        private void checkBox_CheckedChanged(object sender, RoutedEventArgs e)
        {
            // set the listbox item as the selection
            ListBoxItem liParent = WpfUtil.FindParentByType<ListBoxItem>((CheckBox)sender);
            // Focusing the parent row moves keyboard focus to the row whose check box was toggled.
            liParent.Focus();
            // Maps the container back to its data item, which is what CheckedChanged receives.
            object item = ItemContainerGenerator.ItemFromContainer(liParent);
            OnCheckedChanged(new ObjectEventArgs(item));
        }

        /// <summary>
        /// Each On method raises its event only when there are subscribers; derived lists can
        /// override them to intercept the events.
        /// </summary>
        protected virtual void OnItemDoubleClick(ObjectEventArgs e) => ItemDoubleClick?.Invoke(this, e);

        protected virtual void OnItemPreviewMouseUp(ObjectEventArgs e) => ItemPreviewMouseUp?.Invoke(this, e);

        protected virtual void OnCheckedChanged(ObjectEventArgs e) => CheckedChanged?.Invoke(this, e);

        protected virtual void OnBigMouseMove(MouseEventArgs e) => BigMouseMove?.Invoke(this, e);
        
        /// <summary>
        /// Unlike the other raise methods, the sender given to listeners is the item container
        /// passed in, not this list box.
        /// </summary>
        protected virtual void OnItemContextMenuOpening(object item, ContextMenuEventArgs e) => ItemContextMenuOpening?.Invoke(item, e);
    }
}
