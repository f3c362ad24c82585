using System;
using System.Collections;

namespace lib.info
{
	/// <summary>
	/// A fax to send: its recipients (Fax1=Name1;Fax2=Name2;...), its subject and the paths of
	/// its attachment files.
	/// </summary>
	[Serializable]
	public class Fax
	{
		public string to;
		public string subject;
		public IList attachments=new ArrayList();
	}
}
