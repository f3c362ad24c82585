using lib.data;

namespace lib.info
{
	/// <summary>
	/// Summary description for IClientSetupSetting.
	/// </summary>
	public interface IClientSetupSetting
	{
		/// <summary>
		/// Runs after CurrentDBEngine has been created.
		/// </summary>
		void initSetupSetting();
	}
}
