/*
 * The main MDI window of the client. After initForm runs, it takes the functions the logged-on
 * user may open from the security service and stores them as task actions keyed by function code,
 * builds the menu from the same table, and opens a broadcast socket with a keep-alive timer. Each
 * function window is created by reflection from the class name stored for its code, then shown as
 * an MDI child on one of three virtual desktops, each an MdiClient swapped into the form's
 * controls. A user's window layout can be saved to the database and reloaded later. Closing asks
 * for confirmation unless a logout alert forced it, then disposes child windows, stops the timer
 * and logs out. initForm must run before the form loads in run-time mode, because loadSettings
 * reads the desktop array that initForm creates.
 */
using System;
using System.Data;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;
using lib.exception;
using lib.util;
using lib.ui.util;
using lib.ui.form;
using lib.ui.control;
using lib.info;
using lib.streaming;
using lib.service;
using lib.data;

namespace lib.ui.appform {
    public class UIMainForm : UIForm {
        /// <summary>
        /// setting_name value that marks the row holding the main window's own position and state;
        /// every other row is named by a function code.
        /// </summary>
        private const string MAINFORM_SETTING_NAME = "MAINFORM";
        /// <summary>
        /// Only cleared here, in logout, when it still refers to this form.
        /// </summary>
        public static UIMainForm activeMainForm = null;
        /// <summary>
        /// 1-based number of the desktop on show; the array index is one less, so desktop 1 is
        /// virtualDesktopForm[0].
        /// </summary>
        private int p_desktop = 1;
        /// <summary>
        /// One MdiClient per desktop, created by initVirtualDestop; while it is null,
        /// currentDesktopForm returns null.
        /// </summary>
        private MdiClient[] virtualDesktopForm = null;
        // Holds the desktops not shown: Mono's MDI code needs a form above a desktop whose windows
        // change their caption.
        private Form hiddenDesktops = new Form();
        //for that function load with function_id & UIfunctionForm
        private IDictionary functions = new Hashtable();
        private IDictionary singleFunctions = new Hashtable();
        /// <summary>
        /// Set when an AlertLogout message arrives: askQuit then skips the confirmation and logout
        /// stops reporting its errors.
        /// </summary>
        private bool forceExit = false;
        /// <summary>
        /// Only when true does OnLoad restore saved window settings and show today's news.
        /// </summary>
        public bool isRunTimeMode = false;
        /// <summary>
        /// Views in order of activation, newest at index 0, kept to at most five entries by
        /// UIMainForm_MdiChildActivate.
        /// </summary>
        private IList lastActivatedViews = new ArrayList();

        public UIMainForm()
            : base() {
            // The designer members must exist before anything else, because activateVirtualDesktop
            // and initFunctions use the designer task actions.
            InitializeComponent();
            init();
        }

        private void init() {
            this.WindowState = FormWindowState.Maximized;
        }

        /// <summary>
        /// Both switches are system settings read as text; only the exact value "Y" turns a step
        /// on.
        /// </summary>
        protected override void OnLoad(EventArgs e) {
            Cursor.Current = Cursors.WaitCursor;
            base.OnLoad(e);
            if (isRunTimeMode) {
                if (ClientInfo.systemSetting()["load_setting_on_login"].ToString() == "Y") {
                    loadSettings();
                }
                if (ClientInfo.systemSetting()["display_today_news"].ToString() == "Y") {
                    ReportData reportData = getTodayNewsReport();
                    // At load the news report opens only when it holds data; the menu action shows
                    // it even when it is empty.
                    if (!reportData.isNoData) {
                        UIViewReportPreview.showReport(reportData);
                    }
                }
            }
        }

        /// <summary>
        /// The order matters here. The desktops must exist before desktop 1 is activated.
        /// initFunctions must fill the functions dictionary before createMainMenu, because
        /// attachTaskActions looks each menu item up in that dictionary. The local table named
        /// functions hides the field of the same name; the field is filled inside initFunctions.
        /// </summary>
        public virtual void initForm() {
            this.Icon = ClientInfo.IconForm;
            // The form's designer MdiClient is not in the array, so this first activation always
            // swaps it out for desktop 1.
            initVirtualDestop(3);//3desktop
            activateVirtualDesktop(currentDeskTop);
            ISecurityService service = (ISecurityService)ObjectRepository.getServerService(ServiceNames.SECURITY);
            debugOut("current lang = " + ClientInfo.CurrentLanguage);
            DataTable functions = service.getUserAccessFunction(ClientInfo.CurrentLanguage);
            initFunctions(functions);
            MainMenu menu = createMainMenu(functions);
            Menu = menu;
            IDictionary customization = service.getClientCustomization();
            // A null customization, or a resource_key entry that is missing or not a list, adds
            // nothing.
            if (customization != null) {
                IList msgRes = customization["resource_key"] as IList;
                if (msgRes != null) {
                    foreach (MsgResItem item in msgRes) {
                        Library.addMsgResItem(item);
                    }
                }
            }
            // Started last, after the menu is built; logout depends on the timer created inside
            // this call.
            connectSocketConnector();
        }

