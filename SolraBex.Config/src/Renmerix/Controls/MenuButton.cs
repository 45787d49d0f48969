/*
 * Button that opens a context menu as its popup, placed below itself. ShowPopup first raises
 * OnPopupOpening so listeners can cancel; HidePopup closes the menu. Closing by any route reports
 * back through HandlePopupClosed.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Renmerix.Controls
{
    // Control to hold popup. 
    // Is dumbed down to handle opening & closing of popups.
    internal class MenuButton : ImageTextPopupButtonBase
    {
        private ContextMenu _menu = null;

        public MenuButton()
        {
            // create menu without children
            Menu = new ContextMenu();
        }

        private void menu_Closed(object sender, EventArgs e)
        {
            HandlePopupClosed();
        }

        public override void ShowPopup()
        {
            // Does nothing when the menu is already open, so a repeated call raises no second
            // opening event.
            if(_menu != null && !_menu.IsOpen)
            {
                // check if something is about to open
                CancelEventArgs ceArgs = new CancelEventArgs();
                OnPopupOpening(ceArgs);

                // A listener that sets Cancel stops the menu from opening.
                if(ceArgs.Cancel)
                {
                    return;
                }

                _menu.PlacementTarget = this;
                _menu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
                _menu.IsOpen = true;
            }
        }

        public override void HidePopup()
        {
            if(_menu != null && _menu.IsOpen)
            {
                _menu.IsOpen = false;
            }
        }

        public ContextMenu Menu
        {
            get => _menu;

            set
            {
                _menu = value;
                // The Closed subscription is how the base class learns the popup has closed; value
                // must be non-null or this line throws.
                _menu.Closed += menu_Closed;
            }
        }
    }
}
