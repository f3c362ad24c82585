// Stands in for the application server's security service (not in this repository): login
// against the users, password and policy tables of the data file, sessions, and the functions a
// user may use.
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Text;

using lib.data;
using lib.exception;
using lib.info;
using lib.remote;
using lib.security;
using lib.service;
using lib.util;

namespace appserver
{
	public partial class SecurityService : MarshalByRefObject, ISecurityService
	{
		private ServerData data;
		private BroadcastCentre broadcast;

		public SecurityService(ServerData a_data, BroadcastCentre a_broadcast)
		{
			data=a_data;
			broadcast=a_broadcast;
		}

		public override object InitializeLifetimeService()
		{
			return null;
		}

		private DataRow site(string a_site)
		{
			ParameterRow p=new ParameterRow();
			p.addParameter("site", a_site);
			DataRow row=data.findRow("site", "site_id=@site", p);
			if (row==null) throw new AppException("Error.InvalidSite", a_site);
			return row;
		}

		private DataRow policy(string a_policy)
		{
			ParameterRow p=new ParameterRow();
			p.addParameter("policy", a_policy);
			DataRow row=data.findRow("password_policy", "policy_code=@policy", p);
			if (row==null) throw new AppException("Error.InvalidValue", a_policy);
			return row;
		}

		private DataRow user(string a_user)
		{
			ParameterRow p=new ParameterRow();
			p.addParameter("user", a_user);
			DataRow row=data.findRow("users", "user_code=@user", p);
			if (row==null) throw new AppException("Error.InvalidUser", a_user);
			return row;
		}

		/// <summary>
		/// The user's password row of a_policy; a_create makes one for a user who has none.
		/// </summary>
		private DataRow password(string a_policy, string a_user, bool a_create)
		{
			ParameterRow p=new ParameterRow();
			p.addParameter("policy", a_policy);
			p.addParameter("user", a_user);
			DataRow row=data.findRow("user_password", "policy_code=@policy and user_code=@user", p);
			if (row==null && a_create)
			{
				row=data.table("user_password").NewRow();
				row["policy_code"]=a_policy;
				row["user_code"]=user(a_user)["user_code"];
				row["failure_count"]=0;
				data.table("user_password").Rows.Add(row);
			}
			if (row==null) throw new AppException("Error.InvalidUser", a_user);
			return row;
		}

		public AppVersion getVersionInfo(string a_site)
		{
			lock (data)
			{
				site(a_site);
				DataRow row=data.table("app_version").Rows[0];
				AppVersion version=new AppVersion();
				version.version=new Version(row["files_version"].ToString());
				version.filesVersion=version.version;
				version.info["clr_version"]=row["clr_version"].ToString();
				version.info["upgrade_url"]=row["upgrade_url"].ToString();
				version.info["upgrade_installer_url"]=Path.Combine(AppDomain.CurrentDomain.BaseDirectory, row["upgrade_installer_url"].ToString());
				version.info["upgrade_program_name"]=row["upgrade_program_name"].ToString();
				return version;
			}
		}

		/// <summary>
		/// The site's own server, channel and port; empty ones keep the client's. The site has one
		/// for every connect mode.
		/// </summary>
		public RemoteInfo getConnectionInfo(string a_site, string a_connect_mode)
		{
			lock (data)
			{
				DataRow row=site(a_site);
				RemoteInfo info=new RemoteInfo();
				info.serverName=row["server_name"].ToString();
				info.channel=row["channel"].ToString();
				info.servicePort=Library.toInt(row["service_port"]);
				return info;
			}
		}

		public SecurityServiceBeforeLoginInfo getLoginInfo(string a_site, string a_station, string a_user, string a_lang)
		{
			lock (data)
			{
				SecurityServiceBeforeLoginInfo info=new SecurityServiceBeforeLoginInfo();
				info.site_id=site(a_site)["site_id"].ToString();
				info.sessionId=Guid.NewGuid().ToString("N");
				DateTime now=DateTime.Now;
				info.createTime=now.AddTicks(-(now.Ticks%TimeSpan.TicksPerSecond));
				info.hashMethod=policy("DEFAULT")["hash_method"].ToString();
				info.station_id=a_station;
				info.user=a_user;
				info.lang=a_lang;
				DataRow session=data.sessions.NewRow();
				session["session_id"]=info.sessionId;
				session["user_code"]=a_user;
				session["site_id"]=info.site_id;
				session["station_id"]=a_station;
				session["hash_method"]=info.hashMethod;
				session["create_time"]=info.createTime;
				session["status"]="N";
				data.sessions.Rows.Add(session);
				data.sessions.AcceptChanges();
				return info;
			}
		}

