/*
 * Listens to a StreamingSocketConnector's ObjectReceived, drops what the filter refuses, and
 * raises MessageReceived through BeginInvoke on the connector's parent control, or directly on the
 * socket's reader thread when that control has no handle yet. Setting socketReceiver moves the
 * subscription, and Dispose unsubscribes and closes the connector.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace lib.streaming
{
	public delegate void BroadcastReceiverEventHandler(object sender, BroadcastReceiverEventArgs e);

	public class BroadcastReceiverEventArgs : EventArgs
	{
		public object data;

		public BroadcastReceiverEventArgs(object a_data)
		{
			data=a_data;
		}
	}

	/// <summary>
	/// Raises MessageReceived, on the UI thread of the connector's parentControl, for each message
	/// the broadcast socket brings that its filter takes. setFilter also tells the server the
	/// filter, so the server sends only what it takes.
	/// </summary>
	public class BroadcastReceiver : Component
	{
		public event BroadcastReceiverEventHandler MessageReceived;
		private StreamingSocketConnector connector;
		private StreamingFilter streamingFilter;

		public BroadcastReceiver(IContainer a_container)
		{
			if (a_container!=null) a_container.Add(this);
		}

		public StreamingSocketConnector socketReceiver
		{
			set
			{
				// Unsubscribing from the old connector first stops it from still calling this
				// receiver after a swap; a new delegate over the same method is equal, so -=
				// removes it.
				if (connector!=null) connector.ObjectReceived-=new ObjectReceivedHandler(objectReceived);
				connector=value;
				if (connector!=null) connector.ObjectReceived+=new ObjectReceivedHandler(objectReceived);
			}
		}

		public void setFilter(StreamingFilter a_filter)
		{
			streamingFilter=a_filter;
			if (connector!=null) connector.sendFilter(a_filter);
		}

		private void objectReceived(object a_data)
		{
			StreamingMessage msg=a_data as StreamingMessage;
			// With a filter set, anything that isn't a StreamingMessage, or that the filter
			// refuses, is dropped; with no filter everything passes.
			if (streamingFilter!=null && (msg==null || !streamingFilter.filter(msg)))
				return;
			Control parent=connector.parentControl;
			// BeginInvoke needs a created handle, so without one the event is raised on the reader
			// thread.
			if (parent!=null && parent.IsHandleCreated)
				parent.BeginInvoke(new ObjectReceivedHandler(raise), new object[]{a_data});
			else
				raise(a_data);
		}

		private void raise(object a_data)
		{
			if (MessageReceived!=null) MessageReceived(this, new BroadcastReceiverEventArgs(a_data));
		}

		protected override void Dispose(bool a_disposing)
		{
			if (a_disposing && connector!=null)
			{
				connector.ObjectReceived-=new ObjectReceivedHandler(objectReceived);
				connector.close();
				connector=null;
			}
			base.Dispose(a_disposing);
		}
	}
}
