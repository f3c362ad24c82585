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
			registerReportKeys();


			// area: interface files (issue 11)


			// area: main window (issue 5)

		}
	}
}
