using CylaTec.TimeSeries.SimpleTS.Data;
using SA = CylaTec.SeasonalAdjustment;
using CylaTec.SeasonalAdjustment;
using CylaTec.SeasonalAdjustment.SAProcessing;
using CylaTec.TimeSeries.SimpleTS.Series;
using CylaTec.Design;
using System.IO;
using CylaTec.TimeSeries.SimpleTS;
using TSSXml.SA;

namespace CylaTec.TSOutputs
{
	/// <summary>
	/// Summary structure for ODBC output.
	/// </summary>

	public class SASummary
	{
		public readonly TSData Orig, T, S, I, SA, CAL;
		public readonly TSMoniker Moniker;
		public readonly SA.DecompositionMode Mode;
		public readonly string Spec;

		public SASummary(TS s, SA.ISeasonalAdjustment sadj, SA.ISASpecification spec)
		{
			Moniker = s.Moniker;
			Orig = s.TSData;
			if (sadj != null)
			{
				T = sadj.Series(SAComponentType.T);
				S = sadj.Series(SAComponentType.S);
				SA = sadj.Series(SAComponentType.SA);
				I = sadj.Series(SAComponentType.I);
				CAL = sadj.Series(SAComponentType.CAL);
				Mode = sadj.Mode;
			}
			else
			{
				T = null;
				S = null;
				SA = null;
				I = null;
				CAL = null;
				Mode = default(SA.DecompositionMode);
			}

			string xml = null;

			if (spec != null)
			{
				// Create may yield null for a specification it has no XML form for. Any exception
				// while writing is swallowed, so a bad specification only leaves Spec empty.
				var axml = AbstractXmlSASpecification.Create(spec);
				if (axml != null)
				{
					try
					{
						StringWriter w = new StringWriter();
						axml.Serialize(w);
						xml = w.ToString();
					}
					catch
					{
					}
				}
			}

			Spec = (xml == null) ? "" : xml;
		}
	}

}
