/*
 * Offers a three-choice drop-down: a localized default entry, then localized Y and N entries with
 * values "Y" and "N".
 */
using System.Windows.Forms;
using lib.data;
using lib.util;
using lib.info;
using System.Data;
using lib.exception;

namespace lib.ui.control  {
  public class UIComboYesNoDefault : UIWinCombo{
    public UIComboYesNoDefault(){
      DataTable yesNoTable = new DataTable();
      // The column names come from DisplayMember and ValueMember, which the base constructor has
      // already set, so the combo finds its columns.
      yesNoTable.Columns.Add(DisplayMember, typeof(string));
      yesNoTable.Columns.Add(ValueMember, typeof(string));
      DataRow row = yesNoTable.NewRow();
      // The default row leaves the value column unset, so choosing it yields DBNull instead of a Y
      // or N value.
      row[DisplayMember] = ClientInfo.msg("(Default)");
      yesNoTable.Rows.Add(row);
      row = yesNoTable.NewRow();
      row[ValueMember] = "Y";
      row[DisplayMember] = "Y - "+ ClientInfo.msg("Lookup.YESNO.Y");
      yesNoTable.Rows.Add(row);
      row = yesNoTable.NewRow();
      row[ValueMember] = "N";
      row[DisplayMember] = "N - "+ ClientInfo.msg("Lookup.YESNO.N");
      yesNoTable.Rows.Add(row);

      yesNoTable.AcceptChanges();

      DataSource = yesNoTable;
    }
  }
}
