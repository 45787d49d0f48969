// Stand-in for the outside Renmerix.Wpf.Common.Utils.WpfUtil (window extension helpers): called members only.
using System.Windows;

namespace Renmerix.Wpf.Common.Utils
{
    public static partial class WpfUtil
    {
        public static void RemoveWindowMinimizeButton(this Window window)
        {
            WindowStyleUtil.RemoveStyle(window, WindowStyleUtil.WS_MINIMIZEBOX);
        }

        public static void RemoveWindowMaximizeButton(this Window window)
        {
            WindowStyleUtil.RemoveStyle(window, WindowStyleUtil.WS_MAXIMIZEBOX);
        }
    }
}
