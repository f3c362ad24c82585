/*
 * Extends the Janus GridEX grid with row and column helpers, and sends its editing events to the
 * per-column styles held in gridAttribute. initializeUI attaches gridAttribute and gives each
 * column its style's format, edit type, dropdown or button. The overridden editing, link, button
 * and update events then find the same style by column key and raise its handlers, which can
 * cancel the edit. Deletes from code or the Delete key go through Delete, which may ask for
 * confirmation and lets BeforeDeletingRecords cancel. getColumnSettings and populateColumnSettings
 * write and read the same "key=width" list, so a column layout can be saved and restored.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using Janus.Windows.GridEX;
using System.Data;
using System.Collections;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing;
using System.Resources;
using lib.info;
using lib.data;
using lib.util;
using lib.ui.events;
using lib.ui.appform;
using lib.ui.util;
using lib.ui.config;
using lib.client;
using lib.rpt;
using AxSHDocVw;



namespace lib.ui.control
{
   public class UIGrid : GridEX, UIControl
   {  
      /// <summary>
      /// Raised from OnMouseDown only when the press lands on a row that has a data row behind it,
      /// not on headers or empty space.
      /// </summary>
      public event MouseEventHandler RowClick;
      /// <summary>
      /// Raised by Delete after any confirmation prompt; a handler that sets Cancel stops the grid
      /// from deleting.
      /// </summary>
      public event CancelEventHandler BeforeDeletingRecords;

      /// <summary>
      /// Column styles, protected columns and the delete warning that the editing overrides and
      /// setGridColumnStyles read; replaced as a whole through the gridAttribute property.
      /// </summary>
      private UIGridAttribute _gridAttribute = new UIGridAttribute();

      public UIGrid()
      {
         // Matches the DefaultValue on the redeclared NewRowPosition property below, so the
         // designer does not write this value out.
         NewRowPosition = NewRowPosition.BottomRow;
         AlternatingRowFormatStyle.BackColor = Color.Lavender;
      }

      public void setAllRowsSelected(bool a_value)
      {
         // With a_value true, every row position from 0 to RowCount - 1 is added to the selection
         // before the repaint.
         for (int i = 0; i < this.RowCount; i++)
         {
            if (a_value)
            {
               this.SelectedItems.Add(i);
            }
         }
         this.Refresh();
      }

      /// <summary>
      /// Commits the pending edit of the current row first, so UpdateData also writes the value
      /// still being typed.
      /// </summary>
      public void postData()
      {
         UIGridRow row = getSelectedGridRow();
         if (row != null)
         {
            row.endEdit();
         }
         this.UpdateData();
      }

      public void initSelectionCriteria(string a_card_caption)
      {
         // The structure is read before the card settings so that the card view is built from the
         // current columns.
         RetrieveStructure();
         this.CardCaptionPrefix = a_card_caption;
         this.CenterSingleCard = false;
         this.ExpandableCards = false;
         this.View = View.CardView;
      }

      /// <summary>
      /// Redeclared only to carry the DefaultValue attribute that matches the constructor's
      /// setting.
      /// </summary>
      [DefaultValue(NewRowPosition.BottomRow)]
      public new NewRowPosition NewRowPosition
      {
         get
         {
            return base.NewRowPosition; 
         }
         set
         {
            base.NewRowPosition = value;
         }
      }

      /// <summary>
      /// Content visibility makes the designer write out the attribute object's own properties
      /// instead of assigning a new object.
      /// </summary>
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
      public UIGridAttribute gridAttribute
      {
         get { return _gridAttribute; }
         set { _gridAttribute = value; }
      }

      protected override void OnDeletingRecords(CancelEventArgs e)
      {
         base.OnDeletingRecords(e);
      }

      public void deleteSelectedRows()
      {
         this.Delete();
      }

      /// <summary>
      /// Hides GridEX.Delete so that code calls, deleteSelectedRows and the Delete key all share
      /// the same steps: an optional Yes/No prompt when deleteRowWarningMessage is set, then
      /// BeforeDeletingRecords, then the grid's delete. Any exception goes to ClientLib.errHandle,
      /// so callers never see it.
      /// </summary>
      public new void Delete()
      {
         try
         {
            // An empty warning message skips the prompt; any answer other than Yes ends the delete
            // before the event is raised.
            if (! Library.isEmpty(gridAttribute.deleteRowWarningMessage) && 
               ClientLib.showConfirm(this, ClientLib.getLocalizedString(gridAttribute.deleteRowWarningMessage),
               MessageBoxButtons.YesNo) != DialogResult.Yes)
            {
               return;
            }

            CancelEventArgs e = new CancelEventArgs();
            if (BeforeDeletingRecords != null)
            {
               BeforeDeletingRecords(this, e);
            }

            if (! e.Cancel)
            {
               base.Delete();
            }
         } 
         catch (Exception ex) 
         {
            ClientLib.errHandle(this, ex);
         }
      }

      /**
      * Get selected row position.
      */
      public int getRowPosition()
      {
         return this.Row;
      }

      /**
      * Get grid row communication class
      */
      public UIGridRow getGridRow(int a_index)
      {
         return new UIGridRow(this.GetRow(a_index));
      }

      /**
      * Selected column name
      */
      public string getSelectedColumnName()
      {
         GridEXColumn col = this.CurrentColumn;
         if (col != null)
         {
            return col.Key;
         }

         return null;
      }

      /**
      * Get current grid row communication class
      */
      public UIGridRow getSelectedGridRow()
      {
         // GetRow() is the current row; the wrapper is created even when the grid has no current
         // row.
         return new UIGridRow(this.GetRow());
      }

      /**
      * Get list of all rows in the grid.
      */
      public IList getGridRows()
      {
         IList rows = new ArrayList();
         foreach (GridEXRow row in this.GetRows())
         {
            rows.Add(new UIGridRow(row));
         }
         return rows;
      }

      /**
      * Get list of grid rows that are selected.
      */
      public IList getSelectedGridRows()
      {
         IList rows = new ArrayList();
         foreach (GridEXSelectedItem selitem in this.SelectedItems)
         {
            // Group headers and other non-record selections are skipped, so only data rows are
            // returned.
            if (selitem.RowType == RowType.Record)
            {
               rows.Add(new UIGridRow(selitem.GetRow()));
            }
         }
         return rows;
      }

      /**
      * Currently selected row.
      */
      public DataRow getSelectedRow()
      {
         // Returns null when there is no current row or it has no bound data row, for example on a
         // group header.
         if (this.GetRow() == null || this.GetRow().DataRow == null) 
         {
            return null;
         }

         DataRowView drView = this.GetRow().DataRow as DataRowView;
         return drView.Row;
      }

      /**
      * Get list of rows that are selected 
      */
      public IList getSelectedRows()
      {
         IList rows = new ArrayList();
         foreach (GridEXSelectedItem selitem in this.SelectedItems)
         {
            DataRowView dr = ((DataRowView)selitem.GetRow().DataRow);
            if (dr != null)
            {
               rows.Add(dr.Row);
            }
         }
         return rows;
      }

      /**
      * Value from row selected by mouse point in HitTest.
      */
      public DataRow getRowFromHitTest()
      {
         // Only a press on a cell, a cell's button or the empty row counts; the row returned is
         // still the grid's current row, not one computed from the point.
         GridArea area = this.HitTest();
         if (area == GridArea.EmptyRow || area == GridArea.Cell || 
            area == GridArea.ColumnButton)
         {
             if (this.GetRow() == null || this.GetRow().DataRow == null)
             {
                return null;
             }
             return ((DataRowView) this.GetRow().DataRow).Row;
         }
         return null;
      }

      /**
      * Get row from mouse point.
      */
      public DataRow getRowFromPoint(int x, int y)
      {
         // RowPositionFromPoint gives a negative position when the point is not over a row, which
         // leads to null.
         int rowPos = this.RowPositionFromPoint(x, y);
         if (rowPos >= 0)
         {
            if (this.GetRow(rowPos) == null || this.GetRow(rowPos).DataRow == null)
            {
               return null;
            }
            return ((DataRowView) this.GetRow(rowPos).DataRow).Row;
         }
         return null;   
      }

      /**
      * Find grid column name give position
      */
      public string getColumnNameFromPoint(int x, int y)
      {
         GridEXColumn col = this.ColumnFromPoint(x, y);         
         if (col != null)
         {
            return col.Key;
         }
         return null;
      }

      /**
      * Get column order + width
      */
      public string getColumnSettings()
      {
         // Builds "key=width" pairs for visible columns, ordered by Position. Example: b at
         // position 0 with width 120 and a at position 1 with width 80 give "b=120,a=80".
         // Positions must differ among visible columns, since SortedList.Add throws on a repeated
         // key.
         string settings = "";
         SortedList sortedColList = new SortedList();
         foreach (GridEXColumn col in this.RootTable.Columns)
         {
            if (col.Visible)
            {
               sortedColList.Add(col.Position, col.Key + "=" + col.Width);
            }
         }

         for (int i = 0; i < sortedColList.Count; i++)
         {
            if (settings.Length > 0)
            {
               settings += ",";
            }
            settings += sortedColList.GetByIndex(i);
         }

         return settings;
      }

      /** 
      * Set grid column selectable
      */
      public void setAllColumnsSelectable(Boolean a_select)
      {
         JanusLib.setColumnsSelectable(this, a_select);
      }

      /** 
      * Set grid column resizable
      */
      public void setColumnsResize(Boolean a_resize)
      {
         // Only root-table columns change; child tables keep their own setting.
         foreach (GridEXColumn col in this.RootTable.Columns)
         {
            col.AllowSize = a_resize;
         }
      }

      /**
      * Set sorting
      */
      public void sortColumn(string a_column_name, bool a_isAscending)
      {
         // Existing sort keys are cleared, so the grid sorts by this one column only.
         RootTable.SortKeys.Clear();
         if (a_isAscending)
         {
            RootTable.SortKeys.Add(new GridEXSortKey(RootTable.Columns[a_column_name], Janus.Windows.GridEX.SortOrder.Ascending));
         } 
         else 
         {
            RootTable.SortKeys.Add(new GridEXSortKey(RootTable.Columns[a_column_name], Janus.Windows.GridEX.SortOrder.Descending));
         }
      }

      /**
      * Show / hide filter row in grid.
      */
      public void toggleFilterOrderRow()
      {
         // The filter row and column selectability are switched together, so the filter cells can
         // be clicked only while the filter row is shown.
         if (this.FilterMode == FilterMode.None)
         {
            this.FilterMode = FilterMode.Automatic;
            setAllColumnsSelectable(true);
         } 
         else 
         {
            this.FilterMode = FilterMode.None;
            setAllColumnsSelectable(false);
         }
      }

      /** 
      * Set sorting fields; if more than one, will be a multi sort
      */
      public void setSortOrder(string[] a_sort_columns)
      {
         // Each entry has the form "column-A" or "column-D", and the keys are added in array
         // order, so the first entry is the main sort. Example: {"f_date-D", "ph1-A"} sorts by
         // f_date descending, then by ph1 ascending. Entries with a different suffix, no dash,
         // more than one dash or an empty name are ignored.
         RootTable.SortKeys.Clear();
         foreach (string sortcol in a_sort_columns)
         {
           string[] sortfield = sortcol.Split('-');
            if (sortfield.Length == 2 && ! Library.isEmpty(sortfield[0]))
            {
               if (sortfield[1] == "A")
               {
                  RootTable.SortKeys.Add(new  GridEXSortKey(RootTable.Columns[sortfield[0]], Janus.Windows.GridEX.SortOrder.Ascending));
               }
               else if (sortfield[1] == "D")
               {
                  RootTable.SortKeys.Add(new GridEXSortKey(RootTable.Columns[sortfield[0]], Janus.Windows.GridEX.SortOrder.Descending));
               }
            } 
         }

      }

      /**
      * Show only the given grid columns, hiding all others.
      * Column names separated by comma; optionally reordered according to the series.
      * Example – a_columns = "ph1, ph2, ph3, f_date"
      */
      public void setColumnsVisible(string a_columns, bool a_sort)
      {
         // All columns are hidden first, so any column not named in a_columns stays hidden.
         foreach (GridEXColumn col in this.RootTable.Columns)
         {
             col.Visible = false;                  
         }

         int currentPos = 0;
         string[] colNames = a_columns.Split(',');
         foreach (string colName in colNames)
         {
            string cName = colName.Trim();
            // An unknown or empty name returns a null column, which is skipped.
            GridEXColumn col = RootTable.Columns[cName];
            if (col == null)
            {
               continue;
            }
            col.Visible = true;
            if (a_sort)
            {
               col.Position = currentPos;
            }
            // Only found columns advance the position. Example: "ph1, xx, f_date" with xx unknown
            // gives ph1 position 0 and f_date position 1.
            currentPos++;
         }
      }

      /**
      * Set visibility, position, and width of columns, according to data provided in the set
      */
      public void populateColumnSettings(string a_setting)
      {
         // An empty setting leaves the current layout unchanged; otherwise only the listed columns
         // remain visible.
         if (! Library.isEmpty(a_setting))
         {
            foreach (GridEXColumn col in this.RootTable.Columns)
            {
               col.Visible = false;
            }
            // Reads the format written by getColumnSettings. The position is the entry's index in
            // the list, so an unknown entry still uses up a position. Example: "b=120,a=80" puts b
            // first at width 120 and a second at width 80.
            string[] colSettings = a_setting.Split(',');
            for (int i = 0; i < colSettings.Length; i++)
            {
               string[] keyAndWidth = colSettings[i].Split('=');
               string key = keyAndWidth[0].Trim();
               GridEXColumn col = RootTable.Columns[key]; 
               if (col != null)
               {
                  col.Visible = true;
                  // A width must fit in Int16, and an entry without "=" makes keyAndWidth[1] out of range.
                  col.Width = Convert.ToInt16(keyAndWidth[1]);
                  col.Position = i;
               }
            }
         }
      }

      /**
      * Initialize the grid after shown
      */
      public void initializeUI()
      {
         // Skipped at design time, so the form designer does not call ClientInfo and the column
         // styles are applied only when the program runs.
         if (! ClientLib.isDesignMode(this))
         {
            RecordNavigatorText = ClientInfo.msg("Record", new string[]{}) + "|/";
            // The attribute is attached before the styles are read from it.
            gridAttribute.setJanusGrid(this);
            setGridColumnStyles();
         }
      } 

      /**
      * Initialize column mask & formats
      */
      private void setGridColumnStyles()
      {
         // Columns without a style keep their defaults; styles are matched on the lower-cased
         // column key.
         if (RootTable != null)
         {
            IDictionary datacol = gridAttribute.columnStyles.getAllStyles();
            foreach (GridEXColumn col in this.RootTable.Columns)
            {            
               UIGridColumnStyle datastyle = datacol[col.Key.ToLower()] as UIGridColumnStyle;
               if (datastyle != null)
               {

                  switch (datastyle.dataType)
                  {
                  case DataType.DATE:
                     col.EditType = EditType.DateTimePicker;
                     // Dates use "d", the short date pattern, unless the style gives its own
                     // format.
                     col.FormatString = Library.isEmpty(datastyle.formatString) ? "d" : datastyle.formatString;
                     break;
                  case DataType.NUMBER:
                     // Example: 2 decimal places give the format "n2" and the mask "Number2". A
                     // negative count gives the mask "Number" and a grouped pattern with up to ten
                     // decimals. An explicit formatString replaces the format for both the cells
                     // and the total.
                     string dec  = datastyle.decimalPlaces >= 0 ? datastyle.decimalPlaces.ToString() : "";
                     string frmt = datastyle.decimalPlaces >= 0 ? "n" + dec : "###,###,###,##0.##########";
                     col.InputMask = "Number" + dec;
                     col.FormatString = Library.isEmpty(datastyle.formatString) ? frmt : datastyle.formatString;
                     col.TotalFormatString = Library.isEmpty(datastyle.formatString) ? frmt : datastyle.formatString;
                     col.EditType = EditType.TextBox;
                     break;
                  default:
                     col.FormatString = datastyle.formatString;
                     col.EditType = EditType.TextBox;
                     break;
                  }

                  col.Caption = datastyle.headerText;
                  col.CharacterCasing  = datastyle.characterCasing;
                  col.DefaultValue = datastyle.defaultValue;
                  if (! Library.isEmpty(datastyle.nullText))
                  {
                     col.NullText = datastyle.nullText;
                  }

                  // Any edit style other than None overrides the edit type chosen from the data
                  // type above.
                  if (datastyle.editStyle != UIGridColumnEditStyle.None)
                  {
                      col.EditType = JanusLib.toEditType(datastyle.editStyle);
                  }

                  switch (datastyle.editStyle)
                  {
                  case UIGridColumnEditStyle.NoSelect:
                     col.Selectable = false;
                     break;
                  case UIGridColumnEditStyle.CheckBox:
                     col.ColumnType = ColumnType.CheckBox;
                     // Checkbox columns store "Y" and "N" in the data instead of a boolean.
                     col.CheckBoxFalseValue = "N";
                     col.CheckBoxTrueValue = "Y";
                     break;
                  case UIGridColumnEditStyle.DropDownCombo:
                     // The dropdown is created once per lookup key, so columns sharing a key share
                     // one dropdown.
                     initDropDown(datastyle.lookupKey, null, datastyle.lookupCondition);
                     col.DropDown = this.DropDowns[datastyle.lookupKey];
                     break;
                  case UIGridColumnEditStyle.Lookup:
                     // The ellipsis button is handled in OnColumnButtonClick: Lookup opens the
                     // lookup dialog, and TextBoxButton runs the style's buttonTaskAction.
                     col.ButtonStyle = ButtonStyle.Ellipsis;
                     break;
                  case UIGridColumnEditStyle.TextBoxButton:
                     col.ButtonStyle = ButtonStyle.Ellipsis;
                     break;
                  case UIGridColumnEditStyle.LinkLabel:
                     col.ColumnType = ColumnType.Link;
                     break;
                  case UIGridColumnEditStyle.Image:
                     col.ColumnType = ColumnType.Image;
                     break;
                  }
               }
            }
         }         
      } 

      /**
      * Initialize data dropdown
      */
      private void initDropDown(String a_lookup_key, ParameterRow a_lookup_param, String a_lookup_cond)
      {
        // A null key does nothing. The search stops at the first dropdown whose Key equals
        // a_lookup_key, so an existing dropdown is reused and is not reloaded.
        if (a_lookup_key != null)
        {
          bool created = false;
          for (int i = 0; i < DropDowns.Count && ! created; i++) 
          {
            if (DropDowns[i].Key == a_lookup_key) 
            {
              created = true;
            }
          }

          if (! created) 
          {
              GridEXDropDown dd = DropDowns.Add(a_lookup_key);
              // The lookup definition row gives the names of the display and value fields; the
              // rows themselves come from lookupTable, filtered by the condition string.
              DataRow lookup = ClientInfo.lookup(a_lookup_key);
              dd.DisplayMember = lookup["disp_field"].ToString();
              dd.ValueMember = lookup["val_field"].ToString();

              SqlParameterRow lkupcond = Library.lookupCondSqlParameterRow(a_lookup_cond);
              DataTable lkupdata = ClientInfo.lookupTable(a_lookup_key, a_lookup_param, lkupcond);
              JanusLib.setLookupLayout(dd, a_lookup_key, lkupdata);
          }
        }
      }

      private void debugOut(object a_msg, params object[] a_param)
      {
         Library.debugOut(this, String.Format(a_msg.ToString(), a_param));
      }

      //-------------------------------------
      // I N T E R N A L   T A B L E   E V E N T S 
      //-------------------------------------

      /**
      * Delete row event
      */
      protected override void OnKeyDown(KeyEventArgs e)
      {
         // Keyboard deletes go through Delete, so the warning prompt and BeforeDeletingRecords
         // also apply to them.
         if (e.KeyData == Keys.Delete)
         {
            this.Delete();
            e.Handled = true;
         }
         base.OnKeyDown(e);
      }

      /**
      * Execute events prior to cell editing.
      * Processing steps
      * 1. cancel editing of protected columns in existing rows
      * 2. fire the column's cell editing handlers
      */
      protected override void OnEditingCell(EditingCellEventArgs e)
      {
         DataRowView drv = this.GetRow().DataRow as DataRowView;
         if (drv != null)
         {
            // Protection covers only rows already in the table; a newly added row can still have
            // its protected columns filled in.
            if (drv.Row.RowState == DataRowState.Modified || drv.Row.RowState == DataRowState.Unchanged)
            {
               if (gridAttribute.isProtectedColumn(e.Column.Key))
               {
                  e.Cancel = true;
               }
            }
         }

         if (! e.Cancel)
         {
            // This is looked up by the exact column key, setGridColumnStyles by the lower-cased
            // key; getAllStyles ignores case, so both find the style.
            UIGridColumnStyle datastyle = gridAttribute.columnStyles.getAllStyles()[e.Column.Key] as UIGridColumnStyle;
            if (datastyle != null)
            {
               UIGridCellEventArgs celle = new UIGridCellEventArgs(datastyle);
               datastyle.fireCellEditing(celle);
               // A cellEditing handler decides the final Cancel; it runs only when the protection
               // check did not already cancel.
               e.Cancel = celle.Cancel;
            }
         }
         base.OnEditingCell(e);
      }

      /**
      * Link click
      */
      protected override void OnLinkClicked(ColumnActionEventArgs e)
      {
        try
        {
          IDictionary cols = gridAttribute.columnStyles.getAllStyles();
          UIGridColumnStyle datastyle = (UIGridColumnStyle)cols[e.Column.Key];
          // Handlers run only for LinkLabel columns. Their errors are reported here, and the base
          // event still runs.
          if (datastyle != null && datastyle.editStyle == UIGridColumnEditStyle.LinkLabel)
          {
            UIGridCellEventArgs celle = new UIGridCellEventArgs(datastyle);
            datastyle.fireLinkClicked(celle);
          }
        }
        catch (Exception ex)
        {
          ClientLib.errHandle(this, ex);
        }
        base.OnLinkClicked(e);
      }

      /**
      * Ellipsis button clicked
      */
      protected override void OnColumnButtonClick(ColumnActionEventArgs e)
      {
         IDictionary cols = gridAttribute.columnStyles.getAllStyles();
         UIGridColumnStyle datastyle = (UIGridColumnStyle)cols[e.Column.Key];
         if (datastyle != null) 
         {
            if (datastyle.editStyle == UIGridColumnEditStyle.Lookup)
            { 
               // The value field named in the lookup definition is read from the row picked in the
               // dialog and written into the clicked column of the current row; closing the dialog
               // without a choice leaves the cell unchanged.
               DataRow lkRow = ClientInfo.lookup(datastyle.lookupKey);
               String valuefield = lkRow["val_field"].ToString();

               SqlParameterRow spr = Library.lookupCondSqlParameterRow(datastyle.lookupCondition);
               DataRow row = UIViewLookup.showLookup(this, datastyle.lookupKey, null, spr);
               if (row != null && ! Library.isEmpty(valuefield))
               {
                  SetValue(e.Column.Key, row[valuefield]);
               }
            }

            else if (datastyle.editStyle == UIGridColumnEditStyle.TextBoxButton && datastyle.buttonTaskAction != null)
            {
               try
               {
                  // The wait cursor is restored in finally, even when the action throws.
                  Cursor.Current = Cursors.WaitCursor;
                  datastyle.buttonTaskAction.onActionPerformed(EventArgs.Empty); 
               } 
               catch (Exception exc) 
               {
                  ClientLib.errHandle(this, exc);
               }
               finally
               {
                  Cursor.Current = Cursors.Default;
               }
            }
         }
         base.OnColumnButtonClick(e);
      }

      /**
      * Notify when cell value changed
      */
      protected override void  OnCellValueChanged(ColumnActionEventArgs e)
      {
         // Forwards each value change to the column style's handlers; columns without a style go
         // straight to the base event.
         IDictionary cols = gridAttribute.columnStyles.getAllStyles();
         UIGridColumnStyle datastyle = (UIGridColumnStyle)cols[e.Column.Key];
         if (datastyle != null)
         {
            UIGridCellEventArgs celle = new UIGridCellEventArgs(datastyle);
            datastyle.fireCellValueChanged(celle);
         }
         base.OnCellValueChanged(e);
      }

      /**
      * Notify after cell updated
      */
      protected override void  OnCellUpdated(ColumnActionEventArgs e)
      {
         // Same forwarding as OnCellValueChanged, but for the style's updated handlers.
         IDictionary cols = gridAttribute.columnStyles.getAllStyles();
         UIGridColumnStyle datastyle = (UIGridColumnStyle)cols[e.Column.Key];
         if (datastyle != null)
         {
            UIGridCellEventArgs celle = new UIGridCellEventArgs(datastyle);
            datastyle.fireCellValueUpdated(celle);
         }
         base.OnCellUpdated(e);
      }

      /**
      * When a user clicks on a table row, the RowClick event is fired.
      */
      protected override void OnMouseDown(MouseEventArgs e)
      {
         // The base handler runs first, so the current row has been moved to the pressed row
         // before getRowFromHitTest reads it.
         base.OnMouseDown(e);
         try 
         {
            if (getRowFromHitTest() != null) 
            {
               Cursor.Current = Cursors.WaitCursor;
               if (RowClick != null) 
               {
                  RowClick(this, e);
               }
            }
         } 
         catch (Exception ex) 
         {
            ClientLib.errHandle(this, ex);
         }
         finally
         {
            Cursor.Current = Cursors.Default;
         }
      }

      /**
      * Value validation of editing cells
      */
      protected override void OnUpdatingCell(UpdatingCellEventArgs e)
      {
         System.Data.DataRow lkupRow = null;
         IDictionary cols = gridAttribute.columnStyles.getAllStyles();
         UIGridColumnStyle datastyle = (UIGridColumnStyle)cols[e.Column.Key];
         // The lookup check runs only for a style with a lookup key, and only when the new value
         // is non-empty and differs from the value before the edit.
         if (datastyle != null && ! Library.isEmpty(datastyle.lookupKey) && ! Library.isEmpty(e.Value) && ! object.Equals(e.InitialValue, e.Value))
         {
            if (datastyle.editStyle == UIGridColumnEditStyle.Lookup && datastyle.valueInLookup)
            {
               DataRow lookupRow = ClientInfo.lookup(datastyle.lookupKey);
               String displayfield = lookupRow["disp_field"].ToString();
               String valuefield = lookupRow["val_field"].ToString();

               SqlParameterRow lkcond = Library.lookupCondSqlParameterRow(datastyle.lookupCondition);
               if (lkcond == null)
               {
                  lkcond = new SqlParameterRow();
               }

               // The typed text is matched against the display field in LIKE_AND mode. One match
               // is taken as is. Several matches open the lookup dialog on just those rows, and
               // closing it without a choice cancels the edit.
               lkcond.lookupGenerateMode = SqlParameterRow.LookupGenerateMode.LIKE_AND;
               ParameterRow lkParam = new ParameterRow();
               lkParam.addParameter(displayfield, (string) e.Value);
               DataTable lkupDataTable = ClientInfo.lookupTable(datastyle.lookupKey, lkParam, lkcond);

               // No match cancels the edit and leaves lkupRow null, so nothing is written into the
               // display cell or the value-member column.
               if (lkupDataTable.Rows.Count == 0)
               {
                  ClientLib.showError(this, ClientInfo.msg("Error.NoRecordFound", new string[]{}));
                  e.Cancel = true;
                  lkupRow = null;
               }
               else if (lkupDataTable.Rows.Count == 1)
               {
                  lkupRow = lkupDataTable.Rows[0];
               }
               else //if more than 1 row existed
               {
                  debugOut("more than one row show lookup");
                  lkupRow = UIViewLookup.showLookup(this, datastyle.lookupKey, null, null, lkupDataTable);
                  if (lkupRow == null)
                  {
                     e.Cancel = true;
                  }
               }                  

               if (lkupRow != null)
               {
                  // The typed text is replaced by the matched display value, and the code value
                  // goes into the lookupValueMemberColumnName cell of the same row.
                  if (! Library.isEmpty(displayfield))
                  {
                     e.Value = lkupRow[displayfield];
                  }

                  if (! Library.isEmpty(valuefield) && ! Library.isEmpty(datastyle.lookupValueMemberColumnName))
                  {
                     this.GetRow().Cells[datastyle.lookupValueMemberColumnName].Value = lkupRow[valuefield];
                  }

                  datastyle.fireLookupValueUpdated(new LookupValueChangedEventArgs(lkupRow)); 
               }
            } 
            else if (datastyle.editStyle == UIGridColumnEditStyle.DropDownCombo  && datastyle.valueInLookup)
            {
               debugOut("grid updating cell");
               // For dropdown columns, the row currently selected in the dropdown is passed to the
               // lookup-updated handlers.
               GridEXDropDown dd = DropDowns[datastyle.lookupKey];
               if (dd != null)
               {
                  debugOut("grid updating cell lookup not null");
                  GridEXRow ddrow = dd.GetRow();
                  if (ddrow != null)
                  {
                     debugOut("grid updating cell row not null");
                     DataRowView drv = ddrow.DataRow as DataRowView;
                     Library.displayAllValues(drv.Row);
                     datastyle.fireLookupValueUpdated(new LookupValueChangedEventArgs(drv.Row));
                  }
               }
            }
         }
         // Validating handlers run last and only if the lookup step did not cancel; their Cancel
         // replaces e.Cancel.
         if (! e.Cancel && datastyle != null)
         {
           UIGridCellEventArgs celle = new UIGridCellEventArgs(datastyle);
           datastyle.fireCellValueValidating(celle);
           e.Cancel = celle.Cancel;
         }

         base.OnUpdatingCell(e);
      }

      //-------------------------------------
      // G R I D   C O N T E X T    M E N U 
      //-------------------------------------
      /**
      * Create default context menu with column chooser and font selection
      */
      public ContextMenu createDefaultContextMenu()
      {
         ContextMenu menu = new ContextMenu();

         MenuItem item = new MenuItem();
         menu.MenuItems.Add(item);
         item.Text = ClientInfo.msg("UIGrid.AddCol", new string[]{});
         item.Click += new EventHandler(this.menuAddCol_Click);



         item = new MenuItem();
         menu.MenuItems.Add(item);
         // A MenuItem with the text "-" is shown as a separator line.
         item.Text = "-";

         item = new MenuItem();
         menu.MenuItems.Add(item);
         item.Text = ClientInfo.msg("UIGrid.ChooseFont", new string[]{});
         item.Click += new EventHandler(this.menuChooseFont_Click);

         // The menu is also set as the grid's own ContextMenu, so calling this once is enough to
         // enable it.
         ContextMenu = menu;
         return menu;
      }

      private void menuAddCol_Click(object sender, EventArgs e)
      {
         try
         {
            // The Janus field chooser lets the user show hidden columns again; it is owned by the
            // form that contains the grid.
            ShowFieldChooser(ClientLib.findForm(this), ClientInfo.msg("UIGrid.ColChooserTitle", new string[]{}));
         } 
         catch (Exception ex) 
         {
            ClientLib.errHandle(this, ex);
         }
      }

      private void menuChooseFont_Click(object sender, EventArgs e)
      {
         try 
         {
            FontDialog fontDialog = new FontDialog();
            // The dialog starts with the grid's current font; Cancel leaves the font unchanged.
            fontDialog.Font = this.Font;
            if (fontDialog.ShowDialog(this) == DialogResult.OK) 
            {
               this.Font = fontDialog.Font;
            }
         } 
         catch (Exception ex)
         {
            ClientLib.errHandle(this, ex);
         }
      }

      /**
      * Design-time verb for retrieving the grid's column structure
      */
      internal class UIGridDesigner : ControlDesigner
      {
         /// <summary>
         /// A throwaway two-column string table is bound so that RetrieveStructure has a schema to
         /// read. The original DataSource and DataMember are then put back, after the structure has
         /// been rebuilt.
         /// </summary>
         private void OnVerbRetrieveColumnsFromAttribute(object sender, EventArgs e)
         {
            UIGrid grid =(UIGrid)this.Control;
            object sourcedata = grid.DataSource;
            string sourcemember = grid.DataMember;

            System.Data.DataTable tempTable = new System.Data.DataTable();
            tempTable.Columns.Add("A", typeof(string));
            tempTable.Columns.Add("B", typeof(string));
            grid.DataSource = tempTable;
            grid.DataMember = null;
            grid.RetrieveStructure();
         
            grid.DataSource = sourcedata; 
            grid.DataMember = sourcemember;

            MessageBox.Show("Retrieve Column Clicked");
         }

         private DesignerVerbCollection verbs = null;
         public override DesignerVerbCollection Verbs
         {
            get 
            {
               // The verb collection is built on first access and reused after that.
               if (verbs == null)
               {
                  verbs = new DesignerVerbCollection();
                  verbs.Add(new DesignerVerb("RetrieveColumnFromAttribute", new EventHandler(OnVerbRetrieveColumnsFromAttribute)));
               }
               return verbs;
            }
         }
      }
      
   }
}
