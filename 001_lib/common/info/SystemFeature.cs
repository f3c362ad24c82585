using System;
using System.Collections;

namespace lib.info
{
	/// <summary>
	/// The system's optional features, from the feature_key / feature_value rows of
	/// SystemFeature.Get; a feature is on when its value is "Y".
	/// </summary>
	public class SystemFeature
	{
		private IDictionary features;

		public SystemFeature(IDictionary a_features)
		{
			features=a_features;
		}

		private bool isOn(string a_key)
		{
			return "Y".Equals(features[a_key]);
		}

		public bool SaveMainFormSetting
		{
			get { return isOn("SaveMainFormSetting"); }
		}

		public bool PdfReporting
		{
			get { return isOn("PdfReporting"); }
		}
	}
}
