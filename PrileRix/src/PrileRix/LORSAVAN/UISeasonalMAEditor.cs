using System;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using System.ComponentModel;
using System.Windows.Forms;
using CylaTec.SeasonalAdjustment;
using CylaTec.TimeSeries;

namespace PrileRix.LORSAVAN
{
	/// <summary>
	/// Modal property-grid editor that opens a dialog for editing a seasonal filter array.
	/// </summary>
	public class UISeasonalMAEditor : UITypeEditor
	{
		#region UITypeEditor Members

		public override object EditValue( ITypeDescriptorContext context,
		   IServiceProvider provider, object value )
		{
			if ( (context == null) || (context.Instance == null) || (provider == null) )
			{
				// We can't get the needed information to present the
				// dialog, so return without doing anything.
				return null;
			}

			// First, all the needed service providers.
			IWindowsFormsEditorService svcEdit = (IWindowsFormsEditorService)provider.GetService( typeof( IWindowsFormsEditorService ) );

			// Get the object current value:
			object o = context.PropertyDescriptor.GetValue(context.Instance);

			// Only a SeasonalFilterArray value gets the dialog; any other value falls through to
			// the base editor.
			SeasonalFilterArray filters = o as SeasonalFilterArray;
			if(filters != null )
			{
				SeasonalFiltersDlg dlg = new SeasonalFiltersDlg();
				dlg.Set(filters.S);
				if(svcEdit.ShowDialog(dlg)== DialogResult.OK)
				{
					// A new array is returned rather than the edited one, so the grid sees a
					// changed value and commits it.
					return new SeasonalFilterArray(dlg.Filters);
				}
			}

			// Reached on cancel or a non-filter value, leaving the value to the base editor.
			return base.EditValue(context, provider, value);
		}

		/// <summary>
		/// Gets the editor style
		/// </summary>
		/// <param name="context">ITypeDescriptorContext</param>
		/// <returns>UITypeEditorEditStyle enum value</returns>
		public override UITypeEditorEditStyle GetEditStyle( ITypeDescriptorContext context )
		{
			return UITypeEditorEditStyle.Modal;
		}
		#endregion

	}

}
