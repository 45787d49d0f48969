/*
 * Shows a context menu directly under this host: opening first lets listeners cancel through
 * cancel-event arguments, then places the menu at the bottom of the host, and the menu's own
 * Closed event is passed on as the host's closed notification.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Views
{
    /// <summary>
    /// Popup host that shows a context menu below itself.
    /// </summary>
    internal sealed class ContextMenuHost : PopupHostBase
    {
        private ContextMenu menu;

        public ContextMenuHost()
        {
            Menu = new ContextMenu();
        }

        private void Menu_Closed(object sender, EventArgs e)
        {
            RaiseClosed();
        }

        public override void OpenMenu()
        {
            // Does nothing when no menu is set or it is already open, so the opening notification
            // is raised once per actual opening.
            if (menu != null && !menu.IsOpen)
            {
                var args = new CancelEventArgs();
                RaiseOpening(args);
                if (args.Cancel)
                    return;

                menu.PlacementTarget = this;
                menu.Placement = PlacementMode.Bottom;
                menu.IsOpen = true;
            }
        }

        public override void CloseMenu()
        {
            if (menu != null && menu.IsOpen)
            {
                menu.IsOpen = false;
            }
        }

        public ContextMenu Menu
        {
            get => menu;
            set
            {
                menu = value;
                menu.Closed += Menu_Closed;
            }
        }
    }
}
