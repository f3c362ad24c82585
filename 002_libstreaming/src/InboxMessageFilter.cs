using System;

namespace lib.streaming
{
	/// <summary>
	/// Takes the InboxMessages of one client: those sent to all, to its user or, when the message
	/// names a session, to its session only.
	/// </summary>
	[Serializable]
	public class InboxMessageFilter : StreamingFilter
	{
		private string user;
		private string sessionId;

		public InboxMessageFilter(string a_user, string a_session_id)
		{
			user=a_user;
			sessionId=a_session_id;
			addBroadcastType(typeof(InboxMessage));
		}

		public override bool filter(StreamingMessage a_obj)
		{
			InboxMessage msg=a_obj as InboxMessage;
			if (msg==null || !isListeningBroadcastType(new string[]{a_obj.GetType().FullName}))
				return false;
			if (!lib.util.Library.isEmpty(msg.sessionId))
				return msg.sessionId==sessionId;
			if (msg.sentToAll)
				return true;
			foreach (object each in msg.sendUsers)
			{
				if (string.Compare(Convert.ToString(each), user, true)==0)
					return true;
			}
			return false;
		}
	}
}