		/// <summary>
		/// a_encrypted_pwd must be the user's stored password hash enciphered as the client does it
		/// (UIViewLogin.login) with the key of the session that getLoginInfo opened.
		/// </summary>
		public SecurityServiceLoginInfo login(SecurityServiceBeforeLoginInfo a_info, string a_encrypted_pwd)
		{
			lock (data)
			{
				DataRow session=data.sessions.Rows.Find(a_info.sessionId);
				if (session==null || session["status"].ToString()!="N") throw new AppException("Error.NotLoggedIn");
				string typedUser=session["user_code"].ToString();
				string key=session["create_time"]+":"+session["hash_method"]+":"+a_info.sessionId+":"+session["site_id"]+":"+typedUser;
				DataRow userRow, policyRow, pwdRow;
				try
				{
					userRow=user(typedUser);
					policyRow=policy("DEFAULT");
					pwdRow=password("DEFAULT", typedUser, false);
					if (userRow["user_status"].ToString()!="A" || lockReason(policyRow, pwdRow)!=null)
						throw new AppException("Error.UserLocked", typedUser);
					string expected=Encoding.ASCII.GetString(Library.encryptBytes(Encoding.ASCII.GetBytes(pwdRow["pwd_hash"].ToString()), Encoding.ASCII.GetBytes(key)));
					if (expected!=a_encrypted_pwd)
					{
						pwdRow["failure_count"]=Library.toInt(pwdRow["failure_count"])+1;
						data.db.AcceptChanges();
						throw new AppException("Error.InvalidPassword");
					}
				}
				catch (AppException)
				{
					session.Delete();
					data.sessions.AcceptChanges();
					throw;
				}
				DateTime now=DateTime.Now;
				string userCode=userRow["user_code"].ToString();
				session["user_code"]=userCode;
				session["status"]="A";
				session["last_login_time"]=now;
				session["login_machine_ip"]=System.Runtime.Remoting.Messaging.CallContext.GetData(ClientAddressSink.CLIENT_ADDRESS);
				pwdRow["failure_count"]=0;
				pwdRow["last_login"]=now;
				data.sessions.AcceptChanges();
				data.db.AcceptChanges();

				SecurityServiceLoginInfo info=new SecurityServiceLoginInfo();
				info.session=new SecuritySession();
				info.session.session_id=a_info.sessionId;
				info.session.user=userCode;
				info.session.site_id=session["site_id"].ToString();
				info.session.station_id=session["station_id"].ToString();
				info.session.login_time=now;
				ParameterRow p=new ParameterRow();
				p.addParameter("site", info.session.site_id);
				p.addParameter("station", info.session.station_id);
				DataRow station=data.findRow("station", "site_id=@site and station_id=@station", p);
				info.session.login_station_remark=station==null?null:station["remark"].ToString();
				info.expiryDate=expiryDate(policyRow, pwdRow);
				bool expires=info.expiryDate!=DateTime.MaxValue;
				info.alertChangePassword=expires && now>=info.expiryDate.AddDays(-Library.toInt(policyRow["pwd_alert_day"])) && now<info.expiryDate;
				info.forceChangePassword=pwdRow["force_change"].ToString()=="Y" || (expires && now>=info.expiryDate)
					|| (info.alertChangePassword && policyRow["change_pwd_on_alert"].ToString()=="Y");
				info.serverCLRVersion=Environment.Version;
				info.systemName=data.table("app_version").Rows[0]["system_name"].ToString();
				return info;
			}
		}

		public void logout()
		{
			lock (data)
			{
				data.currentSession().Delete();
				data.sessions.AcceptChanges();
			}
		}

