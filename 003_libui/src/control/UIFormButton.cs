using System;
using System.Collections;
using System.Windows.Forms;

namespace lib.ui.control {
    /// <summary>
    /// Button class for the UIForm.
    /// </summary>
   public class UIFormButton : Button {
      public UIFormButton() {
      }
    }

    

    
      /// <summary>
      /// Collection of UIFormButton objects that raises Modified whenever
      /// a button is added or removed through its type-safe methods.
      /// </summary>
    public class UIFormButtonsCollection : ArrayList {
      /// <summary>
      /// Raised only by the typed Add, RemoveAt and Remove. Remove raises it even when the item was
      /// not in the list. Other inherited ArrayList members change the list silently.
      /// </summary>
      public event EventHandler Modified;


      /// <summary>
      /// This type-safe method accepts only UIFormButton objects.
      /// </summary>
      public void Add(UIFormButton item) {
        // Call the base class implementation
        base.Add( item );

        // Fire the Modified event
        if (Modified != null) Modified( this, EventArgs.Empty );
      }

      /// <summary>
      /// Removes the item at the given index and raises Modified.
      /// </summary>
      /// <param name="index"></param>
      public new void RemoveAt(int index) {
        // Call the base class implementation
        base.RemoveAt(index);

        // Fire the Modified event
        if (Modified != null) Modified( this, EventArgs.Empty );
      }

      /// <summary>
      /// Type-safe method that accepts only UIFormButton objects.
      /// </summary>
      /// <param name="item"></param>
      public void Remove(UIFormButton item) {
        // Call the base class implementation
        base.Remove( item );

        // Fire the Modified event
        if (Modified != null) Modified( this, EventArgs.Empty );
      }
   }
}
