// Stands in for the application server's security service (not in this repository): what the
// user, password policy and force logout screens ask of it, over the users, password, password
// history and policy tables of the data file and the sessions.
using System;
using System.Data;

using lib.data;
using lib.exception;
using lib.security;
using lib.streaming;
using lib.util;

namespace appserver
{
	public partial class SecurityService
	{
		/// <summary>
		/// The message key of why the user of a_pwd may not log in under a_policy: as many failed
		/// logins as the policy's max_failure_count, or no login for more than its inactive_day
		/// days; null when neither.
		/// </summary>
		private string lockReason(DataRow a_policy, DataRow a_pwd)
		{
			int maxFailure=Library.toInt(a_policy["max_failure_count"]);
			if (maxFailure>0 && Library.toInt(a_pwd["failure_count"])>=maxFailure) return "LoginStatus.Locked";
			int inactive=Library.toInt(a_policy["inactive_day"]);
			if (inactive>0 && a_pwd["last_login"]!=DBNull.Value && DateTime.Now>((DateTime)a_pwd["last_login"]).AddDays(inactive)) return "LoginStatus.Inactive";
			return null;
		}

		/// <summary>
		/// When the password of a_pwd expires under a_policy: DateTime.MaxValue when the policy has
		/// no expiry days or the password never expires.
		/// </summary>
		private DateTime expiryDate(DataRow a_policy, DataRow a_pwd)
		{
			int expiryDays=Library.toInt(a_policy["pwd_expiry_day"]);
			bool expires=expiryDays>0 && a_pwd["never_expire"].ToString()!="Y" && a_pwd["pwd_date"]!=DBNull.Value;
			return expires?((DateTime)a_pwd["pwd_date"]).AddDays(expiryDays):DateTime.MaxValue;
		}

		/// <summary>
		/// Refuses a_pwd for a_user when it breaks a_policy: its length, its digits, or (with a
		/// pwd_history_size of n) being one of the user's last n passwords.
		/// </summary>
		private void checkPassword(DataRow a_policy, string a_user, string a_pwd)
		{
			int min=Library.toInt(a_policy["min_pwd_length"]);
			int max=Library.toInt(a_policy["max_pwd_length"]);
			if (a_pwd.Length<min || (max>0 && a_pwd.Length>max))
				throw new AppException("Error.PasswordLength", min.ToString(), max.ToString());
			int digits=0;
			foreach (char c in a_pwd) if (char.IsDigit(c)) digits++;
			if (digits<Library.toInt(a_policy["min_digit_length"]))
				throw new AppException("Error.PasswordDigit", a_policy["min_digit_length"].ToString());
			int history=Library.toInt(a_policy["pwd_history_size"]);
			if (history<=0) return;
			string hash=Library.encryptPassword(a_policy["hash_method"].ToString(), a_user, a_pwd);
			DataRow pwdRow=findPassword(a_policy["policy_code"].ToString(), a_user);
			if (pwdRow!=null && pwdRow["pwd_hash"].ToString()==hash)
				throw new AppException("Error.PasswordHistory", history.ToString());
			DataRow[] old=data.table("password_history").Select(ServerData.expr("policy_code=@policy and user_code=@user", userParam(a_policy["policy_code"], a_user)), "seq desc");
			for (int i=0; i<old.Length && i<history-1; i++)
			{
				if (old[i]["pwd_hash"].ToString()==hash)
					throw new AppException("Error.PasswordHistory", history.ToString());
			}
		}

		/// <summary>
		/// Adds the hash a_pwd holds now, if any, to the password history.
		/// </summary>
		private void keepHistory(DataRow a_pwd)
		{
			if (Library.isEmpty(a_pwd["pwd_hash"])) return;
			DataTable history=data.table("password_history");
			object last=history.Compute("max(seq)", ServerData.expr("policy_code=@policy and user_code=@user", userParam(a_pwd["policy_code"], a_pwd["user_code"].ToString())));
			DataRow row=history.NewRow();
			row["policy_code"]=a_pwd["policy_code"];
			row["user_code"]=a_pwd["user_code"];
			row["seq"]=Library.toInt(last)+1;
			row["pwd_hash"]=a_pwd["pwd_hash"];
			history.Rows.Add(row);
		}

		private static ParameterRow userParam(object a_policy, string a_user)
		{
			ParameterRow p=new ParameterRow();
			p.addParameter("policy", a_policy);
			p.addParameter("user", a_user);
			return p;
		}

		private DataRow findPassword(string a_policy, string a_user)
		{
			return data.findRow("user_password", "policy_code=@policy and user_code=@user", userParam(a_policy, a_user));
		}

