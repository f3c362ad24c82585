using System.Windows.Forms;

namespace lib.ui.control
{
	/// <summary>
	/// A panel that passes initializeUI on to the controls inside it.
	/// </summary>
	public class UIPanel : Panel, UIControl
	{
		public UIPanel()
		{
		}

		public virtual void initializeUI()
		{
			foreach (Control control in Controls)
			{
				UIControl ui=control as UIControl;
				if (ui!=null)
					ui.initializeUI();
			}
		}
	}
}
