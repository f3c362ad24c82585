/*
 * Shows the rows of one DataTable in a read-only grid and lets the user add, edit and delete them
 * through toolbar actions. Add and edit open the row dialog of the attached editView, copy the
 * confirmed result into the table row, then raise FormSave. Delete removes the selected grid rows
 * and also raises FormSave. The search action only raises FormRefresh, so loading and storing data
 * is left to subscribers of these two events. Double-clicking a row runs the edit action when
 * allowed.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Runtime.Remoting;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.Globalization;

using lib.util;
using lib.info;
using lib.table;
using lib.exception;
using lib.ui.form;
using lib.ui.control;

namespace lib.ui.appform
{
	/// <summary>
	/// Summary description for UIListEditFormView.
	/// </summary>
	public class UIListEditFormView : UIFunctionFormView
	{
		#region events
		public event EventHandler FormSave;
		public event EventHandler FormRefresh;
		#endregion

		/// <summary>
		/// Checked by the grid double-click handler; when false, double-clicking a row does
		/// nothing.
		/// </summary>
		private bool _allowEditWhenDoubleClickRow = true;

		#region UI items
		protected UITaskAction tbAdd;
		protected UITaskAction tbDelete;
		protected DataSet dataSet;
		protected DataTable tableData;
		protected UITaskAction tbSearch;
		protected UITaskAction tbEdit;
		protected UIGrid gridData;
		private System.ComponentModel.IContainer components;
		#endregion

		#region my variables
		/// <summary>
		/// Dialog used by add and edit; while it is null, neither action changes anything, though
		/// edit still throws when no row is selected.
		/// </summary>
		protected UIDataRowView editView = null;
		#endregion

		public UIListEditFormView()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary> 
		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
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
			this.components = new System.ComponentModel.Container();
			this.tbAdd = new UITaskAction(this.components);
			this.tbDelete = new UITaskAction(this.components);
			this.gridData = new UIGrid();
			this.tableData = new System.Data.DataTable();
			this.dataSet = new System.Data.DataSet();
			this.tbSearch = new UITaskAction(this.components);
			this.tbEdit = new UITaskAction(this.components);
			((System.ComponentModel.ISupportInitialize)(this.gridData)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tableData)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dataSet)).BeginInit();
			this.SuspendLayout();
			// 
			// customTaskActions
			// 
			this.customTaskActions.actions.AddRange(new UITaskAction[] {
																													 this.tbSearch,
																													 this.tbAdd,
																													 this.tbDelete,
																													 this.tbEdit});
			// 
			// tbAdd
			// 
			this.tbAdd.imageName = "new1.ico";
			this.tbAdd.toolTipText = "=Btn.Add";
			this.tbAdd.ActionPerformed += new System.EventHandler(this.tbAdd_ActionPerformed);
			// 
			// tbDelete
			// 
			this.tbDelete.imageName = "new1.ico+cancel.ico";
			this.tbDelete.toolTipText = "=ToolTip.Delete";
			this.tbDelete.ActionPerformed += new System.EventHandler(this.tbDelete_ActionPerformed);
			// 
			// gridData
			// 
			this.gridData.AlternatingRowFormatStyle.BackColor = System.Drawing.Color.Lavender;
			this.gridData.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.gridData.DataSource = this.tableData;
			this.gridData.gridAttribute.allowAddNew = false;
			this.gridData.gridAttribute.allowEdit = false;
			this.gridData.gridAttribute.cellSelectionMode = UIGridCellSelectionMode.EntireRow;
			this.gridData.Location = new System.Drawing.Point(8, 8);
			this.gridData.Name = "gridData";
			this.gridData.Size = new System.Drawing.Size(376, 280);
			this.gridData.TabIndex = 1;
			this.gridData.DoubleClick += new System.EventHandler(this.gridData_DoubleClick);
			// 
			// tableData
			// 
			this.tableData.TableName = "data";
			// 
			// dataSet
			// 
			this.dataSet.DataSetName = "NewDataSet";
			this.dataSet.Locale = new System.Globalization.CultureInfo("en-US");
			this.dataSet.Tables.AddRange(new System.Data.DataTable[] {
																																 this.tableData});
			// 
			// tbSearch
			// 
			this.tbSearch.imageName = "search.ico";
			this.tbSearch.toolTipText = "=Btn.Refresh";
			this.tbSearch.ActionPerformed += new System.EventHandler(this.tbSearch_ActionPerformed);
			// 
			// tbEdit
			// 
			this.tbEdit.imageName = "edit1.ico";
			this.tbEdit.toolTipText = "=Btn.Edit";
			this.tbEdit.ActionPerformed += new System.EventHandler(this.tbEdit_ActionPerformed);
			// 
			// UIListEditFormView
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																																	this.gridData});
			this.Name = "UIListEditFormView";
			((System.ComponentModel.ISupportInitialize)(this.gridData)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tableData)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dataSet)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		#region UI events
		protected void onFormSave()
		{
			if(FormSave != null) FormSave(this,EventArgs.Empty);
		}
		[DefaultValueAttribute(true)]
		public bool allowEditWhenDoubleClickRow
		{
			get {return _allowEditWhenDoubleClickRow;}
			set {_allowEditWhenDoubleClickRow = value;}
		}
		protected void onFormRefresh()
		{
			if(FormRefresh != null) FormRefresh(this,EventArgs.Empty);
		}
		#endregion
		#region out
		private void debugOut(Object a_msg, params Object[] a_param)
		{
			Library.debugOut(this,a_msg,a_param);
		}
		#endregion
		#region utilitary methods
		#region actions' handling
		private void tbAdd_ActionPerformed(object sender, System.EventArgs e)
		{
			// The new row stays detached until the dialog is confirmed, so cancelling leaves the
			// table unchanged.
			DataRow tempDataRow = tableData.NewRow(); // default
			if(editView != null)
			{
				DataRow tempResult = editView.showDataRowDialog(this,tempDataRow);
				if(tempResult != null) // user pressed ok
				{
					
					Library.copyDataRow(tempResult,tempDataRow);
					tableData.Rows.Add(tempDataRow);
					onFormSave(); // save
				}
			}
		}

		private void tbDelete_ActionPerformed(object sender, System.EventArgs e)
		{
			gridData.deleteSelectedRows();
			// FormSave is raised even when no row was selected.
			onFormSave(); // save
		}

		private void tbEdit_ActionPerformed(object sender, System.EventArgs e)
		{
			DataRow tempDataRow = gridData.getSelectedRow();
			if(tempDataRow != null)
			{
				if(editView != null)
				{
					DataRow tempResult = editView.showDataRowDialog(this,tempDataRow);
					if(tempResult != null) // user pressed ok
					{
						Library.copyDataRow(tempResult,tempDataRow);
						onFormSave();
					}
				}
			}
			else
				throw new AppException("Error.NoRowToEdit");
		}
		#endregion
		#region other events
		private void tbSearch_ActionPerformed(object sender, System.EventArgs e)
		{
			onFormRefresh();
		}

		private void gridData_DoubleClick(object sender, System.EventArgs e)
		{
			try
			{
				DataRow row = gridData.getRowFromHitTest();
				if(row != null && allowEditWhenDoubleClickRow)
				{
					Cursor.Current = Cursors.WaitCursor;
					// Runs the edit action through performTask; any exception goes to
					// ClientLib.errHandle, and the finally block restores the default cursor
					// either way.
					performTask(tbEdit);
				}
			}
			catch(Exception exc){ClientLib.errHandle(this,exc);}
			finally {Cursor.Current = Cursors.Default;}
		}
		#endregion
		#endregion
	}
}
