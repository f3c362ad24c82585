/*
 * Wraps another IDBEngine and passes calls to it, keeping in-memory copies of table schemas,
 * lookup schemas, and lookup data whose lookup definition has cache set to Y. Cache keys are
 * tag-delimited strings built from the query key plus the toDataString form of the parameter rows,
 * so two requests share an entry only when those strings match exactly. Entries live as long as
 * this object, and no method here clears the dictionaries. Transactions can also be queued onto
 * the thread pool, where failures are reported through Library.errHandle rather than returned.
 */
using System;
using System.Data;

using System.Collections;
using lib.util;
using lib.service;
using lib.info;
using System.Threading;

namespace lib.data
{
	/// <summary>
	/// Summary description for DBEngineCache.
	/// </summary>
	public class DBEngineCache : lib.service.IDBEngine
	{
		/// <summary>
		/// Inner engine that does the real work; every method ends up calling it, either directly
		/// or after a cache miss.
		/// </summary>
		private lib.service.IDBEngine dbEngine=null;
		/// <summary>
		/// Keyed by getSqlSchemaCacheKey; it holds the instance first fetched, which later hits
		/// hand out as copies.
		/// </summary>
		private IDictionary sqlSchemaCache=new Hashtable();
		private IDictionary sqlDataCache=new Hashtable();
		private IDictionary lookupSchemaCache=new Hashtable();
		private IDictionary lookupDataCache=new Hashtable();
        /// <summary>
        /// Created once in the constructor and reused for every queued transaction.
        /// </summary>
        private WaitCallback funcExecuteTransactionAsync;

		public DBEngineCache(lib.service.IDBEngine a_db_engine)
		{
			dbEngine=a_db_engine;
            funcExecuteTransactionAsync = new WaitCallback(executeTransactionAsyncFunc);
		}

		/// <summary>
		/// Missing rows are written as the literal text null, so key A with no rows and max 0
		/// differs from key A with max 10 only in the max_record section.
		/// </summary>
		private string getSqlDataCacheKey(string a_sql_key, ParameterRow a_row, SqlParameterRow a_sql_row, int a_max_record)
		{
			return "<key>"+a_sql_key+"</key><param>"+( (a_row==null)?"null":a_row.toDataString() )+"</param><sqlparam>"+
				( (a_sql_row==null)?"null":a_sql_row.toDataString() ) +"</sqlparam><max_record>"+a_max_record+"</max_record>";
		}

		/// <summary>
		/// Schema keys leave out the ParameterRow, so one schema is shared across different
		/// parameter values for the same SQL key and replacement row.
		/// </summary>
		private string getSqlSchemaCacheKey(string a_sql_key, SqlParameterRow a_sql_row)
		{
			return "<key>"+a_sql_key+"</key><sqlparam>"+
				( (a_sql_row==null)?"null":a_sql_row.toDataString() ) +"</sqlparam>";
		}
		private string getLookupDataCacheKey(string a_lookup_key, ParameterRow a_row, SqlParameterRow a_sql_row)
		{
			return "<key>"+a_lookup_key+"</key><param>"+( (a_row==null)?"null":a_row.toDataString() )+"</param><sqlparam>"+
				( (a_sql_row==null)?"null":a_sql_row.toDataString() ) +"</sqlparam>";
		}
		private string getLookupSchemaCacheKey(string a_lookup_key, SqlParameterRow a_sql_row)
		{
			return "<key>"+a_lookup_key+"</key><sqlparam>"+
				( (a_sql_row==null)?"null":a_sql_row.toDataString() ) +"</sqlparam>";
		}
		#region IDBEngine Members

		public int executeTransaction(Transaction a_tran)
		{
			return dbEngine.executeTransaction(a_tran);
		}

        public void executeTransactionAsync(Transaction a_tran)
        {
            // Returns as soon as the work item is queued; the caller gets neither the affected
            // count nor any exception.
            ThreadPool.QueueUserWorkItem(funcExecuteTransactionAsync, a_tran);
        }

        private void executeTransactionAsyncFunc(Object a_tran)
        {
            try
            {
                executeTransaction((Transaction)a_tran);
            }
            catch (Exception e)
            {
                // Catching here keeps a failed transaction from escaping onto the thread-pool
                // thread; the error is only logged.
                Library.errHandle(this, e);
            }
        }

        public DataTable retrieveTable(string a_key, ParameterRow a_row)
		{
			return retrieveTable(a_key, a_row, null);
		}
		
		public DataTable retrieveTable(string a_key, ParameterRow a_row,SqlParameterRow a_sql_param)
		{
			return retrieveTable(a_key, a_row, a_sql_param,0);
		}

