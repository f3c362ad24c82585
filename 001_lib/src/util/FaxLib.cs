using System;
using System.Collections;
using System.IO;
using System.Net.Sockets;
using System.Text;

using lib.info;

namespace lib.util
{
	/// <summary>
	/// Sends a fax from this PC through a fax server.
	/// </summary>
	public class FaxLib
	{
		/// <summary>
		/// Reads the attachment files here (one that is not there is refused with a
		/// FileNotFoundException before anything is sent), then gives the fax to the fax server
		/// that a_fax_server names (host:port), written with a BinaryWriter: to, subject, the number
		/// of attachments, then each one's path, length and bytes. Returns when the server has
		/// answered with the name it filed the fax under.
		/// </summary>
		public static void send(string a_fax_server, Fax a_fax)
		{
			ArrayList contents=new ArrayList();
			foreach (string name in a_fax.attachments)
			{
				if (!File.Exists(name)) throw new FileNotFoundException("No such attachment", name);
				contents.Add(File.ReadAllBytes(name));
			}
			string[] address=a_fax_server.Split(':');
			using (TcpClient client=new TcpClient(address[0], int.Parse(address[1])))
			{
				NetworkStream stream=client.GetStream();
				BinaryWriter writer=new BinaryWriter(stream, Encoding.UTF8);
				writer.Write(a_fax.to);
				writer.Write(a_fax.subject);
				writer.Write(contents.Count);
				for (int i=0; i<contents.Count; i++)
				{
					byte[] content=(byte[])contents[i];
					writer.Write((string)a_fax.attachments[i]);
					writer.Write(content.Length);
					writer.Write(content);
				}
				writer.Flush();
				new BinaryReader(stream, Encoding.UTF8).ReadString();
			}
		}
	}
}
