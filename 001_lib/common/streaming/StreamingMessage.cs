using System;

namespace lib.streaming
{
	/// <summary>
	/// A message the server broadcasts to its streaming clients; a StreamingFilter decides which
	/// client takes it.
	/// </summary>
	[Serializable]
	public class StreamingMessage
	{
		public StreamingMessage()
		{
		}
	}
}
