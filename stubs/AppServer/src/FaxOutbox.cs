// Stands in for the fax device of the application server and of its fax server (not in this
// repository): each fax they are given becomes a file in the outbox folder, with its recipients,
// its subject and the contents of its attachments.
using System;
using System.Collections;
using System.IO;
using System.Text;

using lib.util;

namespace appserver
{
	public class FaxOutbox
	{
		public string folder;
		private int count=0;

		public FaxOutbox(string a_folder)
		{
			folder=a_folder;
		}

		/// <summary>
		/// The bytes of an attachment file; one that is not there is refused.
		/// </summary>
		public static byte[] readAttachment(string a_path)
		{
			if (!File.Exists(a_path)) throw new FileNotFoundException("No such attachment", a_path);
			return File.ReadAllBytes(a_path);
		}

		/// <summary>
		/// Writes a fax to a new dated file of the outbox (one To line per recipient of a_to, the
		/// subject, then each attachment's name and bytes) and returns its path.
		/// </summary>
		public string write(string a_route, string a_to, string a_subject, IList a_names, IList a_contents)
		{
			lock (this)
			{
				Directory.CreateDirectory(folder);
				count++;
				string path=Path.Combine(folder, "fax_"+DateTime.Now.ToString("yyyyMMdd_HHmmss_fff")+"_"+count+".txt");
				StringBuilder head=new StringBuilder("Sent from: "+a_route+"\n");
				foreach (string recipient in a_to.Split(';'))
				{
					if (!Library.isEmpty(recipient.Trim())) head.Append("To: "+recipient.Trim()+"\n");
				}
				head.Append("Subject: "+a_subject+"\n");
				using (FileStream file=File.Create(path))
				{
					writeText(file, head.ToString());
					for (int i=0; i<a_names.Count; i++)
					{
						byte[] content=(byte[])a_contents[i];
						writeText(file, "Attachment: "+a_names[i]+" ("+content.Length+" bytes)\n");
						file.Write(content, 0, content.Length);
						writeText(file, "\n");
					}
				}
				Library.logMessage(this, "fax written to {0}", path);
				return path;
			}
		}

		private static void writeText(Stream a_file, string a_text)
		{
			byte[] bytes=Encoding.UTF8.GetBytes(a_text);
			a_file.Write(bytes, 0, bytes.Length);
		}
	}
}
