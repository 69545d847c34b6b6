using log4net.Appender;
using log4net.Core;
using System.Windows.Forms;

namespace Demetra
{
    /// <summary>
    /// A log4net appender that sends the logging events to a tree view
    /// </summary>
    public class TreeViewAppender : ControlAppender<TreeView>
    {
        /// <param name="control">The tree view to populate</param>
        public TreeViewAppender(TreeView control) : base(control)
        {
        }

        protected override void UpdateControl(LoggingEvent evt)
        {
            // If the node for the logger doesn't exist, create it
            TreeNode parent = control.Nodes.ContainsKey(evt.LoggerName) ? control.Nodes[evt.LoggerName] : null;

            if(parent == null)
            {
                parent = new TreeNode();
                // Name is the key that ContainsKey looks up, so it must equal the logger name, or
                // a new parent node would be created for every event.
                parent.Name = parent.Text = evt.LoggerName;
                control.Nodes.Add(parent);
            }

            // Always add a node for each event
            TreeNode node = new TreeNode();
            // This uses the raw message and a timestamp formatted by the current culture, not the
            // appender's layout.
            node.Text = evt.TimeStamp + " " + evt.RenderedMessage;
            parent.Nodes.Add(node);
        }
    }
}
