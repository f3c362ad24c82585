/*
 * Drives the whole edit cycle of a form's DataSet for one control key: initialising, opening
 * (optionally through a lookup dialog), clearing, validating, saving and deleting it through
 * ClientInfo.CurrentDBEngine. Each public operation follows a fixed order. A cancellable "before"
 * event comes first, then pending binding edits on the container view are ended or cancelled, then
 * the engine is called, and finally AcceptChanges runs and an "after" event is raised. Row events
 * wired in initControlDataSet recompute aggregate text boxes, and the enableCalcAggregate flag
 * switches them off during bulk merges and deletes. In SingleMasterRecord style, table 0 holds the
 * master row that clearing recreates and whose key fields saving copies into added detail rows.
 */
using System;
using System.Data;
using System.ComponentModel;
using lib.ui.collection;
using lib.data;
using lib.exception;
using lib.info;
using lib.util;
using lib.ui.control;

namespace lib.ui.appform
{
	/// <summary>
	/// Summary description for UIDataSetControl.
	/// </summary>
	public class UIDataSetControl:System.ComponentModel.Component
	{
		/// <summary>
		/// Key field controls are enabled after a clear and disabled after an open or save;
		/// UITextBox entries among them can also start a search when their value changes.
		/// </summary>
		private ControlComponentCollection _keyFieldControls=new ControlComponentCollection();
		/// <summary>
		/// Init, open and clear empty this instance and merge new data into it; none of them
		/// replace the reference.
		/// </summary>
		private DataSet _dataset =null;
		/// <summary>
		/// Most helpers skip their work when this is null, but addRowWithDefaultValue uses it
		/// directly, so clearing in SingleMasterRecord style needs it set.
		/// </summary>
		private UIControlFormView _containerControl=null;
		private bool _clearAfterSave=true;
		private bool _displayMessageAfterSave=true;	
		private bool _displayMessageAfterDelete=true;
		private bool _openWhenInit=false;
		private String _controlKey=null;
		/// <summary>
		/// While false, the row event handlers recompute nothing; open and delete set it false
		/// around bulk changes and restore it in a finally block.
		/// </summary>
		private bool enableCalcAggregate=true;
		/// <summary>
		/// Comma-separated table names, each trimmed before lookup; a name with no matching table
		/// raises an exception when default rows are added.
		/// </summary>
		private String _singleRowTableNames=null;
		private UIDataSetControlEditStyle _editStyle=UIDataSetControlEditStyle.SingleMasterRecord;
		private UIControlAggregateStyleCollection _aggregateStyles=new UIControlAggregateStyleCollection();
		
		#region event definition
		/// <summary>
		/// Both handler types receive the same args class; the cancel variant adds a Cancel flag
		/// that the raising method checks right after the call.
		/// </summary>
		public delegate void UIDataSetControlDataSetEventHandler(object sender, UIDataSetControlDataSetEventArgs e);
		public delegate void UIDataSetControlDataSetCancelEventHandler(object sender, UIDataSetControlDataSetCancelEventArgs e);

