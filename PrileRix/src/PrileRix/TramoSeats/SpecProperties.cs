/*
 * Holds the parts of a TramoSeats specification in separate fields, and shows each part in the
 * property grid through its own properties wrapper. The constructor settles the regression
 * context, fills the fields through Initialize and, when a domain is given, sets the transform and
 * outlier spans to it. Reading Specification assembles a new spec that holds only the non-default
 * parts, plus the context.
 */
using System;
using System.ComponentModel;
using CylaTec;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.SeasonalAdjustment.TramoSeats;
using CylaTec.TimeSeries;

namespace PrileRix.TramoSeats
{
	public class SpecProperties  : CustomTSSTypeDescriptor
	{
		public SpecProperties(CylaTec.SeasonalAdjustment.TramoSeats.Specification spec,TSDomain domain)
		{
			// A context carried by the spec also becomes the global ActiveContext. Otherwise the
			// current ActiveContext is taken as m_context.
			if(spec!=null && spec.Context!=null)
			{
				CylaTec.TimeSeries.SimpleTS.Regression.TSContext.ActiveContext=spec.Context;
				m_context = spec.Context;
			}
			else
			{
				m_context=CylaTec.TimeSeries.SimpleTS.Regression.TSContext.ActiveContext;
			}

			Initialize(spec,domain);
			// Runs after Initialize, because the transform and outlier fields are filled there.
			// The spans get the first day of the domain's first period and the last day of its
			// last period.
			if(m_domain!=null)
			{
				if(m_transform!=null)
				{
					m_transform.Span.SetDomain(m_domain.Start.FirstDay, m_domain.LastPeriod.LastDay);
				}
				if(m_outlier!=null)
				{
					m_outlier.Span.SetDomain(m_domain.Start.FirstDay, m_domain.LastPeriod.LastDay);
				}
			}
			InitProperties();
		}

		/// <summary>
		/// Replaces only the stored field and leaves ActiveContext as it is; the new context goes
		/// into specs built later by Specification.
		/// </summary>
		public void SetContext(CylaTec.TimeSeries.SimpleTS.Regression.TSContext context)
		{
			m_context=context;
		}


		/// <summary>
		/// Gives the eight part properties Positions 1 to 8 in the order listed.
		/// </summary>
		private void InitProperties()
		{
			int i=1;
            CustomTSSPropertyInformation cspi;
			cspi=Information("TransformSpec");
			cspi.Position=i++;
			cspi=Information("CalendarSpec");
			cspi.Position=i++;
			cspi=Information("RegressionSpec");
			cspi.Position =i++;
			cspi=Information("AutoModelSpec");
			cspi.Position =i++;
			cspi=Information("ArimaSpec");
			cspi.Position =i++;
			cspi=Information("OutlierSpec");
			cspi.Position =i++;
			cspi=Information("EstimateSpec");
			cspi.Position =i++;
			cspi=Information("SeatsSpec");
			cspi.Position =i++;
		}

		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("Transformation")]
		[TypeConverter(typeof(CustomTSSExpandableObjectConverter))]
		[Description("Transformation of the original series")]
		public TransformSpecProperties TransformSpec
		{
			get
			{
				// Each read builds a new wrapper around the stored part. The setter ignores
				// assignments, so the grid never swaps the stored object.
				return new TransformSpecProperties(m_transform,false);
			}
			set
			{
			}
		}
	
		[DisplayName("Calendar")]
		[Description("Calendar effects")]
		[RefreshProperties(RefreshProperties.All)]
		[TypeConverter(typeof(CustomTSSExpandableObjectConverter))]
		public CalendarSpecProperties CalendarSpec
		{
			get
			{
				return new CalendarSpecProperties(m_calendar,false);
			}
			set 
			{
			}
		}

