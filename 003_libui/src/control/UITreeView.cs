/*
 * Tree view that keeps its check boxes consistent: checking a node checks every descendant and
 * every ancestor, while unchecking clears only the descendants. The isCheckingNode flag is shared
 * by the check cascade and initTree. Their own Checked assignments raise AfterCheck again, and the
 * flag stops those from starting nested cascades. initTree recomputes parent checks from the
 * leaves upward, and getAllChildTreeNodes flattens the whole tree into one list.
 */
#region

using System.Collections;
using System.Windows.Forms;

#endregion

namespace lib.ui.control
{
    /// <summary>
    ///     Summary description for UITreeView.
    /// </summary>
    [global::System.Drawing.ToolboxBitmap(typeof (TreeView))]
    public class UITreeView : TreeView
    {
        /// <summary>
        /// True while this class itself is setting Checked; OnAfterCheck skips its cascade while it
        /// is set.
        /// </summary>
        private bool isCheckingNode = false;

        public UITreeView() {}

        private void debugOut(object a_msg, params object[] a_param)
        {
            lib.util.Library.debugOut(this, a_msg, a_param);
        }

        protected override void OnAfterCheck(TreeViewEventArgs e)
        {
            if (!isCheckingNode)
            {
                try
                {
                    isCheckingNode = true;
                    // Example: in A>B>C, checking B checks C and then its ancestor A; unchecking B
                    // clears C but leaves A checked.
                    setChildNodesChecked(e.Node, e.Node.Checked);
                    if (e.Node.Checked)
                        setParentNodesChecked(e.Node, e.Node.Checked);
                }
                finally
                {
                    isCheckingNode = false;
                }
            }
            // Reached on every check change, including the nested ones raised by the cascade, so
            // AfterCheck subscribers are told about each node.
            base.OnAfterCheck(e);
        }

        private void setChildNodesChecked(TreeNode a_node, bool a_checked)
        {
            foreach (TreeNode nodeChild in a_node.Nodes)
            {
                nodeChild.Checked = a_checked;
                setChildNodesChecked(nodeChild, a_checked);
            }
        }

        private void setParentNodesChecked(TreeNode a_node, bool a_checked)
        {
            // Walks up to the root and sets each ancestor in turn; it stops at the first node
            // without a Parent.
            for (var node = a_node; node.Parent != null; node = node.Parent)
                node.Parent.Checked = a_checked;
        }

        public IList getAllChildTreeNodes()
        {
            return getAllChildTreeNodes(Nodes);
        }

        /// <summary>
        /// Depth-first, with each parent before its descendants: roots A(B(C)) and D give A, B, C,
        /// D. An empty collection gives an empty list.
        /// </summary>
        private IList getAllChildTreeNodes(TreeNodeCollection a_nodes)
        {
            IList list = new ArrayList();
            foreach (TreeNode node in a_nodes)
            {
                list.Add(node);
                foreach (TreeNode descendant in getAllChildTreeNodes(node.Nodes))
                    list.Add(descendant);
            }
            return list;
        }

        public void initTree()
        {
            foreach (TreeNode node in Nodes)
            {
                setChildTreeNodeVisibility(node);
            }
        }

        /// <summary>
        /// Post-order: children are recomputed first, then a node with children is checked only if
        /// at least one direct child is checked. Leaves keep their state.
        /// </summary>
        private void setChildTreeNodeVisibility(TreeNode a_node)
        {
            if (a_node.Nodes.Count > 0)
            {
                var atleastOneChildChecked = false;
                foreach (TreeNode child in a_node.Nodes)
                {
                    setChildTreeNodeVisibility(child);
                    if (child.Checked)
                        atleastOneChildChecked = true;
                }
                try
                {
                    isCheckingNode = true;
                    a_node.Checked = atleastOneChildChecked;
                }
                finally
                {
                    isCheckingNode = false;
                }
            }
        }
    }
}
