/*
 * Converts between the seasonal-adjustment library's specifications and their TSSCom wrappers, in
 * both directions, for TramoSeats and X12 only. Each overload tries TramoSeats before X12. Null
 * input, or any other type or method, yields null, so callers such as DemetraSAItem get null
 * rather than an exception.
 */
using CylaTec.SeasonalAdjustment;
using CylaTec.SeasonalAdjustment.SAProcessing;

namespace TSSComUtils
{
	internal class Utilities
	{
		/// <summary>
		/// Wraps a library specification in the matching TSSCom specification object.
		/// </summary>
		internal static object CreateSASpecification(ISASpecification spec)
		{
			if (spec == null)
				return null;

			CylaTec.SeasonalAdjustment.TramoSeats.Specification ts = spec as CylaTec.SeasonalAdjustment.TramoSeats.Specification;
			if (ts != null)
				return new TSSCom.TramoSeats.Specification(ts);

			CylaTec.SeasonalAdjustment.X12.Specification x12 = spec as CylaTec.SeasonalAdjustment.X12.Specification;
			if (x12 != null)
				return new TSSCom.X12.Specification(x12);

			return null;
		}


		/// <summary>
		/// Builds the specification with the given name for the chosen method, and returns null
		/// when that method's Create returns null for the name.
		/// </summary>
		internal static object CreateSASpecification(SAMethod method, string name)
		{
			switch (method)
			{
				case SAMethod.TramoSeats :
					CylaTec.SeasonalAdjustment.TramoSeats.Specification ts = CylaTec.SeasonalAdjustment.TramoSeats.Specification.Create(name);
					if (ts == null)
						return null;
					else
						return new TSSCom.TramoSeats.Specification(ts);

				case SAMethod.X12 :
					CylaTec.SeasonalAdjustment.X12.Specification x12 = CylaTec.SeasonalAdjustment.X12.Specification.Create(name);
					if (x12 == null)
						return null;
					else
						return new TSSCom.X12.Specification(x12);

				default :
					return null;

			}
		}


		/// <summary>
		/// Converts in the reverse direction: a TSSCom specification interface goes back to a
		/// library ISASpecification through the wrapper type's Create.
		/// </summary>
		internal static ISASpecification CreateSASpecification(object obj)
		{
			if (obj == null)
				return null;

			TSSCom.TramoSeats.ISpecification ts = obj as TSSCom.TramoSeats.ISpecification;
			if (ts != null)
				return TSSCom.TramoSeats.Specification.Create(ts);

			TSSCom.X12.ISpecification x12 = obj as TSSCom.X12.ISpecification;
			if (x12 != null)
				return TSSCom.X12.Specification.Create(x12);

			return null;
		}
	}





}
