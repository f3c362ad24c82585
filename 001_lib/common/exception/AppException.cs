using System;
using System.Runtime.Serialization;

namespace lib.exception
{
	/// <summary>
	/// An error whose message is a message key with its parameters; the client shows it in the
	/// user's language.
	/// </summary>
	[Serializable]
	public class AppException : Exception
	{
		private string reskey;
		private string[] parameters;

		public AppException(string a_key, params string[] a_params) : base(a_key)
		{
			reskey=a_key;
			parameters=a_params==null?new string[0]:a_params;
		}

		protected AppException(SerializationInfo a_info, StreamingContext a_context) : base(a_info, a_context)
		{
			reskey=a_info.GetString("reskey");
			parameters=(string[])a_info.GetValue("parameters", typeof(string[]));
		}

		public override void GetObjectData(SerializationInfo a_info, StreamingContext a_context)
		{
			base.GetObjectData(a_info, a_context);
			a_info.AddValue("reskey", reskey);
			a_info.AddValue("parameters", parameters);
		}

		public string getReskey()
		{
			return reskey;
		}

		public string[] getParameters()
		{
			return parameters;
		}
	}
}
