/*
 * Builds WPF controls in one call each: a factory creates a new control, sets its content, margin
 * (zero when none is given), alignments and optional sizes, attaches any handlers passed, and
 * returns it without adding it to a tree. Both text block kinds share one generic initializer, and
 * most sized controls share SetSize. Handlers go on after the initial values, so creating a
 * control raises none of them. Brushes for borders and templates for image buttons are found by
 * resource key.
 */
using Renmerix.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace Renmerix.Util
{
    /// <summary>
    /// Creates the library's controls with the margins, alignments, resources and handlers most
    /// callers need, so code-built layouts stay short.
    /// </summary>
    internal static class ControlFactories
    {
        /// <summary>
        /// Defaults give a left-aligned, vertically centered, single-line, untrimmed block of
        /// normal weight with zero margin.
        /// </summary>
        public static TextBlock CreateTextBlock(string text,
            Thickness? margin = null,
            HorizontalAlignment horizontalAlignment = HorizontalAlignment.Left,
            VerticalAlignment verticalAlignment = VerticalAlignment.Center,
            bool wrap = false,
            bool trim = false,
            bool bold = false)
        {
            return InitializeTextBlock(new TextBlock(), text, margin, horizontalAlignment, verticalAlignment, wrap, trim, bold);
        }

        /// <summary>
        /// Same settings on a TextBlockEx, which the initializer takes through its TextBlock
        /// constraint.
        /// </summary>
        public static TextBlockEx CreateTextBlockEx(string text,
            Thickness? margin = null,
            HorizontalAlignment horizontalAlignment = HorizontalAlignment.Left,
            VerticalAlignment verticalAlignment = VerticalAlignment.Center,
            bool wrap = false,
            bool trim = false,
            bool bold = false)
        {
            return InitializeTextBlock(new TextBlockEx(), text, margin, horizontalAlignment, verticalAlignment, wrap, trim, bold);
        }

        /// <summary>
        /// Generic so each factory gets back the concrete type it passed in, without a cast; the
        /// block is changed in place and returned.
        /// </summary>
        private static T InitializeTextBlock<T>(T textBlock, string text, Thickness? margin,
            HorizontalAlignment horizontalAlignment, VerticalAlignment verticalAlignment,
            bool wrap, bool trim, bool bold) where T : TextBlock
        {
            // Null text becomes the empty string, so Text is never null after this.
            textBlock.Text = text ?? string.Empty;
            // A local value here overrides any margin a style would give; null means zero on all
            // sides.
            textBlock.Margin = margin ?? new Thickness(0);
            textBlock.HorizontalAlignment = horizontalAlignment;
            textBlock.VerticalAlignment = verticalAlignment;
            // Each flag maps to one setting: true gives Wrap or a character ellipsis where the
            // text is cut, false gives NoWrap or no trimming.
            textBlock.TextWrapping = wrap ? TextWrapping.Wrap : TextWrapping.NoWrap;
            textBlock.TextTrimming = trim ? TextTrimming.CharacterEllipsis : TextTrimming.None;
            // False leaves the font weight untouched, so an inherited or styled weight stays.
            if (bold)
            {
                textBlock.FontWeight = FontWeights.Bold;
            }
            return textBlock;
        }

        /// <summary>
        /// Stretch.Uniform scales the picture to fit while keeping its aspect ratio; a null source
        /// gives an empty image.
        /// </summary>
        public static Image CreateImage(ImageSource source = null,
            double? width = null,
            double? height = null,
            Thickness? margin = null,
            HorizontalAlignment horizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment verticalAlignment = VerticalAlignment.Center)
        {
            var image = new Image
            {
                Source = source,
                Stretch = Stretch.Uniform,
                Margin = margin ?? new Thickness(0),
                HorizontalAlignment = horizontalAlignment,
                VerticalAlignment = verticalAlignment
            };
            // A missing width or height stays unset (NaN, auto size); for example width 32 alone
            // gives a 32-wide image whose height follows the picture's proportions.
            if (width.HasValue)
            {
                image.Width = width.Value;
            }
            if (height.HasValue)
            {
                image.Height = height.Value;
            }
            return image;
        }

        /// <summary>
        /// Buttons default to the right and vertically centered; the text becomes plain string
        /// content.
        /// </summary>
        public static Button CreateButton(string text,
            double? width = null,
            double? height = null,
            Thickness? margin = null,
            Thickness? padding = null,
            HorizontalAlignment horizontalAlignment = HorizontalAlignment.Right,
            VerticalAlignment verticalAlignment = VerticalAlignment.Center,
            RoutedEventHandler click = null)
        {
            var button = new Button
            {
                Content = text,
                Margin = margin ?? new Thickness(0),
                HorizontalAlignment = horizontalAlignment,
                VerticalAlignment = verticalAlignment
            };
            // Padding is set only when given, so otherwise the template's or style's padding stays
            // in force.
            if (padding.HasValue)
            {
                button.Padding = padding.Value;
            }
            SetSize(button, width, height);
            if (click != null)
            {
                button.Click += click;
            }
            return button;
        }

        /// <summary>
        /// Without a style key the button keeps the flat toolbar template; a style key names the
        /// button template to use instead (e.g. the bordered "RenmerixButton").
        /// </summary>
        public static ImageButton CreateImageButton(ImageSource image,
            string toolTip = null,
            double? width = null,
            double? height = null,
            double imageWidth = 16,
            double imageHeight = 16,
            Thickness? margin = null,
            Thickness? padding = null,
            string styleKey = null,
            HorizontalAlignment horizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment verticalAlignment = VerticalAlignment.Center,
            RoutedEventHandler click = null)
        {
            // The image is drawn at 16 by 16 unless other sizes are given; these are separate from
            // the button's own optional width and height.
            var button = new ImageButton
            {
                Image = image,
                ImageWidth = imageWidth,
                ImageHeight = imageHeight,
                Margin = margin ?? new Thickness(0),
                HorizontalAlignment = horizontalAlignment,
                VerticalAlignment = verticalAlignment
            };
            // An empty or null tooltip leaves ToolTip unset, so no empty tip appears on hover.
            if (!string.IsNullOrEmpty(toolTip))
            {
                button.ToolTip = toolTip;
            }
            if (padding.HasValue)
            {
                button.Padding = padding.Value;
            }
            if (!string.IsNullOrEmpty(styleKey))
            {
                // The new button has no parent yet, so FindResource searches its own resources,
                // then the application's and the theme's; a missing key throws, and a resource
                // that is not a ControlTemplate fails the cast.
                button.Template = (ControlTemplate)button.FindResource(styleKey);
            }
            SetSize(button, width, height);
            if (click != null)
            {
                button.Click += click;
            }
            return button;
        }

        /// <summary>
        /// The content is used as given (text or an element); the tag usually names the item the
        /// box stands for. checked_ handles both Checked and Unchecked.
        /// </summary>
        public static CheckBoxEx CreateCheckBox(object content = null,
            bool? isChecked = false,
            Thickness? margin = null,
            object tag = null,
            RoutedEventHandler click = null,
            RoutedEventHandler checked_ = null,
            RoutedEventHandler checkedCallback = null,
            RoutedEventHandler uncheckedCallback = null)
        {
            // A null isChecked shows the indeterminate state; IsThreeState stays false, so a user
            // click never brings that state back.
            var checkBox = new CheckBoxEx
            {
                Content = content,
                IsChecked = isChecked,
                Margin = margin ?? new Thickness(0),
                Tag = tag
            };
            // The initial state is set before the handlers are attached, so creating the box
            // raises nothing.
            if (click != null)
            {
                checkBox.Click += click;
            }
            if (checked_ != null)
            {
                // checked_ is added to both events, so it runs on every change; when
                // checkedCallback is also given, both run on Checked, checked_ first because it
                // was added first.
                checkBox.Checked += checked_;
                checkBox.Unchecked += checked_;
            }
            if (checkedCallback != null)
            {
                checkBox.Checked += checkedCallback;
            }
            if (uncheckedCallback != null)
            {
                checkBox.Unchecked += uncheckedCallback;
            }
            return checkBox;
        }

        /// <summary>
        /// No content and no group name are set; radio buttons in the same parent panel still form
        /// one group by default.
        /// </summary>
        public static RadioButton CreateRadioButton(Thickness? margin = null)
        {
            return new RadioButton
            {
                Margin = margin ?? new Thickness(0),
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Center
            };
        }

        /// <summary>
        /// The text sits in a wrapping text block, so long options wrap instead of being cut.
        /// </summary>
        public static RadioButton CreateRadioButtonWithTextBlock(string text,
            Thickness margin,
            HorizontalAlignment horizontalAlignment,
            VerticalAlignment verticalAlignment,
            RoutedEventHandler checked_ = null)
        {
            // CreateRadioButton's alignments are overwritten next, so from it only the margin is
            // kept.
            RadioButton radioButton = CreateRadioButton(margin);
            radioButton.HorizontalAlignment = horizontalAlignment;
            radioButton.VerticalAlignment = verticalAlignment;
            // The inner block stretches and wraps, so its wrap width is the width the radio button
            // gets from its parent.
            radioButton.Content = CreateTextBlock(text, null, HorizontalAlignment.Stretch, VerticalAlignment.Center, true);
            if (checked_ != null)
            {
                radioButton.Checked += checked_;
            }
            return radioButton;
        }

        /// <summary>
        /// Brushes are resource references, so the border follows the keys' current values.
        /// </summary>
        public static Border CreateBorder(UIElement child,
            string backgroundKey = null,
            string borderKey = null,
            Thickness? borderThickness = null,
            Thickness? margin = null,
            CornerRadius? cornerRadius = null,
            Thickness? padding = null)
        {
            // Border thickness defaults to 1 even without a border brush; a brushless border draws
            // nothing but still takes that space in layout.
            var border = new Border
            {
                Child = child,
                BorderThickness = borderThickness ?? new Thickness(1),
                Margin = margin ?? new Thickness(0),
                CornerRadius = cornerRadius ?? new CornerRadius(0),
                Padding = padding ?? new Thickness(0)
            };
            if (!string.IsNullOrEmpty(backgroundKey))
            {
                // A dynamic reference: the brush changes when the resource under the key is
                // replaced, and a key not found leaves the background unset, with no exception.
                border.SetResourceReference(Border.BackgroundProperty, backgroundKey);
            }
            if (!string.IsNullOrEmpty(borderKey))
            {
                border.SetResourceReference(Border.BorderBrushProperty, borderKey);
            }
            return border;
        }

        /// <summary>
        /// Content scrolling is on by default so contents that implement IScrollInfo do their own
        /// scrolling.
        /// </summary>
        public static ScrollViewerEx CreateScrollViewerEx(UIElement content,
            bool canContentScroll = true,
            Thickness? padding = null,
            ScrollBarVisibility horizontalScrollBarVisibility = ScrollBarVisibility.Disabled,
            ScrollBarVisibility verticalScrollBarVisibility = ScrollBarVisibility.Auto)
        {
            // With the horizontal bar disabled by default, the content is measured to the viewport
            // width, so it wraps or clips instead of scrolling sideways.
            return new ScrollViewerEx
            {
                Content = content,
                CanContentScroll = canContentScroll,
                Padding = padding ?? new Thickness(0),
                HorizontalScrollBarVisibility = horizontalScrollBarVisibility,
                VerticalScrollBarVisibility = verticalScrollBarVisibility
            };
        }

        public static TextBoxEx CreateSingleLineTextBoxEx(string text = "",
            double? width = null,
            double? height = null,
            Thickness? margin = null,
            HorizontalAlignment horizontalAlignment = HorizontalAlignment.Stretch,
            VerticalAlignment verticalAlignment = VerticalAlignment.Center,
            TextChangedEventHandler textChanged = null,
            bool isReadOnly = false)
        {
            // AcceptsReturn false and NoWrap keep the box to one line; a null text becomes empty.
            var textBox = new TextBoxEx
            {
                Text = text ?? string.Empty,
                Margin = margin ?? new Thickness(0),
                HorizontalAlignment = horizontalAlignment,
                VerticalAlignment = verticalAlignment,
                IsReadOnly = isReadOnly,
                AcceptsReturn = false,
                TextWrapping = TextWrapping.NoWrap
            };
            SetSize(textBox, width, height);
            // Attached after Text is set, so the initial text raises no TextChanged to this
            // handler.
            if (textChanged != null)
            {
                textBox.TextChanged += textChanged;
            }
            return textBox;
        }

        public static StackPanel CreateStackPanel(Orientation orientation,
            HorizontalAlignment hAlign = HorizontalAlignment.Stretch,
            VerticalAlignment vAlign = VerticalAlignment.Stretch,
            Brush background = null)
        {
            // A null background leaves the panel's empty areas not hit-testable; pass a brush,
            // even a transparent one, to catch mouse input there.
            return new StackPanel
            {
                Orientation = orientation,
                HorizontalAlignment = hAlign,
                VerticalAlignment = vAlign,
                Background = background
            };
        }

        public static DockPanel CreateDockPanel(bool lastChildFill = true)
        {
            // With LastChildFill true the last child added fills the space the earlier docked
            // children leave.
            return new DockPanel { LastChildFill = lastChildFill };
        }

        public static HyperlinkLabel CreateHyperlinkLabel(string text,
            Thickness? margin = null,
            RoutedEventHandler click = null,
            object tag = null,
            VerticalAlignment verticalAlignment = VerticalAlignment.Center)
        {
            // The tag travels on the label, so a shared click handler can read it from the sender.
            var label = new HyperlinkLabel
            {
                Margin = margin ?? new Thickness(0),
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = verticalAlignment,
                Tag = tag
            };
            label.LinkText = text;
            if (click != null)
            {
                label.Click += click;
            }
            return label;
        }

        public static MenuItem CreateMenuItem(string header, RoutedEventHandler click = null)
        {
            var menuItem = new MenuItem { Header = header };
            if (click != null)
            {
                menuItem.Click += click;
            }
            return menuItem;
        }

        public static DispatcherTimer CreateDispatcherTimer(int intervalMilliseconds, bool start, EventHandler tick)
        {
            // The timer belongs to the calling thread's dispatcher, so Tick runs on that thread; a
            // negative interval throws ArgumentOutOfRangeException, and 500 gives about two ticks
            // a second.
            var timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(intervalMilliseconds) };
            timer.Tick += tick;
            // With start false the caller must call Start; the handler is attached either way.
            if (start)
            {
                timer.Start();
            }
            return timer;
        }

        /// <summary>
        /// Only given values are written, so an omitted width or height keeps the element's auto
        /// (NaN) size or its style's value.
        /// </summary>
        private static void SetSize(FrameworkElement element, double? width, double? height)
        {
            if (width.HasValue)
            {
                element.Width = width.Value;
            }
            if (height.HasValue)
            {
                element.Height = height.Value;
            }
        }
    }
}
