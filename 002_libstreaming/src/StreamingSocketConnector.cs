using System;
using System.ComponentModel;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;

using lib.info;

namespace lib.streaming
{
	internal delegate void ObjectReceivedHandler(object a_data);

	/// <summary>
	/// The client end of the broadcast socket. The server end listens on the remoting host at
	/// AppInfo.PortRemoting + StreamingProtocol.PORT_OFFSET. The client sends raw bytes: a 0 byte
	/// is a keep-alive, a 1 byte and a frame is its StreamingFilter (the server answers with an
	/// empty frame). The server sends frames: a 4-byte big-endian length and the binary
	/// serialized object.
	/// </summary>
	public class StreamingSocketConnector : Component
	{
		internal event ObjectReceivedHandler ObjectReceived;
		private Control parent;
		private TcpClient client;
		private NetworkStream stream;
		private object writeLock=new object();
		private AutoResetEvent filterAck=new AutoResetEvent(false);
		private StreamingFilter filter;

		public StreamingSocketConnector(IContainer a_container)
		{
			if (a_container!=null) a_container.Add(this);
		}

		/// <summary>
		/// The control on whose UI thread the receivers raise their events.
		/// </summary>
		public Control parentControl
		{
			internal get { return parent; }
			set { parent=value; }
		}

		/// <summary>
		/// Opens the socket to a_service_name, the server's broadcast centre (its only streaming
		/// service), and sends the filter set before, if any.
		/// </summary>
		public void connect(string a_service_name)
		{
			close();
			client=new TcpClient();
			client.Connect(AppInfo.HostRemoting, AppInfo.PortRemoting+StreamingProtocol.PORT_OFFSET);
			stream=client.GetStream();
			Thread reader=new Thread(new ParameterizedThreadStart(receive));
			reader.IsBackground=true;
			reader.Start(stream);
			if (filter!=null) sendFilter(filter);
		}

		public bool isConnected()
		{
			return client!=null && client.Connected;
		}

		public void sendMessage(byte[] a_data)
		{
			lock (writeLock)
			{
				stream.Write(a_data, 0, a_data.Length);
			}
		}

		/// <summary>
		/// Tells the server a_filter and waits a while for its answer, so what is sent after this
		/// reaches the client.
		/// </summary>
		internal void sendFilter(StreamingFilter a_filter)
		{
			filter=a_filter;
			if (!isConnected()) return;
			filterAck.Reset();
			byte[] frame=StreamingProtocol.toFrame(a_filter);
			byte[] data=new byte[frame.Length+1];
			data[0]=StreamingProtocol.FILTER;
			frame.CopyTo(data, 1);
			sendMessage(data);
			filterAck.WaitOne(5000);
		}

		private void receive(object a_stream)
		{
			try
			{
				while (true)
				{
					object data=StreamingProtocol.readFrame((Stream)a_stream);
					if (data==null)
					{
						filterAck.Set();
					}
					else if (ObjectReceived!=null)
					{
						try
						{
							ObjectReceived(data);
						}
						catch (Exception e)
						{
							lib.util.Library.errHandle(this, e);
						}
					}
				}
			}
			catch (Exception)
			{
				// the socket was closed
			}
		}

		internal void close()
		{
			if (client!=null) client.Close();
			client=null;
		}

		protected override void Dispose(bool a_disposing)
		{
			if (a_disposing) close();
			base.Dispose(a_disposing);
		}
	}
}