        /// <summary>
        /// Walks the menu bottom-up. Children are pruned by the recursive call before their parent
        /// is tested, so a group whose subgroups have all been removed is seen as empty too. The
        /// loop runs backwards so that removing an item does not shift the items still to be
        /// visited. A group is an item with no id that is not a separator. It stays only if some
        /// visible child has an id or is not a separator, so a group holding only hidden functions
        /// and separators is removed.
        /// </summary>
        private void removeEmptyMenuItem(UIMenuItem a_menu) {
            for (int i = a_menu.MenuItems.Count - 1; i >= 0; i--) {
                UIMenuItem item = (UIMenuItem)a_menu.MenuItems[i];
                removeEmptyMenuItem(item);
                if (Library.isEmpty(item.id) && item.Text != "-") {
                    bool anyChildMenuFound = false;
                    for (int j = 0; j < item.MenuItems.Count; j++) {
                        UIMenuItem subItem = (UIMenuItem)item.MenuItems[j];
                        if (subItem.Visible) {
                            if (!Library.isEmpty(subItem.id) || subItem.Text != "-") {
                                anyChildMenuFound = true;
                            }
                        }
                    }
                    if (anyChildMenuFound == false) {
                        item.Parent.MenuItems.Remove(item);
                    }
                }
            }
        }

        /// <summary>
        /// attachTaskActions must run before removeEmptyMenuItem, because it sets Visible to false
        /// on hidden functions, and pruning only counts visible children. The Exit item is added
        /// after pruning, so it is always present.
        /// </summary>
        private MainMenu createMainMenu(DataTable a_table) {
            UIMenuItem item = new UIMenuItem();
            UILib.constructFunctionHierachy(a_table, item);
            attachTaskActions(item);
            removeEmptyMenuItem(item);

            MainMenu main = new MainMenu();
            // MergeMenu copies the built hierarchy's items into the new main menu.
            main.MergeMenu(item);

            UIMenuItem subMenuExit = new UIMenuItem();
            subMenuExit.Text = ClientInfo.msg("Exit");
            subMenuExit.Click += new EventHandler(menuExit_Click);
            main.MenuItems.Add(subMenuExit);

            return main;
        }

        /// <summary>
        /// Recurses through every level. Each matching action gets a link back to its menu item,
        /// and items with no action in the dictionary are left as they are.
        /// </summary>
        private void attachTaskActions(UIMenuItem a_menu) {
            UIMainFormTaskAction task;
            foreach (UIMenuItem item in a_menu.MenuItems) {
                task = functions[item.id] as UIMainFormTaskAction;
                if (task != null) {
                    task.menuItem = item;
                    if (task.isHideMenu) {
                        item.Visible = false;
                    }
                }
                attachTaskActions(item);
            }
        }

        /// <summary>
        /// Only creates the clients; none joins the form's controls until activateVirtualDesktop
        /// adds it.
        /// </summary>
        private void initVirtualDestop(int a_num_of_desktop) {
            virtualDesktopForm = new MdiClient[a_num_of_desktop];
            for (int i = 0; i < a_num_of_desktop; i++) {
                MdiClient client = new MdiClient();
                virtualDesktopForm[i] = client;
            }
        }

        #region Windows Form Designer generated code
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        
        #region Windows Form Designer generated variables

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Designer container for the built-in task actions below; initFunctions puts them into the
        /// functions dictionary under the SYS codes.
        /// </summary>
        private UIMainFormTaskActions customTaskActions;
        private UIMainFormTaskAction taskDesktop1;
        private UIMainFormTaskAction taskDesktop2;
        private UIMainFormTaskAction taskDesktop3;
        private UIMainFormTaskAction taskSaveSetting;
        private UIMainFormTaskAction taskLoadSetting;
        private UIMainFormTaskAction taskClearSetting;
        private UIMainFormTaskAction taskTodayNewsViewer;
        /// <summary>
        /// Its parent is set to this form in InitializeComponent, and it is connected to the
        /// broadcast service in connectSocketConnector.
        /// </summary>
        public StreamingSocketConnector socketConnector;
        private BroadcastReceiver broadcastReceiver;
        private TimerProcess timer;
        private UIMainFormTaskAction taskLockScreen;
        /// <summary>
        /// Run by the TimerProcess created in connectSocketConnector: every 60000 ms it sends a
        /// single zero byte when the connector is connected, and does nothing when it is not.
        /// </summary>
        public class KeepAliveTimer : ITimerProcess {
            private StreamingSocketConnector socketConnector;

            public KeepAliveTimer(StreamingSocketConnector a_socketConnector) {
                socketConnector = a_socketConnector;
            }

            #region ITimerProcess Members

            public void run() {
                if (socketConnector.isConnected()) {
                    socketConnector.sendMessage(new byte[1]);
                }
            }

