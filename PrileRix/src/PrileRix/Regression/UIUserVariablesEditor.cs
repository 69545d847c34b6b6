/*
 * Property-grid editor that opens a modal list picker over the names of the active context's
 * variables. The picker is preselected with the property's current string array.
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.Linq;
using PrileRix;
using CylaTec.TimeSeries.SimpleTS.Regression;
using CylaTec.Design;
using CylaTec.TimeSeries.SimpleTS.Data;

namespace PrileRix.Regression
{
	public class UIUserVariablesEditor : UITypeEditor
	{

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            
            // Without a context, instance or provider it returns null rather than the incoming
            // value.
            if (context == null || context.Instance == null || provider == null)
                return null;
            
            IWindowsFormsEditorService srv;
            srv = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            // The current array is read through the property descriptor instead of the value
            // argument.
            object instance = context.PropertyDescriptor.GetValue(context.Instance);
            string[] uvars = instance as string[];

            ListSelectorDlg dlg = new ListSelectorDlg();
            dlg.Set(TSContext.ActiveContext.Variables.Names(), uvars);


            if (srv.ShowDialog(dlg) == DialogResult.OK)
            {
                // OK returns the selection as a new array. Any other result falls through to the
                // base editor, which returns the incoming value unchanged.
                return dlg.Selection.ToArray();
            }

            return base.EditValue(context, provider, value);
        }


        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

	}
}
