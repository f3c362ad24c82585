// Stands in for the application server (not in this repository): publishes its services over
// .NET Remoting on 127.0.0.1, the broadcast centre's socket on the next port and the fax server
// on the one after; faxes go to the fax_outbox folder beside the backup folder.
using System;
using System.Collections;
using System.IO;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters;

using lib.info;
using lib.streaming;

namespace appserver
{
	public class AppServerHost
	{
		public ServerData data;
		private TcpChannel channel;
		private BroadcastCentre broadcast;
		private FaxServer fax;
		public string faxOutbox;
		private ArrayList services=new ArrayList();

		/// <summary>
		/// Loads a_data_file and publishes one well-known object per service name on a_port.
		/// </summary>
		public static AppServerHost start(int a_port, string a_data_file, string a_backup_dir)
		{
			AppServerHost host=new AppServerHost();
			host.data=new ServerData(a_data_file, a_backup_dir);
			IDictionary props=new Hashtable();
			props["name"]="appserver."+a_port;
			props["port"]=a_port;
			props["bindTo"]="127.0.0.1";
			props["machineName"]="127.0.0.1";
			BinaryServerFormatterSinkProvider serverProvider=new BinaryServerFormatterSinkProvider();
			serverProvider.TypeFilterLevel=TypeFilterLevel.Full;
			ClientAddressSinkProvider addressProvider=new ClientAddressSinkProvider();
			addressProvider.Next=serverProvider;
			host.channel=new TcpChannel(props, new BinaryClientFormatterSinkProvider(), addressProvider);
			ChannelServices.RegisterChannel(host.channel, false);
			host.broadcast=new BroadcastCentre(a_port+StreamingProtocol.PORT_OFFSET);
			host.publish(new SecurityService(host.data, host.broadcast), ServiceNames.SECURITY);
			DBEngine engine=new DBEngine(host.data);
			host.publish(engine, ServiceNames.DB_ENGINE);
			host.publish(new ReportService(host.data, engine), ServiceNames.REPORT);
			host.publish(new SeqGenerator(host.data), ServiceNames.SEQ_GENERATOR);
			host.publish(host.broadcast, ServiceNames.BROADCAST);
			FaxOutbox outbox=new FaxOutbox(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(a_backup_dir)), "fax_outbox"));
			host.faxOutbox=outbox.folder;
			host.fax=new FaxServer(a_port+FaxServer.PORT_OFFSET, outbox);
			host.publish(new FaxService(outbox), ServiceNames.FAX);
			return host;
		}

		private void publish(MarshalByRefObject a_service, string a_name)
		{
			RemotingServices.Marshal(a_service, a_name);
			services.Add(a_service);
		}

		public void stop()
		{
			foreach (MarshalByRefObject service in services) RemotingServices.Disconnect(service);
			channel.StopListening(null);
			ChannelServices.UnregisterChannel(channel);
			broadcast.stop();
			fax.stop();
		}
	}
}
