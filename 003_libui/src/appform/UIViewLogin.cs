/*
 * Hosts the client's login screen: on construction it deletes leftover .rpt and .pdf files from
 * the working directory, starts the console log, puts the version in the title and applies an
 * optional layout from StationAppearance.xml. On load it reads License.xml, ClientConfig.xml and
 * StationConfig.xml to fill the station label and the connection and language lists. The login
 * button resolves the selected connection, gets the remoting endpoint and version from the
 * security service, and calls the static login. That call fills the global AppInfo and ClientInfo
 * session values, and the main form is then started on its own STA thread. The connections table,
 * station, appear and customConnection fields are shared between these handlers.
 */
#region Using directives

using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using lib.info;
using lib.security;
using lib.service;
using lib.util;
using lib.exception;
using lib.remote;
using lib.ui.control;
using lib.convert;
using lib.ui.form;

#endregion

namespace lib.ui.appform {

	#region UIViewLogin
	/// <summary>
	/// Embedded in a host form found through FindForm, and both exit and a finished login dispose
	/// that whole form, not just this view.
	/// </summary>
	public class UIViewLogin : lib.ui.control.UIView {

		#region Constructor and Init Code
		/// <summary>
		/// InitializeComponent must run before init, because init moves panelLogin and panelStatus,
		/// which only exist once the designer code has created them.
		/// </summary>
		public UIViewLogin() {
			InitializeComponent();
			init();
		}

		private lib.ui.control.UILabel uiLabel1;
		private lib.ui.control.UILabel uiLabel2;
		private lib.ui.control.UIButton btnLogin;
		private lib.ui.control.UIButton btnExit;
		private lib.ui.control.UITextBox txtPassword;
		private lib.ui.control.UITextBox txtUser;
		private System.ComponentModel.IContainer components;

		private void init() {
			AppInfo.CurrentDirectory = System.Environment.CurrentDirectory;
			try {
				// Each failed delete is reported and the loop carries on, while the outer empty
				// catch ignores errors from listing the directory itself.
				string[] files = System.IO.Directory.GetFiles(AppInfo.CurrentDirectory, "*.rpt");
				foreach (string f in files) {
					try {
						System.IO.File.Delete(f);
					} catch (System.Exception e) {
						Library.errHandle(this, e);
					}
				}
				files = System.IO.Directory.GetFiles(AppInfo.CurrentDirectory, "*.pdf");
				foreach (string f in files) {
					try {
						System.IO.File.Delete(f);
					} catch (System.Exception e) {
						Library.errHandle(this, e);
					}
				}
			} catch (System.Exception) {} // No matter if no file deleted
			// The console log opened here is closed again in quit through closeConsoleWriter.
			Library.logConsole(AppInfo.CurrentDirectory, "ClientLog.", ConsoleOut.DEBUG|ConsoleOut.TIME);
			debugOut("Project Path = " + AppInfo.CurrentDirectory);
			try {
				AppVersion version = Library.getAssemblyVersionInfo(System.Reflection.Assembly.GetEntryAssembly());
				this.Text = "v" + version.getVersionNo();
				try {
					// A missing file is ignored and leaves appear null, which later turns off the
					// localized backgrounds and disclaimer pages.
					appear = (StationAppearance) Library.readObjectFromXmlFile(AppInfo.DirectorySystemSetup + "/StationAppearance.xml", typeof(StationAppearance));
					if (appear != null) {
						// Size is applied only when both values are positive, but the panel
						// coordinates accept zero; for example login_x = -1 keeps panelLogin at
						// its designer position (44, 8).
						if (appear.width > 0 && appear.height > 0) {
							this.Size = new System.Drawing.Size(appear.width, appear.height);
						}
						if (appear.login_x >= 0 && appear.login_y >= 0) {
							this.panelLogin.Location = new System.Drawing.Point(appear.login_x, appear.login_y);
						}
						if (appear.status_x >= 0 && appear.status_y >= 0) {
							this.panelStatus.Location = new System.Drawing.Point(appear.status_x, appear.status_y);
						}
					}
				} catch (System.IO.FileNotFoundException) {
				} catch (System.Exception ex) {
					Library.errHandle(this, ex);
				}
			} catch (System.Exception e) {
				Library.errHandle(this, e);
			}
		}
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// components holds the WebFileLoader created in InitializeComponent, so disposing it also
		/// releases the loader.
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

