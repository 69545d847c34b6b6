/*
 * Limits a regression variable to one side of a date. ZeroEnded keeps the variable's values before
 * the date and sets the rest to zero. Every other regime does the reverse. Description appends a
 * marker showing which side is kept.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.Data;

namespace CylaTec.TimeSeries.SimpleTS.Regression
{
	public class ChangeOfRegime
	{
		private CylaTec.TimeSeries.SimpleTS.Regression.ChangeOfRegimeType m_regime;
		private Day m_day;

		public ChangeOfRegime(ChangeOfRegimeType regime, Day date)
		{
			m_regime = regime;
			m_day = date;
		}

		public ChangeOfRegime(ChangeOfRegime pcr)
		{
			this.m_regime = pcr.m_regime;
			this.m_day = pcr.m_day;
		}

		public ChangeOfRegimeType Regime
		{
			get { return m_regime; }
			set { m_regime = value; }
		}

		public Day Day
		{
			get { return m_day; }
			set { m_day = value; }
		}


		public void Data(ITSVariable vars, TSDomain domain, IList<RC> data, int start) {
			TSPeriod pos = new TSPeriod(domain.Frequency);
			pos.Set(m_day);
			// Offset of m_day's period from the domain start. For example, a monthly domain
			// starting in January and a day in April give 3.
			int start0 = pos - domain.Start;
			int nytot = domain.Length;
			switch (m_regime) {
				case ChangeOfRegimeType.ZeroEnded:
				// A date past the end keeps the whole series, and one before the start zeroes it.
				// Otherwise the variable is evaluated on the domain shortened to its first start0
				// periods, and the rest of each row is zeroed.
				if (start0 >= nytot) {
					vars.Data(domain, data, start);
				} else if (start0 < 0) {
					for (int i=0; i<vars.Dim; ++i) {
						RC aed = data[start+i];
						aed.Set(0.0);
					}
				} else {

					List<RC> tmpdata = new List<RC>();
					for (int i=0; i<vars.Dim; ++i) {
						RC aed = data[start+i];
						tmpdata.Add(aed.Range(0, start0));
						RC aed2 = aed.Range(start0, nytot);
						aed2.Set(0.0);
					}

					vars.Data(domain.Drop(0, nytot-start0), tmpdata, 0);
				}
				break;
				default:
				// Mirror of the case above: the variable is evaluated on the domain with its first
				// start0 periods dropped, and the leading segment is zeroed.
				if (start0 >= nytot) {
					for (int i=0; i<vars.Dim; ++i) {
						RC aed = data[start+i];
						aed.Set(0.0);
					}
				} else if (start0 < 0) {
					vars.Data(domain, data, start);
				} else {

					List<RC> tmpdata = new List<RC>();
					for (int i=0; i<vars.Dim; ++i) {
						RC aed = data[i+start];
						tmpdata.Add(aed.Range(start0, nytot));
						aed.Range(0,start0).Set(0.0);
					}

					vars.Data(domain.Drop(start0, 0), tmpdata, 0);
				}
				break;
			}
		}

		public object Clone()
		{
			return new ChangeOfRegime(this);
		}

		/// <summary>
		/// A null regime leaves the description unchanged.
		/// </summary>
		public static System.String Description(ChangeOfRegime rg, System.String desc)
		{
			if (rg == null) return desc;
			else return rg.Description(desc);
		}

		public System.String Description(System.String desc)
		{
			if (m_regime == ChangeOfRegimeType.None)
				return desc;

			StringBuilder buffer = new StringBuilder();
			buffer.Append(desc);
			// ZeroEnded wraps the day as "(/day//)", and other regimes use "(//day/)".
			if (m_regime == ChangeOfRegimeType.ZeroEnded)
				buffer.Append("(/").Append(m_day.ToString()).Append("//)");
			else
				buffer.Append("(//").Append(m_day.ToString()).Append("/)");

			return buffer.ToString();
		}
	}
}
