/*
 * A dialog view that edits a separate copy of one DataRow. Setting dataRow rebuilds the internal
 * table with the source table's column names and types, copies the values in, marks them unchanged
 * and raises DataRowChanged. Reading dataRow first commits pending edits from bound controls.
 * showDataRowDialog sets the row, shows the view modally and returns the edited copy only when the
 * dialog ends with OK.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using lib.client;
using lib.util;
using lib.ui.form;
using System.Globalization;

namespace lib.ui.appform
{
    public class UIDataRowView : UIFunctionFormView
    {
        /// <summary>
        /// Backing delegate for DataRowChanged, invoked at the end of the dataRow setter.
        /// </summary>
        private EventHandler dataRowChangedHandler;

        public event EventHandler DataRowChanged
        {
            add
            {
                this.dataRowChangedHandler += value;
            }
            remove
            {
                this.dataRowChangedHandler -= value;
            }
        }

        protected System.Data.DataSet dataSet;
        protected System.Data.DataTable tableData;
        private System.ComponentModel.Container components = null;

        public UIDataRowView()
        {
            // This call is required by the Windows.Forms Designer.
            this.InitializeComponent();
            // No toolbar by default, matching the DefaultValue(false) override below.
            this.autoCreateToolBar = false;
        }

        public DataRow dataRow
        {
            set
            {
                // The value must not be null, since its Table is read first. Only column names and
                // data types are copied; keys, constraints and expressions are not.
                this.tableData.TableName = value.Table.TableName;
                // Rows are cleared before columns, so the table is empty when its schema is
                // replaced.
                this.tableData.Clear();
                this.tableData.Columns.Clear();

                foreach (DataColumn dc in value.Table.Columns)
                {
                    this.tableData.Columns.Add(dc.ColumnName, dc.DataType);
                }
                // The copy is a new DataRow of tableData, a different object from the row passed
                // in.
                DataRow newrow = this.tableData.NewRow();
                Library.copyDataRow(value, newrow);
                this.tableData.Rows.Add(newrow);
                // After this the copy's RowState is Unchanged, so only edits made in the view show
                // as changes.
                this.dataSet.AcceptChanges();

                try
                {
                    if (this.dataRowChangedHandler != null)
                    {
                        this.dataRowChangedHandler(this, EventArgs.Empty);
                    }
                }
                catch (Exception ex)
                {
                    // Handler exceptions are reported here and are not rethrown to the code that
                    // set the row.
                    ClientLib.errHandle(this, ex);
                }
            }

            get
            {
                // Pushes values still held by bound controls into the row before it is returned.
                this.endCurrentEdit(this.tableData);

                if (this.tableData.Rows.Count <= 0)
                {
                    // Null when no row has been set yet.
                    return null;
                }

                return this.tableData.Rows[0];
            }
        }

        [DefaultValue(false)]
        public override bool autoCreateToolBar
        {
            set
            {
                base.autoCreateToolBar = value;
            }
            get
            {
                return base.autoCreateToolBar;
            }
        }

        /// <summary>
        /// Returns the edited copy on OK and null on any other result; a_row itself is not the
        /// returned object.
        /// </summary>
        public DataRow showDataRowDialog(Control a_control, DataRow a_row)
        {
            this.dataRow = a_row;

            if (this.ShowDialog(ClientLib.findForm(a_control)) == DialogResult.OK)
            {
                return this.dataRow;
            }

            return null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.dataSet = new System.Data.DataSet();
            this.tableData = new System.Data.DataTable();
            ((System.ComponentModel.ISupportInitialize) (this.dataSet)).BeginInit();
            ((System.ComponentModel.ISupportInitialize) (this.tableData)).BeginInit();
            this.SuspendLayout();
            // 
            // dataSet
            // 
            this.dataSet.DataSetName = "NewDataSet";
            this.dataSet.Locale = new System.Globalization.CultureInfo("en-US");
            this.dataSet.Tables.AddRange(new System.Data.DataTable[] {
                                                                         this.tableData});
            // 
            // tableData
            // 
            this.tableData.TableName = "data";
            // 
            // UIDataRowView
            // 
            this.Name = "UIDataRowView";
            ((System.ComponentModel.ISupportInitialize) (this.dataSet)).EndInit();
            ((System.ComponentModel.ISupportInitialize) (this.tableData)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
