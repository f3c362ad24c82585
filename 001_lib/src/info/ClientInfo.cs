/*
 * Holds the client's process-wide static state: the database engine wrapper, logon user, language,
 * UI helpers, and lazily filled caches for settings, features, lookup definitions, control master
 * rows, validators and report criteria. initSetupSetting must run before any member that touches
 * CurrentDBEngine, and LookupProcesser must be set before lookup or lookupParam is first called.
 * Lookup tables pass through the engine wrapper, then get per-key rewriting here and a final pass
 * by LookupProcesser. Apart from the system setting row, nothing here empties a cache, so cached
 * values last for the whole process.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using lib.data;
using lib.icons;
using lib.info;
using lib.service;
using lib.util;

namespace lib.info
{
	/// <summary>
	/// Summary description for ClientInfo.
	/// </summary>
	public class ClientInfo
	{
		/// <summary>
		/// Null until initSetupSetting assigns it; every data accessor below dereferences it.
		/// </summary>
		public static DBEngineCache CurrentDBEngine=null;
		public static string CurrentLogonUser="CLIENT";
		public static string CurrentLanguage="eng";
        public static string CurrentStationRemark = null;

		//used by all forms in application
		public static Icon IconForm=null;
		public static LookupTableProcesser LookupProcesser=null;
		public static IClientSetupSetting ClientSetupSetting=null;
		public static IIconLib CurrentIconLibrary=new IconLib();

		private static IDictionary lookupCache=null;
		private static IDictionary lookupParamCache=null;
        private static IDictionary controlMasterCache = new Hashtable();
		private static IDictionary controlValidatorCache=new Hashtable();
		private static IDictionary reportCriteriaCache=new Hashtable();

		private static SystemFeature systemFeatureCache=null;
        private static DataRow systemSettingCache = null;

        private static string _baseCcy = null;

        /// <summary>
        /// A query with no rows stores an empty string, so null only means not yet loaded and the
        /// empty result is not queried again.
        /// </summary>
        public static string BaseCcy
        {
            get
            {
                if (_baseCcy == null)
                {
                    DataTable dt = ClientInfo.CurrentDBEngine.retrieveTable("ClientInfo.GetBaseCcy", null);
                    if (dt.Rows.Count > 0)
                        _baseCcy = dt.Rows[0]["ccy"].ToString();
                    else
                        _baseCcy = "";
                }
                return _baseCcy;
            }
        }

        public static SystemFeature CurrentFeature
		{
			get
			{
				if (systemFeatureCache==null)
				{
					systemFeatureCache=new SystemFeature(getSystemFeatureDictionary());
				}
				return systemFeatureCache;
			}
		}

		/// <summary>
		/// Rows are copied into a Hashtable keyed by feature_key; a repeated key keeps the value
		/// from the last such row.
		/// </summary>
		public static IDictionary getSystemFeatureDictionary()
		{
			IDictionary dic=new Hashtable();
			DataTable tbl=ClientInfo.CurrentDBEngine.retrieveTable("SystemFeature.Get", null);
			foreach (DataRow row in tbl.Rows)
			{
				dic[row["feature_key"].ToString()]=row["feature_value"].ToString();
			}
			return dic;
		}
        public static DataRow systemSetting()
        {
            if (systemSettingCache == null)
            {
                DataTable tbl = ClientInfo.CurrentDBEngine.retrieveTable("SystemSetting.Get", null);
                // Expects at least one row; an empty result throws at Rows[0] and leaves the cache
                // null.
                systemSettingCache = tbl.Rows[0];
            }
            return systemSettingCache;
        }
        public static void resetSystemSetting()
        {
            // The next systemSetting call runs the query again.
            systemSettingCache = null;
        }

        public static void initSetting()
        {
            lib.service.ObjectRepository.initServiceHost();
            Library.logMessage("ClientInfo", "Current CLR Version = " + System.Environment.Version);
            Library.showInstalledCLR();
            Library.showAssemblyInfo("ClientInfo");
        }
		public static void initSetupSetting()
		{
			lib.service.IDBEngine dbEngine=(lib.service.IDBEngine)ObjectRepository.getServerService(ServiceNames.DB_ENGINE);
			// CurrentDBEngine is assigned before the setup hook runs, so an IClientSetupSetting
			// implementation can already query through it.
			CurrentDBEngine=new DBEngineCache(dbEngine);
			if (ClientSetupSetting!=null)
			{
				ClientSetupSetting.initSetupSetting();
			}
		}

		public static DataTable syslookupTable(string a_sub_key)
		{
			return syslookupTable(CurrentLanguage, a_sub_key);
		}

		public static DataTable syslookupTable(string a_sub_key, bool a_process_lookup)
		{
			return syslookupTable(CurrentLanguage, a_sub_key, a_process_lookup);
		}


		public static DataTable syslookupTable(string a_language, string a_sub_key)
		{
			return syslookupTable(a_language, a_sub_key, true);
		}

		public static DataTable syslookupTable(string a_language, string a_sub_key, bool a_process_lookup)
		{
			return ClientInfo.lookupTable(a_language, "SYS_LOOKUP", null, Library.lookupCondSqlParameterRow(a_sub_key), a_process_lookup);
		}

		public static DataTable lookupTable(string a_language, string a_key, ParameterRow a_row, SqlParameterRow a_replace_row, bool a_process_lookup)
		{
			// Cached lookups arrive here as copies, so the rewriting below changes only this
			// caller's table.
			DataTable tbl=CurrentDBEngine.retrieveLookupTable(a_key, a_row, a_replace_row);
			if (a_process_lookup)
			{
				if (a_key=="SYS_LOOKUP")
				{
					Library.processSysLookupTable(a_language, tbl);
				}
				else if (a_key=="CODE_TABLE")
				{
					foreach (DataRow row in tbl.Rows)
					{
						// Example: key HKD with description Hong Kong Dollar becomes HKD - Hong
						// Kong Dollar; an empty description leaves just HKD.
						row["description"]=row["code_table_key"]+(Library.isEmpty(row["description"])?"":(" - "+row["description"]));
					}
					// AcceptChanges marks the rewritten rows unchanged, so the display text is not
					// treated as a pending edit.
					tbl.AcceptChanges();
				}
				else if (a_key=="USER_REMARK")
				{
					foreach (DataRow row in tbl.Rows)
					{
						row["name"]=msg("Lookup.USER_REMARK."+row["remark_code"]);
					}
					tbl.AcceptChanges();
				}
				// The custom hook runs after the built-in rewriting, for every key including the
				// three handled above.
				if (LookupProcesser!=null)
				{
					LookupProcesser.processLookupTable(a_key, tbl);
				}
				tbl.AcceptChanges();
			}
			return tbl;
		}

		public static DataTable lookupTable(string a_key, ParameterRow a_row, SqlParameterRow a_replace_row)
		{
			return lookupTable(CurrentLanguage, a_key, a_row, a_replace_row, true);
		}

		public static DataTable lookupTableSchema(string a_key)
		{
			// Passes an empty SqlParameterRow rather than null, so its cache key uses that row's
			// toDataString and differs from a null-keyed entry.
			return CurrentDBEngine.retrieveLookupTableSchema(a_key, new SqlParameterRow());
		}

		public static DataTable lookupTableSchema(string a_key, SqlParameterRow a_sql_param)
		{
			return CurrentDBEngine.retrieveLookupTableSchema(a_key, a_sql_param);
		}


		public static DataRow controlMasterTableInfo(string a_key)
		{
			DataRow row=(DataRow)controlMasterCache[a_key];
			if (row==null)
			{
				DataTable tbl = CurrentDBEngine.retrieveControlMasterInfo(a_key);
				// Assumes the control key returns a row; only the first row is kept and reused for
				// the rest of the process.
				row=tbl.Rows[0];
				controlMasterCache[a_key]=row;
			}
			return row;
		}

		public static DataRow lookup(string a_key)
		{
			if (lookupCache==null)
			{
				// Built on first use from the LookupProcesser definition table, indexed by
				// type_id.
				lookupCache=Library.getFileSetting(LookupProcesser.getLookupDataTable(), "type_id");
			}

			DataRow lookupInfo=(DataRow)lookupCache[a_key];
			if (lookupInfo==null)
				throw new Exception("Lookup Key Cannot Be Found : "+a_key);
			return lookupInfo;
		}

		public static IList lookupParam(string a_key)
		{
			if (lookupParamCache==null)
			{
				DataTable tbl=LookupProcesser.getLookupParamDataTable();
				lookupParamCache=Library.getFileSettingList(tbl, "type_id");
			}
			// Returns null for a key that has no parameter rows.
			return (IList)lookupParamCache[a_key];
		}

		public static string msg(string a_key, params string[] a_param)
		{
			return Library.msg(CurrentLanguage, a_key, a_param);
		}

		public static lib.data.IDataTableValidator controlValidator(string a_key)
		{
			lib.data.IDataTableValidator validator=null;
			// Contains is checked rather than a null value because an empty script caches a null
			// validator, which must not trigger another fetch and compile.
			if (controlValidatorCache.Contains(a_key))
			{
				validator=(lib.data.IDataTableValidator)controlValidatorCache[a_key];
			}
			else
			{
				string script=CurrentDBEngine.getControlValidationRule(a_key);
				if (!Library.isEmpty(script))
				{
					string[] references={"System.Data.dll", "lib.common.dll", "lib.client.dll"};
					// Compiled once per key into a type named after that key.
					validator=(lib.data.IDataTableValidator)ScriptCompiler.createInstance("control.validator.ControlValidator_"+a_key, script, references);
				}
				controlValidatorCache[a_key]=validator;
			}
			return validator;
		}

		public static System.Collections.IEnumerable reportParam(string a_key)
		{
			ReportCriteria reportInfo=reportCriteria(a_key);
			if (reportInfo!=null && reportInfo.reportParam!=null)
				return reportInfo.reportParam.Rows;
			else
				return null;
		}

		public static System.Collections.IEnumerable reportSort(string a_key)
		{
			ReportCriteria reportInfo=reportCriteria(a_key);
			if (reportInfo!=null && reportInfo.reportSort!=null)
				return reportInfo.reportSort.Rows;
			else
				return null;
		}

		public static ReportCriteria reportCriteria(string a_key)
		{
            
			ReportCriteria reportInfo=(ReportCriteria)reportCriteriaCache[a_key];
			if (reportInfo ==null)
			{
				reportInfo=CurrentDBEngine.retrieveReportCriteria(a_key, CurrentLanguage);
                // A null result is not stored, so a missing report is queried again on each call.
                if (reportInfo != null)
                    reportCriteriaCache[a_key] = reportInfo;
			}
			return reportInfo;
		}

		public static Point getCenterFormLocation(Form a_control, Form a_parent)
		{
			// Example: a parent at (100,100) sized 400x300 has its centre at (300,250), so a
			// 200x100 form goes to (200,200). Negative results are clamped to 0, but nothing
			// limits the right or bottom edge.
			int x_window_center_pos=a_parent.Location.X+(a_parent.Size.Width/2);
			int y_window_center_pos=a_parent.Location.Y+(a_parent.Size.Height/2);
			int frm_x=x_window_center_pos-a_control.Size.Width/2;
			int frm_y=y_window_center_pos-a_control.Size.Height/2;
			if (frm_x<0) frm_x=0;
			if (frm_y<0) frm_y=0;
			return new Point(frm_x, frm_y);
		}

	}
}
