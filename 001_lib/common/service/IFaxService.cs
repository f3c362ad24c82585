using System;

using lib.info;

namespace lib.service
{
	/// <summary>
	/// The application server's fax service. An attachment file that is not there is refused
	/// with a FileNotFoundException.
	/// </summary>
	public interface IFaxService
	{
		void send(Fax a_fax);
	}
}
