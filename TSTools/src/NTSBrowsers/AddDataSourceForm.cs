/*
 * Dialog for entering a new data source's settings: the caller puts a settings object into
 * Properties, the property grid edits it, and the caller reads it back after the dialog closes
 * with OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Nevron.UI.WinForm.Controls;

namespace NTSBrowsers
{
    public partial class AddDataSourceForm : NForm
    {
        public AddDataSourceForm()
        {
            InitializeComponent();

            // Adapting the property grid to datasources editor
            Icon = System.Drawing.Icon.FromHandle(TSTools.Properties.Resources.add.GetHicon());
            propertyGrid1.PropertySort = PropertySort.NoSort;
            propertyGrid1.ToolbarVisible = false;
        }

        public Object Properties
        {
            get { return propertyGrid1.SelectedObject; }
            set { propertyGrid1.SelectedObject = value; }
        }
    }
}
