/*
 * Wraps one GridEXRow and passes edit start and end, the bound DataRowView, and cell get or set by
 * column key straight through to it.
 */
using System.Data;
using Janus.Windows.GridEX;

namespace lib.ui.control
{
   public class UIGridRow
   {
      GridEXRow gridRow = null;
      public UIGridRow(GridEXRow a_gridRow)
      {
         gridRow = a_gridRow;
      }

      public void beginEdit()
      {
         gridRow.BeginEdit();
      }

      public void endEdit()
      {
         gridRow.EndEdit();
      }

      public DataRowView getDataRowView()
      {
         return gridRow.DataRow as DataRowView;
      }

      public object this[string a_column]
      {
         get
         {
            return gridRow.Cells[a_column].Value;
         }
         set
         {
            gridRow.Cells[a_column].Value = value;
         }
      }
   }
}
