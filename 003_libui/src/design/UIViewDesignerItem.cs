/*
 * Container designer item whose initDraggingItem makes each designer item found inside it, apart
 * from itself, set up its drag outline.
 */
#region

using System.Windows.Forms;
using lib.ui.control;

#endregion

namespace lib.ui.design
{
    public class UIViewDesignerItem : UIView, UIDesignerItem
    {
        public void initDraggingItem()
        {
            var controls = lib.util.Library.findControlsByTag(this, null);
            foreach (Control control in controls)
                if (control is UIDesignerItem && control != this)
                    ((UIDesignerItem) control).initDraggingItem();
        }
    }
}
