/*
 * Modal property-grid editor for Parameters. It loads the current name and array into a
 * ParametersEditor dialog, and on OK it returns a new Parameters built from the dialog's results.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using CylaTec.TimeSeries.SimpleTS.Regression;
namespace PelleZa.Regression
{
  public class UIParametersEditor : UITypeEditor
  {
    public override object EditValue(ITypeDescriptorContext context,
                                     IServiceProvider provider,
                                     object value)
    {
      // Without a context, an instance or a provider there is nothing to edit, so null goes back
      // to the grid.
      if (context == null || context.Instance == null || provider == null)
      {
        return null;
      }
      IWindowsFormsEditorService svc =
        (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

      // The value is read again through the property descriptor rather than taken from the value
      // argument.
      object val = context.PropertyDescriptor.GetValue(context.Instance);
      Parameters parameters = val as Parameters;

      if (parameters != null && parameters.P != null)
      {
        ParametersEditor editor = new ParametersEditor();
        editor.SetParameters(parameters.Name, parameters.P);
        if (svc.ShowDialog(editor) == DialogResult.OK)
        {
          return new Parameters(editor.Name, editor.Parameters);
        }
      }
      // A cancelled dialog, or a value with no parameter array, falls through to the base editor,
      // which hands back the incoming value unchanged.
      return base.EditValue(context, provider, value);
    }

    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
    {
      return UITypeEditorEditStyle.Modal;
    }

  }
}
