/*
 * Localizes the text of each plain menu item when initializeUI runs; items that are UIControls
 * initialize themselves instead.
 */
using System.Windows.Forms;
using lib.util;

namespace lib.ui.control  {
  public class UIContextMenu : ContextMenu, UIControl  {
    public UIContextMenu() {
    }

    public void initializeUI() {
      foreach(MenuItem menuItem in MenuItems) {
        UIControl uiControl = menuItem as UIControl;
        if (uiControl == null) {
          menuItem.Text = ClientLib.getLocalizedString(menuItem.Text);
        } else {
          uiControl.initializeUI();
        }
      }
    }
  }
}
