/*
 * Converts seasonal adjustment specifications between internal library types and their COM-visible
 * wrappers, in both directions. Only TramoSeats and X12 are recognised; null input and any other
 * kind give null rather than an error.
 */
using CylaTec.SeasonalAdjustment;
using CylaTec.TimeSeries.SimpleTS.Data;
namespace TSSComEx
{
	class Utilities
	{
		/// <summary>
		/// Used on property reads: the internal spec is tested against each concrete type in turn,
		/// and a match with neither returns null.
		/// </summary>
		internal static object CreateSASpecification(CylaTec.SeasonalAdjustment.ISASpecification spec)
		{
			if (spec == null)
				return null;
			CylaTec.SeasonalAdjustment.TramoSeats.Specification tramo = spec as CylaTec.SeasonalAdjustment.TramoSeats.Specification;
			if (tramo != null)
				return new TSSCom.TramoSeats.Specification(tramo);
			CylaTec.SeasonalAdjustment.X12.Specification x12 = spec as CylaTec.SeasonalAdjustment.X12.Specification;
			if (x12 != null)
				return new TSSCom.X12.Specification(x12);
			return null;
		}

		/// <summary>
		/// Creates a spec by name for the given method; an unknown method, or a name for which the
		/// library's Create returns null, yields null.
		/// </summary>
		internal static object CreateSASpecification(CylaTec.SeasonalAdjustment.SAProcessing.SAMethod method, string name)
		{
			switch (method)
			{
				case CylaTec.SeasonalAdjustment.SAProcessing.SAMethod.TramoSeats:
					CylaTec.SeasonalAdjustment.TramoSeats.Specification tramo = 
						CylaTec.SeasonalAdjustment.TramoSeats.Specification.Create(name);
					if (tramo == null)
						return null;
					return new TSSCom.TramoSeats.Specification(tramo);
				case CylaTec.SeasonalAdjustment.SAProcessing.SAMethod.X12:
					CylaTec.SeasonalAdjustment.X12.Specification x12 =
						CylaTec.SeasonalAdjustment.X12.Specification.Create(name);
					if (x12 == null)
						return null;
					return new TSSCom.X12.Specification(x12);
				default:
					return null;
			}
		}

		internal static CylaTec.SeasonalAdjustment.ISASpecification CreateSASpecification(object obj)
		{
			if (obj == null)
				return null;
			// Casts go to the COM interfaces rather than the concrete wrapper classes, so any
			// object implementing TramoSeats or X12 ISpecification is accepted and converted.
			TSSCom.TramoSeats.ISpecification tramo = obj as TSSCom.TramoSeats.ISpecification;
			if (tramo != null)
				return TSSCom.TramoSeats.Specification.Create(tramo);
			TSSCom.X12.ISpecification x12 = obj as TSSCom.X12.ISpecification;
			if (x12 != null)
				return TSSCom.X12.Specification.Create(x12);
			return null;
		}
	}
}
