using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace TSSAdvancedUI
{
    public class AdvancedCursors
    {
        #region Creation Function

        [DllImport("User32.dll", EntryPoint = "LoadCursorFromFile")]
        private static extern IntPtr LoadCursorFromFile(string str);

        /// <summary>
        /// Returns null when the cursor file cannot be loaded, so callers need a fallback.
        /// </summary>
        private static Cursor Create(string filename)
        {
            IntPtr ptr = LoadCursorFromFile(filename);
            if (!IntPtr.Zero.Equals(ptr))
                return new Cursor(ptr);
            return null;
        }

        #endregion

        #region Property WaitCursor

        // return the animated wait cursor, or the standard one when it could not be loaded
        public static Cursor WaitCursor => g_wait ?? Cursors.WaitCursor;

        // the animated wait cursor
        private static Cursor g_wait = Create("3dobusy1.ani");

        #endregion
    }
}
