// Stands in for the application server's fax service (not in this repository): it reads the
// fax's attachment files and puts the fax in the fax outbox.
using System;
using System.Collections;

using lib.info;
using lib.service;

namespace appserver
{
	public class FaxService : MarshalByRefObject, IFaxService
	{
		private FaxOutbox outbox;

		public FaxService(FaxOutbox a_outbox)
		{
			outbox=a_outbox;
		}

		public override object InitializeLifetimeService()
		{
			return null;
		}

		public void send(Fax a_fax)
		{
			ArrayList contents=new ArrayList();
			foreach (string name in a_fax.attachments) contents.Add(FaxOutbox.readAttachment(name));
			outbox.write("the application server", a_fax.to, a_fax.subject, a_fax.attachments, contents);
		}
	}
}
