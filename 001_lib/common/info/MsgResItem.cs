using System;

namespace lib.info
{
	/// <summary>
	/// A site's own text for a message key, in each language.
	/// </summary>
	[Serializable]
	public class MsgResItem
	{
		public string key;
		public string eng;
		public string big5;
		public string gb;

		public MsgResItem()
		{
		}
	}
}
