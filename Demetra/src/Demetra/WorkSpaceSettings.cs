/*
 * Holds workspace options: whether the last workspace loads automatically and the color used for
 * the active item. The persisted fields are edited through staging copies. Initialize loads the
 * staging copies, and Commit stores them back and asks the attached control, if any, to refill its
 * tree.
 */
namespace Demetra
{
    using Nevron.UI;
    using Nevron.UI.WinForm.Controls;
    using Nevron.UI.WinForm.Docking;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Windows.Forms;
    using System.Xml.Serialization;
    
    [Serializable]
    public class WorkSpaceSettings
    {
        internal WorkspaceControl m_Ctrl;

        private bool m_NewAutoLoad;

        [Category("General")]
        [Description("Auto loading of the last workspace")]
        [XmlIgnore]
        public bool AutoLoad
        {
            get
            {
                return m_NewAutoLoad;
            }
            set
            {
                m_NewAutoLoad = value ;
            }
        }

        internal void Initialize()
        {
            m_NewActiveColor = m_ActiveColor;
            m_NewAutoLoad = m_AutoLoad;
        }

        internal void Commit()
        {
            this.m_ActiveColor = m_NewActiveColor;
            this.m_AutoLoad = m_NewAutoLoad ;
            // Runs after both values are stored, so the control refills its tree with the
            // committed settings.
            NotifyCtrl();
        }

        [Browsable(false)]
        public bool m_AutoLoad = true;

        /// <summary>
        /// XmlSerializer skips this internal field; IActiveColor carries the color as a 32-bit ARGB
        /// integer instead, so Color.Blue is stored as -16776961.
        /// </summary>
        internal Color m_ActiveColor = Color.Blue;
        private Color m_NewActiveColor = Color.Blue;

        private static readonly log4net.ILog LOGGER = log4net.LogManager.GetLogger(typeof(WorkspaceControl));

        public WorkSpaceSettings()
        {
            // Initialize runs here with the field defaults; after deserialization the loaded
            // values reach the editable copies only when Initialize runs again.
            Initialize();
        }

        public WorkSpaceSettings(WorkspaceControl ctrl)
        {
            m_Ctrl = ctrl;
            Initialize();
        }

        private void NotifyCtrl()
        {
            if (m_Ctrl != null)
            {
                m_Ctrl.FillTree() ;
            }
        }

        [Browsable(false)]
        public int IActiveColor
        {
            get
            {
                return m_ActiveColor.ToArgb() ;
            }
            set
            {
                // Setting IActiveColor while loading updates only the persisted color, not the
                // value shown in the grid.
                m_ActiveColor = Color.FromArgb( value ) ;
            }
        }
        [Category("Appearance")]
        [Description("Color for Active Item")]
        [XmlIgnore]
        public Color ActiveColor
        {
            get
            {
                return m_NewActiveColor ;
            }
            set
            {
                m_NewActiveColor = value ;
            }
        }
    }
}
