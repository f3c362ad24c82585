/*
 * Designer screen that lets the user move, resize and hide designer items inside panelDesign, and
 * records their layout in a table. initDraggingItem prepares the nested designer items. OK walks
 * the control tree into tableSetting, and saveViewSettings then copies those rows into a caller's
 * table. populateViewSettings applies such rows back to controls matched by name. The visibility
 * button edits Visible flags through a separate dialog.
 */
#region

using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using lib.ui.control;
using lib.ui.form;
using lib.util;

#endregion

namespace lib.ui.design
{
    /// <summary>
    ///     Summary description for UIDesignerView.
    /// </summary>
    public class UIDesignerView : UIView, UIDesignerItem
    {
        private UIButton btnOK;
        private UIButton btnCancel;
        private UIViewDesignerItem panelDesign;
        /// <summary>
        /// Holds tableSetting, with one row per designer item: decimal x, y, width and height, plus
        /// visible as Y or N, misc_setting and setting_name.
        /// </summary>
        private DataSet dataSet;
        private DataTable tableSetting;
        private DataColumn dataColumn1;
        private DataColumn dataColumn2;
        private DataColumn dataColumn3;
        private DataColumn dataColumn4;
        private DataColumn dataColumn5;
        private DataColumn dataColumn6;
        private DataColumn dataColumn7;
        private UIButton btnSetVisible;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public UIDesignerView()
        {
            InitializeComponent();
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
            this.btnOK = new lib.ui.control.UIButton();
            this.panelDesign = new lib.ui.design.UIViewDesignerItem();
            this.btnCancel = new lib.ui.control.UIButton();
            this.dataSet = new System.Data.DataSet();
            this.tableSetting = new System.Data.DataTable();
            this.dataColumn1 = new System.Data.DataColumn();
            this.dataColumn2 = new System.Data.DataColumn();
            this.dataColumn3 = new System.Data.DataColumn();
            this.dataColumn4 = new System.Data.DataColumn();
            this.dataColumn5 = new System.Data.DataColumn();
            this.dataColumn6 = new System.Data.DataColumn();
            this.dataColumn7 = new System.Data.DataColumn();
            this.btnSetVisible = new lib.ui.control.UIButton();
            ((System.ComponentModel.ISupportInitialize)(this.dataSet)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tableSetting)).BeginInit();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            this.btnOK.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnOK.imageName = "ok.ico";
            this.btnOK.Location = new System.Drawing.Point(256, 208);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(56, 32);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "OK";
            this.btnOK.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // panelDesign
            // 
            this.panelDesign.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right);
            this.panelDesign.Location = new System.Drawing.Point(8, 8);
            this.panelDesign.Name = "panelDesign";
            this.panelDesign.Size = new System.Drawing.Size(392, 192);
            this.panelDesign.TabIndex = 2;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            this.btnCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCancel.imageName = "cancel.ico";
            this.btnCancel.Location = new System.Drawing.Point(320, 208);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 32);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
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
                                                                                this.dataColumn2,
                                                                                this.dataColumn3,
                                                                                this.dataColumn4,
                                                                                this.dataColumn5,
                                                                                this.dataColumn6,
                                                                                this.dataColumn7});
            this.tableSetting.TableName = "setting";
            // 
            // dataColumn1
            // 
            this.dataColumn1.ColumnName = "x";
            this.dataColumn1.DataType = typeof(decimal);
            // 
            // dataColumn2
            // 
            this.dataColumn2.ColumnName = "y";
            this.dataColumn2.DataType = typeof(decimal);
            // 
            // dataColumn3
            // 
            this.dataColumn3.ColumnName = "width";
            this.dataColumn3.DataType = typeof(decimal);
            // 
            // dataColumn4
            // 
            this.dataColumn4.ColumnName = "height";
            this.dataColumn4.DataType = typeof(decimal);
            // 
            // dataColumn5
            // 
            this.dataColumn5.ColumnName = "misc_setting";
            // 
            // dataColumn6
            // 
            this.dataColumn6.ColumnName = "visible";
            // 
            // dataColumn7
            // 
            this.dataColumn7.ColumnName = "setting_name";
            // 
            // btnSetVisible
            // 
            this.btnSetVisible.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
            this.btnSetVisible.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSetVisible.imageName = "eye.ico";
            this.btnSetVisible.Location = new System.Drawing.Point(8, 208);
            this.btnSetVisible.Name = "btnSetVisible";
            this.btnSetVisible.Size = new System.Drawing.Size(176, 32);
            this.btnSetVisible.TabIndex = 3;
            this.btnSetVisible.Text = "Set Contols Visible/Invisible";
            this.btnSetVisible.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnSetVisible.Click += new System.EventHandler(this.btnSetVisible_Click);
            // 
            // UIDesignerView
            // 
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                          this.btnSetVisible,
                                                                          this.panelDesign,
                                                                          this.btnCancel,
                                                                          this.btnOK});
            this.Name = "UIDesignerView";
            this.Size = new System.Drawing.Size(408, 248);
            ((System.ComponentModel.ISupportInitialize)(this.dataSet)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tableSetting)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
		
        public UIView getDesignerView()
        {
            return panelDesign;
        }

        public void initDraggingItem()
        {
            // Every designer item other than this view sets up its outline; a UIViewDesignerItem
            // runs the same loop over its own controls.
            var controls = Library.findControlsByTag(this, null);
            foreach (Control control in controls)
                if (control is UIDesignerItem && control != this)
                    ((UIDesignerItem) control).initDraggingItem();
            initializeUI();
        }

        private void debugOut(object a_msg, params object[] a_param)
        {
            Library.debugOut(this, a_msg, a_param);
        }

        public void saveViewSettings(DataTable a_table)
        {
            debugOut("panel size = " + Size);
            debugOut("form size = " + FindForm().Size);

            // tableSetting is filled only by btnOK_Click, so call this after the dialog closes
            // with OK; before any OK it copies no rows. ImportRow matches the columns by name.
            foreach (DataRow row in tableSetting.Rows)
                a_table.ImportRow(row);
        }

        /// <summary>
        /// Recursive: writes a row for each designer item, starting with this view itself, and
        /// descends into every child whatever its type.
        /// </summary>
        private void saveViewSettings(Control a_control, DataTable a_table)
        {
            if (a_control is UIDesignerItem)
            {
                var row = a_table.NewRow();
                row["setting_name"] = a_control.Name;
                row["x"] = a_control.Location.X;
                row["y"] = a_control.Location.Y;
                row["width"] = a_control.Size.Width;
                row["height"] = a_control.Size.Height;
                // Stored as Y or N text; populateViewSettings treats anything other than Y as
                // hidden.
                row["visible"] = a_control.Visible ? "Y" : "N";
                if (a_control is UIDataGridDesignerItem)
                    row["misc_setting"] = ((UIDataGridDesignerItem) a_control).getColumnSettings();
                a_table.Rows.Add(row);
            }
            foreach (Control control in a_control.Controls)
                saveViewSettings(control, a_table);
        }

        public void populateViewSettings(DataTable a_table)
        {
            var controls = Library.findControlsByTag(this, null);
            var hash = new Hashtable();
            foreach (Control control in controls)
                if (control is UIDesignerItem && control.Name != null)
                    hash[control.Name] = control;
            Control cntrl;
            foreach (DataRow row in a_table.Select())
            {
                // Rows whose setting_name matches no control are skipped.
                cntrl = (Control) hash[row["setting_name"]];
                if (cntrl != null)
                {
                    // Values pass through Int16, so numbers outside -32768..32767 throw
                    // OverflowException, and decimals are rounded to whole pixels.
                    cntrl.Location = new Point(Convert.ToInt16(row["x"]), Convert.ToInt16(row["y"]));
                    cntrl.Size = new Size(Convert.ToInt16(row["width"]), Convert.ToInt16(row["height"]));
                    cntrl.Visible = row["visible"].ToString() == "Y";
                    if (cntrl is UIDataGridDesignerItem &&
                        row["misc_setting"] != Convert.DBNull)
                        ((UIDataGridDesignerItem) cntrl).populateColumnSettings(row["misc_setting"].ToString());
                }
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Cleared first so that pressing OK again does not append duplicate rows.
            tableSetting.Clear();
            saveViewSettings(this, tableSetting);
            FindForm().DialogResult = DialogResult.OK;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            FindForm().DialogResult = DialogResult.Cancel;
        }

        private void btnSetVisible_Click(object sender, EventArgs e)
        {
            var controls = Library.findControlsByTag(this, null);
            var window = new UIDesignerViewVisibleControl(controls);
            var form = UIForm.createDialog(window);
            // Shown modally with the hosting form as owner, and disposed once closed whether the
            // result is OK or Cancel.
            form.ShowDialog(ClientLib.findForm(this));
            form.Dispose();
        }
    }
}
