// Stands in for the application server's sequence generator (not in this repository): one
// counter per control key in the seq_generator table of the data file.
using System;
using System.Data;

using lib.data;
using lib.service;

namespace appserver
{
	public class SeqGenerator : MarshalByRefObject, ISeqGenerator
	{
		private ServerData data;

		public SeqGenerator(ServerData a_data)
		{
			data=a_data;
		}

		public override object InitializeLifetimeService()
		{
			return null;
		}

		/// <summary>
		/// The next key of the control's sequence; a new sequence starts at 1.
		/// </summary>
		public long getNextKey(string a_control_key)
		{
			lock (data)
			{
				ParameterRow p=new ParameterRow();
				p.addParameter("key", a_control_key);
				DataRow row=data.findRow("seq_generator", "control_key=@key", p);
				if (row==null)
				{
					row=data.table("seq_generator").Rows.Add(a_control_key, 1L);
				}
				long key=(long)row["next_key"];
				row["next_key"]=key+1;
				data.table("seq_generator").AcceptChanges();
				return key;
			}
		}
	}
}
