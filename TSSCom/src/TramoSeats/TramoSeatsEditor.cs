/*
 * Lets COM clients read, replace and interactively edit a Tramo-Seats specification, initially the
 * RSA5 preset. Edit opens a dialog seeded with the current specification and converted domain, and
 * keeps the dialog's result only on OK.
 */
using System.Runtime.InteropServices;

using TSCore = CylaTec;
using TSCoreUI = PrileRix;
namespace TSSCom.TramoSeats
{
	[ClassInterface(ClassInterfaceType.None)]
	[ComDefaultInterface(typeof(ITramoSeatsEditor))]
	[ComVisible(true)]
	public class TramoSeatsEditor  : ITramoSeatsEditor
	{
		private TSCore.SeasonalAdjustment.TramoSeats.Specification m_spec = TSCore.SeasonalAdjustment.TramoSeats.Specification.RSA5;

		ISpecification ITramoSeatsEditor.Specification
		{
			// Each read wraps the current specification in a new object, or gives null when none
			// is held.
			get {return (m_spec == null) ? null : new Specification(m_spec);}
			set {m_spec = Specification.Create(value);}
		}
		
		bool ITramoSeatsEditor.Edit(ITSDomain domain)
		{
			TSCore.TimeSeries.SimpleTS.Data.TSDomain tsDomain = TSDomain.Create(domain);
			TSCoreUI::SASpecDlg dlg = new TSCoreUI::SASpecDlg();

			dlg.Set(m_spec, tsDomain);
			dlg.Text = "Tramo-Seats specifications";

			if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				// Change the current specification,
				m_spec = dlg.Specification as TSCore.SeasonalAdjustment.TramoSeats.Specification;
				// Let the caller know we changed it.
				return true;
			}
			else
			{
				// Tell the caller we did not change the spec.
				return false;
			}
		}
	}
}
