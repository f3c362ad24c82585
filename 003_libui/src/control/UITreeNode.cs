using System.Windows.Forms;

namespace lib.ui.control
{
	/// <summary>
	/// A tree node that carries the code of its function in id (empty for a folder).
	/// </summary>
	public class UITreeNode : TreeNode
	{
		public string id=null;

		public UITreeNode()
		{
		}
	}
}
