using System;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace lib.util
{
	public partial class Library
	{
		/// <summary>
		/// The stored form of a user's password: the hex digest, by a_hash_method (MD5, SHA1,
		/// SHA256), of the user code and the password. The server keeps only this.
		/// </summary>
		public static string encryptPassword(string a_hash_method, string a_user, string a_pwd)
		{
			HashAlgorithm hash=HashAlgorithm.Create(isEmpty(a_hash_method)?"SHA256":a_hash_method);
			if (hash==null) throw new lib.exception.AppException("Error.InvalidValue", a_hash_method);
			byte[] digest=hash.ComputeHash(Encoding.UTF8.GetBytes(a_user.ToUpper()+":"+a_pwd));
			StringBuilder sb=new StringBuilder();
			foreach (byte b in digest) sb.Append(b.ToString("X2"));
			return sb.ToString();
		}

		/// <summary>
		/// a_data enciphered with a_key byte by byte; the same call with the same key deciphers it.
		/// Bytes below 0x80 stay below it.
		/// </summary>
		public static byte[] encryptBytes(byte[] a_data, byte[] a_key)
		{
			byte[] result=new byte[a_data.Length];
			for (int i=0; i<a_data.Length; i++)
			{
				result[i]=(byte)(a_data[i]^(a_key.Length==0?0:(a_key[i%a_key.Length]&0x7F)));
			}
			return result;
		}

		/// <summary>
		/// The version of an assembly; its files version is the same number.
		/// </summary>
		public static AppVersion getAssemblyVersionInfo(Assembly a_asm)
		{
			AppVersion version=new AppVersion();
			version.version=a_asm==null?new Version(0, 0):a_asm.GetName().Version;
			version.filesVersion=version.version;
			return version;
		}

		/// <summary>
		/// Throws VersionTooOldException when this program's files are older than
		/// a_files_version, the version the server asks for.
		/// </summary>
		public static void checkVersion(Version a_files_version)
		{
			if (a_files_version==null) return;
			Version mine=getAssemblyVersionInfo(Assembly.GetEntryAssembly()).filesVersion;
			if (mine.CompareTo(a_files_version)<0)
				throw new VersionTooOldException(mine.ToString(), a_files_version.ToString());
		}
	}
}
