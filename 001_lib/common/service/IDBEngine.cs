/*
 * Declares the data calls a client makes on the server. Each read names a key the server keeps and
 * passes its values in a ParameterRow, with an optional SqlParameterRow for named text
 * replacements and the lookup condition mode. Writes go together in one Transaction.
 */
using System;
using System.Data;

using lib.data;

namespace lib.service
{
	/// <summary>
	/// The application server's data access: named statements, lookups, control data sets and
	/// transactions.
	/// </summary>
	public interface IDBEngine
	{
		/// <summary>
		/// Several Transaction objects can go in one call once joined by
		/// Transaction.mergeTransactions, which keeps each one's work in order.
		/// </summary>
		int executeTransaction(Transaction a_tran);
		void executeTransactionAsync(Transaction a_tran);
		DataTable retrieveTable(string a_key, ParameterRow a_row);
		DataTable retrieveTable(string a_key, ParameterRow a_row, SqlParameterRow a_sql_param);
		DataTable retrieveTable(string a_key, ParameterRow a_row, SqlParameterRow a_sql_param, int a_max_record);
		DataTable retrieveTableSchema(string a_key);
		DataTable retrieveTableSchema(string a_key, SqlParameterRow a_sql_param);
		DateTime getSysDate();
		DateTime getSysDateTime();
		string newSeqGuid();
		DataSet initControlDataSet(string a_control_key);
		DataSet retrieveControlDataSet(string a_control_key, ParameterRow a_row);
		/// <summary>
		/// The script text the client compiles into an IDataTableValidator for that control.
		/// </summary>
		string getControlValidationRule(string a_control_key);
		DataTable retrieveLookupTable(string a_lookup_key, ParameterRow a_row, SqlParameterRow a_sql_param);
		DataTable retrieveLookupTableSchema(string a_lookup_key, SqlParameterRow a_sql_param);
		void removeTableCache(string a_sql_key, ParameterRow a_row);
		ReportCriteria retrieveReportCriteria(string a_report_key, string a_lang);
		DataTable retrieveControlMasterInfo(string a_control_key);
		void backupDb();
	}
}