		/// <summary>
		/// Every function and folder (see functionTable), for granting access.
		/// </summary>
		public DataTable getAllFunction(string a_lang)
		{
			lock (data)
			{
				data.currentSession();
				return functionTable(a_lang, null);
			}
		}

		/// <summary>
		/// The user's flags; both false for a user who has no password row yet.
		/// </summary>
		public PasswordInfo getPasswordInfo(string a_policy, string a_user)
		{
			lock (data)
			{
				data.currentSession();
				PasswordInfo info=new PasswordInfo();
				DataRow pwdRow=findPassword(a_policy, a_user);
				if (pwdRow!=null)
				{
					info.forceChangePassword=pwdRow["force_change"].ToString()=="Y";
					info.passwordNeverExpired=pwdRow["never_expire"].ToString()=="Y";
				}
				return info;
			}
		}

		public void setPasswordInfo(string a_policy, string a_user, PasswordInfo a_info)
		{
			lock (data)
			{
				data.currentSession();
				policy(a_policy);
				DataRow pwdRow=password(a_policy, a_user, true);
				pwdRow["force_change"]=a_info.forceChangePassword?"Y":"N";
				pwdRow["never_expire"]=a_info.passwordNeverExpired?"Y":"N";
				data.db.AcceptChanges();
			}
		}

		/// <summary>
		/// What keeps the user from logging in as usual, in a_lang: locked, or the password has
		/// expired or was never set; empty when nothing does.
		/// </summary>
		public string getLoginStatus(string a_lang, string a_policy, string a_user)
		{
			lock (data)
			{
				data.currentSession();
				DataRow policyRow=policy(a_policy);
				DataRow pwdRow=findPassword(a_policy, a_user);
				if (pwdRow==null || Library.isEmpty(pwdRow["pwd_hash"])) return Library.msg(a_lang, "LoginStatus.NoPassword");
				string reason=lockReason(policyRow, pwdRow);
				if (reason!=null) return Library.msg(a_lang, reason, pwdRow["failure_count"].ToString(), policyRow["inactive_day"].ToString());
				DateTime expiry=expiryDate(policyRow, pwdRow);
				if (DateTime.Now>=expiry) return Library.msg(a_lang, "LoginStatus.Expired", expiry.ToString("yyyy-MM-dd"));
				return "";
			}
		}

		public DataTable getPasswordPolicy(string a_policy)
		{
			lock (data)
			{
				data.currentSession();
				return ServerData.copyRows(data.table("password_policy"), new DataRow[]{policy(a_policy)});
			}
		}

		public void validatePassword(string a_policy, string a_user, string a_pwd)
		{
			lock (data)
			{
				data.currentSession();
				checkPassword(policy(a_policy), a_user, a_pwd==null?"":a_pwd);
			}
		}

		/// <summary>
		/// Unlocks the user: no failed logins, and the inactive days count from now.
		/// </summary>
		public void resetPasswordStatus(string a_policy, string a_user)
		{
			lock (data)
			{
				data.currentSession();
				DataRow pwdRow=password(a_policy, a_user, false);
				pwdRow["failure_count"]=0;
				if (pwdRow["last_login"]!=DBNull.Value) pwdRow["last_login"]=DateTime.Now;
				data.db.AcceptChanges();
			}
		}

		/// <summary>
		/// This server reads the policy row on every call and keeps no copy, so there is nothing
		/// to remove.
		/// </summary>
		public void removePasswordPolicyCache(string a_policy)
		{
		}

		/// <summary>
		/// The logged-on sessions: session_id, user_code, login_machine_ip, station_id and
		/// last_login_time (when it logged on).
		/// </summary>
		public DataTable getAllLoginSessions()
		{
			lock (data)
			{
				data.currentSession();
				DataView view=new DataView(data.sessions, "status='A'", "last_login_time", DataViewRowState.CurrentRows);
				return view.ToTable("session", false, "session_id", "user_code", "login_machine_ip", "station_id", "last_login_time");
			}
		}

		/// <summary>
		/// Ends the session and tells its client, through the broadcast centre, with an
		/// "AlertLogout" message naming who ended it.
		/// </summary>
		public void forceLogout(string a_session_id)
		{
			InboxMessage msg=new InboxMessage();
			lock (data)
			{
				string by=data.currentSession()["user_code"].ToString();
				DataRow session=data.sessions.Rows.Find(a_session_id);
				if (session==null || session["status"].ToString()!="A") throw new AppException("Error.NotFound", a_session_id);
				msg.sendUsers.Add(session["user_code"].ToString());
				session.Delete();
				data.sessions.AcceptChanges();
				msg.messageType="AlertLogout";
				msg.alertMessage="Msg.ForcedLogout";
				msg.alertMessageParameters=new string[]{by};
				msg.sessionId=a_session_id;
			}
			broadcast.sendMsg(msg);
		}
	}
}