		[Description("Other regression variables")]
		[DisplayName("Regression")]
		[RefreshProperties(RefreshProperties.All)]
		[TypeConverter(typeof(CustomTSSExpandableObjectConverter))]
		public RegressionSpecProperties RegressionSpec
		{
			get
			{
				// The regression wrapper gets the domain narrowed by the transform span when
				// domain, transform and span are all present. Otherwise it gets the domain as it
				// is, which may be null.
				TSDomain d= m_domain;
				if(d!=null)
				{
					if(m_transform!=null)
					{
						if(m_transform.Span!=null)
						{
							d = d.Select(m_transform.Span);
						}
					}
				}
				return new RegressionSpecProperties(m_regression,d,false);
			}
			set
			{
			}
		}

		[DisplayName("Arima")]
		[Description("Arima")]
		[RefreshProperties(RefreshProperties.All)]
		[TypeConverter(typeof(CustomTSSExpandableObjectConverter))]
		public ArimaSpecProperties ArimaSpec
		{
			get
			{
				// Unlike the other parts, the second argument is whether auto modelling is
				// enabled, rather than false.
				return new ArimaSpecProperties(m_arima,m_automodel.IsEnabled);
			}
			set
			{
			}
		}

		[DisplayName("Auto Modelling")]
		[Description("Auto modelling")]
		[RefreshProperties(RefreshProperties.All)]
		[TypeConverter(typeof(CustomTSSExpandableObjectConverter))]
		public AutoModelSpecProperties AutoModelSpec
		{
			get
			{
				return new AutoModelSpecProperties(m_automodel,false);
			}
			set 
			{
			}
		}

		[DisplayName("Outliers")]
		[Description("Outlier effects")]
		[RefreshProperties(RefreshProperties.All)]
		[TypeConverter(typeof(CustomTSSExpandableObjectConverter))]
		public OutlierSpecProperties OutlierSpec
		{
			get
			{
				return new OutlierSpecProperties(m_outlier,false);
			}
			set
			{}
		}

		[DisplayName("Estimate")]
		[Description("Estimate")]
		[RefreshProperties(RefreshProperties.All)]
		[TypeConverter(typeof(CustomTSSExpandableObjectConverter))]
		public EstimateSpecProperties EstimateSpec
		{
			get
			{
				return new EstimateSpecProperties(m_estimate,false);
			}
			set
			{}
		}

		[DisplayName("Seats")]
		[Description("Decompostion (Seats)")]
		[RefreshProperties(RefreshProperties.All)]
		[TypeConverter(typeof(CustomTSSExpandableObjectConverter))]
		public SeatsSpecProperties SeatsSpec
		{
			get
			{
				return new SeatsSpecProperties(m_seats,false);
			}
			set
			{
			}
		}


		[Browsable(false)]
		public Specification Specification
		{
			get
			{
				// Clean runs first, so reading this property changes m_calendar.
				Clean();
				Specification spec = new Specification();

				if(m_transform.IsDefault==false)
				{
					spec.Transform=m_transform;
				}
				if(m_outlier.IsDefault==false)
				{
					spec.Outlier=m_outlier;
				}
				// Exactly one of AutoModel and Arima is set; Arima is included whenever auto
				// modelling is off, even if it is default.
				if(m_automodel.IsEnabled==true)
				{
					spec.AutoModel=m_automodel;
				}
				else
				{
					spec.Arima=m_arima;
				}
				if(m_estimate.IsDefault==false)
				{
					spec.Estimate=m_estimate;
				}
				if(m_regression.IsDefault==false)
				{
					spec.Regression=m_regression;
				}
				// The calendar has no slot of its own and goes under Regression. If regression was
				// default, a new RegressionSpec is made to hold it; otherwise the calendar is set
				// on m_regression itself.
				if(m_calendar.IsDefault==false)
				{
					if(spec.Regression==null)
					{
						spec.Regression=new RegressionSpec();
					}
					spec.Regression.Calendar=m_calendar;
				}
				if(m_seats.IsDefault==false)
				{
					spec.Seats=m_seats;
				}
				spec.Context=m_context;
				return spec;
			}
		}