		private lib.ui.control.UILabel uiLabel3;
		private System.Windows.Forms.ComboBox comboConfig;
		private lib.ui.control.UILabel uiLabel4;
		private System.Windows.Forms.ComboBox comboLanguage;
		private lib.ui.control.UILinkLabel labelStation;
		private lib.ui.control.UILinkLabel labelUpgrade;
		private lib.util.WebFileLoader loader;
		private lib.ui.control.UITextBox txtServer;
		private lib.ui.control.UITextBox txtPort;
		private UIViewBrowser viewBrowser;
		private lib.ui.control.UIPanel panelLogin;
		private System.Windows.Forms.Panel panelStatus;
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.txtUser = new lib.ui.control.UITextBox();
			this.txtPassword = new lib.ui.control.UITextBox();
			this.btnLogin = new lib.ui.control.UIButton();
			this.uiLabel1 = new lib.ui.control.UILabel();
			this.uiLabel2 = new lib.ui.control.UILabel();
			this.btnExit = new lib.ui.control.UIButton();
			this.uiLabel3 = new lib.ui.control.UILabel();
			this.comboConfig = new System.Windows.Forms.ComboBox();
			this.uiLabel4 = new lib.ui.control.UILabel();
			this.comboLanguage = new System.Windows.Forms.ComboBox();
			this.labelStation = new lib.ui.control.UILinkLabel();
			this.loader = new lib.util.WebFileLoader(this.components);
			this.labelUpgrade = new lib.ui.control.UILinkLabel();
			this.txtServer = new lib.ui.control.UITextBox();
			this.txtPort = new lib.ui.control.UITextBox();
			this.viewBrowser = new lib.ui.appform.UIViewBrowser();
			this.panelLogin = new lib.ui.control.UIPanel();
			this.panelStatus = new System.Windows.Forms.Panel();
			this.panelLogin.SuspendLayout();
			this.panelStatus.SuspendLayout();
			this.SuspendLayout();
			// 
			// txtUser
			// 
			this.txtUser.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
			this.txtUser.Location = new System.Drawing.Point(116, 64);
			this.txtUser.Name = "txtUser";
			this.txtUser.Size = new System.Drawing.Size(104, 22);
			this.txtUser.TabIndex = 1;
			this.txtUser.Text = "";
			// 
			// txtPassword
			// 
			this.txtPassword.Location = new System.Drawing.Point(116, 92);
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.PasswordChar = '*';
			this.txtPassword.Size = new System.Drawing.Size(104, 22);
			this.txtPassword.TabIndex = 2;
			this.txtPassword.Text = "";
			// 
			// btnLogin
			// 
			this.btnLogin.imageSize = new System.Drawing.Size(24, 24);
			this.btnLogin.Location = new System.Drawing.Point(64, 144);
			this.btnLogin.Name = "btnLogin";
			this.btnLogin.Size = new System.Drawing.Size(75, 25);
			this.btnLogin.TabIndex = 3;
			this.btnLogin.Tag = "BTN";
			this.btnLogin.Text = "=Btn.Login";
			this.btnLogin.Click += new System.EventHandler(this.btnLogin_Click);
			// 
			// uiLabel1
			// 
			this.uiLabel1.Location = new System.Drawing.Point(4, 60);
			this.uiLabel1.Name = "uiLabel1";
			this.uiLabel1.Size = new System.Drawing.Size(104, 23);
			this.uiLabel1.TabIndex = 2;
			this.uiLabel1.Tag = "";
			this.uiLabel1.Text = "=UserCode";
			// 
			// uiLabel2
			// 
			this.uiLabel2.BackColor = System.Drawing.Color.Transparent;
			this.uiLabel2.Location = new System.Drawing.Point(4, 88);
			this.uiLabel2.Name = "uiLabel2";
			this.uiLabel2.Size = new System.Drawing.Size(104, 23);
			this.uiLabel2.TabIndex = 3;
			this.uiLabel2.Tag = "";
			this.uiLabel2.Text = "=UserPwd";
			// 
			// btnExit
			// 
			this.btnExit.imageSize = new System.Drawing.Size(24, 24);
			this.btnExit.Location = new System.Drawing.Point(144, 144);
			this.btnExit.Name = "btnExit";
			this.btnExit.Size = new System.Drawing.Size(75, 25);
			this.btnExit.TabIndex = 4;
			this.btnExit.Tag = "BTN";
			this.btnExit.Text = "=Btn.Exit";
			this.btnExit.Click += new System.EventHandler(this.uiButton2_Click);
			// 
			// uiLabel3
			// 
			this.uiLabel3.Location = new System.Drawing.Point(4, 4);
			this.uiLabel3.Name = "uiLabel3";
			this.uiLabel3.Size = new System.Drawing.Size(104, 23);
			this.uiLabel3.TabIndex = 4;
			this.uiLabel3.Tag = "";
			this.uiLabel3.Text = "=Server";
			// 
			// comboConfig
			// 
			this.comboConfig.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboConfig.Location = new System.Drawing.Point(116, 8);
			this.comboConfig.Name = "comboConfig";
			this.comboConfig.Size = new System.Drawing.Size(160, 20);
			this.comboConfig.TabIndex = 0;
			this.comboConfig.SelectedValueChanged += new System.EventHandler(this.comboConfig_SelectedValueChanged);
			// 
			// uiLabel4
			// 
			this.uiLabel4.BackColor = System.Drawing.Color.Transparent;
			this.uiLabel4.Location = new System.Drawing.Point(4, 116);
			this.uiLabel4.Name = "uiLabel4";
			this.uiLabel4.Size = new System.Drawing.Size(104, 23);
			this.uiLabel4.TabIndex = 7;
			this.uiLabel4.Tag = "";
			this.uiLabel4.Text = "=Language";
			// 
			// comboLanguage
			// 
			this.comboLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboLanguage.Location = new System.Drawing.Point(116, 116);
			this.comboLanguage.Name = "comboLanguage";
			this.comboLanguage.Size = new System.Drawing.Size(160, 20);
			this.comboLanguage.TabIndex = 8;
			this.comboLanguage.SelectedValueChanged += new System.EventHandler(this.comboLanguage_SelectedValueChanged);
			// 
			// labelStation
			// 
			this.labelStation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.labelStation.Location = new System.Drawing.Point(4, 4);
			this.labelStation.Name = "labelStation";
			this.labelStation.Size = new System.Drawing.Size(232, 28);
			this.labelStation.TabIndex = 0;
			this.labelStation.Tag = "";
			this.labelStation.Text = "";
			this.labelStation.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.labelStation.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.labelStation_LinkClicked);
			// 
			// labelUpgrade
			// 
			this.labelUpgrade.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.labelUpgrade.Location = new System.Drawing.Point(236, 4);
			this.labelUpgrade.Name = "labelUpgrade";
			this.labelUpgrade.Size = new System.Drawing.Size(136, 28);
			this.labelUpgrade.TabIndex = 9;
			this.labelUpgrade.TabStop = true;
			this.labelUpgrade.Tag = "";
			this.labelUpgrade.Text = "=UIViewLogin.UpgradeSystem";
			this.labelUpgrade.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.labelUpgrade.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.labelUpgrade_LinkClicked);
			// 
			// txtServer
			// 
			this.txtServer.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
			this.txtServer.Location = new System.Drawing.Point(116, 36);
			this.txtServer.Name = "txtServer";
			this.txtServer.Size = new System.Drawing.Size(104, 22);
			this.txtServer.TabIndex = 10;
			this.txtServer.Tag = "CUSTOM_SERVER";
			this.txtServer.Text = "";
			this.txtServer.Visible = false;
			// 
			// txtPort
			// 
			this.txtPort.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
			this.txtPort.dataType = lib.info.DataType.INT;
			this.txtPort.decimalPlace = 0;
			this.txtPort.Location = new System.Drawing.Point(224, 36);
			this.txtPort.Name = "txtPort";
			this.txtPort.Size = new System.Drawing.Size(52, 22);
			this.txtPort.TabIndex = 11;
			this.txtPort.Tag = "CUSTOM_SERVER";
			this.txtPort.Text = "";
			this.txtPort.Visible = false;
			// 
			// viewBrowser
			// 
			this.viewBrowser.Location = new System.Drawing.Point(4, 4);
			this.viewBrowser.Name = "viewBrowser";
			this.viewBrowser.Size = new System.Drawing.Size(28, 20);
			this.viewBrowser.TabIndex = 12;
			this.viewBrowser.Tag = "";
			this.viewBrowser.Visible = false;
			// 
			// panelLogin
			// 
			this.panelLogin.Controls.AddRange(new System.Windows.Forms.Control[] {
																					 this.uiLabel3,
																					 this.btnExit,
																					 this.btnLogin,
																					 this.txtServer,
																					 this.uiLabel1,
																					 this.uiLabel4,
																					 this.txtPort,
																					 this.comboConfig,
																					 this.txtUser,
																					 this.txtPassword,
																					 this.uiLabel2,
																					 this.comboLanguage});
			this.panelLogin.Location = new System.Drawing.Point(44, 8);
			this.panelLogin.Name = "panelLogin";
			this.panelLogin.Size = new System.Drawing.Size(284, 176);
			this.panelLogin.TabIndex = 13;
			this.panelLogin.Tag = "LABEL";
			// 
			// panelStatus
			// 
			this.panelStatus.Controls.AddRange(new System.Windows.Forms.Control[] {
																					  this.labelStation,
																					  this.labelUpgrade});
			this.panelStatus.Location = new System.Drawing.Point(4, 188);
			this.panelStatus.Name = "panelStatus";
			this.panelStatus.Size = new System.Drawing.Size(376, 36);
			this.panelStatus.TabIndex = 14;
			this.panelStatus.Tag = "LABEL";
			// 
			// UIViewLogin
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.panelStatus,
																		  this.viewBrowser,
																		  this.panelLogin});
			this.Name = "UIViewLogin";
			this.Size = new System.Drawing.Size(384, 228);
			this.Load += new System.EventHandler(this.UIViewLogin_Load);
			this.panelLogin.ResumeLayout(false);
			this.panelStatus.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		#endregion

		private void uiButton2_Click(object sender, System.EventArgs e)
		{
			quit();
		}
		/// <summary>
		/// Shared by the exit button and both upgrade paths, so the log writer is always closed
		/// before the host form goes away.
		/// </summary>
		private void quit() {
			Library.closeConsoleWriter();
			this.FindForm().Dispose();
		}

		/// <summary>
		/// ToString returns the display text so the combo shows the language name, while code is
		/// what gets stored in ClientInfo.CurrentLanguage and StationConfig.xml.
		/// </summary>
		public class LanguageOption {
			public LanguageOption(string a_code, string a_text) {
				code = a_code;
				text = a_text;
			}
			public string code;
			public string text;

			public override string ToString() {
				return text;
			}
		}
		/// <summary>
		/// Backs the "Custom Server..." entry; its server and port are overwritten from txtServer
		/// and txtPort on every getSelectedConnection call, and it is recognised by reference
		/// comparison.
		/// </summary>
		private ClientConnectionInfo customConnection = new ClientConnectionInfo();

		#region StationLicense implementation
		/// <summary>
		/// Maps the names listed in comboConfig to their ClientConnectionInfo; a repeated name
		/// replaces the earlier entry here, although the combo lists it twice.
		/// </summary>
		private IDictionary connections = new Hashtable();
		private StationInfo station = null;

		StationAppearance appear = null;

		/// <summary>
		/// The station id is checked before the site, so the AppException names the first missing
		/// field.
		/// </summary>
		private StationInfo getValidStationInfo() {
			if (station == null || Library.isEmpty(station.stationId)) {
				throw new AppException("Error.InvalidValue", ClientInfo.msg("StationId"));
			}
			if (station == null || Library.isEmpty(station.site)) {
				throw new AppException("Error.InvalidValue", ClientInfo.msg("Site"));
			}
			return station;
		}
		#endregion

		#region Login Implementation
		/// <summary>
		/// Works in a fixed order: find the endpoint, check the version, log in, handle password
		/// prompts, save settings, show optional messages, then start the main form and close this
		/// one.
		/// </summary>
		private void btnLogin_Click(object sender, System.EventArgs e) {
			try {
				ClientConnectionInfo connection = getSelectedConnection();
				string site = getValidStationInfo().site;
				// This first call passes the server and port explicitly, because the AppInfo
				// remoting endpoint has not been set yet.
				ISecurityService securityService = (ISecurityService) ObjectRepository.getServerService(ServiceNames.SECURITY, connection.serverName, connection.servicePort);
				AppVersion version = securityService.getVersionInfo(site);
				try {
					// A VersionTooOldException from this check is caught below, where the user is
					// offered an upgrade instead of logging in.
					Library.checkVersion(version.filesVersion);
					this.debugOut("connect mode = " + connection.connectMode);
					RemoteInfo remoteInfo = securityService.getConnectionInfo(site, connection.connectMode);
					// Empty or zero values from the server fall back to the local connection; for
					// example a remote port of 0 with a local servicePort of 8085 leaves
					// PortRemoting at 8085.
					AppInfo.HostRemoting = Library.isEmpty(remoteInfo.serverName) ? connection.serverName : remoteInfo.serverName;
					AppInfo.ChannelRemoting = Library.isEmpty(remoteInfo.channel) ? connection.channel : remoteInfo.channel;
					AppInfo.PortRemoting = remoteInfo.servicePort == 0 ? connection.servicePort : remoteInfo.servicePort;
					securityService = null;
					Library.logMessage(this, "{0}, {1}, {2}, {3}", site, AppInfo.HostRemoting, AppInfo.ChannelRemoting, AppInfo.PortRemoting);
					String user = txtUser.Text;
					String pwd = txtPassword.Text;
					String language = ClientInfo.CurrentLanguage;
					String stationId = getValidStationInfo().stationId;
					// login calls the security service without an explicit endpoint, so it depends
					// on the AppInfo remoting values assigned just above.
					SecurityServiceLoginInfo loginInfo = login(site, stationId, language, user, pwd);
					if (loginInfo.alertChangePassword) {
						ClientLib.showMessage(this, ClientInfo.msg("Msg.AlertChangePassword", loginInfo.expiryDate.ToString("yyyy-MM-dd")));
					} 
					// Cancelling the change-password dialog returns here and leaves the login form
					// open, even though login has already set the session globals.
					if (loginInfo.forceChangePassword) {
						lib.ui.form.UIForm dialog = UIForm.createDialog(new UIViewChangePassword());
						dialog.StartPosition = FormStartPosition.CenterScreen;
						if (dialog.ShowDialog(this) != DialogResult.OK) {
							return;
						}
					}
					// Only major and minor are compared and a mismatch is just a warning; for
					// example 2.0.50727 against 2.0.40607 passes silently.
					if (loginInfo.serverCLRVersion.Major != System.Environment.Version.Major
						|| loginInfo.serverCLRVersion.Minor != System.Environment.Version.Minor) {
						ClientLib.showMessage(this, ClientInfo.msg("Msg.DifferentCLRVersion", loginInfo.serverCLRVersion.ToString(), System.Environment.Version.ToString()));
					}
					Cursor.Current = Cursors.WaitCursor;
					try {
						// Saving the settings lets the next Load pre-fill user, server, port,
						// connection and language; a failed write is reported but does not stop
						// the login.
						StationConfig cfg = new StationConfig();
						cfg.userId = ClientInfo.CurrentLogonUser;
						cfg.language = ClientInfo.CurrentLanguage;
						cfg.customServer = txtServer.Text;
						cfg.customPort = Library.toInt(txtPort.Text);
						cfg.connection = connection.name;
						Library.writeXmlFile(AppInfo.DirectorySystemSetup + "/StationConfig.xml", cfg);
					} catch (System.Exception ex) {
						Library.errHandle(this, ex);
					}
					ClientInfo.initSetupSetting();
					string versionNo = Library.getAssemblyVersionInfo(System.Reflection.Assembly.GetEntryAssembly()).getVersionNo();
					try {
						// The icon is optional and is looked up by the system name returned from
						// the server.
						ClientInfo.IconForm = new System.Drawing.Icon(AppInfo.DirectorySystemSetup+"/"+loginInfo.systemName+".ico");
					} catch (System.Exception) {
						this.debugOut("Cannot find icon file " + AppInfo.DirectorySystemSetup + "/" + loginInfo.systemName + ".ico");
					}
					// A disclaimer is shown only for the current language and only when its URL is
					// set, but closeForm runs in every case.
					UIViewBrowerPageDialog disclaimerDialog = new UIViewBrowerPageDialog();
					if (ClientInfo.CurrentLanguage == "eng" && appear != null && !Library.isEmpty(appear.urlDisclaimer_eng)) {
						disclaimerDialog.setUrl(appear.urlDisclaimer_eng);
						disclaimerDialog.ShowDialog(this);
					} else if (ClientInfo.CurrentLanguage == "big5" && appear != null && !Library.isEmpty(appear.urlDisclaimer_big5)) {
						disclaimerDialog.setUrl(appear.urlDisclaimer_big5);
						disclaimerDialog.ShowDialog(this);
					} else if (ClientInfo.CurrentLanguage == "gb" && appear != null && !Library.isEmpty(appear.urlDisclaimer_gb)) {
						disclaimerDialog.setUrl(appear.urlDisclaimer_gb);
						disclaimerDialog.ShowDialog(this);
					}
					disclaimerDialog.closeForm();
					string loginMsg = ClientInfo.systemSetting()["login_msg"].ToString();
					if (!Library.isEmpty(loginMsg)) {
						ClientLib.showMessage(this, loginMsg);
					}
					// The main form is created and initialised on this thread, and only
					// Application.Run happens on the new thread.
					UIMainForm.activeMainForm = getMainForm();
					UIMainForm.activeMainForm.Text = string.Format("{0} - {1} v{2} ({3}, {4})",
						ClientInfo.CurrentLogonUser, 
						loginInfo.systemName, versionNo, 
						AppInfo.HostRemoting, 
						AppInfo.CurrentSecuritySession.site_id 
						);
					// The main form gets its own STA thread and message loop, separate from the
					// login form that is disposed next.
					System.Threading.Thread mainThread = new System.Threading.Thread(new System.Threading.ThreadStart(startMainForm));
					mainThread.SetApartmentState(System.Threading.ApartmentState.STA);
					mainThread.Start();
					// Close this form
					this.FindForm().Dispose();
					debugOut("login completed at server time " + ClientInfo.CurrentDBEngine.getSysDateTime());
				} catch (VersionTooOldException ex) {
					if (ClientLib.showConfirm(this, ClientLib.getLocalizedExceptionMessage(ex), MessageBoxButtons.YesNo) == DialogResult.Yes) {
						startSystemUpgrade(connection, version);
					}
					quit();
				}
			} catch (System.Exception ex) {
				// This catches every other failure, such as a missing station, no matching
				// connection, or a rejected login.
				ClientLib.errHandle(this, ex);
			}
		}

		/// <summary>
		/// Two-step login: getLoginInfo returns per-session data whose createTime, hashMethod,
		/// sessionId, site_id and user are joined with colons into the key used to encrypt the
		/// hashed password. An empty password sends an empty string instead, and the result is
		/// stored in the AppInfo and ClientInfo globals.
		/// </summary>
		public static SecurityServiceLoginInfo login(string a_site, string a_station, string a_lang, String a_user, string a_pwd) {
			// Uses the default endpoint, so callers must set AppInfo.HostRemoting, ChannelRemoting
			// and PortRemoting first.
			ISecurityService securityService = (ISecurityService) ObjectRepository.getServerService(ServiceNames.SECURITY);
			SecurityServiceBeforeLoginInfo loginData = securityService.getLoginInfo(a_site, a_station, a_user, a_lang);
			String encryptedPassword;
			String pwd;
			if (!Library.isEmpty(a_pwd)) {
				pwd = Library.encryptPassword(loginData.hashMethod, a_user, a_pwd);
				String encryptCode = loginData.createTime + ":" + loginData.hashMethod + ":" + loginData.sessionId + ":" + loginData.site_id + ":" + loginData.user;
				encryptedPassword = System.Text.Encoding.ASCII.GetString(Library.encryptBytes(System.Text.Encoding.ASCII.GetBytes(pwd), System.Text.Encoding.ASCII.GetBytes(encryptCode)));
			} else {
				pwd = "NO_PWD";
				encryptedPassword = "";
			}
			SecurityServiceLoginInfo loginInfo = securityService.login(loginData, encryptedPassword);
			// From here on the shared session, user, encryption key and remoting compression and
			// encryption flags used by later remote calls come from the server's reply.
			AppInfo.DefaultSecuritySession = loginInfo.session.createClientSecuritySession();
			ClientInfo.CurrentLogonUser = AppInfo.DefaultSecuritySession.user; 
			ClientInfo.CurrentStationRemark = loginInfo.session.login_station_remark;
			AppInfo.CurrentEncryptionKey = loginInfo.encryptionKey;
			AppInfo.isRemotingDataCompressed = loginInfo.compressed;
			AppInfo.isRemotingDataEncrypted = loginInfo.encrypted;
			return loginInfo;
		}

		/// <summary>
		/// The class is resolved by name at run time; isRunTimeMode is set before initForm, and an
		/// unknown name throws.
		/// </summary>
		private UIMainForm getMainForm() {
			System.Type type = Library.getType(this.mainFormClassName);
			if (type == null) {
				throw new System.Exception("No MainForm Cannot Be Found : " + this.mainFormClassName);
			}
			UIMainForm mainForm = (UIMainForm)System.Activator.CreateInstance(type);
			mainForm.isRunTimeMode = true;
			mainForm.initForm();
			return mainForm;
		}
		[DefaultValue("lib.ui.appform.UIMainForm")]
		public string mainFormClassName {
			get { return _mainFormClassName; }
			set {
				// Values pass through Library.toNonZeroLengthString before being stored.
				_mainFormClassName = Library.toNonZeroLengthString(value);
			}
		}
		private string _mainFormClassName = "lib.ui.appform.UIMainForm";

		/// <summary>
		/// Entry point of the main-form thread; Application.Run blocks until that form closes, and
		/// any exception is reported instead of ending the thread unhandled.
		/// </summary>
		public void startMainForm() {
			try {
				// The threaded part of the Code must explicitly mark an STAThread attribute,
				// so that Windows internally can use OLE
				if (System.Threading.Thread.CurrentThread.GetApartmentState() != System.Threading.ApartmentState.STA)
					System.Threading.Thread.CurrentThread.ApartmentState = System.Threading.ApartmentState.STA;
				System.Windows.Forms.Application.Run(UIMainForm.activeMainForm);
			} catch (System.Exception ex) {
				ClientLib.errHandle(this, ex);
			}
		}
		private void debugOut(object a_msg, params object[] a_param) {
			Library.debugOut(this, a_msg, a_param);
		}

		/// <summary>
		/// With no station id, the label shows the message key instead of station and site, for
		/// example "S01 (HQ)".
		/// </summary>
		private void refreshStation() {
			if (station == null || Library.isEmpty(station.stationId)) {
				labelStation.Text = "=Msg.NoStationId";
				return;
			}
			labelStation.Text = station.stationId + " (" + station.site + ")";
		}
		#endregion

		#region Events
		/// <summary>
		/// Runs the reads in order: license, connection list and languages, saved user settings,
		/// and finally a default connection.
		/// </summary>
		private void UIViewLogin_Load(object sender, System.EventArgs e) {
			try {
				// A missing License.xml leaves station null, and the label then shows the
				// no-station message.
				station = Library.readObjectFromXmlFile(AppInfo.DirectorySystemSetup + "/License.xml", typeof(StationInfo)) as StationInfo;
			} catch (System.IO.FileNotFoundException) {} catch (System.Exception ex) { Library.errHandle(this, ex); }
			refreshStation();
			StationConfig userConfig = null;
			try {
				// The custom-server entry is added only when every configured connection allows
				// it, which includes an empty list.
				bool allServerCustomed = true;
				ClientConnectionInfo[] infos = Library.readObjectFromXmlFile(AppInfo.DirectorySystemSetup + "/ClientConfig.xml", typeof(ClientConnectionInfo[])) as ClientConnectionInfo[];
				foreach (ClientConnectionInfo info in infos) {
					this.debugOut("{0}, {1}, {2} {3}", info.name, info.channel, info.servicePort, info.serverName);
					connections[info.name] = info;
					comboConfig.Items.Add(info.name);
					if (!info.showCustomServer) allServerCustomed = false;
				}
				if (allServerCustomed) {
					customConnection.name = "Custom Server...";
					connections[customConnection.name] = customConnection;
					comboConfig.Items.Add(customConnection.name);
				}

				// The languages are filled in the same try as the connections, so a
				// ClientConfig.xml failure leaves the language list empty; setting SelectedItem
				// fires comboLanguage_SelectedValueChanged.
				comboLanguage.Items.Add(new LanguageOption("eng", "English"));
				comboLanguage.Items.Add(new LanguageOption("big5", "繁體中文"));
				comboLanguage.Items.Add(new LanguageOption("gb", "简体中文"));
				comboLanguage.SelectedItem = comboLanguage.Items[0];
			} catch (System.Exception ex) { Library.errHandle(this, ex); }
			try {
				userConfig = Library.readObjectFromXmlFile(AppInfo.DirectorySystemSetup + "/StationConfig.xml", typeof(StationConfig)) as StationConfig;
				txtUser.Text = userConfig.userId;
				txtServer.Text = userConfig.customServer;
				txtPort.Text = userConfig.customPort.ToString();
				// Setting Text on a DropDownList selects the matching entry only; an unknown saved
				// name leaves SelectedIndex at -1 and falls through to the default below.
				comboConfig.Text = userConfig.connection;
				foreach (LanguageOption opt in comboLanguage.Items) {
					if (opt.code ==  userConfig.language) {
						this.debugOut(opt.code + "=" + userConfig.language);
						comboLanguage.SelectedItem = opt;
					}
				}
			} catch (System.IO.FileNotFoundException) {
			} catch (System.Exception ex) {
				Library.errHandle(this, ex);
			}
			// Falls back to the first connection when nothing was restored, which also runs
			// comboConfig_SelectedValueChanged.
			if (comboConfig.SelectedIndex < 0 && comboConfig.Items.Count > 0) {
				comboConfig.Text = comboConfig.Items[0].ToString();
			}
			ClientLib.setFocus(this, txtUser);
		}
				
		#endregion
		#region Advance local connection information
		/// <summary>
		/// Looks up the entry by the combo text; for the custom entry the typed server and port are
		/// copied into the shared customConnection each time.
		/// </summary>
		private ClientConnectionInfo getSelectedConnection() {
			ClientConnectionInfo connection = connections[comboConfig.Text] as ClientConnectionInfo;
			if (connection != null)	{
				if (connection == customConnection) {
					connection.serverName = txtServer.Text;
					connection.servicePort = Library.toInt(txtPort.Text);
				}
				return connection;
			} else {
				throw new AppException("Error.NoRemoteInfo");
			}
		}
		#endregion

		/// <summary>
		/// Sets the global language, then re-localises every label, button and link label returned
		/// by findControlsByTag(this, null).
		/// </summary>
		private void comboLanguage_SelectedValueChanged(object sender, System.EventArgs e) {
			try {
				LanguageOption lang = (LanguageOption)comboLanguage.SelectedItem;
				ClientInfo.CurrentLanguage = lang.code;
				foreach (Control control in Library.findControlsByTag(this, null)) {
					UILabel label = control as UILabel;
					if (label != null) {
						label.refreshLanguage();
					}
					UIButton button = control as UIButton;
					if (button != null) {
						button.refreshLanguage();
					}
					UILinkLabel clabel = control as UILinkLabel;
					if (clabel != null) {
						clabel.refreshLanguage();
					}
				}
				// Background
				if (appear != null) {
					string bgUrl = null;
					if (ClientInfo.CurrentLanguage == "eng") {
						bgUrl = appear.urlBg_eng;
					} else if (ClientInfo.CurrentLanguage == "big5") {
						bgUrl = appear.urlBg_big5;
					} else if (ClientInfo.CurrentLanguage == "gb") {
						bgUrl = appear.urlBg_gb;
					}
					Color ctlBkgrd, buttonBkgrd;
					// With no background URL the system colours are used; otherwise the browser
					// fills the view behind the panels, and controls tagged LABEL and BTN turn
					// white and light grey.
					if (Library.isEmpty(bgUrl)) {
						this.viewBrowser.Visible = false;
						ctlBkgrd = SystemColors.Control;
						buttonBkgrd = SystemColors.Control;
					} else {
						this.viewBrowser.Dock = DockStyle.Fill;
						this.viewBrowser.gotoURL(bgUrl);
						this.viewBrowser.SendToBack();
						this.viewBrowser.Visible = true;

						ctlBkgrd = Color.White;
						buttonBkgrd = Color.LightGray;
					}
					foreach (Control a in Library.findControlsByTag(this, "LABEL")) {
						a.BackColor = ctlBkgrd;
					}
					foreach (Control a in Library.findControlsByTag(this, "BTN")) {
						a.BackColor = buttonBkgrd;
					}
				}
			} catch (System.Exception ex) {
				Library.errHandle(this, ex);
			}
		}

		/// <summary>
		/// Cancelling the license dialog keeps the current station, but the label is refreshed
		/// either way.
		/// </summary>
		private void labelStation_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e) {
			UIViewLicenseInfo dialog = new UIViewLicenseInfo();
			dialog.stationInfo = station;
			if (dialog.ShowDialog(this) == DialogResult.OK)
				station = dialog.stationInfo;
			refreshStation();
		}

		private void labelUpgrade_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e) {
			if (ClientLib.showConfirm(this, ClientInfo.msg("Msg.AskContinue"), MessageBoxButtons.YesNo) == DialogResult.Yes) {
				startSystemUpgrade();
				quit();
			}
		}
		/// <summary>
		/// The upgrade URL templates are expanded with this table, whose only key is HostRemoting.
		/// </summary>
		private IDictionary createUpgradeMappingDict(string a_server) {
			IDictionary dict = new Hashtable();
			dict["HostRemoting"] = a_server;
			return dict;
		}
		/// <summary>
		/// Sets the AppInfo endpoint straight from the local connection, with no server-supplied
		/// override, before asking for version info.
		/// </summary>
		private void startSystemUpgrade() {
			ClientConnectionInfo connection = getSelectedConnection();
			AppInfo.HostRemoting = connection.serverName;
			AppInfo.ChannelRemoting = connection.channel;
			AppInfo.PortRemoting = connection.servicePort;
			ISecurityService securityService = (ISecurityService) ObjectRepository.getServerService(ServiceNames.SECURITY);
			string installSite = getValidStationInfo().site;
			startSystemUpgrade(connection, securityService.getVersionInfo(installSite));
		}
		/// <summary>
		/// The local runtime is formatted as "major.minor", for example "2.0", and must equal the
		/// server's clr_version string exactly, or an AppException is thrown before anything is
		/// copied or started.
		/// </summary>
		private void startSystemUpgrade(ClientConnectionInfo a_info, AppVersion a_version) {
			IDictionary dict = createUpgradeMappingDict(a_info.serverName);
			IDictionary info = a_version.info as IDictionary;
			string clr = info["clr_version"] as string;
			string thisClr = System.Environment.Version.Major + "." + System.Environment.Version.Minor;
			if (thisClr != clr) { // check CLR version
				throw new AppException("Msg.DifferentCLRVersion", clr, thisClr);
			}
			string strUpgrade = info["upgrade_url"] as string;
			strUpgrade = TemplateConvertor.convertTemplate(strUpgrade, dict);
			string strInstaller = info["upgrade_installer_url"] as string;
			strInstaller = TemplateConvertor.convertTemplate(strInstaller, dict);
			string programName = info["upgrade_program_name"] as string;
			// Restores the working directory saved at startup before starting the upgrade.
			System.Environment.CurrentDirectory = AppInfo.CurrentDirectory; // for AxInterop
			debugOut("upgrade = " + programName + ", " + strUpgrade);
			// Copying the installer is optional; a failed copy is reported, but the upgrade
			// program is still started.
			if (!Library.isEmpty(strInstaller)) { // Copy installer locally
				try {
					this.loader.CopyDirectory(strInstaller, ".\\", true);
				} catch (System.Exception e) {
					ClientLib.errHandle(this, e);
				}
			}
			System.Diagnostics.Process.Start(programName, strUpgrade);
		}

		/// <summary>
		/// txtServer and txtPort, tagged CUSTOM_SERVER, are shown only while the custom-server
		/// entry is selected.
		/// </summary>
		private void comboConfig_SelectedValueChanged(object sender, System.EventArgs e) {
			ClientConnectionInfo info = connections[comboConfig.Text] as ClientConnectionInfo;
			Library.setControlsVisible(this, "CUSTOM_SERVER", info == customConnection);
		}
	}
	#endregion
}
