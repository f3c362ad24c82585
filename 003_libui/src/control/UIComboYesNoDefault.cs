using System.Windows.Forms;
using lib.data;
using lib.util;
using lib.info;
using System.Data;
using lib.exception;

namespace lib.ui.control  {
  /// <summary>
  /// Column names come from the base constructor's defaults, which have already run. The first row
  /// has no value, so choosing "(Default)" sets DBNull.
  /// </summary>
  public class UIComboYesNoDefault : UIWinCombo{
    public UIComboYesNoDefault(){
      DataTable _yesNoTable = new DataTable();
      _yesNoTable.Columns.Add(DisplayMember, typeof(string));
      _yesNoTable.Columns.Add(ValueMember, typeof(string));
      DataRow _blank = _yesNoTable.NewRow();
      _blank[DisplayMember] = ClientInfo.msg("(Default)");
      _yesNoTable.Rows.Add(_blank);
      _blank = _yesNoTable.NewRow();
      _blank[ValueMember] = "Y";
      _blank[DisplayMember] = "Y - "+ ClientInfo.msg("Lookup.YESNO.Y");
      _yesNoTable.Rows.Add(_blank);
      _blank = _yesNoTable.NewRow();
      _blank[ValueMember] = "N";
      _blank[DisplayMember] = "N - "+ ClientInfo.msg("Lookup.YESNO.N");
      _yesNoTable.Rows.Add(_blank);

      _yesNoTable.AcceptChanges();

      DataSource = _yesNoTable;
    }
  }
}
