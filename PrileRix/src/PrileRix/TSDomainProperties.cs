/*
 * Edits a time-series domain in a property grid by keeping its frequency and its first and last
 * days as plain fields. Domain rebuilds a TSDomain from them each time it is read, so edits to
 * Frequency, Start or End change only these fields until then.
 */
using System;
using System.ComponentModel;
using CylaTec.SeasonalAdjustment;
using CylaTec.TimeSeries;
using PrileRix;
using CylaTec.TimeSeries.SimpleTS.Data;

namespace PrileRix
{
	public class TSDomainProperties : CustomTSSTypeDescriptor
	{
		/// <summary>
		/// Each value is the number of periods in a year, so casting to int gives the frequency
		/// number TSDomain takes; for example, Quarter gives 4.
		/// </summary>
		public enum FREQ : int
		{
			Year=1,
			HalfYeat=2,
			QuadriMonth=3,
			Quarter=4,
			BiMonth=6,
			Month=12
		}


		int m_freq;
		Day m_beg;
		Day m_end;
		public TSDomainProperties(TSDomain t)
		{
			m_freq=t.Frequency;
			// Start is the first day of the first period and End is the last day of the last
			// period, so the stored range covers whole periods.
			m_beg=t.Start.FirstDay;
			m_end=t.LastPeriod.LastDay;
			InitProperties();
        }

        [Browsable(false)]
		public TSDomain Domain
		{
			get
			{
				// Builds a domain from fixed arguments at the stored frequency, then applies a
				// Between selector over the stored days.
				TSPeriodSelector sel=new TSPeriodSelector();
				sel.Between(m_beg,m_end);
				TSDomain d=new TSDomain(m_freq,1000,0,2000*m_freq);
				return d.Select(sel);
			}
		}

		private void InitProperties()
		{
			int i=1;
            CustomTSSPropertyInformation cspi;

			cspi=Information("Frequency");
			cspi.Position=i++;
			cspi=Information("Start");
			cspi.Position=i++;
			cspi=Information("End");
			cspi.Position=i++;
		}

		#region Properties
		[DisplayName("Frequency")]
		public FREQ Frequency
		{
			get
			{
				return (FREQ)m_freq;
			}
			set
			{
				m_freq=(int)value;
			}
		}
		[DisplayName("Start")]
		public DateTime Start
		{
			get
			{
				return m_beg.ToDateTime();
			}
			set
			{
				m_beg=new Day(value);
			}
		}
		[DisplayName("End")]
		public DateTime End
		{
			get
			{
				return m_end.ToDateTime();
			}
			set
			{
				m_end=new Day(value);
			}
		}
		#endregion
	}
}
