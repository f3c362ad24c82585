/*
 * Shows a DataTable in a grid that fills the control and has no buttons; adding rows in the grid
 * is turned off. It exposes the selected row and column visibility through the grid. It forwards
 * row clicks to GridRowClick subscribers with this view as the sender.
 */
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using lib.data;
using lib.exception;
using lib.util;
using lib.events;
using System.Data.SqlClient;
using lib.ui.control;

namespace lib.ui.appform
{
	/// <summary>
	/// Summary description for UIDetailView.
	/// </summary>
	public class UIDetailView : lib.ui.control.UIView
	{
		protected lib.ui.control.UIGrid gridData;
		protected System.Data.DataSet dataSet;
		protected System.Data.DataTable tableData;
		public event MouseEventHandler GridRowClick;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public UIDetailView()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.gridData = new lib.ui.control.UIGrid();
			this.tableData = new System.Data.DataTable();
			this.dataSet = new System.Data.DataSet();
			((System.ComponentModel.ISupportInitialize)(this.gridData)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tableData)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dataSet)).BeginInit();
			this.SuspendLayout();
			// 
			// gridData
			// 
			this.gridData.AlternatingRowFormatStyle.BackColor = System.Drawing.Color.Lavender;
			this.gridData.DataSource = this.tableData;
			this.gridData.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gridData.gridAttribute.allowAddNew = false;
			this.gridData.Name = "gridData";
			this.gridData.Size = new System.Drawing.Size(508, 324);
			this.gridData.TabIndex = 2;
			this.gridData.RowClick += new System.Windows.Forms.MouseEventHandler(this.gridData_RowClick);
			// 
			// tableData
			// 
			this.tableData.TableName = "data";
			// 
			// dataSet
			// 
			this.dataSet.DataSetName = "NewDataSet";
			this.dataSet.Locale = new System.Globalization.CultureInfo("zh-HK");
			this.dataSet.Tables.AddRange(new System.Data.DataTable[] {
																		 this.tableData});
			// 
			// UIDetailView
			// 
			this.Controls.Add(this.gridData);
			this.Name = "UIDetailView";
			this.Size = new System.Drawing.Size(508, 324);
			((System.ComponentModel.ISupportInitialize)(this.gridData)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tableData)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dataSet)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		[DefaultValue(null)]
		public DataTable dataSource
		{
			get
			{ 
				// The cast throws InvalidCastException if the grid's source is anything other than
				// a DataTable.
				return (DataTable)this.gridData.DataSource; 				
			}
			set 
			{
				this.gridData.DataSource = value; 
			}
		}

		public void setColumnsVisible(string a_columns)
		{
			// Passes the column list on to the grid together with false.
			this.gridData.setColumnsVisible(a_columns,false);
		}
		
		public DataRow getSelectedRow()
		{
			return this.gridData.getSelectedRow();
		}

		private void gridData_RowClick(object sender, MouseEventArgs e)
		{
			// Subscribers receive this view as the sender rather than the inner grid.
			if (this.GridRowClick!=null)
				this.GridRowClick(this,e);
		}
	}
}
