using System;

namespace lib.security
{
	/// <summary>
	/// A user's password flags under a policy.
	/// </summary>
	[Serializable]
	public class PasswordInfo
	{
		public bool forceChangePassword;
		public bool passwordNeverExpired;

		public PasswordInfo()
		{
		}
	}
}
