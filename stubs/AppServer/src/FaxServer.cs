// Stands in for the fax server that the system setting fax_server names (not in this
// repository): it listens on 127.0.0.1 at the application server's port + 2 and puts each fax
// that a client PC sends it (lib.util.FaxLib) in the fax outbox. A fax, written with a
// BinaryWriter: to, subject, the number of attachments, then each one's path, length and bytes;
// the answer is the name of the outbox file.
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

using lib.util;

namespace appserver
{
	public class FaxServer
	{
		public const int PORT_OFFSET=2;
		private TcpListener listener;
		private FaxOutbox outbox;

		public FaxServer(int a_port, FaxOutbox a_outbox)
		{
			outbox=a_outbox;
			listener=new TcpListener(IPAddress.Loopback, a_port);
			listener.Start();
			Thread accept=new Thread(new ThreadStart(acceptFaxes));
			accept.IsBackground=true;
			accept.Start();
		}

		private void acceptFaxes()
		{
			try
			{
				while (true)
				{
					TcpClient client=listener.AcceptTcpClient();
					try
					{
						receive(client.GetStream());
					}
					catch (Exception e)
					{
						Library.errHandle(this, e);
					}
					client.Close();
				}
			}
			catch (Exception)
			{
				// the listener was stopped
			}
		}

		private void receive(Stream a_stream)
		{
			BinaryReader reader=new BinaryReader(a_stream, Encoding.UTF8);
			string to=reader.ReadString();
			string subject=reader.ReadString();
			int count=reader.ReadInt32();
			ArrayList names=new ArrayList();
			ArrayList contents=new ArrayList();
			for (int i=0; i<count; i++)
			{
				names.Add(reader.ReadString());
				contents.Add(reader.ReadBytes(reader.ReadInt32()));
			}
			string path=outbox.write("this PC, through the fax server", to, subject, names, contents);
			new BinaryWriter(a_stream, Encoding.UTF8).Write(Path.GetFileName(path));
		}

		public void stop()
		{
			listener.Stop();
		}
	}
}