		/// <summary>
		/// The function table (see functionTable) with the folders and the functions the user
		/// may use: all when the user or one of the user's groups has access_all "Y", else those
		/// of user_access and of the groups' usergroup_access.
		/// </summary>
		public DataTable getUserAccessFunction(string a_lang)
		{
			lock (data)
			{
				ParameterRow p=new ParameterRow();
				p.addParameter("user", data.currentSession()["user_code"]);
				bool all=data.findRow("users", "user_code=@user and access_all='Y'", p)!=null;
				Hashtable allowed=new Hashtable();
				foreach (DataRow row in data.select("user_access", "user_code=@user", null, p).Rows)
					allowed[row["func_code"]]=row;
				foreach (DataRow member in data.select("usergroup_member", "user_code=@user", null, p).Rows)
				{
					ParameterRow g=new ParameterRow();
					g.addParameter("group", member["usergroup_code"]);
					all=all || data.findRow("usergroup", "usergroup_code=@group and access_all='Y'", g)!=null;
					foreach (DataRow row in data.select("usergroup_access", "usergroup_code=@group", null, g).Rows)
						allowed[row["func_code"]]=row;
				}
				return functionTable(a_lang, all?null:allowed);
			}
		}

		/// <summary>
		/// The rows of the function table in a_lang, keeping every folder and the functions in
		/// a_allowed (all when null): the folders first, then the functions, each by parent_code
		/// (top level first) and seq. Columns:
		/// func_code (empty on a folder row), name (in a_lang), eng_name, max_num (int, 0 no
		/// limit), password and hide ("Y"/"N"), func_class, init_param, and for the menu tree:
		/// folder_code (a folder row's own code, empty on function rows), parent_code (the
		/// folder_code of the folder the row is in, empty at the top) and seq (int, the order
		/// within that folder).
		/// </summary>
		private DataTable functionTable(string a_lang, IDictionary a_allowed)
		{
			DataTable functions=data.table("function");
			ArrayList rows=new ArrayList();
			rows.AddRange(functions.Select("isnull(func_code,'')=''", "parent_code, seq"));
			foreach (DataRow row in functions.Select("isnull(func_code,'')<>''", "parent_code, seq"))
			{
				if (a_allowed==null || a_allowed.Contains(row["func_code"]))
					rows.Add(row);
			}
			DataTable result=ServerData.copyRows(functions, (DataRow[])rows.ToArray(typeof(DataRow)));
			result.Columns.Add("name");
			foreach (DataRow row in result.Rows)
				row["name"]=Library.isEmpty(row[a_lang+"_name"])?row["eng_name"]:row[a_lang+"_name"];
			result.Columns.Remove("big5_name");
			result.Columns.Remove("gb_name");
			result.AcceptChanges();
			return result;
		}

		/// <summary>
		/// The site's own message texts (msg_res rows: key, eng, big5, gb) under "resource_key".
		/// </summary>
		public IDictionary getClientCustomization()
		{
			lock (data)
			{
				data.currentSession();
				ArrayList items=new ArrayList();
				DataTable res=data.db.Tables["msg_res"];
				if (res!=null)
				{
					foreach (DataRow row in res.Rows)
					{
						MsgResItem item=new MsgResItem();
						item.key=row["key"].ToString();
						item.eng=row["eng"].ToString();
						item.big5=row["big5"].ToString();
						item.gb=row["gb"].ToString();
						items.Add(item);
					}
				}
				Hashtable customization=new Hashtable();
				customization["resource_key"]=items;
				return customization;
			}
		}

		public void checkUserPassword(string a_policy, string a_user, string a_pwd)
		{
			lock (data)
			{
				data.currentSession();
				DataRow pwdRow=password(a_policy, a_user, false);
				if (Library.encryptPassword(policy(a_policy)["hash_method"].ToString(), a_user, a_pwd==null?"":a_pwd)!=pwdRow["pwd_hash"].ToString())
					throw new AppException("Error.InvalidPassword");
			}
		}

		/// <summary>
		/// Stores the hash of a_pwd after checking it against the policy (checkPassword); the
		/// hash it replaces goes to the user's password history.
		/// </summary>
		public void setPassword(string a_policy, string a_user, string a_pwd)
		{
			lock (data)
			{
				data.currentSession();
				DataRow policyRow=policy(a_policy);
				string pwd=a_pwd==null?"":a_pwd;
				checkPassword(policyRow, a_user, pwd);
				DataRow pwdRow=password(a_policy, a_user, true);
				keepHistory(pwdRow);
				pwdRow["pwd_hash"]=Library.encryptPassword(policyRow["hash_method"].ToString(), a_user, pwd);
				pwdRow["pwd_date"]=DateTime.Now;
				pwdRow["force_change"]="N";
				pwdRow["failure_count"]=0;
				data.db.AcceptChanges();
			}
		}
	}
}
