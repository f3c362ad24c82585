// Stands in for the application server's named statements (not in this repository): one line
// per key the client sends, over the tables of the data file. Filters are DataTable filters
// whose @names are the ParameterRow's parameters.
namespace appserver
{
	public partial class DBEngine
	{
		private void registerKeys()
		{
			// start: ClientInfo, UIMainForm
			query("ClientInfo.GetBaseCcy", "currency", "base_ccy='Y'", null);
			query("SystemFeature.Get", "system_feature", null, null);
			query("SystemSetting.Get", "system_setting", null, null);
			query("UIMainForm.GetUserSettings", "user_setting", "user_code=@a_user_code", "desktop, setting_name");
			delete("UIMainForm.DeleteUserSettings", "user_setting", "user_code=@a_user_code");

			// area: maintenance (issue 7)


			// area: admin screens (issue 8)


			// area: backup, clock, dial, fax (issue 9)


			// area: reports and news (issue 10)


			// area: interface files (issue 11)
			query("UIViewInterfaceFile.GetUploadStatus", "ifc_upload", null, "seq");
			query("UIViewInterfaceFile.GetExportStatus", "ifc_export", null, "seq");
			query("UIViewInterfaceFile.GetLog", "ifc_log", "log_date=@today", "log_id");
			query("UIViewInterfaceFile.GetExportParams", "ifc_export_param", "seq=@seq", "param_key");
			statements["UIViewInterfaceFile.SetUploadFile"]=setColumns("ifc_upload", "seq=@seq", "upload_files");
			statements["UIViewInterfaceFile.SetUploadTime"]=setColumns("ifc_upload", "seq=@seq", "upload_time");
			statements["UIViewInterfaceFile.SetExportFile"]=setColumns("ifc_export", "seq=@seq", "download_files");
			statements["UIViewInterfaceFile.SetExportTime"]=setColumns("ifc_export", "seq=@seq", "download_time");
			statements["UIViewInterfaceFile.UpdateExportParams"]=setColumns("ifc_export_param", "seq=@seq and param_key=@param_key", "param_value");
			queries["UIViewInterfaceFile.PNSUpload"]=(QueryHandler)processUpload;
			queries["UIViewInterfaceFile.PNSExport"]=(QueryHandler)runExport;
			query("UIViewInterfaceFileUpload.GetStatus", "ifc_upload", null, "seq");
			query("UIViewInterfaceFileUpload.GetLog", "ifc_log", "log_date=@today", "log_id");
			query("UIViewInterfaceFileUpload.GetDownloadInfo", "ifc_export", "download_key=@download_key", null);
			query("UIViewInterfaceFileUploadProcess.CheckProcessed", "ifc_upload", "seq=@seq and process_time>=upload_time", null);
			queries["UIViewInterfaceFileUploadProcess.GetUploadCount"]=(QueryHandler)uploadCount;


			// area: main window (issue 5)

		}
	}
}
