/*
 * A TextBlock that shows its full text as a tooltip only when the text is cut off on a single
 * line. The tooltip is recomputed when the size or the text changes. The text-change listener is
 * attached on Loaded and removed on Unloaded, so it exists only while the element is in the tree.
 * The foreground also switches between two brush resources when the element is enabled or
 * disabled.
 */
using Renmerix.CSContracts;
using Renmerix.CSContracts.Util;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Renmerix.Controls
{
    /// <summary>
    /// A text block control that automatically computes its tooltip
    /// </summary>
    internal class TextBlockEx : TextBlock
    {
        /// <summary>
        /// Kept so that Unloaded removes the handler from the same descriptor it was added to.
        /// </summary>
        private DependencyPropertyDescriptor? _textChanged;

        public TextBlockEx()
        {
            SizeChanged += (s, e) => { ComputeAutoToolTip((TextBlockEx)s); };
            IsEnabledChanged += (s, e) =>
            {
                Foreground = IsEnabled ? (Brush)FindResource("ControlTextBrush") : (Brush)FindResource("DisabledTextBrush");
            };

            Loaded += control_Loaded;
            Unloaded += control_Unloaded;
        }

        private void control_Loaded(object sender, RoutedEventArgs e)
        {
            _textChanged = DependencyPropertyDescriptor.FromProperty(TextBlock.TextProperty, typeof(TextBlock));
            _textChanged?.AddValueChanged(this, control_TextChanged);
        }

        private void control_Unloaded(object sender, RoutedEventArgs e)
        {
            _textChanged?.RemoveValueChanged(this, control_TextChanged);
            _textChanged = null;
        }

        private void control_TextChanged(object? sender, EventArgs e)
        {
            ComputeAutoToolTip(this);
        }

        private static void ComputeAutoToolTip(TextBlock textBlock)
        {
            // No tooltip while the text is empty, before layout gives the block a width, or when
            // wrapping is on, since wrapped text isn't cut off horizontally.
            if (string.IsNullOrEmpty(textBlock.Text) || textBlock.ActualWidth == 0 || textBlock.TextWrapping != TextWrapping.NoWrap)
            {
                ToolTipService.SetToolTip(textBlock, null);
                return;
            }

            // Measuring with unlimited space gives the text's natural one-line width. For example,
            // an 80-unit-wide block with a desired width of 120 gets a tooltip, limited by
            // AbbreviateWithEllipsis(150).
            textBlock.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            double textWidth = textBlock.DesiredSize.Width;

            if (textBlock.ActualWidth < textWidth)
            {
                ToolTipService.SetToolTip(textBlock, textBlock.Text.AbbreviateWithEllipsis(150));
            }
            else
            {
                ToolTipService.SetToolTip(textBlock, null);
            }

        }
    }
}
