using System;
using System.Collections;

namespace lib.streaming
{
	/// <summary>
	/// A message for users' inboxes: an alert text (or message key) to everyone or to the users
	/// of sendUsers.
	/// </summary>
	[Serializable]
	public class InboxMessage : StreamingMessage
	{
		public string messageType;
		public string alertMessage;
		public string[] alertMessageParameters=new string[0];
		public bool sentToAll;
		public IList sendUsers=new ArrayList();
		/// <summary>
		/// A message for one session only, such as a forced logout; null for any.
		/// </summary>
		public string sessionId;

		public InboxMessage()
		{
		}
	}
}
