/*
 * Hosts a given control, docked to fill, in a small sizable tool window, and can attach a handler
 * to the main form's browser selection event. The static constructor builds one shared skin from
 * the application's main skin with a smaller caption, and every instance applies it. Activation
 * stores the window in Current, and closing detaches the handler and clears Current if it still
 * points here. Connect and DisConnect check m_connected, so the handler is added or removed at
 * most once.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using Nevron.UI.WinForm.Controls;

namespace Demetra
{
	/// <summary>
    /// Base class for the tools of Demetra+ that are used as boards
	/// </summary>
	public partial class DemetraTool : NForm
	{
        /// <summary>
        /// Stays null if no main skin exists when the type is first used, and each tool then gets a
        /// null Skin.
        /// </summary>
        static NSkin ToolSkin;

        static DemetraTool()
        {
            NSkinManager skinManager = NSkinManager.Instance;
            NSkin mainSkin = skinManager.Skin;
            if( mainSkin != null )
            {
                // Caption changes are made on this separate NSkin instance, not on the main skin
                // object.
                ToolSkin = new NSkin();
                ToolSkin.Copy( mainSkin );

                // Any exception while adjusting the caption is swallowed, leaving the skin as far
                // as it got.
                try
                {
                    NFrameAppearance frameAppearance = ToolSkin.GetFrameAppearance();
                    if( frameAppearance != null )
                    {
                        frameAppearance.CaptionHeight = 20;
                        Font baseFont = frameAppearance.CaptionFont;
                        // Keeps the caption font family and sets its size to 7.5 points, the same
                        // size as the form font in InitializeComponent.
                        Font toolFont = new Font( baseFont.FontFamily, 7.5F );
                        frameAppearance.CaptionFont = toolFont;
                    }
                }
                catch
                {
                }
            }
        }

        public static DemetraTool Current;
        public PrileRix.TSEventUI Connection;
        public DemetraTool(Control ctrl, string label, Size size)
        {
			// 
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            Controls.Add(ctrl);
            ctrl.Dock = DockStyle.Fill;
            Text = label;
            Size = size;

            this.FormClosed += new FormClosedEventHandler(DemetraTool_FormClosed);
            this.Activated += new EventHandler(DemetraTool_Activated);
            Skin = ToolSkin;
        }

        void DemetraTool_Activated(object sender, EventArgs e)
        {
            Current = this;
        }
        private bool m_connected = false;
        public bool IsConnected {
            get {return m_connected;}
        }
        public void Connect()
        {
            // Without this check, a second Connect would subscribe again and the handler would run
            // twice per selection.
            if (m_connected || Connection == null)
                return;
            Form1.Current().Browsers.SelectedTS += Connection;
            m_connected = true;
        }
        void DemetraTool_FormClosed(object sender, FormClosedEventArgs e)
        {
            DisConnect();
            // Another tool may have been activated since; only this window's own entry is cleared.
            if (Current == this)
                Current = null;
        }

        public void DisConnect()
        {
            // Also covers the case where Connect returned early because Connection was null.
            if (!m_connected)
                return;
            Form1.Current().Browsers.SelectedTS -= Connection;
            m_connected = false;
        }
	}
}
