/*
 * Shows a ValidityPeriod in a property grid, where a start of Day.BEG or an end of Day.END counts
 * as not specified. HasStart and HasEnd switch a bound between that value and today's date. Each
 * switch reruns UpdateProperties, so the matching date field is read-only while its bound is
 * unset.
 */
using System;
using System.ComponentModel;
using CylaTec.TimeSeries;
using CylaTec.TimeSeries.SimpleTS.Calendars;

namespace PrileRix
{
	public class ValidityPeriodProperties : ProxyTypeDescriptor<ValidityPeriod>
	{
		public ValidityPeriodProperties(ValidityPeriod t) : base(t)
		{
			InitProperties();
			// Runs after InitProperties so that the initial read-only state reflects the period's
			// current bounds.
			UpdateProperties();
		}


		public override string ToString()
		{
			return Core.ToString();
		}


		private void InitProperties()
		{
			int i=1;
            CustomTSSPropertyInformation cspi;
			cspi=Information("HasStart");
			cspi.Position=i++;
			cspi=Information("Start");
			cspi.Position=i++;
			cspi=Information("HasEnd");
			cspi.Position=i++;
			cspi=Information("End");
			cspi.Position=i++;
		}

		/// <summary>
		/// Start and End are editable only when their bound is set. For example, after HasEnd is
		/// set to true, End holds today's date and becomes writable.
		/// </summary>
		private void UpdateProperties()
		{
			CustomTSSPropertyInformation cspiStart=Information("Start");
			cspiStart.IsReadOnly=!this.HasStart;
			cspiStart.ShowInfo=this.HasStart;
			
			CustomTSSPropertyInformation cspiEnd=Information("End");
			cspiEnd.IsReadOnly=!this.HasEnd;
			cspiEnd.ShowInfo=this.HasEnd;
		}

		[DefaultValue(false)]
		[DisplayName("Is start specified")]
		[RefreshProperties(RefreshProperties.All)]
		public bool HasStart
		{
			get
			{
				return Core.Start!=Day.BEG;
			}
			set
			{
				if(value==false)
				{
					Core.Start=Day.BEG;
				}
				else
				{
                    Core.Start = Day.Today;
				}
				UpdateProperties();
			}
		}


		[DisplayName("Start")]
		public DateTime Start
		{
			get
			{
				return Core.Start.ToDateTime();
			}
			set
			{
				Core.Start=new Day(value);
			}
		}
		
		[DisplayName("Is end specified")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(false)]
		public bool HasEnd
		{
			get
			{
				return Core.End!=Day.END;
			}
			set
			{
				if(value==false)
				{
					Core.End=Day.END;
				}
				else
				{
					Core.End=Day.Today;
				}
				UpdateProperties();
			}
		}

		[DisplayName("End")]
		public DateTime End
		{
			get
			{
				return Core.End.ToDateTime();
			}
			set
			{
				Core.End=new Day(value);
			}
		}
	}
}
