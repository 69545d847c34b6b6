/*
 * Modal property-grid editor for arrays of OutlierDefinition. When the edited object is a
 * RegressionSpecProperties with a domain, it uses CustomOutliersEditor2 bound to that domain.
 * Otherwise it uses CustomOutliersEditor preloaded with the current outliers. OK with no outliers
 * gives null rather than an empty array, and Cancel returns the incoming value through the base
 * editor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using CylaTec.TimeSeries.SimpleTS.Regression;
using CylaTec.TimeSeries.SimpleTS.Series;
using PrileRix.Regression;

namespace PrileRix.LORSAVAN
{
  public class CustomX13OutliersEditor: UITypeEditor
  {
    public override object EditValue(ITypeDescriptorContext context, 
                                     IServiceProvider provider, 
                                     object value)
    {
      // Missing context, instance or provider returns null to the grid.
      if (context == null || 
          context.Instance == null ||
          provider == null)
      {
        return null;
      }
      IWindowsFormsEditorService svc =
        (IWindowsFormsEditorService) provider.GetService(typeof(IWindowsFormsEditorService));

      // This is null when the grid edits some other type. That case falls to the editor without a
      // domain.
      RegressionSpecProperties regspecprs = context.Instance as RegressionSpecProperties;

      // A current value that is not an OutlierDefinition array becomes null, so both dialogs then
      // start empty.
      object val = context.PropertyDescriptor.GetValue(context.Instance);
      OutlierDefinition[] outliers = val as OutlierDefinition[];
      if (regspecprs != null && regspecprs.Domain != null)
      {
        CustomOutliersEditor2 ed2 = new CustomOutliersEditor2();
        ed2.Set(regspecprs.Domain, outliers);
        if (svc.ShowDialog(ed2) == DialogResult.OK)
        {
          IList<OutlierDefinition> defs = ed2.Outliers;
          // An empty result is stored as null instead of a zero-length array.
          if (defs.Count == 0)
          {
            return null;
          }
          return defs.ToArray();
        }
        else
        {
          return base.EditValue(context, provider, value);
        }
      }
      else
      {
        // With no domain available, the dialog is built with 12, and the current outliers are
        // copied into its list before it opens.
        CustomOutliersEditor ed = new CustomOutliersEditor(12);
        if (outliers != null)
        {
          ed.Outliers.AddRange(outliers);
        }
        if (svc.ShowDialog(ed) == DialogResult.OK)
        {
          if (ed.Outliers.Count == 0)
          {
            return null;
          }
          return ed.Outliers.ToArray();
        }
        else
        {
          return base.EditValue(context, provider, value);
        }
      }
    }

    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
    {
      return UITypeEditorEditStyle.Modal;
    }

  }
}