		/// <summary>
		/// Table data is never cached here; sqlDataCache and getSqlDataCacheKey are not used.
		/// </summary>
		public DataTable retrieveTable(string a_key, ParameterRow a_row, SqlParameterRow a_sql_param, int a_max_record)
		{
            return dbEngine.retrieveTable(a_key, a_row, a_sql_param, a_max_record);
		}

		public DataTable retrieveTableSchema(string a_key)
		{
			return retrieveTableSchema(a_key, null);
		}

		public DataTable retrieveTableSchema(string a_key, SqlParameterRow a_sql_param)
		{
			string cacheKey=getSqlSchemaCacheKey(a_key, a_sql_param);
			// A stored null counts as a miss, so a schema that the inner engine returns as null is
			// fetched again on every call.
			DataTable dataCache=(DataTable)sqlSchemaCache[cacheKey];
			if (dataCache==null)
			{
				dataCache=dbEngine.retrieveTableSchema(a_key, a_sql_param);
				sqlSchemaCache[cacheKey]=dataCache;
				// The first caller receives the same instance that was stored; only later hits get
				// a Copy.
				return dataCache;
			}
			else
			{
				return dataCache.Copy();
			}
		}

		public DateTime getSysDate()
		{
			return dbEngine.getSysDate();
		}

		public DateTime getSysDateTime()
		{
			return dbEngine.getSysDateTime();
		}

		public string newSeqGuid()
		{
			return dbEngine.newSeqGuid();
		}

		public DataSet initControlDataSet(string a_control_key)
		{
			return dbEngine.initControlDataSet(a_control_key);
		}

		public DataSet retrieveControlDataSet(string a_control_key, ParameterRow a_row)
		{
			return dbEngine.retrieveControlDataSet(a_control_key, a_row);
		}

		public string getControlValidationRule(string a_control_key)
		{
			return dbEngine.getControlValidationRule(a_control_key);
		}
		private void debugOut(Object a_msg, params Object[] a_param)
		{
			Library.debugOut(this, a_msg, a_param);
		}

		public DataTable retrieveLookupTable(string a_lookup_key, ParameterRow a_row, SqlParameterRow a_sql_param)
		{

			// lookup throws for an unknown key, so an undefined lookup fails before any database
			// call.
			DataRow row=ClientInfo.lookup(a_lookup_key);
			string cache=row["cache"].ToString();

			// Only the exact string Y turns caching on; any other value, including lowercase y,
			// goes straight to the inner engine.
			bool use_cache=cache=="Y";
			if (use_cache)
			{
				string cacheKey=getLookupDataCacheKey(a_lookup_key, a_row, a_sql_param);
				DataTable dataCache=(DataTable)lookupDataCache[cacheKey];
				if (dataCache==null)
				{
					dataCache=dbEngine.retrieveLookupTable(a_lookup_key, a_row, a_sql_param);
					lookupDataCache[cacheKey]=dataCache;
					// Unlike the schema paths, even the first caller gets a Copy, so callers such
					// as ClientInfo.lookupTable can rewrite rows without altering the stored
					// table.
					return dataCache.Copy();
				}
				else
				{
					return dataCache.Copy();
				}
			}
			else
				return dbEngine.retrieveLookupTable(a_lookup_key, a_row, a_sql_param);
		}

		public DataTable retrieveLookupTableSchema(string a_lookup_key, SqlParameterRow a_sql_param)
		{
			string cacheKey=getLookupSchemaCacheKey(a_lookup_key, a_sql_param);
			DataTable dataCache=(DataTable)lookupSchemaCache[cacheKey];
			if (dataCache==null)
			{
				dataCache=dbEngine.retrieveLookupTableSchema(a_lookup_key, a_sql_param);
				lookupSchemaCache[cacheKey]=dataCache;
				return dataCache;
			}
			else
			{
				return dataCache.Copy();
			}
		}

		public void removeTableCache(string a_sql_key, ParameterRow a_row)
		{
			// Forwarded only; the lookup and schema dictionaries in this object are left as they
			// are.
			dbEngine.removeTableCache(a_sql_key, a_row);
		}

		#endregion

		#region IDBEngine Members


        public ReportCriteria retrieveReportCriteria(string a_report_key, string a_lang)
		{
			return dbEngine.retrieveReportCriteria(a_report_key, a_lang);
		}

		#endregion

        #region IDBEngine Members


        public DataTable retrieveControlMasterInfo(string a_control_key)
        {
            return dbEngine.retrieveControlMasterInfo(a_control_key);
        }
        #endregion

        #region IDBEngine Members


        public void backupDb()
        {
            dbEngine.backupDb();
        }

        #endregion
    }
}
