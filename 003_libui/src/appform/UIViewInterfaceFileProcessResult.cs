/*
 * Shows the rows of a caller's result table in a read-only grid, under a heading chosen by
 * ignoreError. ShowDialog copies the table under the name "result" and merges it into the bound
 * data set. It then shows the view modally, and OK closes it by setting the host form's
 * DialogResult.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using lib.ui.control;
using lib.util;
using lib.info;

namespace lib.ui.appform
{
	/// <summary>
	/// Summary description for UIViewInterfaceFileProcessResult.
	/// </summary>
	public class UIViewInterfaceFileProcessResult : lib.ui.control.UIView
	{
		private lib.ui.control.UIGrid uiGrid1;
		private System.Data.DataSet dataSet;
		private System.Data.DataTable tableResult;
		private System.Data.DataColumn dataColumn1;
		private lib.ui.control.UIButton btnOK;
		private lib.ui.control.UIGridColumnStyle uiGridColumnStyle1;
		private lib.ui.control.UILabel lblMessage;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Starts true to match the DefaultValue attribute. The label keeps its designer text until
		/// the setter runs.
		/// </summary>
		private bool _ignoreError = true;

		public UIViewInterfaceFileProcessResult()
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
				if (components != null) 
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
			this.components = new System.ComponentModel.Container();
			Janus.Windows.GridEX.GridEXLayout uiGrid1_Layout_0 = new Janus.Windows.GridEX.GridEXLayout();
			this.uiGrid1 = new lib.ui.control.UIGrid();
			this.tableResult = new System.Data.DataTable();
			this.dataColumn1 = new System.Data.DataColumn();
			this.uiGridColumnStyle1 = new lib.ui.control.UIGridColumnStyle(this.components);
			this.dataSet = new System.Data.DataSet();
			this.lblMessage = new lib.ui.control.UILabel();
			this.btnOK = new lib.ui.control.UIButton();
			((System.ComponentModel.ISupportInitialize)(this.uiGrid1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tableResult)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dataSet)).BeginInit();
			this.SuspendLayout();
			// 
			// uiGrid1
			// 
			this.uiGrid1.AlternatingRowFormatStyle.BackColor = System.Drawing.Color.Lavender;
			this.uiGrid1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.uiGrid1.DataSource = this.tableResult;
			uiGrid1_Layout_0.LayoutString = "<GridEXLayoutData><RootTable><Caption>result</Caption><Columns Collection=\"true" +
				"\"><Column0 ID=\"error_msg\"><Caption>error_msg</Caption><DataMember>error_msg</D" +
				"ataMember><Key>error_msg</Key><Position>0</Position></Column0></Columns><GroupC" +
				"ondition ID=\"\" /><Key>result</Key></RootTable></GridEXLayoutData>";
			this.uiGrid1.DesignTimeLayout = uiGrid1_Layout_0;
			this.uiGrid1.EditorsControlStyle.ButtonAppearance = ((Janus.Windows.GridEX.ButtonAppearance)(0));
			this.uiGrid1.Font = new System.Drawing.Font("PMingLiU", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(136)));
			this.uiGrid1.gridAttribute.allowAddNew = false;
			this.uiGrid1.gridAttribute.allowDelete = false;
			this.uiGrid1.gridAttribute.allowEdit = false;
			this.uiGrid1.gridAttribute.cellSelectionMode = UIGridCellSelectionMode.EntireRow;
			this.uiGrid1.gridAttribute.columnStyles.AddRange(new lib.ui.control.UIGridColumnStyle[] {
																										this.uiGridColumnStyle1});
			this.uiGrid1.Location = new System.Drawing.Point(8, 40);
			this.uiGrid1.Name = "uiGrid1";
			this.uiGrid1.Size = new System.Drawing.Size(528, 168);
			this.uiGrid1.TabIndex = 0;
			// 
			// tableResult
			// 
			this.tableResult.Columns.AddRange(new System.Data.DataColumn[] {
																			   this.dataColumn1});
			this.tableResult.TableName = "result";
			// 
			// dataColumn1
			// 
			this.dataColumn1.ColumnName = "error_msg";
			// 
			// uiGridColumnStyle1
			// 
			this.uiGridColumnStyle1.headerText = "=Remark";
			this.uiGridColumnStyle1.key = "error_msg";
			// 
			// dataSet
			// 
			this.dataSet.DataSetName = "NewDataSet";
			this.dataSet.Locale = new System.Globalization.CultureInfo("zh-HK");
			this.dataSet.Tables.AddRange(new System.Data.DataTable[] {
																		 this.tableResult});
			// 
			// lblMessage
			// 
			this.lblMessage.Location = new System.Drawing.Point(8, 8);
			this.lblMessage.Name = "lblMessage";
			this.lblMessage.Size = new System.Drawing.Size(528, 23);
			this.lblMessage.TabIndex = 1;
			this.lblMessage.Text = "=UIViewInterfaceFileProcessResult.Result";
			this.lblMessage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// btnOK
			// 
			this.btnOK.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.btnOK.imageSize = new System.Drawing.Size(24, 24);
			this.btnOK.Location = new System.Drawing.Point(236, 216);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 28);
			this.btnOK.TabIndex = 2;
			this.btnOK.Text = "=Btn.OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// UIViewInterfaceFileProcessResult
			// 
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.lblMessage);
			this.Controls.Add(this.uiGrid1);
			this.Name = "UIViewInterfaceFileProcessResult";
			this.Size = new System.Drawing.Size(548, 252);
			((System.ComponentModel.ISupportInitialize)(this.uiGrid1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tableResult)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dataSet)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			this.FindForm().DialogResult = DialogResult.OK;
		}
		#region public properties
		[DefaultValue(true)]		
		public bool ignoreError
		{
			get{ return _ignoreError;}
			set
			{
				_ignoreError = value;
				// True shows the "Result" message; false shows the "Error" one.
				if(ignoreError)
					this.lblMessage.Text = ClientInfo.msg("UIViewInterfaceFileProcessResult.Result");
				else
					this.lblMessage.Text = ClientInfo.msg("UIViewInterfaceFileProcessResult.Error");
			}
		}
		#endregion
		#region public methods
		public DialogResult ShowDialog(IWin32Window a_window, DataTable a_result)
		{
			tableResult.Clear();
			// The copy is renamed so Merge fills tableResult and leaves the caller's table
			// unchanged. The earlier Clear drops rows from any previous call.
			DataTable l_temp = a_result.Copy();
			l_temp.TableName = tableResult.TableName;
			dataSet.Merge(l_temp);

			return this.ShowDialog(a_window);
		}
		#endregion
	}
}