            public int getInterval() {
                return 60000;//60second
            }
            #endregion

        }

        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.customTaskActions = new lib.ui.appform.UIMainFormTaskActions(this.components);
            this.taskDesktop1 = new lib.ui.appform.UIMainFormTaskAction(this.components);
            this.taskDesktop2 = new lib.ui.appform.UIMainFormTaskAction(this.components);
            this.taskDesktop3 = new lib.ui.appform.UIMainFormTaskAction(this.components);
            this.taskSaveSetting = new lib.ui.appform.UIMainFormTaskAction(this.components);
            this.taskLoadSetting = new lib.ui.appform.UIMainFormTaskAction(this.components);
            this.taskClearSetting = new lib.ui.appform.UIMainFormTaskAction(this.components);
            this.taskTodayNewsViewer = new lib.ui.appform.UIMainFormTaskAction(this.components);
            this.socketConnector = new lib.streaming.StreamingSocketConnector(this.components);
            this.broadcastReceiver = new lib.streaming.BroadcastReceiver(this.components);
            this.taskLockScreen = new lib.ui.appform.UIMainFormTaskAction(this.components);
            this.customTaskActions.actions.AddRange(new lib.ui.form.UITaskAction[] {
            this.taskDesktop1,
            this.taskDesktop2,
            this.taskDesktop3,
            this.taskSaveSetting,
            this.taskLoadSetting,
            this.taskClearSetting,
            this.taskTodayNewsViewer,
            this.taskLockScreen});
            this.taskDesktop1.ActionPerformed += new System.EventHandler(this.taskDesktop1_ActionPerformed);
            this.taskDesktop2.ActionPerformed += new System.EventHandler(this.taskDesktop2_ActionPerformed);
            this.taskDesktop3.ActionPerformed += new System.EventHandler(this.taskDesktop3_ActionPerformed);
            this.taskSaveSetting.ActionPerformed += new System.EventHandler(this.taskSaveSetting_ActionPerformed);
            this.taskLoadSetting.ActionPerformed += new System.EventHandler(this.taskLoadSetting_ActionPerformed);
            this.taskClearSetting.ActionPerformed += new System.EventHandler(this.taskClearSetting_ActionPerformed);
            this.taskTodayNewsViewer.ActionPerformed += new System.EventHandler(this.taskTodayNewsViewer_ActionPerformed);
            this.socketConnector.parentControl = this;
            this.broadcastReceiver.socketReceiver = this.socketConnector;
            this.broadcastReceiver.MessageReceived += new lib.streaming.BroadcastReceiverEventHandler(this.broadcastReceiver_MessageReceived);
            this.taskLockScreen.ActionPerformed += new System.EventHandler(this.taskLockScreen_ActionPerformed);
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 15);
            this.ClientSize = new System.Drawing.Size(632, 528);
            this.IsMdiContainer = true;
            this.Name = "UIMainForm";
            this.MdiChildActivate += new System.EventHandler(this.UIMainForm_MdiChildActivate);
        }

        #endregion
        #endregion

        #region virtual desktop
        /// <summary>
        /// Maps the 1-based desktop number to the array, so desktop 3 is element 2. A number larger
        /// than the array length makes this index past its end.
        /// </summary>
        public MdiClient currentDesktopForm {
            get {
                if (virtualDesktopForm != null) {
                    return virtualDesktopForm[currentDeskTop - 1];
                }
                return null;
            }
        }

        /// <summary>
        /// Zero or a negative number throws before anything changes. Any positive number is stored
        /// and the desktop is switched at once, so callers must keep it within the count of
        /// desktops created in initForm.
        /// </summary>
        public int currentDeskTop {
            get {
                return p_desktop;
            }
            set {
                if (value > 0) {
                    p_desktop = value;
                    activateVirtualDesktop(p_desktop);
                }
                else {
                    throw new Exception("Error.InvalidDesktopNo");
                }
            }
        }
        #endregion

        private void debugOut(object a_msg, params object[] a_param) {
            Library.debugOut(this, a_msg, a_param);
        }

        /// <summary>
        /// Rows with an empty func_code are skipped. If two rows share a code, the later one
        /// replaces the earlier. The password and hide flags are true only for "Y". Each action's
        /// ActionPerformed calls that action's own startFunction. Afterwards the SYS codes are
        /// swapped for the designer actions, so their menu entries run this form's handlers
        /// instead.
        /// </summary>
        private void initFunctions(DataTable a_table) {
            UIMainFormTaskAction action;
            foreach (DataRow row in a_table.Rows) {
                if (!Library.isEmpty(row["func_code"])) {
                    action = new UIMainFormTaskAction();
                    action.mainForm = this;
                    action.func_code = row["func_code"].ToString();
                    action.text = row["name"].ToString();
                    action.eng_name = row["eng_name"].ToString();
                    action.maxNumOfWindow = Library.toInt(row["max_num"]);
                    action.isPasswordProtected = row["password"].ToString() == "Y";
                    action.isHideMenu = row["hide"].ToString() == "Y";
                    action.func_class_name = row["func_class"].ToString();
                    action.func_class_init_param = row["init_param"].ToString();
                    action.ActionPerformed += new EventHandler(action.startFunction);
                    functions[action.func_code] = action;
                }
            }
            setSpecifiedFunction("SYS.Desktop1", taskDesktop1);
            setSpecifiedFunction("SYS.Desktop2", taskDesktop2);
            setSpecifiedFunction("SYS.Desktop3", taskDesktop3);
            setSpecifiedFunction("SYS.ClearSetting", taskClearSetting);
            setSpecifiedFunction("SYS.SaveSetting", taskSaveSetting);
            setSpecifiedFunction("SYS.LoadSetting", taskLoadSetting);
            setSpecifiedFunction("SYS.LockScreen", taskLockScreen);
            setSpecifiedFunction("SYS.TodayNewsViewer", taskTodayNewsViewer);
        }

        /// <summary>
        /// Acts only when the user's table contains the code, so a built-in action the user lacks
        /// stays out of the dictionary and gets no menu link. Only text, eng_name, window limit and
        /// mainForm are copied; the password flag, hide flag and class name keep the designer
        /// action's own values.
        /// </summary>
        private void setSpecifiedFunction(string a_func_code, UIMainFormTaskAction a_task) {
            UIMainFormTaskAction orgTask = functions[a_func_code] as UIMainFormTaskAction;
            if (orgTask != null) {
                a_task.func_code = a_func_code;
                a_task.text = orgTask.text;
                a_task.eng_name = orgTask.eng_name;
                a_task.maxNumOfWindow = orgTask.maxNumOfWindow;
                a_task.mainForm = orgTask.mainForm;
                functions[a_func_code] = a_task;
            }
        }

        public void showForm(Form a_form) {
            showForm(a_form, false);
        }

        public void showForm(Form a_form, bool a_full_screen) {
            showForm(a_form, a_full_screen, FormStartPosition.Manual);
        }

        /// <summary>
        /// In full-screen mode the form is first shown maximized, then moved to 0,0, set back to
        /// Normal and sized 10 pixels smaller than the client area each way. With the designer's
        /// 632x528 client area, that gives 622x518.
        /// </summary>
        public void showForm(Form a_form, bool a_full_screen, FormStartPosition a_pos) {
            if (a_full_screen) {
                a_form.WindowState = FormWindowState.Maximized;
            }
            a_form.MdiParent = this;
            a_form.StartPosition = a_pos;
            // With no starting control given, this selects the first tab-stop control of the form.
            a_form.SelectNextControl(null, true, true, true, false);
            a_form.Show();
            if (a_full_screen) {
                debugOut("max size = " + a_form.Size);
                a_form.Left = 0;
                a_form.Top = 0;
                a_form.WindowState = FormWindowState.Normal;
                a_form.Size = new Size(ClientSize.Width - 10, ClientSize.Height - 10);
            }
        }

        /// <summary>
        /// The window limit and password apply only when the user has the action. If the code is
        /// unknown, getFunctionForm throws FunctionNotAccessible through checkFunctionAccess. A
        /// limit of 0 or below means no limit. For example, with a limit of 2 and two open views
        /// with exactly this function id, the call throws ExceedMaxWindow. Cancelling the password
        /// dialog returns without opening anything.
        /// </summary>
        public void startFunction(string a_func_code) {
            UIMainFormTaskAction action = getFunctionAccessAction(a_func_code);
            if (action != null) {
                if (action.maxNumOfWindow > 0 && findOpenedUIFunctionFormsView(a_func_code).Count >= action.maxNumOfWindow) {
                    throw new AppException("Error.ExceedMaxWindow", action.maxNumOfWindow.ToString());
                }
                if (action.isPasswordProtected) {
                    UIViewCheckPassword passwordView = new UIViewCheckPassword("DEFAULT", ClientInfo.CurrentLogonUser);
                    if (passwordView.ShowDialog(this) != DialogResult.OK) {
                        return;
                    }
                }
            }
            UIFunctionForm form = getFunctionForm(a_func_code);
            if (form != null) {
                showForm(form);
            }
        }

        public void checkFunctionAccess(string a_func_code) {
            UIMainFormTaskAction action = getFunctionAccessAction(a_func_code);
            if (action == null) {
                // The message argument is the translated "Func." resource for the code.
                throw new AppException("Error.FunctionNotAccessible", ClientInfo.msg("Func." + a_func_code));
            }
        }

        /// <summary>
        /// Returns null for a code the user was not given; checkFunctionAccess and startFunction
        /// rely on that null.
        /// </summary>
        public UIMainFormTaskAction getFunctionAccessAction(string a_func_code) {
            return functions[a_func_code] as UIMainFormTaskAction;
        }

        /// <summary>
        /// With a null type, returns the newest entry without checking whether it is disposed.
        /// Otherwise returns the newest view that is not disposed and is of the given type. An
        /// empty list returns null in both cases, because the loop never runs.
        /// </summary>
        public UIView findLastActivatedViews(Type a_type) {
            if (a_type == null && lastActivatedViews.Count > 0) {
                return (UIView)lastActivatedViews[0];
            }
            UIView selected = null, currView;
            for (int i = 0; i < lastActivatedViews.Count && selected == null; i++) {
                currView = (UIView)lastActivatedViews[i];
                if (!UILib.isDisposedView(currView) && a_type.IsInstanceOfType(currView)) {
                    selected = currView;
                }
            }
            return selected;
        }

        public IList findOpenedUIFunctionForms() {
            IList list = new ArrayList();
            UIFunctionForm funcForm;
            foreach (Form aForm in this.MdiChildren) {
                funcForm = aForm as UIFunctionForm;
                if (funcForm != null) {
                    list.Add(funcForm);
                }
            }
            return list;
        }

        /// <summary>
        /// Every MDI child is cast to UIForm, so a child of any other form type throws here. Views
        /// with an empty function id, and views already disposed, are left out.
        /// </summary>
        public IList findOpenedUIFunctionFormsView(Type a_type) {
            IList list = new ArrayList();
            UIForm uiForm;
            UIFunctionForm uiFunctionForm;
            foreach (Form aForm in this.MdiChildren) {
                uiForm = (UIForm)aForm;
                uiFunctionForm = uiForm as UIFunctionForm;
                if (uiFunctionForm != null && uiFunctionForm.view != null && !Library.isEmpty(uiFunctionForm.view.functionId)
                    && !UILib.isDisposedView(uiFunctionForm.view)
                    && a_type.IsInstanceOfType(uiFunctionForm.view)) {
                    list.Add(uiFunctionForm.view);
                }
            }
            return list;
        }

        /// <summary>
        /// found form or start with this function code
        /// </summary>
        /// <param name="a_func_code"></param>
        /// <param name="a_start_with_match">if true, all func_code starts with this value</param>
        /// <returns></returns>
        public IList findOpenedUIFunctionFormsView(string a_func_code, bool a_start_with_match) {
            // Compares function ids exactly, or by prefix when asked; the prefix "SYS." would
            // match "SYS.Desktop1". Unlike the type overload, this one does not skip disposed
            // views.
            IList list = new ArrayList();
            UIForm uiForm;
            UIFunctionForm uiFunctionForm;
            foreach (Form aForm in this.MdiChildren) {
                uiForm = (UIForm)aForm;
                uiFunctionForm = uiForm as UIFunctionForm;
                if (uiFunctionForm != null && uiFunctionForm.view != null && !Library.isEmpty(uiFunctionForm.view.functionId)) {
                    if ((!a_start_with_match && uiFunctionForm.view.functionId == a_func_code) ||
                        (a_start_with_match && uiFunctionForm.view.functionId.StartsWith(a_func_code))) {
                        list.Add(uiFunctionForm.view);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Exact-match form, which startFunction uses to count windows against the limit.
        /// </summary>
        public IList findOpenedUIFunctionFormsView(string a_func_code) {
            return findOpenedUIFunctionFormsView(a_func_code, false);
        }

        /// <summary>
        /// Checks access first, then creates the class named for the code. It uses the
        /// parameterless constructor when init_param is empty, and otherwise passes the init_param
        /// text as the single constructor argument. Failures are logged and rethrown. An exception
        /// thrown inside the constructor arrives wrapped in TargetInvocationException, so the inner
        /// exception is thrown instead.
        /// </summary>
        public Object getFunctionObject(string a_func_code) {
            try {
                checkFunctionAccess(a_func_code);
                UIMainFormTaskAction action = functions[a_func_code] as UIMainFormTaskAction;
                Type clazz = Library.getType(action.func_class_name);
                object obj;
                if (Library.isEmpty(action.func_class_init_param)) {
                    obj = Activator.CreateInstance(clazz);
                }
                else {
                    obj = Activator.CreateInstance(clazz, action.func_class_init_param);
                }
                return obj;
            }
            catch (Exception exc) {
                Library.errHandle(this, exc);
                if (exc is System.Reflection.TargetInvocationException) {
                    throw exc.InnerException;
                }
                throw exc;
            }
        }

        /// <summary>
        /// The function id is set before the form is built around the view, and both take the
        /// action's text as caption. An object that is not a UIFunctionFormView throws
        /// InvalidApplicationClass, so this method either returns a form or throws.
        /// </summary>
        public UIFunctionForm getFunctionForm(string a_func_code) {
            Object obj = getFunctionObject(a_func_code);
            if (obj is UIFunctionFormView) {
                UIFunctionFormView view = (UIFunctionFormView)obj;
                view.functionId = a_func_code;
                UIFunctionForm form = UIFunctionForm.createForm(view);
                UIMainFormTaskAction action = functions[a_func_code] as UIMainFormTaskAction;
                form.Text = action.text;
                view.Text = action.text;
                return form;
            }
            throw new AppException("Error.InvalidApplicationClass");
        }

        /// <summary>
        /// When another form is active, this hides, minimizes, shows and then restores the window
        /// to its earlier state, using Normal if it was minimized. When this form is already
        /// active, it does nothing.
        /// </summary>
        public void activateMainForm() {
            if (Form.ActiveForm != this) {
                debugOut("activate main form");
                FormWindowState winState = this.WindowState;
                if (winState == FormWindowState.Minimized) {
                    winState = FormWindowState.Normal;
                }
                this.Hide();
                this.WindowState = FormWindowState.Minimized;
                this.Show();
                this.WindowState = winState;
            }
            else {
                debugOut("skip activate main form");
            }
        }

        /// <summary>
        /// Exactly the matching desktop action is marked pushed; any other number leaves all three
        /// unpushed. The MdiClient now in the form is then found, and replaced only when it differs
        /// from the chosen desktop. The replaced client is parked in hiddenDesktops rather than
        /// dropped, so its child windows stay open.
        /// </summary>
        private void activateVirtualDesktop(int a_index) {
            taskDesktop1.pushed = false;
            taskDesktop2.pushed = false;
            taskDesktop3.pushed = false;
            switch (a_index) {
                case 1:
                    taskDesktop1.pushed = true;
                    break;
                case 2:
                    taskDesktop2.pushed = true;
                    break;
                case 3:
                    taskDesktop3.pushed = true;
                    break;
            }
            Control oldClient = null;
            foreach (Control comp in this.Controls) {
                if (comp is MdiClient) {
                    oldClient = comp;
                }
            }
            if (currentDesktopForm != oldClient) {
                // Hidden before it leaves the form: Mono activates the windows of a visible
                // MdiClient that has no parent and fails.
                oldClient.Visible = false;
                this.Controls.Remove(oldClient);
                hiddenDesktops.Controls.Add(oldClient);
                this.Controls.Add(currentDesktopForm);
                UILib.setMdiClient(this, currentDesktopForm);
                // Mono's MdiClient keeps its own copy of the form's caption, taken when the
                // caption changes, and writes it back when a window in it opens.
                OnTextChanged(EventArgs.Empty);
                currentDesktopForm.Visible = true;
            }
        }

        /// <summary>
        /// Close goes through OnClosing, so the quit confirmation still applies.
        /// </summary>
        private void menuExit_Click(object sender, System.EventArgs e) {
            try {
                this.Close();
            }
            catch (Exception exc) {
                ClientLib.errHandle(this, exc);
            }
        }

        /// <summary>
        /// Broadcast messages are filtered to the logged-on user and the current security session.
        /// The timer created here is the one logout stops.
        /// </summary>
        private void connectSocketConnector() {
            socketConnector.connect(ServiceNames.BROADCAST);
            broadcastReceiver.setFilter(new InboxMessageFilter(ClientInfo.CurrentLogonUser, AppInfo.CurrentSecuritySession.session_id));
            timer = new TimerProcess(new KeepAliveTimer(socketConnector));
            timer.start();
        }

        /// <summary>
        /// First visits every desktop and disposes its UIForm children, leaving all desktops empty.
        /// Then it restores each stored row. The main-window row is applied only when the
        /// SaveMainFormSetting feature is on; otherwise the else-if skips it. Every other row
        /// reopens its function on its stored desktop. Each row has its own try, so a bad row is
        /// reported and the rest still load. The method always ends on desktop 1.
        /// </summary>
        private void loadSettings() {
            ParameterRow args = new ParameterRow();
            args.addParameter("a_user_code", ClientInfo.CurrentLogonUser);

            DataTable dt = ClientInfo.CurrentDBEngine.retrieveTable("UIMainForm.GetUserSettings", args);
            for (int i = 1; i <= this.virtualDesktopForm.Length; i++) {
                // Switching first makes MdiChildren list that desktop's windows.
                this.currentDeskTop = i;
                foreach (Form aForm in this.MdiChildren) {
                    UIForm uiForm = aForm as UIForm;
                    if (uiForm != null) {
                        uiForm.Dispose();
                    }
                }
            }
            foreach (DataRow row in dt.Rows) {
                try {
                    if (row["setting_name"].ToString() == MAINFORM_SETTING_NAME && ClientInfo.CurrentFeature.SaveMainFormSetting) {
                        // Parses the state names that saveSettings writes with ToString, such as
                        // "Maximized".
                        this.WindowState = (FormWindowState)Enum.Parse(typeof(FormWindowState), row["window_state"].ToString()); ;
                        if (this.WindowState == FormWindowState.Normal) {
                            // Position and size are applied only to a Normal window, and are
                            // converted to 16-bit values.
                            this.Left = Convert.ToInt16(row["x"]);
                            this.Top = Convert.ToInt16(row["y"]);
                            this.Width = Convert.ToInt16(row["width"]);
                            this.Height = Convert.ToInt16(row["height"]);
                        }
                    }
                    else if (row["setting_name"].ToString() != MAINFORM_SETTING_NAME) {
                        UIFunctionForm form = getFunctionForm(row["setting_name"].ToString());
                        if (form != null) {
                            form.StartPosition = FormStartPosition.Manual;
                            form.WindowState = (FormWindowState)Enum.Parse(typeof(FormWindowState), row["window_state"].ToString());
                            if (form.WindowState == FormWindowState.Normal) {
                                form.Left = Convert.ToInt16(row["x"]);
                                form.Top = Convert.ToInt16(row["y"]);
                                form.Width = Convert.ToInt16(row["width"]);
                                form.Height = Convert.ToInt16(row["height"]);
                            }
                            int desktopNo = Convert.ToInt16(row["desktop"]);
                            // The desktop is switched before showForm, so the window opens on its
                            // stored desktop. A stored 0 makes the setter throw, and the row's
                            // catch reports it, leaving that window unshown.
                            this.currentDeskTop = desktopNo;
                            showForm(form);

                            // Applied after the form is shown.
                            form.setMiscSettings(row["misc_setting"].ToString());
                        }
                    }
                }
                catch (Exception exc) {
                    ClientLib.errHandle(this, exc);
                }
            }
            this.currentDeskTop = 1;
        }

        /// <summary>
        /// Reads each desktop's MdiClient controls directly, so windows on hidden desktops are
        /// saved too. The desktop is stored 1-based (i + 1), matching loadSettings, and empty misc
        /// settings become DBNull. The main-window row uses desktop 0 and has no misc setting.
        /// </summary>
        private void saveSettings() {
            DataSet ds = new DataSet();

            DataTable dt = ds.Tables.Add("user_setting");

            dt.Columns.Add("user_code", typeof(string));
            dt.Columns.Add("setting_id", typeof(string));
            dt.Columns.Add("setting_name", typeof(string));
            dt.Columns.Add("desktop", typeof(decimal));
            dt.Columns.Add("window_state", typeof(string));
            dt.Columns.Add("x", typeof(decimal));
            dt.Columns.Add("y", typeof(decimal));
            dt.Columns.Add("width", typeof(decimal));
            dt.Columns.Add("height", typeof(decimal));
            dt.Columns.Add("misc_setting", typeof(string));

            for (int i = 0; i < this.virtualDesktopForm.Length; i++) {
                MdiClient client = this.virtualDesktopForm[i];
                UIFunctionForm form;
                foreach (Form each in client.Controls) {
                    form = each as UIFunctionForm;
                    if (form != null && !Library.isEmpty(form.getFunctionId())) {
                        DataRow row = dt.NewRow();
                        row["user_code"] = ClientInfo.CurrentLogonUser;
                        row["setting_id"] = Library.newGuid();
                        row["setting_name"] = form.getFunctionId();
                        row["desktop"] = i + 1;
                        row["window_state"] = form.WindowState.ToString();
                        row["x"] = form.Left;
                        row["y"] = form.Top;
                        row["width"] = form.Width;
                        row["height"] = form.Height;
                        row["misc_setting"] = Library.isEmpty(form.getMiscSettings()) ? Convert.DBNull : form.getMiscSettings();
                        dt.Rows.Add(row);
                    }
                }
            }
            //main screen
            if (ClientInfo.CurrentFeature.SaveMainFormSetting) {
                DataRow row = dt.NewRow();
                row["user_code"] = ClientInfo.CurrentLogonUser;
                row["setting_id"] = Library.newGuid();
                row["setting_name"] = MAINFORM_SETTING_NAME;
                row["desktop"] = 0;
                row["window_state"] = this.WindowState.ToString();
                row["x"] = this.Left;
                row["y"] = this.Top;
                row["width"] = this.Width;
                row["height"] = this.Height;
                dt.Rows.Add(row);
            }

            // The user's existing rows are deleted by the statement queued ahead of the dataset,
            // in the same transaction.
            Transaction tran = new Transaction();
            ParameterRow args = new ParameterRow();
            args.addParameter("a_user_code", ClientInfo.CurrentLogonUser);
            tran.addSqlStatement("UIMainForm.DeleteUserSettings", args);
            tran.addDataSet(ds);

            ClientInfo.CurrentDBEngine.executeTransaction(tran);

        }

        private bool askQuit() {
            // A forced exit skips the dialog; only Yes allows quitting.
            if (forceExit || ClientLib.showConfirm(this, ClientInfo.msg("Msg.AskQuit"), MessageBoxButtons.YesNo) == DialogResult.Yes) {
                return true;
            }
            return false;
        }

        protected override void OnClosing(CancelEventArgs e) {
            // The cancel decision is made before base.OnClosing, so Closing handlers see it.
            e.Cancel = !askQuit();
            base.OnClosing(e);
        }

        /// <summary>
        /// app exits here!
        /// </summary>
        /// <param name="e"></param>
        protected override void OnClosed(EventArgs e) {
            // Logout runs only after the form has actually closed, so a cancelled close keeps the
            // session.
            base.OnClosed(e);
            logout();
        }

        private void taskLoadSetting_ActionPerformed(object sender, EventArgs e) {
            // The confirmation matters because loadSettings disposes every open window on all
            // desktops before it restores anything.
            if (ClientLib.showConfirm(this, ClientInfo.msg("Msg.AskLoadSetting"), MessageBoxButtons.YesNo) == DialogResult.Yes) {
                Cursor.Current = Cursors.WaitCursor;
                loadSettings();
            }
        }

        private void taskSaveSetting_ActionPerformed(object sender, EventArgs e) {
            // Replaces all stored rows for the user with the current layout.
            if (ClientLib.showConfirm(this, ClientInfo.msg("Msg.AskSave"), MessageBoxButtons.YesNo) == DialogResult.Yes) {
                Cursor.Current = Cursors.WaitCursor;
                saveSettings();
                ClientLib.showMessage(this, ClientInfo.msg("Msg.SaveCompleted"));
            }
        }

        private void taskClearSetting_ActionPerformed(object sender, EventArgs e) {
            // Deletes only the stored rows; open windows are left as they are.
            if (ClientLib.showConfirm(this, ClientInfo.msg("Msg.AskClearSetting"), MessageBoxButtons.YesNo) == DialogResult.Yes) {
                Cursor.Current = Cursors.WaitCursor;
                Transaction tran = new Transaction();
                ParameterRow args = new ParameterRow();
                args.addParameter("a_user_code", ClientInfo.CurrentLogonUser);
                tran.addSqlStatement("UIMainForm.DeleteUserSettings", args);
                ClientInfo.CurrentDBEngine.executeTransaction(tran);
                ClientLib.showMessage(this, ClientInfo.msg("Msg.DesktopSettingCleared"));
            }
        }

        /// <summary>
        /// Goes through the currentDeskTop setter, which also updates the pushed state of the
        /// desktop actions.
        /// </summary>
        private void taskDesktop1_ActionPerformed(object sender, EventArgs e) {
            this.currentDeskTop = 1;
        }

        private void taskDesktop2_ActionPerformed(object sender, EventArgs e) {
            this.currentDeskTop = 2;
        }

        private void taskDesktop3_ActionPerformed(object sender, EventArgs e) {
            this.currentDeskTop = 3;
        }

        private void taskTodayNewsViewer_ActionPerformed(object sender, EventArgs e) {
            // Shows the report even when it holds no data.
            UIViewReportPreview.showReport(getTodayNewsReport());
        }

        /// <summary>
        /// Modal over the main form until the lock view closes.
        /// </summary>
        private void taskLockScreen_ActionPerformed(object sender, EventArgs e) {
            UIViewLockScreen view = new UIViewLockScreen();
            view.ShowDialog(this);
        }

        /// <summary>
        /// Today's date comes from the server, not the local clock.
        /// </summary>
        private ReportData getTodayNewsReport() {
            ReportParam rptParam = new ReportParam();
            rptParam.reportKey = "lib.report.RptTodayNews";
            rptParam.reportParam.addParameter("a_user_code", ClientInfo.CurrentLogonUser);
            rptParam.reportParam.addParameter("a_today", ClientLib.getServerSysDate());
            return UIViewReportPreview.getReportData(rptParam);
        }

        /// <summary>
        /// Only InboxMessage data is handled, and only the three types below; anything else is
        /// ignored. "Alert" shows the text as sent, while the two others treat it as a resource key
        /// with parameters.
        /// </summary>
        private void broadcastReceiver_MessageReceived(object sender, lib.streaming.BroadcastReceiverEventArgs e) {
            if (e.data != null) {
                debugOut("data received = " + e.data.GetType());
                InboxMessage message = e.data as InboxMessage;
                if (message != null) {
                    if (message.messageType == "Alert") {
                        ClientLib.showMessage(this, message.alertMessage);
                    }
                    else if (message.messageType == "AlertResKey") {
                        ClientLib.showMessage(this, ClientInfo.msg(message.alertMessage, message.alertMessageParameters));
                    }
                    else if (message.messageType == "AlertLogout") {
                        UILib.showAutoClosesMessage(this, ClientInfo.msg(message.alertMessage, message.alertMessageParameters), 15);
                        // Set before Close so askQuit skips the confirmation and logout does not
                        // report errors.
                        forceExit = true;
                        this.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Each child is disposed in its own try, so one failure is logged and the loop goes on.
        /// After that, the timer is stopped, the broadcast receiver disposed, and the server
        /// session logged out. The static activeMainForm is cleared only if it still refers to this
        /// form. A failure at any of these steps skips the rest and is reported unless the exit was
        /// forced.
        /// </summary>
        protected virtual void logout() {
            try {
                debugOut("start logout");
                Cursor.Current = Cursors.WaitCursor;

                foreach (Form each in this.MdiChildren) {
                    try {
                        if (!each.IsDisposed) {
                            each.Dispose();
                        }
                    }
                    catch (Exception exc) {
                        Library.errHandle(this, exc);
                    }
                }

                timer.endProcess();
                broadcastReceiver.Dispose();
                ISecurityService service = (ISecurityService)ObjectRepository.getServerService(ServiceNames.SECURITY);
                {
                    service.logout();
                    debugOut("logout completed");
                    if (activeMainForm == this) {
                        activeMainForm = null;
                    }
                }
            }
            catch (Exception exc) {
                if (!forceExit) {
                    ClientLib.errHandle(this, exc);
                }
            }
            // Runs after the try whether or not a step failed, because the catch does not rethrow.
            Library.closeConsoleWriter();
        }

        /// <summary>
        /// Each activation puts the view at the front, even if it is already in the list, and then
        /// trims the list to five. Activating a sixth view drops the oldest entry. The event is
        /// then passed on to the view.
        /// </summary>
        private void UIMainForm_MdiChildActivate(object sender, EventArgs e) {
            UIFunctionForm form = this.ActiveMdiChild as UIFunctionForm;
            if (form != null && form.view != null) {
                lastActivatedViews.Insert(0, form.view);
                while (lastActivatedViews.Count > 5) {
                    lastActivatedViews.RemoveAt(lastActivatedViews.Count - 1);
                }
                form.view.onMdiFormActivate(sender, e);
            }
        }

    }
}
