/*
 * A drop-down list that can fill itself from a named lookup and bind its SelectedValue to a column
 * of bindingDataSource. initializeUI loads the list first and binds second, so the items are in
 * place before SelectedValue is bound. The lookup definition gives the display and value column
 * names. The rows come either from a caller's table or from a query built from lookupParameter and
 * lookupCondition. An optional leading row shows nullMsg and carries no value.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Data;
using lib.data;
using lib.util;
using lib.info;
using lib.exception;

namespace lib.ui.control  {
  [System.Drawing.ToolboxBitmapAttribute(typeof(System.Windows.Forms.ComboBox))]
  public class UIWinCombo : System.Windows.Forms.ComboBox, UIControl {
    DataTable _bindingDataSource;
    string _bindingDataMember;
    string _lookupKey;
    string _lookupCondition;
    bool _readOnly = false;
    ParameterRow _lookupParameter = null;
    bool _showNullForDefaultInList = false;
    string _nullMsg = "[(Default)]";

    public UIWinCombo() {
      // These defaults match the property names of Info, so Info objects can be listed without
      // setting the members.
      ValueMember = "valueField";
      DisplayMember = "displayField";
      // DropDownList limits the user to the listed items; free text is not accepted.
      DropDownStyle = ComboBoxStyle.DropDownList;
    }

    [DefaultValue("displayField")]
    new public string DisplayMember {
      get {
        return base.DisplayMember;
      }
      set {
        base.DisplayMember = value;
      }
    }
    [DefaultValue("valueField")]
    new public string ValueMember{
      get {
        return base.ValueMember;
      }
      set {
        base.ValueMember = value;
      }
    }

    [DefaultValue(ComboBoxStyle.DropDownList)]
    new public ComboBoxStyle DropDownStyle {
      get {
        return base.DropDownStyle;
      }
      set {
        base.DropDownStyle = value;
      }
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


    [DefaultValue("[(Default)]")]
    public string nullMsg {
      get {
        return _nullMsg;
      }
      set {
        _nullMsg = value;
      }
    }

    [DefaultValue(false)]
    public bool showNullForDefaultInList {
      get {
        return _showNullForDefaultInList;
      }
      set {
        _showNullForDefaultInList = value;
      }
    }
    

    virtual public void initializeUI(){
      initLookup(lookupKey);
      bindDataSource();
    }

    private void initLookup(string a_lookup_key) {
      initLookup(a_lookup_key, null);
    }

    private void debugOut(object a_msg, params object[] a_param) {
      Library.debugOut(this, a_msg, a_param);
    }

    public DataRow findSelectedRow() {
      // The cast expects rows from a DataTable source; other item types such as Info would make it
      // throw.
      DataRowView selectedView = (DataRowView) SelectedItem;
      if (selectedView != null) {
        return selectedView.Row;
      }
      return null;
    }

    public void initLookup(string a_lookup_key, DataTable a_table) {
      // With a null key the list and the member names are left as they were.
      if (a_lookup_key != null) {
        debugOut("init lookup key = " + a_lookup_key);

        DataRow drLookupInfo = ClientInfo.lookup(a_lookup_key);
        // The display and value columns are named by the lookup definition's disp_field and
        // val_field.
        DisplayMember = drLookupInfo["disp_field"].ToString();
        ValueMember = drLookupInfo["val_field"].ToString();
        DataTable dtLookupSource = a_table;
        // A table the caller passes in is used as given; otherwise the rows are fetched with
        // lookupParameter and a condition row built from lookupCondition.
        if (dtLookupSource == null) {
          SqlParameterRow cond = Library.lookupCondSqlParameterRow(lookupCondition);
          dtLookupSource = ClientInfo.lookupTable(a_lookup_key, lookupParameter, cond);
        }
        if (showNullForDefaultInList) {
          // The row is inserted into a copy, so the passed or fetched table is not modified.
          dtLookupSource = dtLookupSource.Copy();
          // Only the display column is set, so picking this row gives a DBNull value. For example,
          // lookup rows A and B become the list nullMsg, A, B.
          DataRow nullRow = dtLookupSource.NewRow();
          nullRow[DisplayMember] = ClientLib.getLocalizedString(nullMsg);
          dtLookupSource.Rows.InsertAt(nullRow, 0);
          // AcceptChanges marks the inserted row as unchanged, like the rows around it.
          dtLookupSource.AcceptChanges();
        }

        DataSource = dtLookupSource;
      }
    }

    public void bindDataSource(){
      // The binding is removed and re-created on each call, and this must run after DataSource has
      // been assigned.
      ClientLib.unbindControlDataSource(this, "SelectedValue");
      ClientLib.bindControlDataSource(this, "SelectedValue", bindingDataSource, bindingDataMember);
    }
    
    /// <summary>
    /// A display/value pair whose displayField and valueField properties match the default member
    /// names.
    /// </summary>
    public class Info {
      public string _display;
      public string _value;
      public Info(string a_display, string a_value) {
        _display = a_display;
        _value = a_value;
      }
      public string displayField{
        get {
          return _display;
        }
        set {
          _display = value;
        }
      }

      public string valueField{
        get {
          return _value;
        }
        set {
          _value = value;
        }
      }
    }
    
	#region get/set for Lookup 
	[DefaultValue(null)]
    virtual public string lookupKey{
      get {
        return _lookupKey;
      }
      set {
        _lookupKey = Library.toNonZeroLengthString(value);
      }
    }

    [DefaultValue(null)]
    virtual public string lookupCondition{
      get {
        return _lookupCondition;
      }
      set {
        _lookupCondition = Library.toNonZeroLengthString(value);
      }
    }
    
    [DefaultValue(null)]
    public ParameterRow lookupParameter {
      get { 
        return _lookupParameter;
      }
      set {
        _lookupParameter = value;
      }
    }
    #endregion get/set for Lookup
    
    [DefaultValue(false)]
    public bool ReadOnly {
      get {
        return _readOnly;
      }
      set {
        _readOnly = value;
        // Read-only disables the whole control, so the list cannot be opened. The back color also
        // changes to show the state.
        Enabled = !value;
        if (value) {
          BackColor = System.Drawing.SystemColors.Control;
        } else {
          BackColor = System.Drawing.SystemColors.Window;
        }
      }
    }
  }
}
