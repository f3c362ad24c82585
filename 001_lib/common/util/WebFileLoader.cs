using System;
using System.ComponentModel;
using System.IO;

namespace lib.util
{
	/// <summary>
	/// Copies the files of a folder, given as a path or a file: URL, into a local folder.
	/// </summary>
	public class WebFileLoader : Component
	{
		public WebFileLoader()
		{
		}

		public WebFileLoader(IContainer a_container)
		{
			a_container.Add(this);
		}

		/// <summary>
		/// Copies every file and sub folder of a_src_url into a_dest_dir; an existing file is
		/// replaced only with a_overwrite.
		/// </summary>
		public void CopyDirectory(string a_src_url, string a_dest_dir, bool a_overwrite)
		{
			Uri uri;
			string src=Uri.TryCreate(a_src_url, UriKind.Absolute, out uri) && uri.IsFile?uri.LocalPath:a_src_url;
			Directory.CreateDirectory(a_dest_dir);
			foreach (string file in Directory.GetFiles(src))
			{
				string dest=Path.Combine(a_dest_dir, Path.GetFileName(file));
				if (a_overwrite || !File.Exists(dest))
					File.Copy(file, dest, true);
			}
			foreach (string dir in Directory.GetDirectories(src))
			{
				CopyDirectory(dir, Path.Combine(a_dest_dir, Path.GetFileName(dir)), a_overwrite);
			}
		}
	}
}
