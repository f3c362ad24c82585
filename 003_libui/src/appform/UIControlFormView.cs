/*
 * A data-entry view that links a DataSet to a UIDataSetControl and adds New, Open, Save and Delete
 * task actions to the inherited Exit action. A toolbar action, a task shortcut key or a
 * system-setting hot key ends in a single DataSetControl call: clearDataSet, openDataSet,
 * saveDataSet or deleteDataSet. initializeUI prepares the dataset before the base initialisation
 * and opens it afterwards when openWhenInit is set. Dataset work is skipped in design mode. In the
 * Insert edit style, Delete is switched off after a clear and back on after an open.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System.Globalization;
using lib.util;
using lib.info;
using lib.client;
using lib.ui;
using lib.ui.control;
using lib.ui.form;

namespace lib.ui.appform
{
    /// <summary>
    /// Summary description for UIControlFormView.
    /// </summary>
    public class UIControlFormView : UIFunctionFormView
    {
        /// <summary>
        /// Created in InitializeComponent and assigned there as datasetControl.dataSet.
        /// </summary>
        protected DataSet dataSet;
        protected UIDataSetControl datasetControl;
        protected UITaskAction tbNew;
        protected UITaskAction tbOpen;
        protected UITaskAction tbSave;
        /// <summary>
        /// Holds the four data actions; taskActionsObject merges it with the base actions.
        /// </summary>
        private UITaskActions controlTaskActions;
        protected UITaskAction tbDelete;
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public UIControlFormView()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
            // Must follow InitializeComponent, which creates datasetControl and sets its
            // containerControl to null.
            init();
        }

        private void init()
        {
            // Points the data set control back at this view, replacing the null that the designer
            // code assigns.
            this.DataSetControl.containerControl = this;
        }

        /// <summary>
        /// Order matters here: initDataSet runs before base.initializeUI initialises the child
        /// controls and builds the shortcut map, and openDataSet runs only after initKeyFields.
        /// initKeyFields also runs in design mode, while the other two calls do not.
        /// </summary>
        public override void initializeUI()
        {
            if (!ClientLib.isDesignMode(this))
            {
                this.DataSetControl.initDataSet();
            }

            base.initializeUI();

            this.DataSetControl.initKeyFields();

            if (!ClientLib.isDesignMode(this))
            {
                if (this.DataSetControl.openWhenInit)
                {
                    // Opening happens only when openWhenInit is true; the designer code sets it to
                    // false, so by default the view starts empty until the user opens data.
                    this.DataSetControl.openDataSet();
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
            this.components = new System.ComponentModel.Container();
            this.datasetControl = new lib.ui.appform.UIDataSetControl(this.components);
            this.dataSet = new System.Data.DataSet();
            this.tbNew = new lib.ui.form.UITaskAction(this.components);
            this.tbOpen = new lib.ui.form.UITaskAction(this.components);
            this.tbSave = new lib.ui.form.UITaskAction(this.components);
            this.tbDelete = new lib.ui.form.UITaskAction(this.components);
            this.controlTaskActions = new lib.ui.form.UITaskActions(this.components);
            ((System.ComponentModel.ISupportInitialize) (this.dataSet)).BeginInit();
            this.SuspendLayout();
            // 
            // datasetControl
            // 
            this.datasetControl.containerControl = null;
            this.datasetControl.dataSet = this.dataSet;
            this.datasetControl.openWhenInit = false;
            this.datasetControl.DataSetClearAfter += new UIDataSetControl.UIDataSetControlDataSetEventHandler(this.datasetControl_DataSetClearAfter);
            this.datasetControl.DataSetOpenAfter += new UIDataSetControl.UIDataSetControlDataSetEventHandler(this.datasetControl_DataSetOpenAfter);
            // 
            // dataSet
            // 
            this.dataSet.DataSetName = "formDataSet";
            this.dataSet.Locale = new System.Globalization.CultureInfo("");
            // 
            // tbNew
            // 
            this.tbNew.imageName = "new.ico";
            this.tbNew.text = "";
            this.tbNew.toolTipText = "=ToolTip.New";
            this.tbNew.ActionPerformed += new System.EventHandler(this.tbNew_ActionPerformed);
            // 
            // tbOpen
            // 
            this.tbOpen.imageName = "search.ico";
            this.tbOpen.text = "";
            this.tbOpen.toolTipText = "=ToolTip.Open";
            this.tbOpen.ActionPerformed += new System.EventHandler(this.tbOpen_ActionPerformed);
            // 
            // tbSave
            // 
            this.tbSave.imageName = "save.ico";
            this.tbSave.text = "";
            this.tbSave.toolTipText = "=ToolTip.Save";
            this.tbSave.ActionPerformed += new System.EventHandler(this.tbSave_ActionPerformed);
            // 
            // tbDelete
            // 
            this.tbDelete.imageName = "delete.ico";
            this.tbDelete.text = "";
            this.tbDelete.toolTipText = "=ToolTip.Delete";
            this.tbDelete.ActionPerformed += new System.EventHandler(this.tbDelete_ActionPerformed);
            // 
            // controlTaskActions
            // 
            this.controlTaskActions.actions.AddRange(new UITaskAction[] {
                                                                            this.tbNew,
                                                                            this.tbOpen,
                                                                            this.tbSave,
                                                                            this.tbDelete});
            // 
            // UIControlFormView
            // 
            this.Name = "UIControlFormView";
            this.Load += new System.EventHandler(this.UIPanelForm_Load);
            ((System.ComponentModel.ISupportInitialize) (this.dataSet)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Builds a new UITaskActions on every read, with the base actions (Exit) first and then
        /// New, Open, Save and Delete. allTaskActions and the shortcut map in initializeUI both
        /// read it.
        /// </summary>
        protected override UITaskActions taskActionsObject
        {
            get
            {
                UITaskActions taskActions = new UITaskActions();

                taskActions.addTaskActions(base.taskActionsObject);
                taskActions.addTaskActions(this.controlTaskActions);

                return taskActions;
            }
        }

        private void UIPanelForm_Load(object sender, System.EventArgs e)
        {

        }

        /// <summary>
        /// In the Insert edit style a cleared dataset has nothing to delete, so Delete is switched
        /// off; other edit styles leave it unchanged.
        /// </summary>
        private void datasetControl_DataSetClearAfter(object sender, UIDataSetControlDataSetEventArgs e)
        {
            if (this.datasetControl.editStyle == UIDataSetControlEditStyle.Insert)
            {
                this.tbDelete.enabled = false;
            }
        }

        /// <summary>
        /// Re-enables Delete once data is open again, pairing with the clear handler above.
        /// </summary>
        private void datasetControl_DataSetOpenAfter(object sender, UIDataSetControlDataSetEventArgs e)
        {
            if (this.datasetControl.editStyle == UIDataSetControlEditStyle.Insert)
            {
                this.tbDelete.enabled = true;
            }
        }

        private void tbDelete_ActionPerformed(object sender, System.EventArgs e)
        {
            this.DataSetControl.deleteDataSet();
        }

        private void tbNew_ActionPerformed(object sender, System.EventArgs e)
        {
            this.DataSetControl.clearDataSet();
        }

        private void tbOpen_ActionPerformed(object sender, System.EventArgs e)
        {
            this.DataSetControl.openDataSet();
        }

        private void tbSave_ActionPerformed(object sender, System.EventArgs e)
        {
            this.DataSetControl.saveDataSet();
        }

        public UIDataSetControl DataSetControl
        {
            get
            {
                return this.datasetControl;
            }
        }

        void debugOut(object a_msg, params object[] a_param)
        {
            Library.debugOut(this, a_msg, a_param);
        }

        /// <summary>
        /// The base runs first: it raises FormKeyDown handlers, then checks task shortcut keys and
        /// the exit key. The system-setting codes below are tried only when none of these handled
        /// the key.
        /// </summary>
        protected override void onFormKeyDown(System.Windows.Forms.KeyEventArgs e)
        {
            base.onFormKeyDown(e);

            // hot-keys
            if (!e.Handled)
            {
                // Each setting is compared as text with Library.keyCodeToText of the pressed key,
                // including modifiers. The first match in the order save, clear, delete, open
                // wins, and only that action runs.
                DataRow sys = ClientInfo.systemSetting();
                string textKeyData = Library.keyCodeToText(e.KeyData);

                try
                {
                    if (textKeyData == sys["save_key_code"].ToString())
                    {
                        Cursor.Current = Cursors.WaitCursor;

                        // Goes through performTask, so the focused control is validated before
                        // saving; if validation fails, the save does not run but the key still
                        // counts as handled.
                        this.performTask(this.tbSave);

                        e.Handled = true;
                    }
                    else if (textKeyData == sys["clear_key_code"].ToString())
                    {
                        Cursor.Current = Cursors.WaitCursor;

                        this.performTask(this.tbNew);

                        e.Handled = true;
                    }
                    else if (textKeyData == sys["delete_key_code"].ToString())
                    {
                        Cursor.Current = Cursors.WaitCursor;

                        this.performTask(this.tbDelete);

                        e.Handled = true;
                    }
                    else if (textKeyData == sys["open_key_code"].ToString())
                    {
                        Cursor.Current = Cursors.WaitCursor;

                        this.performTask(this.tbOpen);

                        e.Handled = true;
                    }
                }
                finally
                {
                    // Restores the cursor even when the task throws; the exception itself
                    // continues up to processFormKeyDown, which reports it.
                    Cursor.Current = Cursors.Default;
                }
            }
        }
    }
}
