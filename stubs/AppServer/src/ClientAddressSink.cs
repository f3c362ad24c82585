// Stands in for the application server (not in this repository): a channel sink that tells the
// services which address a call comes from, so that a session knows its client's machine.
using System.IO;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Messaging;

namespace appserver
{
	public class ClientAddressSink : BaseChannelObjectWithProperties, IServerChannelSink
	{
		/// <summary>
		/// The CallContext name of the calling client's IP address.
		/// </summary>
		public const string CLIENT_ADDRESS="appserver.ClientAddress";

		private IServerChannelSink next;

		public ClientAddressSink(IServerChannelSink a_next)
		{
			next=a_next;
		}

		public IServerChannelSink NextChannelSink
		{
			get { return next; }
		}

		public ServerProcessing ProcessMessage(IServerChannelSinkStack a_stack, IMessage a_msg, ITransportHeaders a_headers, Stream a_stream, out IMessage a_response, out ITransportHeaders a_response_headers, out Stream a_response_stream)
		{
			object address=a_headers[CommonTransportKeys.IPAddress];
			CallContext.SetData(CLIENT_ADDRESS, address==null?null:address.ToString());
			return next.ProcessMessage(a_stack, a_msg, a_headers, a_stream, out a_response, out a_response_headers, out a_response_stream);
		}

		public void AsyncProcessResponse(IServerResponseChannelSinkStack a_stack, object a_state, IMessage a_msg, ITransportHeaders a_headers, Stream a_stream)
		{
		}

		public Stream GetResponseStream(IServerResponseChannelSinkStack a_stack, object a_state, IMessage a_msg, ITransportHeaders a_headers)
		{
			return null;
		}
	}

	public class ClientAddressSinkProvider : IServerChannelSinkProvider
	{
		private IServerChannelSinkProvider next;

		public IServerChannelSinkProvider Next
		{
			get { return next; }
			set { next=value; }
		}

		public IServerChannelSink CreateSink(IChannelReceiver a_channel)
		{
			return new ClientAddressSink(next.CreateSink(a_channel));
		}

		public void GetChannelData(IChannelDataStore a_store)
		{
		}
	}
}
