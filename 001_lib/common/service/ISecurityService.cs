using System;
using System.Collections;
using System.Data;

using lib.remote;
using lib.security;
using lib.util;

namespace lib.service
{
	/// <summary>
	/// The application server's login, session and password service. Each call knows its caller's
	/// session from the call context.
	/// </summary>
	public interface ISecurityService
	{
		AppVersion getVersionInfo(string a_site);
		RemoteInfo getConnectionInfo(string a_site, string a_connect_mode);
		SecurityServiceBeforeLoginInfo getLoginInfo(string a_site, string a_station, string a_user, string a_lang);
		SecurityServiceLoginInfo login(SecurityServiceBeforeLoginInfo a_info, string a_encrypted_pwd);
		void logout();
		DataTable getUserAccessFunction(string a_lang);
		IDictionary getClientCustomization();
		void checkUserPassword(string a_policy, string a_user, string a_pwd);
		void setPassword(string a_policy, string a_user, string a_pwd);
		DataTable getAllFunction(string a_lang);
		PasswordInfo getPasswordInfo(string a_policy, string a_user);
		void setPasswordInfo(string a_policy, string a_user, PasswordInfo a_info);
		string getLoginStatus(string a_lang, string a_policy, string a_user);
		DataTable getPasswordPolicy(string a_policy);
		void validatePassword(string a_policy, string a_user, string a_pwd);
		void resetPasswordStatus(string a_policy, string a_user);
		void removePasswordPolicyCache(string a_policy);
		DataTable getAllLoginSessions();
		void forceLogout(string a_session_id);
	}

	/// <summary>
	/// Gives the next key of a control's sequence.
	/// </summary>
	public interface ISeqGenerator
	{
		long getNextKey(string a_control_key);
	}

	/// <summary>
	/// Sends a message to the clients connected to the broadcast centre.
	/// </summary>
	public interface IBroadcastCentre
	{
		void sendMsg(lib.streaming.InboxMessage a_msg);
	}
}
