using System;
using System.IO;
using System.Xml.Serialization;

namespace lib.client
{
	/// <summary>
	/// A name in each language (eng, big5, gb), kept as XML.
	/// </summary>
	[Serializable]
	public class Names
	{
		public string eng;
		public string big5;
		public string gb;

		public Names()
		{
		}

		/// <summary>
		/// The names of a_xml as toXml writes them; an empty a_xml gives empty names.
		/// </summary>
		public Names(string a_xml)
		{
			if (lib.util.Library.isEmpty(a_xml)) return;
			Names names=(Names)new XmlSerializer(typeof(Names)).Deserialize(new StringReader(a_xml));
			eng=names.eng;
			big5=names.big5;
			gb=names.gb;
		}

		public string toXml()
		{
			StringWriter writer=new StringWriter();
			new XmlSerializer(typeof(Names)).Serialize(writer, this);
			return writer.ToString();
		}
	}
}
