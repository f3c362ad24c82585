// Stands in for the application server's broadcast centre (not in this repository): it takes
// the sockets of the clients' StreamingSocketConnector and pushes each message of sendMsg to the
// clients whose filter takes it (the framing is lib.streaming.StreamingProtocol).
using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Threading;

using lib.service;
using lib.streaming;
using lib.util;

namespace appserver
{
	public class BroadcastCentre : MarshalByRefObject, IBroadcastCentre
	{
		private class Client
		{
			public TcpClient socket;
			public StreamingFilter filter;
		}

		private TcpListener listener;
		private ArrayList clients=new ArrayList();

		public BroadcastCentre(int a_port)
		{
			listener=new TcpListener(IPAddress.Loopback, a_port);
			listener.Start();
			Thread accept=new Thread(new ThreadStart(acceptClients));
			accept.IsBackground=true;
			accept.Start();
		}

		public override object InitializeLifetimeService()
		{
			return null;
		}

		private void acceptClients()
		{
			try
			{
				while (true)
				{
					Client client=new Client();
					client.socket=listener.AcceptTcpClient();
					lock (clients) clients.Add(client);
					Thread reader=new Thread(new ParameterizedThreadStart(receive));
					reader.IsBackground=true;
					reader.Start(client);
				}
			}
			catch (Exception)
			{
				// the listener was stopped
			}
		}

		/// <summary>
		/// Reads what a client sends: keep-alive bytes and its filter, which is answered with an
		/// empty frame.
		/// </summary>
		private void receive(object a_client)
		{
			Client client=(Client)a_client;
			try
			{
				NetworkStream stream=client.socket.GetStream();
				int marker;
				while ((marker=stream.ReadByte())>=0)
				{
					if (marker==StreamingProtocol.FILTER)
					{
						client.filter=(StreamingFilter)StreamingProtocol.readFrame(stream);
						write(client, StreamingProtocol.toFrame(null));
					}
					else if (marker!=StreamingProtocol.KEEP_ALIVE)
					{
						break;
					}
				}
			}
			catch (Exception e)
			{
				Library.errHandle(this, e);
			}
			drop(client);
		}

		private void write(Client a_client, byte[] a_frame)
		{
			lock (a_client)
			{
				a_client.socket.GetStream().Write(a_frame, 0, a_frame.Length);
			}
		}

		private void drop(Client a_client)
		{
			lock (clients) clients.Remove(a_client);
			a_client.socket.Close();
		}

		public void sendMsg(InboxMessage a_msg)
		{
			byte[] frame=StreamingProtocol.toFrame(a_msg);
			ArrayList targets;
			lock (clients) targets=new ArrayList(clients);
			foreach (Client client in targets)
			{
				if (client.filter==null || !client.filter.filter(a_msg)) continue;
				try
				{
					write(client, frame);
				}
				catch (Exception)
				{
					drop(client);
				}
			}
		}

		public void stop()
		{
			listener.Stop();
			lock (clients)
			{
				foreach (Client client in clients) client.socket.Close();
				clients.Clear();
			}
		}
	}
}