		/// <summary>
		/// Clears Holidays and UserVariables when they equal TradingDaysSpecProperties.DUMMY and
		/// UDUMMY (compared by ==), so those values are not written into the spec.
		/// </summary>
		private void Clean()
		{
			if(m_calendar.Holidays==TradingDaysSpecProperties.DUMMY)
			{
				m_calendar.Holidays=null;
			}
			if(m_calendar.UserVariables==TradingDaysSpecProperties.UDUMMY)
			{
				m_calendar.UserVariables=null;
			}
		}

		/// <summary>
		/// Missing parts are replaced by new default objects, and present ones are stored as the
		/// result of their Clone(). A null spec falls back to DoDefaultInitialization.
		/// </summary>
		public void Initialize(CylaTec.SeasonalAdjustment.TramoSeats.Specification spec,TSDomain domain)
		{
			m_domain=domain;
			if(spec!=null)
			{
				if(spec.Transform!=null)
				{
					m_transform=(TransformSpec)spec.Transform.Clone();
				}
				else
				{
					m_transform=new TransformSpec();
				}

				if(spec.AutoModel!=null)
				{
					m_automodel=(AutoModelSpec)spec.AutoModel.Clone();
				}
				else
				{
					// Without an auto model spec, a new one is created disabled, so Specification
					// exports the ARIMA part instead.
					m_automodel= new AutoModelSpec();
					m_automodel.IsEnabled=false;
				}

				if(spec.Arima!=null)
				{
					m_arima=(ArimaSpec)spec.Arima.Clone();
				}
				else
				{
					m_arima=new ArimaSpec();
				}

				if(spec.Outlier!=null)
				{
					m_outlier=(OutlierSpec)spec.Outlier.Clone();
				}
				else
				{
					m_outlier=new OutlierSpec();
				}

				if(spec.Regression!=null)
				{
					m_regression=(RegressionSpec)spec.Regression.Clone();
				}
				else
				{
					m_regression=new RegressionSpec();
				}
				// The calendar is the one held by the regression part. When that is absent, a new
				// CalendarSpec is made, and it is attached to a regression only when Specification
				// runs.
				m_calendar=m_regression.Calendar;
				if(m_calendar==null)
				{
					m_calendar=new CalendarSpec();
				}

				if(spec.Estimate!=null)
				{
					m_estimate = (EstimateSpec)spec.Estimate.Clone();
				}
				else
				{
					m_estimate = new EstimateSpec();
				}
				if(spec.Seats != null)
				{
					m_seats=(SeatsSpec)spec.Seats.Clone();
				}
				else
				{
					m_seats=new SeatsSpec();
				}
			}
			else
			{
				DoDefaultInitialization(domain);
			}
		}

		private void DoDefaultInitialization(TSDomain domain)
		{
			m_transform = new TransformSpec();
			m_calendar = new CalendarSpec();
			m_regression = new RegressionSpec();
			m_automodel = new AutoModelSpec(false);
			if(domain==null)
			{
				m_arima = new ArimaSpec();
			}
			else
			{
				// With a domain, the ARIMA part is built from the domain's frequency.
				m_arima = new ArimaSpec(domain.Frequency);
			}
			m_outlier = new OutlierSpec();
			m_estimate = new EstimateSpec();
			m_seats = new SeatsSpec();
		}
		#region fields

		CylaTec.TimeSeries.SimpleTS.Regression.TSContext m_context=null;
		TransformSpec m_transform=null;
		AutoModelSpec m_automodel=null;
		CalendarSpec m_calendar=null;
		RegressionSpec m_regression=null;
		ArimaSpec m_arima=null;
		OutlierSpec m_outlier=null;
		EstimateSpec m_estimate=null;
		SeatsSpec m_seats=null;

		/// <summary>
		/// May stay null; the constructor and RegressionSpec check it before use.
		/// </summary>
		TSDomain m_domain=null;
		#endregion
	}
}
