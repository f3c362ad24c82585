/*
 * Wraps a Janus calendar combo that binds its BindableValue to a table column on initializeUI. It
 * also tracks whether the value changed since the control gained focus. ReadOnly switches the back
 * color to match the state. Up and Down and dialog keys go to the nearest enclosing UIView.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using lib.util;
using lib.info;
using lib.data;
using lib.exception;
using System.Data;

namespace lib.ui.control {
  public class UIDateTimePicker : Janus.Windows.CalendarCombo.CalendarCombo, UIControl {
    DataTable _bindingDataSource;
    string _bindingDataMember;

    public UIDateTimePicker() {
    }

    [DefaultValue(null)]
     public DataTable bindingDataSource{
       get {
         return _bindingDataSource;
       }
       set {
         _bindingDataSource = value;
       }
     }
     
     [DefaultValue(null)]
     public string bindingDataMember{
       get {
         return _bindingDataMember;
       }
       set {
         _bindingDataMember = value;
       }
     }

    virtual public void initializeUI(){
      bindDataSource();
    }

    public void bindDataSource(){
      // The property is unbound before it is bound again with the current bindingDataSource and
      // bindingDataMember.
      ClientLib.unbindControlDataSource(this, "BindableValue");
      ClientLib.bindControlDataSource(this, "BindableValue", bindingDataSource, bindingDataMember);
    }

    new public bool ReadOnly {
      get {
        return base.ReadOnly;
      }
      set {
        base.ReadOnly = value;
        if (value ) {
          base.BackColor = System.Drawing.SystemColors.Control;
        } else {
          base.BackColor = System.Drawing.SystemColors.Window;
        }
      }
    }

    #region Dirty database behavior

    object _oldValue = null;
    [DefaultValue(null)]
    object oldValue {
      get { return _oldValue; }
      set {_oldValue = value;}
    }

    public bool isValueModified() {

      // object.Equals treats two nulls as equal. So a picker that was never entered and still
      // holds null reports no change.
      return !object.Equals(oldValue, Value);
    }

    protected override void OnEnter(System.EventArgs e) {
      // The snapshot is taken only when none is held, so it keeps the value from the first entry
      // since the last validation.
      if (oldValue == null) {
        oldValue = Value;
      }
      base.OnEnter(e);      
    }

    protected override void OnValidated(System.EventArgs e) {
      base.OnValidated(e);
      // Clearing the snapshot after validation makes the next OnEnter record a new baseline.
      oldValue = null;
    }
    #endregion Dirty database behavior

    protected override bool IsInputKey(Keys keyData) {
      switch (keyData) {
        case Keys.Down :
        case Keys.Up :
          // Returning false keeps Up and Down out of the control's own input handling, so they
          // reach ProcessDialogKey.
          return false;

        case Keys.Right :
          return base.IsInputKey(keyData);

        default :
          return base.IsInputKey(keyData);
      }
    }

    protected override bool ProcessDialogKey(Keys keyData) {
      // Walks up the parent chain; the first UIView ancestor handles the key and its result is
      // returned. The base handling runs only when no UIView is found.
      for(Control c = Parent; c != null; c = c.Parent) {
        UIView uiView= c as UIView;
        if (uiView != null) {
          return uiView.callProcessDialogKey(keyData);
        }
      }

      return base.ProcessDialogKey(keyData);
    }
  }
}
