using System;
using System.IO;
using System.Net;
using System.Runtime.Serialization.Formatters.Binary;

namespace lib.streaming
{
	/// <summary>
	/// The broadcast socket's framing, shared by StreamingSocketConnector and the server's
	/// broadcast centre (see StreamingSocketConnector).
	/// </summary>
	public class StreamingProtocol
	{
		public const int PORT_OFFSET=1;
		public const byte KEEP_ALIVE=0;
		public const byte FILTER=1;

		/// <summary>
		/// The frame of a_obj; a null a_obj gives the empty frame.
		/// </summary>
		public static byte[] toFrame(object a_obj)
		{
			MemoryStream ms=new MemoryStream();
			ms.Write(new byte[4], 0, 4);
			if (a_obj!=null) new BinaryFormatter().Serialize(ms, a_obj);
			byte[] frame=ms.ToArray();
			BitConverter.GetBytes(IPAddress.HostToNetworkOrder(frame.Length-4)).CopyTo(frame, 0);
			return frame;
		}

		/// <summary>
		/// The object of the next frame of a_stream; null for the empty frame.
		/// </summary>
		public static object readFrame(Stream a_stream)
		{
			int length=IPAddress.NetworkToHostOrder(BitConverter.ToInt32(readFully(a_stream, 4), 0));
			if (length==0) return null;
			return new BinaryFormatter().Deserialize(new MemoryStream(readFully(a_stream, length)));
		}

		private static byte[] readFully(Stream a_stream, int a_length)
		{
			byte[] buffer=new byte[a_length];
			int read=0;
			while (read<a_length)
			{
				int n=a_stream.Read(buffer, read, a_length-read);
				if (n<=0) throw new EndOfStreamException();
				read+=n;
			}
			return buffer;
		}
	}
}
