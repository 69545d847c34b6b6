/*
 * Singleton strategy that gives every grid view the same nine menu commands and binds them to
 * whichever TSGridView was last passed to UpdateCommands. UpdateCommands has to run before a
 * click: it stores the control in activeDoc and enables Copy and Remove only when the grid has a
 * selection. Each click handler acts on activeDoc once and then clears it, so a second click
 * without another UpdateCommands call does nothing.
 */
using System;
using Nevron.UI.WinForm.Controls;
using TSGrid;
using System.Windows.Forms;

namespace Demetra
{
    internal sealed class TSGridViewActiveDocStrategy : IActiveDocStrategy
    {
        #region IActiveDocStrategy pattern

        /// <summary>
        /// Shared command objects built once. Copy all, Transpose and Print set BeginGroup, which
        /// splits the commands into four groups: Copy, Remove and Paste; Copy all and Remove all;
        /// Transpose, Reverse chronology and Properties; and Print.
        /// </summary>
        private NCommand copyCmd, removeCmd, pasteCmd, copyAllCmd,
            removeAllCmd, transposeCmd, reverseCmd, propCmd, printCmd;
        /// <summary>
        /// Order returned by GetCommands for every control.
        /// </summary>
        private NCommand[] allCmds;
        /// <summary>
        /// Target of the next click. UpdateCommands sets it, and every handler resets it to null
        /// after acting. It is also null whenever the last control passed in was not a TSGridView.
        /// </summary>
        private TSGridView activeDoc;

        private TSGridViewActiveDocStrategy()
        {
            copyCmd = new NCommand();
            copyCmd.Properties.Text = "&Copy";
            copyCmd.Click += (sender, e) =>
            {
                // Ignores the click when no grid is bound or an earlier click already used the
                // binding.
                if (activeDoc == null)
                    return;
                activeDoc.Copy();
                activeDoc = null;
            };
            removeCmd = new NCommand();
            removeCmd.Properties.Text = "&Remove";
            removeCmd.Click += (sender, e) =>
            {
                if (activeDoc == null)
                    return;
                activeDoc.Remove();
                activeDoc = null;
            };
            pasteCmd = new NCommand();
            pasteCmd.Properties.Text = "&Paste";
            pasteCmd.Click += (sender, e) => {
                if (activeDoc == null)
                    return;
                activeDoc.Paste();
                activeDoc = null;
            };
            copyAllCmd = new NCommand();
            copyAllCmd.Properties.Text = "Copy &all";
            copyAllCmd.Properties.BeginGroup = true;
            copyAllCmd.Click += (sender, e) => {
                if (activeDoc == null)
                    return;
                activeDoc.CopyAll();
                activeDoc = null;
            };
            removeAllCmd = new NCommand();
            removeAllCmd.Properties.Text = "Remove al&l";
            removeAllCmd.Click += (sender, e) => {
                if (activeDoc == null)
                    return;
                activeDoc.Clear();
                activeDoc = null;
            };
            transposeCmd = new NCommand();
            transposeCmd.Properties.Text = "&Transpose";
            transposeCmd.Properties.BeginGroup = true;
            transposeCmd.Click += (sender, e) => {
                if (activeDoc == null)
                    return;
                activeDoc.Transpose();
                activeDoc = null;
            };
            reverseCmd = new NCommand();
            reverseCmd.Properties.Text = "Re&verse chronology";
            reverseCmd.Click += (sender, e) =>
            {
                if (activeDoc == null)
                    return;
                activeDoc.ReverseChronology();
                activeDoc = null;
            };
            propCmd = new NCommand();
            propCmd.Properties.Text = "Proper&ties";
            propCmd.Click += prop_Click;
            printCmd = new NCommand();
            printCmd.Properties.Text = "&Print";
            printCmd.Properties.BeginGroup = true;
            printCmd.Click += (sender, e) => {
                if (activeDoc == null)
                    return;
                activeDoc.Print();
                activeDoc = null;
            };
            allCmds = new NCommand[] { copyCmd, removeCmd, pasteCmd, copyAllCmd,
                removeAllCmd, transposeCmd, reverseCmd, propCmd, printCmd };
        }

        /// <summary>
        /// Ignores the control and returns the shared array, so every grid gets the same NCommand
        /// instances, and any change to the array shows up in all later calls.
        /// </summary>
        public NCommand[] GetCommands(Control control)
        {
            return allCmds;
        }

        /// <summary>
        /// Opens a modal property editor for the bound grid and clears the binding once the editor
        /// closes.
        /// </summary>
        private void prop_Click(object sender, CommandEventArgs e)
        {
            if (activeDoc == null)
                return;
            NForm frm = new NForm();
            PropertyGrid g = new PropertyGrid();
            g.Dock = DockStyle.Fill;
            // BrowsableAttributes makes the PropertyGrid show only properties tagged with
            // Category("TSGridView") and hide all the others.
            g.BrowsableAttributes = new System.ComponentModel.AttributeCollection(
                new Attribute[] { new System.ComponentModel.CategoryAttribute("TSGridView") }
            );
            g.SelectedObject = activeDoc;
            frm.Controls.Add(g);
            // ShowDialog blocks until the form closes, so activeDoc is cleared only after the user
            // finishes editing.
            frm.ShowDialog();
            activeDoc = null;
        }

        #endregion

        public void UpdateCommands(Control control)
        {
            // This assignment comes before the type check, so passing any non-grid control unbinds
            // the commands, and the null check below then skips the enable update.
            activeDoc = control as TSGridView;
            var gridview = control as TSGridView;
            if (gridview == null)
                return;
            // Only Copy and Remove depend on the selection; every other command keeps its current
            // Enabled state.
            var selection = activeDoc.HasSelection;
            copyCmd.Enabled = selection;
            removeCmd.Enabled = selection;
        }

        /// <summary>
        /// Single shared instance; the private constructor means the commands are built only this
        /// once.
        /// </summary>
        public static readonly TSGridViewActiveDocStrategy Instance = new TSGridViewActiveDocStrategy();
    }
}
