/*
 * Builds the About dialog: it lists every assembly loaded in the current application domain with
 * its name, version and location, then shows the version of the assembly that contains this form.
 * The constructor does all the work after InitializeComponent, because the list view and the
 * version label exist only after that call.
 */
using System;
using System.Windows.Forms;
using Reflection = System.Reflection;

namespace Demetra
{
    public partial class FormAbout :  Nevron.UI.WinForm.Controls.NForm
    {
        private Nevron.UI.WinForm.Controls.NButton nButtonOK;
        private Nevron.UI.WinForm.Controls.NGroupBox nGroupBox1;
        private Nevron.UI.WinForm.Controls.NListView nListViewAss;
        private Nevron.UI.WinForm.Controls.NGroupBox nGroupBox2;
        private ColumnHeader columnHeader3;
        private ColumnHeader columnHeader4;
        private ColumnHeader columnHeader5;
        private Nevron.UI.WinForm.Controls.NRichTextLabel nRichTextLabel2;
        private Nevron.UI.WinForm.Controls.NRichTextLabel nRichTextLabelVersion;
        private Nevron.UI.WinForm.Controls.NRichTextLabel nRichTextLabel1;
        private PictureBox pictureBox1;

        public FormAbout()
		{
            InitializeComponent();

            ListViewItem item;
            // GetAssemblies returns a snapshot taken when the form is built, so assemblies loaded
            // after the dialog opens do not appear in the list.
            foreach (Reflection.Assembly ass in AppDomain.CurrentDomain.GetAssemblies())
            {
                // Location is an empty string for in-memory assemblies and not supported for dynamic
                // ones, so those rows show a blank location cell.
                item = new ListViewItem(new string[] { ass.GetName().Name, ass.GetName().Version.ToString(), ass.IsDynamic ? "" : ass.Location } );
                nListViewAss.Items.Add(item);
            }
            // GetExecutingAssembly gives the assembly holding this code, which is not necessarily
            // the process entry assembly.
            Reflection.Assembly assembly = Reflection.Assembly.GetExecutingAssembly();
            Reflection.AssemblyName assName = assembly.GetName();
            Version assVersion = assName.Version;

            string version = "Version : " + assVersion.ToString();

            this.nRichTextLabelVersion.Text = version;
		}

	}
}
