/*
 * Dialog body that lists designer items by name with a visible check box and applies the edits
 * when OK is pressed. The constructor fills tableSetting from the given controls and keeps a map
 * from name to control. gridSetting shows tableSetting through dataSet. btnOK_Click reads the rows
 * back through setControlsVisible, while Cancel changes nothing.
 */
#region

using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using lib.ui.control;
using lib.util;

#endregion

namespace lib.ui.design
{
    /// <summary>
    /// Summary description for UIDesignerViewVisibleControl.
    /// </summary>
    public class UIDesignerViewVisibleControl : UIView
    {
        private DataSet dataSet;
        private DataTable tableSetting;
        private DataColumn dataColumn1;
        private DataColumn dataColumn2;
        private UIGrid gridSetting;
        private UIButton btnOK;
        private UIButton btnCancel;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// The controls passed to the constructor; only init reads them.
        /// </summary>
        private IList controlsList = null;
        /// <summary>
        /// Map from name to control used to find each row's control; for a repeated name the last
        /// control wins.
        /// </summary>
        private IDictionary controlsDict = null;

        public UIDesignerViewVisibleControl(IList a_controls)
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            controlsList = a_controls;
            init();
        }

        private void init()
        {
            controlsDict = new Hashtable();
            foreach (Control control in controlsList)
            {
                // Views and forms are left out, so containers such as the designer panel get no
                // row.
                if (control is UIDesignerItem &&
                    control.Name != null &&
                    !(control is UIView) &&
                    !(control is lib.ui.form.UIForm))
                {
                    controlsDict[control.Name] = control;

                    var row = tableSetting.NewRow();
                    row["setting_name"] = control.Name;
                    // Records the current Visible value; in WinForms a control inside a hidden
                    // parent reads false here.
                    row["visible"] = control.Visible;

                    var grid = control as UIDataGridDesignerItem;
                    // Grid items receive the table through their own saveDesignerSetting instead
                    // of getting this row.
                    if (grid == null)
                        tableSetting.Rows.Add(row);
                    else
                        grid.saveDesignerSetting(tableSetting);
                }
            }
        }

        private void setControlsVisible()
        {
            object cntrl;
            bool visible;
            foreach (DataRow row in tableSetting.Rows)
            {
                cntrl = controlsDict[row["setting_name"]];
                // Rows whose name matches no listed control are skipped.
                if (cntrl != null)
                {
                    // The cast throws InvalidCastException if a row's visible cell holds DBNull.
                    visible = (bool) row["visible"];
                    if (cntrl is Control)
                        ((Control) cntrl).Visible = visible;
                }
            }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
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

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.dataSet = new System.Data.DataSet();
            this.tableSetting = new System.Data.DataTable();
            this.dataColumn1 = new System.Data.DataColumn();
            this.dataColumn2 = new System.Data.DataColumn();
            this.gridSetting = new lib.ui.control.UIGrid();
            this.btnOK = new lib.ui.control.UIButton();
            this.btnCancel = new lib.ui.control.UIButton();
            ((System.ComponentModel.ISupportInitialize)(this.dataSet)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tableSetting)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridSetting)).BeginInit();
            this.SuspendLayout();
            // 
            // dataSet
            // 
            this.dataSet.DataSetName = "NewDataSet";
            this.dataSet.Locale = new System.Globalization.CultureInfo("en-US");
            this.dataSet.Tables.AddRange(new System.Data.DataTable[] {
                                                                         this.tableSetting});
            // 
            // tableSetting
            // 
            this.tableSetting.Columns.AddRange(new System.Data.DataColumn[] {
                                                                                this.dataColumn1,
                                                                                this.dataColumn2});
            this.tableSetting.TableName = "setting";
            // 
            // dataColumn1
            // 
            this.dataColumn1.ColumnName = "setting_name";
            // 
            // dataColumn2
            // 
            this.dataColumn2.ColumnName = "visible";
            this.dataColumn2.DataType = typeof(bool);
            // 
            // gridSetting
            // 
            this.gridSetting.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right);
            this.gridSetting.DataMember = "setting";
            this.gridSetting.DataSource = this.dataSet;
            this.gridSetting.Location = new System.Drawing.Point(8, 8);
            this.gridSetting.Name = "gridSetting";
            this.gridSetting.Size = new System.Drawing.Size(432, 192);
            this.gridSetting.TabIndex = 0;
            this.gridSetting.Text = "Screen Controls";
            // 
            // btnOK
            // 
            this.btnOK.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            this.btnOK.Location = new System.Drawing.Point(288, 208);
            this.btnOK.Name = "btnOK";
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            this.btnCancel.Location = new System.Drawing.Point(368, 208);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // UIDesignerViewVisibleControl
            // 
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                          this.btnCancel,
                                                                          this.btnOK,
                                                                          this.gridSetting});
            this.Name = "UIDesignerViewVisibleControl";
            this.Size = new System.Drawing.Size(448, 240);
            ((System.ComponentModel.ISupportInitialize)(this.dataSet)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tableSetting)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridSetting)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        private void btnOK_Click(object sender, EventArgs e)
        {
            setControlsVisible();
            FindForm().DialogResult = DialogResult.OK;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Closes without calling setControlsVisible, so the controls keep their current state.
            FindForm().DialogResult = DialogResult.Cancel;
        }
    }
}
