/*
 * Exposes one seasonal-adjustment item to COM. Each property read builds a new wrapper from the
 * item given at construction. The three specifications go through Utilities.CreateSASpecification,
 * which returns null for a missing or unrecognized specification. The moniker becomes a new
 * TSSCom.TSMoniker.
 */
using System.Runtime.InteropServices;
using CylaTec.SeasonalAdjustment.SAProcessing;

namespace TSSComUtils
{
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[ComDefaultInterface(typeof(IDemetraSAItem))]
	public class DemetraSAItem : IDemetraSAItem
	{
		SAItem m_item;
		public DemetraSAItem(SAItem item)
		{
			m_item = item;
		}
		object IDemetraSAItem.PointSpecification
		{
			get
			{
				return Utilities.CreateSASpecification(m_item.PointSpecification);
			}
		}
		object IDemetraSAItem.EstimationSpecification
		{
			get
			{
				return Utilities.CreateSASpecification(m_item.EstimationSpecification);
			}
		}
		object IDemetraSAItem.DomainSpecification
		{
			get
			{
				return Utilities.CreateSASpecification(m_item.DomainSpecification);
			}
		}

		TSSCom.ITSMoniker IDemetraSAItem.Moniker
		{
			get
			{
				return new TSSCom.TSMoniker(m_item.Moniker);
			}
		}
	}
}
