/*
 * Shows a context menu as a drop-down below this control. OpenMenu first raises the base opening
 * hook, which can cancel the opening, and the menu's Closed event is forwarded to the base closed
 * hook.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Editors
{
    internal sealed class ContextMenuHost : DropDownControlBase
    {
        private ContextMenu _contextMenu;

        public ContextMenuHost()
        {
            // Starts with an empty menu, so the Closed handler is attached from construction on.
            ContextMenuItems = new ContextMenu();
        }

        private void ContextMenu_Closed(object sender, RoutedEventArgs e)
        {
            OnMenuClosed();
        }

        public override void OpenMenu()
        {
            // Opening a menu that is already open does nothing and raises no opening hook.
            if (_contextMenu != null && !_contextMenu.IsOpen)
            {
                CancelEventArgs args = new CancelEventArgs();
                OnMenuOpening(args);
                if (args.Cancel)
                    return;

                // Anchoring to this control with bottom placement drops the menu directly below
                // it.
                _contextMenu.PlacementTarget = this;
                _contextMenu.Placement = PlacementMode.Bottom;
                _contextMenu.IsOpen = true;
            }
        }

        public override void CloseMenu()
        {
            if (_contextMenu != null && _contextMenu.IsOpen)
            {
                _contextMenu.IsOpen = false;
            }
        }

        public ContextMenu ContextMenuItems
        {
            get
            {
                return _contextMenu;
            }
            // A null value throws here. The Closed handler is removed from the previous menu, so a
            // replaced menu no longer reports closing.
            set
            {
                if (_contextMenu != null)
                    _contextMenu.Closed -= ContextMenu_Closed;
                _contextMenu = value;
                _contextMenu.Closed += new RoutedEventHandler(ContextMenu_Closed);
            }
        }
    }
}
