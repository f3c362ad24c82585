using System;
using System.Data;
using lib.util;

namespace lib.info
{
	/// <summary>
	/// For conversion/process of lookup table when load
	/// </summary>
	public class LookupTableProcesser
	{
		public virtual void processLookupTable(string a_lookup_key, System.Data.DataTable a_table)
		{
		}

		/// <summary>
		/// Resource names come from the runtime type's namespace, so a subclass in another
		/// namespace must embed its own XML.
		/// </summary>
		public virtual DataTable getLookupDataTable()
		{
			//load lookup definition table from embedded resource
			System.IO.Stream stream=GetType().Assembly.GetManifestResourceStream(GetType().Namespace+".lookup_client.xml");
			DataTable lookupInfo=Library.getDataTableFromFileStream(stream);
			return lookupInfo;
		}
		
		public virtual DataTable getLookupParamDataTable()
		{
			//load lookup parameter table from embedded resource
			System.IO.Stream stream=GetType().Assembly.GetManifestResourceStream(GetType().Namespace+".lookup_param.xml");
			DataTable lookupInfo=Library.getDataTableFromFileStream(stream);
			return lookupInfo;
		}

		/// <summary>
		/// A "D" type returns a server date as "yyyy-MM-dd HH:mm:ss", or null for an unknown
		/// keyword; any other type returns the default unchanged.
		/// </summary>
		public virtual string getLookupParamDefaultString(string a_data_type, string a_default)
		{
			//ID/C, N, D
			if (a_data_type=="N")
			{
				return a_default;
			}
			else if (a_data_type=="D")
			{
				if (a_default=="SYSDATE")
				{
					DateTime bizDate=ClientLib.getServerSysDate();
					return bizDate.ToString("yyyy-MM-dd HH:mm:ss");
				}
				else if (a_default=="SYSDATE-1")
				{
					DateTime bizDate=ClientLib.getServerSysDate();
					bizDate=bizDate.AddDays(-1);
					return bizDate.ToString("yyyy-MM-dd HH:mm:ss");
				}
				else if (a_default=="MTHBEGIN")
				{
					DateTime bizDate=ClientLib.getServerSysDate();
					// first day of this month
					DateTime mdate=bizDate.AddDays(-bizDate.Day+1);
					return mdate.ToString("yyyy-MM-dd HH:mm:ss");
				}
				else
				{
					return null;
				}
			}
			else
			{
				return a_default;
			}
		}		
	}

	/// <summary>
	/// Summary description for StationInfo.
	/// </summary>
	[Serializable()]public class StationInfo
	{
		public string site;
		public string stationId;
		
		public StationInfo()
		{
		}
	}
}