		/// <summary>
		/// Every event below keeps its handlers in a private delegate field with synchronized
		/// add/remove; raising reads the field and calls it only when it is not null.
		/// </summary>
		private UIDataSetControlDataSetEventHandler dataSetInitHandler;
		public event UIDataSetControlDataSetEventHandler DataSetInit 
		{   [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add { dataSetInitHandler += value; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove { dataSetInitHandler -= value; }
		}

		/// <summary>
		/// Cancel here stops the open before any lookup dialog; directOpenDataSet does not raise
		/// this event.
		/// </summary>
		private UIDataSetControlDataSetCancelEventHandler dataSetOpenBeforeHandler;
		public event UIDataSetControlDataSetCancelEventHandler DataSetOpenBefore 
		{   [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add { dataSetOpenBeforeHandler += value; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove { dataSetOpenBeforeHandler -= value; }
		}

		private UIDataSetControlDataSetEventHandler dataSetOpenAfterHandler;
		public event UIDataSetControlDataSetEventHandler DataSetOpenAfter 
		{   [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add { dataSetOpenAfterHandler += value; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove { dataSetOpenAfterHandler -= value; }
		}

		/// <summary>
		/// Pending edits are already ended when this runs; Cancel returns before validation and key
		/// generation.
		/// </summary>
		private UIDataSetControlDataSetCancelEventHandler dataSetSaveBeforeHandler;
		public event UIDataSetControlDataSetCancelEventHandler DataSetSaveBefore 
		{   [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add { dataSetSaveBeforeHandler += value; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove { dataSetSaveBeforeHandler -= value; }
		}

		/// <summary>
		/// Raised after validation, key generation and system columns are set, just before the
		/// change check and the transaction, so handlers can still add work to before_transaction
		/// or after_transaction.
		/// </summary>
		private UIDataSetControlDataSetEventHandler dataSetCommitSaveBeforeHandler;
		public event UIDataSetControlDataSetEventHandler DataSetCommitSaveBefore 
		{   [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add { dataSetCommitSaveBeforeHandler += value; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove { dataSetCommitSaveBeforeHandler -= value; }
		}

		private UIDataSetControlDataSetEventHandler dataSetSaveAfterHandler;
		public event UIDataSetControlDataSetEventHandler DataSetSaveAfter 
		{   [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add { dataSetSaveAfterHandler += value; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove { dataSetSaveAfterHandler -= value; }
		}

		/// <summary>
		/// Receives the args whose dataset is a copy taken before any row was deleted.
		/// </summary>
		private UIDataSetControlDataSetEventHandler dataSetCommitDeleteBeforeHandler;
		public event UIDataSetControlDataSetEventHandler DataSetCommitDeleteBefore 
		{   [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add { dataSetCommitDeleteBeforeHandler += value; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove { dataSetCommitDeleteBeforeHandler -= value; }
		}

		/// <summary>
		/// Raised only after the user confirms the delete, with a copy of the DataSet, so changes a
		/// handler makes to ea.dataset do not reach the rows being deleted.
		/// </summary>
		private UIDataSetControlDataSetCancelEventHandler dataSetDeleteBeforeHandler;
		public event UIDataSetControlDataSetCancelEventHandler DataSetDeleteBefore 
		{   [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add { dataSetDeleteBeforeHandler += value; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove { dataSetDeleteBeforeHandler -= value; }
		}

		private UIDataSetControlDataSetEventHandler dataSetDeleteAfterHandler;
		public event UIDataSetControlDataSetEventHandler DataSetDeleteAfter 
		{   [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add { dataSetDeleteAfterHandler += value; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove { dataSetDeleteAfterHandler -= value; }
		}

		/// <summary>
		/// Cancel leaves the current rows in place, including after a save with clearAfterSave or
		/// at the end of initDataSet.
		/// </summary>
		private UIDataSetControlDataSetCancelEventHandler dataSetClearBeforeHandler;
		public event UIDataSetControlDataSetCancelEventHandler DataSetClearBefore 
		{   [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add { dataSetClearBeforeHandler += value; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove { dataSetClearBeforeHandler -= value; }
		}

		private UIDataSetControlDataSetEventHandler dataSetClearAfterHandler;
		public event UIDataSetControlDataSetEventHandler DataSetClearAfter 
		{   [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add { dataSetClearAfterHandler += value; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove { dataSetClearAfterHandler -= value; }
		}

		/// <summary>
		/// Raised before the aggregate styles are recomputed, and only while enableCalcAggregate is
		/// true.
		/// </summary>
		private UIControlCalcAggregateEventHandler calcAggregateHandler;
		public event UIControlCalcAggregateEventHandler CalcAggregate 
		{   [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add { calcAggregateHandler += value; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove { calcAggregateHandler -= value; }
		}
		#endregion

		#region constructor
		/// <summary>
		/// The container owns the component; a null container throws before initialisation.
		/// </summary>
		public UIDataSetControl(System.ComponentModel.IContainer container):base()
		{
			// Required for Windows.Forms Class Composition Designer support
			container.Add(this);
			InitializeComponent();
			init();

		}
		public UIDataSetControl():base()
		{
			// Required for Windows.Forms Class Composition Designer support
			InitializeComponent();
			init();
		}

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion
		#endregion

		#region public method
		[DefaultValue(null)]
		public String controlKey 
		{get{return _controlKey;}set{_controlKey=value;}}

		public DataSet dataSet 
		{ get{ return _dataset;}set{_dataset=value;}}
		
		public UIControlFormView containerControl 
		{get{return _containerControl;}set{_containerControl=value;}}
		#endregion

		#region init
		private void init()
		{
			
		}
		#endregion

		#region data set initialization
		/// <summary>
		/// Uses the controlKey and dataSet properties.
		/// </summary>
		public void initDataSet()
		{
			initDataSet(controlKey,dataSet);
		}
		
		/// <summary>
		/// Does nothing in design mode. Otherwise it fetches the control's empty template DataSet
		/// from the engine, replaces the current contents with it, makes its columns writable,
		/// wires the row events, raises DataSetInit, then clears so default rows are added. A null
		/// key throws AppException "Error.NoControlKey".
		/// </summary>
		private void initDataSet(String a_control_key, DataSet a_dataset)
		{
			if(!ClientLib.isDesignMode(this))
			{
				if(a_control_key!=null) 
				{
					DataSet ds=ClientInfo.CurrentDBEngine.initControlDataSet(a_control_key);
					// Pending bound edits are cancelled before Clear removes the rows they belong
					// to.
					cancelCurrentEdit(a_dataset);
					a_dataset.Clear();
					a_dataset.Merge(ds);
					initControlDataSet(a_dataset);
					UIDataSetControlDataSetEventArgs ea=new UIDataSetControlDataSetEventArgs();
					ea.dataset=a_dataset;
					if(dataSetInitHandler!=null) dataSetInitHandler(this,ea);
					// Clearing after DataSetInit lets init handlers adjust the schema or settings
					// before default rows are created.
					clearDataSet(a_dataset);
				}
				else
				{
					throw new AppException("Error.NoControlKey");
				}
			}
		}
		#endregion

		/// <summary>
		/// Passes no new row, so handlers of CalcAggregate cannot tell which row changed.
		/// </summary>
		public void calcAggregateFunction(DataSet a_dataset)
		{
			foreach(DataTable dt in a_dataset.Tables)
			{
				calcAggregateFunction(dt,null);
			}
		}

		/// <summary>
		/// Each aggregate style bound to this table gets its text box set to DataTable.Compute over
		/// all rows, with a null filter. For example, an expression "Sum(amount)" over rows with
		/// amounts 10 and 5 shows 15.
		/// </summary>
		private void calcAggregateFunction(DataTable a_table,DataRow a_new_row)
		{
			if(enableCalcAggregate)
			{
				if(calcAggregateHandler !=null) {
					UIControlCalcAggregateEventArgs ea=new UIControlCalcAggregateEventArgs();
					ea.dataTable=a_table;
					ea.newDataRow=a_new_row;
					calcAggregateHandler(this,ea);
				}
				
				foreach(UIControlAggregateStyle style in this.aggregateStyles)
				{
					if(style.dataTable==a_table)
					{
						debugOut("calc aggregate "+a_table.TableName+","+a_table.Select().Length);
						style.textBox.Value=a_table.Compute(style.expression,null);
					}
				}
			}
		}

		/// <summary>
		/// RowChanged also fires on edits and on AcceptChanges, so a save recomputes too.
		/// Exceptions go to errHandle because an event handler throwing would otherwise escape into
		/// whatever code changed the row.
		/// </summary>
		private void controlTableRowChanged(object sender,System.Data.DataRowChangeEventArgs e) 
		{
			try
			{
				// Only an Add passes the row on as the new row; any other action passes null.
				DataRow new_row=(e.Action==System.Data.DataRowAction.Add)?e.Row:null;
				calcAggregateFunction(e.Row.Table,new_row);
			}
			catch(Exception ex)
			{
				ClientLib.errHandle(containerControl,ex);
			}
		}
		/// <summary>
		/// A deleted row no longer counts in Compute, so the table totals drop immediately.
		/// </summary>
		private void controlTableRowDeleted(object sender,System.Data.DataRowChangeEventArgs e) 
		{
			try
			{
				calcAggregateFunction(e.Row.Table,null);
			}
			catch(Exception ex)
			{
				ClientLib.errHandle(containerControl,ex);
			}
		}

		/// <summary>
		/// Columns are made writable and each table gets the delete and change handlers.
		/// </summary>
		private void initControlDataSet(System.Data.DataSet a_dataset)
		{
			//----------------column---------------------
			foreach(DataTable dt in a_dataset.Tables)
			{
				foreach(DataColumn dc in dt.Columns)
				{
					dc.ReadOnly=false;
				}
				dt.RowDeleted+=new System.Data.DataRowChangeEventHandler(this.controlTableRowDeleted);
				dt.RowChanged+=new System.Data.DataRowChangeEventHandler(this.controlTableRowChanged);
			}
		}


		/// <summary>
		/// Ending the edit pushes values typed into bound controls into the row.
		/// </summary>
		private void endCurrentEdit(DataTable a_table)
		{
			if(containerControl!=null) containerControl.endCurrentEdit(a_table);
		}

		private void endCurrentEdit(DataSet a_dataset)
		{
			if(containerControl!=null && a_dataset!=null)
			{
				foreach(DataTable dt in a_dataset.Tables)
				{
					endCurrentEdit(dt);
				}
			}
		}

		/// <summary>
		/// Discards values typed into bound controls that have not reached their rows yet.
		/// </summary>
		private void cancelCurrentEdit(DataSet a_dataset)
		{
			if(containerControl!=null && a_dataset!=null)
			{
				foreach(DataTable dt in a_dataset.Tables)
				{
					containerControl.cancelCurrentEdit(dt);
				}
			}
		}

		/// <summary>
		/// Its body is empty, so calls to it produce no output.
		/// </summary>
		private void debugOut(object a_msg,params object[] a_param)
		{
		}

		#region validation 
		/// <summary>
		/// Runs the normal, non-delete rules.
		/// </summary>
		public void validateDataSet()
		{
			validateDataSet(controlKey,dataSet,false);
		}

		/// <summary>
		/// Raises the message of the first row error found as an exception. The loop runs over
		/// a_dataset, and the validator is looked up by control key for each table.
		/// </summary>
		public void validateDataSet(String a_control_key, DataSet a_dataset,bool a_validate_all_using_delete_rule)
		{
			// Tables are checked in DataSet order, and the first table with a row error throws, so
			// later tables are not checked. With no validator, only row errors already present
			// make it throw.
			lib.data.IDataTableValidator validator;
			foreach(DataTable dt in a_dataset.Tables)
			{
				validator=ClientInfo.controlValidator(a_control_key);
				if(validator!=null) 
				{
					if(a_validate_all_using_delete_rule) 
					{
						validator.checkTableDelete(dt);
					}
					else
					{
						validator.checkTable(dt);
					}
				}

				if(dt.HasErrors)
				{
					debugOut("has error");
					foreach(DataRow dr in dt.Rows)
					{
						if(dr.HasErrors)
						{
							// Only the first erroneous row's message is raised, as a plain
							// Exception.
							throw new Exception(dr.RowError);
						}
					}
				}
			}
		}
		#endregion

		#region data set populate
		/// <summary>
		/// When the master table info has an auto_key expression, each table 0 row with an empty
		/// auto_field gets a new sequence number. The expression is then evaluated with "id" bound
		/// to that number and each non-empty table's first row bound to its lowercased table name.
		/// The result becomes the key.
		/// </summary>
		private void autoGenKeyField(String a_control_key,DataSet a_dataset)
		{
			DataRow c_tab_info=ClientInfo.controlMasterTableInfo(a_control_key);
			if(!Library.isEmpty(c_tab_info["auto_key"]))
			{
				String auto_field=c_tab_info["auto_field"].ToString();
				if(Library.isEmpty(auto_field))
				{
					throw new Exception("auto_field in control table has not been defined");
				}
				// Select() returns a snapshot array of the table's rows.
				foreach(DataRow dr in a_dataset.Tables[0].Select())
				{
					if(Library.isEmpty(dr[auto_field]))
					{
						// One sequence value is drawn per row that lacks a key, so several new
						// master rows use several values.
						lib.service.ISeqGenerator seqgen=(lib.service.ISeqGenerator) lib.service.ObjectRepository.getServerService(lib.info.ServiceNames.SEQ_GENERATOR);
						String key=seqgen.getNextKey(a_control_key).ToString();
						EvaluatorDefinition ed=new EvaluatorDefinition();
						// Slot 0 holds the id and slot i holds the first row of table i-1. With
						// tables Header and Line the array has 3 slots; if Line is empty, slot 2
						// stays null and no "line" variable is declared.
						Object[] param=new Object[a_dataset.Tables.Count+1];
						ed.expression=c_tab_info["auto_key"].ToString();
						ed.paramDef="string id = (string) args[0];\n";
						param[0]=key;
						int index=1;
						foreach(DataTable dt in a_dataset.Tables) 
						{
							if(dt.Rows.Count>0)
							{
								param[index]=dt.Rows[0];
								ed.paramDef+=String.Format("DataRow {0} = (DataRow) args[{1}];\n",dt.TableName.ToLower(),index);
							}
							// The index advances even for empty tables, so a slot number always
							// matches its table's position.
							index++;
						}

						String new_key=(String) ExpressionEvaluatorFactory.createEvaluator(ed).evaluate(param);
						dr[auto_field]=new_key;
					}
				}
			}
		} 

		public void populateKeyFields()
		{
			populateKeyFields(controlKey,dataSet);
		}

		/// <summary>
		/// Copies each comma-separated pk_fields column from the first row of table 0 into every
		/// added row of the other tables, skipping columns a table lacks. For example, "doc_no,
		/// branch" fills both columns in new detail rows. Table 0 must have a row, or Rows[0]
		/// throws.
		/// </summary>
		private void populateKeyFields(String a_control_key, DataSet a_dataset)
		{
			DataRow c_tab_info=ClientInfo.controlMasterTableInfo(a_control_key);
			String pk_fields=c_tab_info["pk_fields"].ToString();
			if(!Library.isEmpty(pk_fields))
			{
				DataRow mdr=a_dataset.Tables[0].Rows[0];
			
				foreach(DataTable dt in a_dataset.Tables)
				{
					if(dt!=mdr.Table)
					{
						DataRow [] drs=dt.Select(null,null,DataViewRowState.Added);
						foreach(DataRow dr in drs)
						{
							foreach(String column in pk_fields.Split(','))
							{
								if(dr.Table.Columns[column.Trim()]!=null) dr[column.Trim()]=mdr[column.Trim()];
							}
						}
					}
				}
			}
		}
		#endregion

		#region save and delete
		public void saveDataSet()
		{
			saveDataSet(controlKey,dataSet);
		}
		
		/// <summary>
		/// Edits are ended first so typed values are included. Key generation runs before key
		/// propagation so a generated key reaches the detail rows.
		/// </summary>
		public void saveDataSet(String a_control_key, DataSet a_dataset)
		{
			endCurrentEdit(a_dataset);
			#region save before
			UIDataSetControlDataSetCancelEventArgs ea=new UIDataSetControlDataSetCancelEventArgs();
			ea.dataset=a_dataset;
			if(dataSetSaveBeforeHandler!=null) dataSetSaveBeforeHandler(this,ea);
			if(ea.Cancel) return;
			validateDataSet(a_control_key,a_dataset,false);
			autoGenKeyField(a_control_key,a_dataset);
			if(editStyle==UIDataSetControlEditStyle.SingleMasterRecord)
			{
				populateKeyFields(a_control_key,a_dataset);
			}
			#endregion
			
			#region transaction
			setSysInfo(a_dataset);
			
			if(dataSetCommitSaveBeforeHandler!=null) dataSetCommitSaveBeforeHandler(this,ea);
			// The change check follows the handlers and system columns, so changes they make
			// count; with no changes, AppException "Error.NoChanges" is thrown.
			if(a_dataset.GetChanges()==null)
			{
				throw new lib.exception.AppException("Error.NoChanges");
			}

			Transaction trans=new Transaction();
			trans.addDataSetWithAuditTrail(a_control_key,a_dataset);

			// The merged transaction runs the handlers' before_transaction first, then the
			// DataSet's changes with audit trail, then after_transaction.
			trans=Transaction.mergeTransactions(new Transaction[]{ea.before_transaction,trans,ea.after_transaction});
			ClientInfo.CurrentDBEngine.executeTransaction(trans);
			// Reached only if executeTransaction returns; after a failure the rows keep their
			// pending changes, so the save can be retried.
			a_dataset.AcceptChanges();
			#endregion
			
			#region save after
			this.setKeyFieldControlsEnabled(false);
			setFirstControlFocus();
			if(dataSetSaveAfterHandler!=null) dataSetSaveAfterHandler(this,ea);
			if(displayMessageAfterSave)
			{
				ClientLib.showMessage(containerControl,ClientInfo.msg("Msg.SaveCompleted"));
			}
			#endregion
			if(clearAfterSave) 
			{
				clearDataSet(a_dataset);
			}
			
		}

		/// <summary>
		/// Fills system columns from the current logon user and the server's date and time.
		/// </summary>
		private void setSysInfo(DataSet a_dataset)
		{
			Library.setSysColumnValues(a_dataset,ClientInfo.CurrentLogonUser,ClientLib.getServerSysDateTime());
		}
		#endregion

		#region open
		public void openDataSet()
		{
			openDataSet(controlKey,dataSet);
		}

		/// <summary>
		/// Skips the DataSetOpenBefore event and the lookup, retrieving directly with the given
		/// parameters.
		/// </summary>
		public void directOpenDataSet(ParameterRow a_param)
		{
			lib.ui.appform.UIDataSetControlDataSetCancelEventArgs ea=new UIDataSetControlDataSetCancelEventArgs();
			ea.dataset=dataSet;
			ea.parameterRow=a_param;
			openDataSet(controlKey,dataSet,ea);
		} 

		/// <summary>
		/// Handlers of DataSetOpenBefore may fill ea.parameterRow. When the master table defines a
		/// lookup_key, the lookup dialog opens with those parameters. A null result means no row
		/// was picked and the open stops; otherwise the picked row's values are added to the
		/// parameters.
		/// </summary>
		private void openDataSet(String a_control_key, DataSet a_dataset)
		{
			UIDataSetControlDataSetCancelEventArgs ea=new UIDataSetControlDataSetCancelEventArgs();
			ea.dataset=a_dataset;
			if(dataSetOpenBeforeHandler!=null) dataSetOpenBeforeHandler(this,ea);
			if(ea.Cancel) return;

			String lookup_key=ClientInfo.controlMasterTableInfo(a_control_key)["lookup_key"].ToString();
			debugOut("lookup key = "+lookup_key);
			if(!Library.isEmpty(lookup_key))
			{
				DataRow result=UIViewLookup.showLookup(containerControl,lookup_key,ea.parameterRow);
				if(result==null) return;
				ea.parameterRow.addParameter(ParameterRow.createParameterRow(result));
			} 
			openDataSet(a_control_key,a_dataset,ea);
		} 

		private void openDataSet(String a_control_key, DataSet a_dataset,UIDataSetControlDataSetCancelEventArgs a_event )
		{
			DataSet ds=ClientInfo.CurrentDBEngine.retrieveControlDataSet(a_control_key,a_event.parameterRow);
			// The no-record check comes before the current rows are cleared, so a failed search
			// keeps the data on screen.
			if(editStyle==UIDataSetControlEditStyle.SingleMasterRecord && ds.Tables[0].Rows.Count==0) throw new AppException("Error.NoRecordFound");
			cancelCurrentEdit(a_dataset);
			a_dataset.Clear();
            try
			{
                // Merging fires RowChanged for every row, so aggregates are switched off here and
                // recomputed once afterwards.
                enableCalcAggregate = false;
				a_dataset.Merge(ds);
			}
			finally
			{
				enableCalcAggregate=true;
			}
			if(editStyle==UIDataSetControlEditStyle.SingleMasterRecord) 
			{
				// Only listed single row tables that came back empty get a default row; the master
				// row already exists.
				addRowWithSingleRowTable(a_dataset);
			}
			calcAggregateFunction(a_dataset);
			setKeyFieldControlsEnabled(false);
			setFirstControlFocus();
			if(dataSetOpenAfterHandler!=null) dataSetOpenAfterHandler(this,a_event);
		}
		#endregion

		#region set data set focus
		private void setKeyFieldControlsEnabled(bool a_enabled)
		{
			foreach(ControlComponent cc in keyFieldControls)
			{
				if(cc.control!=null) cc.control.Enabled=a_enabled;
			}
		}

		/// <summary>
		/// SelectNextControl with a null start control, moving forward over tab stops and into
		/// nested controls without wrapping, selects the form's first tab-stop control.
		/// </summary>
		private void setFirstControlFocus()
		{
			if(containerControl!=null && containerControl.FindForm()!=null)
			{
				containerControl.FindForm().SelectNextControl(null,true,true,true,false);
			}
		}
		#endregion

		#region key field
		/// <summary>
		/// Validated runs after the user leaves the box; an unchanged value starts no search.
		/// </summary>
		private void keyField_Validated(object sender, EventArgs e)
		{
			UITextBox txt=sender as UITextBox;
			if(txt!=null && txt.isValueModified())
			{
				searchByKeyFields();
			}
		}


		/// <summary>
		/// Only UITextBox key controls are wired; call this after keyFieldControls is filled.
		/// </summary>
		public void initKeyFields()
		{
			foreach(ControlComponent cmpt in keyFieldControls)
			{
				UITextBox txt=cmpt.control as UITextBox;
                if (txt != null) txt.Validated+= new EventHandler(keyField_Validated);
			}
		}

		/// <summary>
		/// Builds parameters from search text boxes, using searchColumn when set and the bound data
		/// member otherwise. Any empty search box returns without searching. For example, boxes
		/// with "A1" and an empty value start no search.
		/// </summary>
		public void searchByKeyFields()
		{
			ParameterRow param=new ParameterRow();
			foreach(ControlComponent cmpt in keyFieldControls)
			{
				if(cmpt.isSearchControl && cmpt.control!=null)
				{
					UITextBox txt=cmpt.control as UITextBox;
					if(txt!=null) 
					{
						if(Library.isEmpty(txt.Text)) return;
						String column=txt.bindingDataMember;
						if(!Library.isEmpty(cmpt.searchColumn)) 
						{
							column=cmpt.searchColumn;
						}
						param.addParameter(column,txt.Text);
					}
				}
			}
			searchByKeyFields(param);
		}

		/// <summary>
		/// Empty parameters do nothing. "Error.NoRecordFound" is swallowed so the user can keep
		/// typing, and any other AppException is rethrown.
		/// </summary>
		public void searchByKeyFields(ParameterRow a_param)
		{
			if(a_param.getParameterCount()>0) 
			{
				try
				{
					directOpenDataSet(a_param);
				}
				catch(AppException ex)
				{
					if(ex.getReskey()=="Error.NoRecordFound") return;
					throw;
				}
			}
		}
		#endregion

		#region clear
		public void clearDataSet()
		{
			clearDataSet(dataSet);
		}

		/// <summary>
		/// Adding through the binding manager moves the bound controls to the new row. Dates get
		/// the system date and numbers zero, and ending the edit commits the row to the table.
		/// </summary>
		private void addRowWithDefaultValue(DataTable a_table)
		{
			containerControl.BindingContext[a_table].AddNew();
			DataRow cdr=containerControl.currentEditingRow(a_table);
			ClientLib.setDataRowDataTimeFieldSystemDate(cdr);
			ClientLib.setDataRowNumericFieldZero(cdr);
			endCurrentEdit(a_table);
		}

		/// <summary>
		/// After the rows are cleared, aggregates are recomputed for the now-empty tables. In
		/// SingleMasterRecord style, a default master row and default single-table rows are added,
		/// key fields are re-enabled, and focus moves to the first control.
		/// </summary>
		public void clearDataSet(DataSet a_dataset)
		{
			UIDataSetControlDataSetCancelEventArgs ea=new UIDataSetControlDataSetCancelEventArgs();
			ea.dataset=a_dataset;
			if(dataSetClearBeforeHandler!=null) dataSetClearBeforeHandler(this,ea);
			if(ea.Cancel) return;

			cancelCurrentEdit(a_dataset);
			a_dataset.Clear();
			calcAggregateFunction(a_dataset);
			if(editStyle==UIDataSetControlEditStyle.SingleMasterRecord)
			{
				addRowWithDefaultValue(a_dataset.Tables[0]);
				addRowWithSingleRowTable(a_dataset);
			}
			setKeyFieldControlsEnabled(true);
			setFirstControlFocus();
			if(dataSetClearAfterHandler!=null) dataSetClearAfterHandler(this,ea);
			// Edits are ended after DataSetClearAfter so values that handlers set on the new rows
			// are committed.
			endCurrentEdit(a_dataset);
			// Mono's bound controls miss what is set on the new rows after the Clear, so they
			// read them again.
			if(containerControl!=null) foreach(DataTable dt in a_dataset.Tables) ((System.Windows.Forms.CurrencyManager)containerControl.BindingContext[dt]).Refresh();
		}

		[DefaultValue(true)]
		public bool clearAfterSave 
		{get{ return _clearAfterSave;}set{_clearAfterSave=value;}}
		#endregion

		#region work with single row tables
		[DefaultValue(UIDataSetControlEditStyle.SingleMasterRecord)]
		public UIDataSetControlEditStyle editStyle 
		{get{ return _editStyle;}set{_editStyle=value;}}

		[DefaultValue(true)]
		public bool displayMessageAfterSave 
		{get{ return _displayMessageAfterSave;}set{_displayMessageAfterSave=value;}}

		/// <summary>
		/// Table 0 is skipped because clearDataSet adds its row separately, and tables that already
		/// have rows are left alone. The error message shows the untrimmed name.
		/// </summary>
		private void addRowWithSingleRowTable(DataSet a_dataset)
		{
			if(!Library.isEmpty(singleRowTableNames))
			{
				foreach(String tableName in singleRowTableNames.Split(','))
				{
					DataTable dt=a_dataset.Tables[tableName.Trim()];
					if(dt==null) throw new Exception("Cannot find single row table "+tableName);
					else
					{
						if(dt!=a_dataset.Tables[0] && dt.Rows.Count==0)
						{
							addRowWithDefaultValue(dt);
						}
					}
				}
			}
		}
		#endregion

		#region open when init
		[DefaultValue(null)]
		public bool openWhenInit 
		{get{ return _openWhenInit;}set{_openWhenInit=value;}}
		#endregion

		#region single row table names
		[DefaultValue(null)]
		public String singleRowTableNames 
		{get{ return _singleRowTableNames;}set{_singleRowTableNames=value;}}
		#endregion

		#region delete
		public void deleteDataSet()
		{
			deleteDataSet(controlKey,dataSet);
		}
		
		/// <summary>
		/// Delete works only in SingleMasterRecord style; any other style throws. Pending edits are
		/// discarded before the confirmation, which defaults to No.
		/// </summary>
		private void deleteDataSet(String a_control_key, DataSet a_dataset)
		{
			if(editStyle==UIDataSetControlEditStyle.SingleMasterRecord) 
			{
				cancelCurrentEdit(a_dataset);	
				if(ClientLib.showConfirm(containerControl,ClientInfo.msg("Msg.AskDelete"),System.Windows.Forms.MessageBoxButtons.YesNo,System.Windows.Forms.MessageBoxDefaultButton.Button2)==System.Windows.Forms.DialogResult.Yes)
				{
					UIDataSetControlDataSetCancelEventArgs ea=new UIDataSetControlDataSetCancelEventArgs();
					ea.dataset=a_dataset.Copy();
					if(dataSetDeleteBeforeHandler!=null) dataSetDeleteBeforeHandler(this,ea);
					if(ea.Cancel) return;
					
					// Delete rules are checked while the rows still exist; the normal rules run
					// again after they are marked deleted.
					validateDataSet(a_control_key,a_dataset,true);
					try
					{
						enableCalcAggregate=false;
						foreach(DataTable dt in a_dataset.Tables)
						{
							// Select() gives a copy of the rows: deleting an added row takes it out of dt.Rows.
							foreach(DataRow dr in dt.Select())
							{
								// Added rows are removed at once, while rows loaded from the
								// database are marked Deleted so the transaction removes them.
								dr.Delete();
							}
						}
					}
					finally
					{
						enableCalcAggregate=true;
					}
					validateDataSet(a_control_key,a_dataset,false);
					if(dataSetCommitDeleteBeforeHandler!=null) dataSetCommitDeleteBeforeHandler(this,ea);
					Transaction trans=new Transaction();
					trans.addDataSetWithAuditTrail(a_control_key,a_dataset);

					trans=Transaction.mergeTransactions(new Transaction[]{ea.before_transaction,trans,ea.after_transaction});
					ClientInfo.CurrentDBEngine.executeTransaction(trans);
					// AcceptChanges drops the deleted rows; the following clear then adds a fresh
					// default master row.
					a_dataset.AcceptChanges();
					if(dataSetDeleteAfterHandler!=null) dataSetDeleteAfterHandler(this,ea);
					if(displayMessageAfterDelete)
					{
						ClientLib.showMessage(containerControl,ClientInfo.msg("Msg.DeleteCompleted"));
					}
					clearDataSet(a_dataset);
				}
			}
			else
			{
				throw new Exception("This Feature Only Supports EditStyle "+UIDataSetControlEditStyle.SingleMasterRecord);
			}
		}
		[DefaultValue(true)]
		public bool displayMessageAfterDelete 
		{get{ return _displayMessageAfterDelete;}set{_displayMessageAfterDelete=value;}}
		#endregion

		#region ControlComponentCollection 
		/// <summary>
		/// Content visibility makes the designer serialize the collection's items rather than the
		/// collection reference.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ControlComponentCollection keyFieldControls 
		{get{ return _keyFieldControls;}set{_keyFieldControls=value;}}
		#endregion

		#region AggregateStyleCollection
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public UIControlAggregateStyleCollection aggregateStyles 
		{get{ return _aggregateStyles;}set{_aggregateStyles=value;}}
		#endregion

	}


	#region event argument class
	/// <summary>
	/// parameterRow and both transactions start as empty objects, so handlers can add to them
	/// without creating them and the merge in save and delete always receives all three.
	/// </summary>
	public class UIDataSetControlDataSetEventArgs:System.EventArgs
	{
		public DataSet dataset;
		public ParameterRow parameterRow=new ParameterRow();
		public Transaction before_transaction=new Transaction();
		public Transaction after_transaction=new Transaction();
		public UIDataSetControlDataSetEventArgs():base()
		{
			
		}
	}

	public class UIDataSetControlDataSetCancelEventArgs:UIDataSetControlDataSetEventArgs
	{
		

		/// <summary>
		/// Only the methods that raise the cancellable "before" events read this flag, right after
		/// their handlers return.
		/// </summary>
		public bool Cancel=false;
		

		public UIDataSetControlDataSetCancelEventArgs():base()
		{
			
		}
	}
	#endregion
}
