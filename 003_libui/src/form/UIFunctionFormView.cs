/*
 * Base view for function screens that adds task actions, shortcut keys and an exit sequence to
 * UIView. Task actions come from taskActionsObject, which subclasses extend, plus
 * customTaskActions. initializeUI collects them, appends each shortcut key to its tooltip and
 * builds the key-to-action map that onFormKeyDown reads. Every action runs through performTask,
 * which, when the action asks for it, first validates the focused control by moving focus to a
 * hidden dummy view. Exiting raises BeforeExit, which can cancel, then disposes the hosting form
 * or the view and raises AfterExit.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections;
using System.Data;
using System.Drawing;
using lib.util;
using lib.info;
using lib.ui.control;

namespace lib.ui.form
{
    /// <summary>
    /// 表格作業程式 基底
    /// </summary>
    public class UIFunctionFormView : UIView
    {
        /// <summary>
        /// Exit action; causeValidation is false so it runs even when the focused control holds
        /// invalid input.
        /// </summary>
        protected UITaskAction tbExit;
        /// <summary>
        /// Holds only tbExit and is the default taskActionsObject.
        /// </summary>
        private UITaskActions basicTaskActions;
        /// <summary>
        /// Extra actions merged after taskActionsObject in allTaskActions.
        /// </summary>
        protected UITaskActions customTaskActions;
        private IDictionary shortCutKeys = new Hashtable(); // code run or extend taskAction's shortCutKey

        public event CancelEventHandler BeforeExit;

        public event System.EventHandler AfterExit;

        private bool _autoCreateToolBar = true;

        public string functionId = null;

        /// <summary>
        /// Backing delegate for MdiFormActivate, raised by onMdiFormActivate.
        /// </summary>
        private System.EventHandler mdiFormActivateHandler;

        public event System.EventHandler MdiFormActivate
        {
            add
            {
                this.mdiFormActivateHandler += value;
            }
            remove
            {
                this.mdiFormActivateHandler -= value;
            }
        }
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Hidden 8x8 view used only by validateActiveControl as a focus target.
        /// </summary>
        private lib.ui.control.UIView dummyView;

        public UIFunctionFormView()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
            // Sets AutoScroll after InitializeComponent, matching its DefaultValue(true).
            init();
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

        private void init()
        {
            this.AutoScroll = true;
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.basicTaskActions = new lib.ui.form.UITaskActions(this.components);
            this.tbExit = new lib.ui.form.UITaskAction(this.components);
            this.customTaskActions = new lib.ui.form.UITaskActions(this.components);
            this.dummyView = new lib.ui.control.UIView();
            this.SuspendLayout();
            // 
            // basicTaskActions
            // 
            this.basicTaskActions.actions.AddRange(new UITaskAction[] {
                                                                          this.tbExit});
            // 
            // tbExit
            // 
            this.tbExit.causeValidation = false;
            this.tbExit.imageName = "exit.ico";
            this.tbExit.text = "=Btn.Exit";
            this.tbExit.toolTipText = "=Btn.Exit";
            this.tbExit.ActionPerformed += new System.EventHandler(this.tbExit_ActionPerformed);
            // 
            // dummyView
            // 
            this.dummyView.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.dummyView.Location = new System.Drawing.Point(376, 8);
            this.dummyView.Name = "dummyView";
            this.dummyView.Size = new System.Drawing.Size(8, 8);
            this.dummyView.TabIndex = 0;
            this.dummyView.Tag = "";
            this.dummyView.Visible = false;
            // 
            // UIFunctionFormView
            // 
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                          this.dummyView});
            this.Name = "UIFunctionFormView";
            this.Size = new System.Drawing.Size(392, 296);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Handler exceptions are reported rather than thrown; any Cancel already set on e before
        /// the exception still takes effect.
        /// </summary>
        public void onBeforeExit(System.Object sender, CancelEventArgs e)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;

                if (this.BeforeExit != null)
                {
                    this.BeforeExit(sender, e);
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

        public void onAfterExit(object sender, EventArgs e)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;

                if (this.AfterExit != null)
                {
                    this.AfterExit(sender, e);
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

        public void onMdiFormActivate(object sender, EventArgs e)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;

                if (this.mdiFormActivateHandler != null)
                {
                    this.mdiFormActivateHandler(sender, e);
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

        /// <summary>
        /// exit form
        /// </summary>
        public void exitForm()
        {
            // Runs the same sequence as the Exit action but skips performTask, so no validation
            // takes place.
            this.tbExit_ActionPerformed(this, EventArgs.Empty);
        }

        private void tbExit_ActionPerformed(System.Object sender, System.EventArgs e)
        {
            CancelEventArgs cancelArgs = new CancelEventArgs();

            this.onBeforeExit(this, cancelArgs);

            // A BeforeExit handler that sets Cancel stops the exit; the form stays and AfterExit
            // is not raised.
            if (!cancelArgs.Cancel)
            {
                if (this.FindForm() != null)
                {
                    this.FindForm().Dispose();
                }
                else
                {
                    this.Dispose();
                }

                // Raised after disposal, so handlers must not rely on the view or its form still
                // being usable.
                this.onAfterExit(this, EventArgs.Empty);
            }
        }

        [DefaultValue(true)]
        public override bool AutoScroll
        {
            set
            {
                base.AutoScroll = value;
            }
            get
            {
                return base.AutoScroll;
            }
        }

        [DefaultValue(true)]
        public virtual bool autoCreateToolBar
        {
            set
            {
                this._autoCreateToolBar = value;
            }
            get
            {
                return this._autoCreateToolBar;
            }
        }

        /// <summary>
        /// Subclasses override this to add their actions after the base ones.
        /// </summary>
        protected virtual UITaskActions taskActionsObject
        {
            get
            {
                return this.basicTaskActions;
            }
        }

        /// <summary>
        /// Result order is taskActionsObject's actions, then customTaskActions; initializeUI
        /// depends on this order.
        /// </summary>
        public UITaskActionCollection allTaskActions()
        {
            UITaskActions taskActions = new UITaskActions();

            taskActions.addTaskActions(this.taskActionsObject);
            taskActions.addTaskActions(this.customTaskActions);

            return taskActions.actions;
        }

        /// <summary>
        /// Children are initialised first, then the shortcut map is rebuilt from scratch on each
        /// call.
        /// </summary>
        public override void initializeUI()
        {
            base.initializeUI();

            this.shortCutKeys.Clear();

            foreach (UITaskAction action in this.allTaskActions())
            {
                if (action.shortCutKey != Keys.None)
                {
                    // The key name is added to the tooltip so the hot key shows on hover, once
                    // however often the view is initialized.
                    string keyName = " (" + action.shortCutKey.ToString() + ")";
                    // Example: shortCutKey F5 and tooltip "Save" give "Save (F5)". A second
                    // initialisation sees the suffix and leaves it. A null tooltip becomes "
                    // (F5)".
                    if (action.toolTipText == null || !action.toolTipText.EndsWith(keyName))
                        action.toolTipText += keyName;

                    // If two actions share a key, the later one in allTaskActions order replaces
                    // the earlier, so a custom action overrides a built-in one.
                    this.shortCutKeys[action.shortCutKey] = action;
                }
            }
        }

        /// <summary>
        /// Lets outside code raise BindingContextChanged, which is otherwise protected.
        /// </summary>
        public void onBindingContextChanged()
        {
            this.OnBindingContextChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Order: FormKeyDown handlers, then the task shortcut map, then the exit key from system
        /// settings; each later step runs only if the key is still unhandled.
        /// </summary>
        protected override void onFormKeyDown(System.Windows.Forms.KeyEventArgs e)
        {
            base.onFormKeyDown(e);

            // hot-keys define in taskAction.shortCutKey property

            if (!e.Handled)
            {
                // Looked up by the full KeyData, modifiers included; the Hashtable returns null
                // for keys that are not in the map.
                UITaskAction action = this.shortCutKeys[e.KeyData] as UITaskAction;

                if (action != null)
                {
                    Cursor.Current = Cursors.WaitCursor;

                    this.performTask(action);

                    e.Handled = true;
                }
            }

            // The exit key is checked only while a database engine is set, since it comes from the
            // system settings.
            if (!e.Handled && ClientInfo.CurrentDBEngine != null)
            {
                DataRow sys = ClientInfo.systemSetting();

                if (sys["exit_key_code"].ToString() ==
                    Library.keyCodeToText(e.KeyData))
                {
                    Cursor.Current = Cursors.WaitCursor;

                    this.performTask(this.tbExit);

                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// The action runs only if validation passes or the action has causeValidation false.
        /// </summary>
        public void performTask(UITaskAction a_action)
        {
            bool valid = true;

            if (a_action.causeValidation)
            {
                valid = this.validateActiveControl();
            }

            if (valid)
            {
                a_action.onActionPerformed(System.EventArgs.Empty);
            }
        }

        /// <summary>
        /// 作業參數，留給作業程式初始化用的傳入參數字串。
        /// <p>型態為 「K1=V1&K2=V2&K3=v3，.....」 (==null者則為空字串)</p>
        /// </summary>
        public virtual string getInitParameter()
        {
            // Base returns null; subclasses override this to supply their own parameter string.
            return null;
        }

        /// <summary>
        /// 工作階段供作業程式儲存其與程式相關的當時工作資訊，供下次操作時傳遞給setMiscSettings，以方便還原作業。
        /// </summary>
        public virtual string getMiscSettings()
        {
            return null;
        }

        /// <summary>
        /// 設定miscSettings的資料，以方便還原作業
        /// </summary>
        public virtual void setMiscSettings(String a_setting)
        {
        }

        /// <summary>
        /// Make focus jump to dummy control, so current control will loss focus and 
        /// validate it's input value
        /// </summary>
        public bool validateActiveControl()
        {
            // The dummy must be visible before it can take focus. It is made the view's active
            // control, which leaves and validates the control that was (Mono's Focus on a container
            // control such as the dummy does neither). If validation cancels the change, the dummy
            // is not active and the action is not run. Focus is then returned to the original
            // control, or, when that is gone (the cell editor a grid removes when it is left), to
            // the control that held it, and the dummy is hidden again.
            Control activeControl = this.ActiveControl;

            if (activeControl != null)
            {
                Control activeParent = activeControl.Parent;

                this.dummyView.Visible = true;

                this.ActiveControl = this.dummyView;

                // Validation that cancels the focus change leaves another control active, so this
                // comparison is false.
                bool result = this.ActiveControl == this.dummyView;

                if (!activeControl.Focus() && activeParent != null)
                {
                    activeParent.Focus();
                }

                this.dummyView.Visible = false;

                return result;
            }

            // No focused control means nothing to validate, so the action may run.
            return true;
        }

        void debugOut(object a_msg, params object[] a_param)
        {
            Library.debugOut(this, a_msg, a_param);
        }

        /// <summary>
        /// Follows ActiveControl through nested UIViews and returns the innermost control that is
        /// not a UIView, or null when there is none.
        /// </summary>
        private Control getActiveControl()
        {
            Control currentControl = this.ActiveControl;
            UIView ui = currentControl as UIView;

            while (ui != null)
            {
                currentControl = ui.ActiveControl;
                ui = currentControl as UIView;
            }

            return currentControl;
        }
    }
}
