// Stand-in for Syncfusion.TreeView.Engine (TreeViewNode): one item of a tree view with its child nodes, level and expanded state.
using System.Collections.Generic;

namespace Syncfusion.TreeView.Engine
{
    public class TreeViewNode
    {
        internal TreeViewNode(object content, int level)
        {
            Content = content;
            Level = level;
        }

        public object Content { get; }
        public int Level { get; }
        public bool IsExpanded { get; internal set; }
        public bool HasChildNodes => ChildNodes.Count > 0;
        internal List<TreeViewNode> ChildNodes { get; } = new List<TreeViewNode>();
    }
}
