using System;
using System.Drawing.Design;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Collections.Generic;
using System.Linq;
using CylaTec.TimeSeries.SimpleTS.Regression;
using PrileRix.LORSAVAN;

namespace PrileRix.TramoSeats
{
    /// <summary>
    /// Custom outliers editor which also works for TramoSeatsSpecProperties
    /// </summary>
	public class CustomTramoSeatsOutliersEditor : UITypeEditor
	{
		/// <summary>
		/// Create a drop down
		/// </summary>
		/// <param name="context">Context</param>
		/// <param name="provider">Provider</param>
		/// <param name="value">Value</param>
		/// <returns>object or null</returns>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// Without a context instance or a service provider there is nothing to edit, so the
			// property value is cleared to null rather than left as it was.
			if (context == null || context.Instance == null || provider == null)
			{
				return null;
			}

            // get the service
			var editorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

            // Only RegressionSpecProperties carries a time domain; any other owner falls through
            // to the month-based dialog further down.
            var ts = context.Instance as RegressionSpecProperties;

            var o = context.PropertyDescriptor.GetValue(context.Instance);

            // A value that is not an OutlierDefinition array becomes null here, and both dialogs
            // then open with no outliers.
            var current = o as OutlierDefinition[];

            // if a ts is given, we use the time series based Dialog
            if (ts != null && ts.Domain != null)
            {
                var dlgCust = new CustomOutliersEditor2();
                dlgCust.Set(ts.Domain, current);

                if (editorService.ShowDialog(dlgCust) == DialogResult.OK)
                {
                    var outliers = dlgCust.Outliers;

                    // An empty list is stored as null, not as an empty array, so having no
                    // outliers always reads back as null.
                    if (outliers.Count == 0)
                    {
                        return null;
                    }
                    return outliers.ToArray();
                }

                // On cancel the result comes from the base editor rather than from value.
                return base.EditValue(context, provider, value);
            }

            // else we use the month-based dialog
            var dlg = new CustomOutliersEditor(12);

            // The existing outliers are added to the dialog's own list, so the dialog opens with
            // the current set.
            if (current != null)
            {
                dlg.Outliers.AddRange(current);
            }

			if (editorService.ShowDialog(dlg) == DialogResult.OK)
			{
                if (dlg.Outliers.Count == 0)
                {
                    return null;
                }
                return dlg.Outliers.ToArray();
			}

			return base.EditValue(context, provider, value);
		}

		/// <summary>
		/// Dropdown style
		/// </summary>
		/// <param name="context">The context</param>
		/// <returns>UITypeEditorEditStyle</returns>
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}
	}
}
