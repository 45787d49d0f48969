using System;
using System.Linq;
using System.Windows;
using Renmerix.CSContracts.Util;

namespace Renmerix.Util
{
    /// <summary>
    /// Small helpers shared by the controls: drag thresholds and tooltip text.
    /// </summary>
    internal static class ControlsUtil
    {
        /// <summary>
        /// True when the pointer has moved further than deltaX horizontally or deltaY vertically;
        /// a missing delta is the system drag distance.
        /// </summary>
        public static bool IsBigMouseMove(Point ptStart, Point ptCurrent, double? deltaX = null, double? deltaY = null)
        {
            return Math.Abs(ptCurrent.X - ptStart.X) > (deltaX ?? SystemParameters.MinimumHorizontalDragDistance)
                || Math.Abs(ptCurrent.Y - ptStart.Y) > (deltaY ?? SystemParameters.MinimumVerticalDragDistance);
        }

        /// <summary>
        /// Tooltip text for a possibly multi-line value: at most maxLines lines, each cut to
        /// maxLineLength characters, with an ellipsis line when lines were left out.
        /// </summary>
        public static string GetMultilineToolTip(string text, int maxLines = 10, int maxLineLength = 150)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            string[] lines = text.Replace("\r\n", "\n").Split('\n');
            var shown = lines.Take(maxLines).Select(line => line.AbbreviateWithEllipsis(maxLineLength)).ToList();
            if (lines.Length > maxLines)
            {
                shown.Add("...");
            }
            return string.Join(Environment.NewLine, shown);
        }
    }
}
