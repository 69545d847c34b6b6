/*
 * Front end for X12 runs. A series is checked and cut to the spec's span, then its specification
 * is converted and handed to the shared C2Net engine, and the engine output is converted to
 * X12Results; each outcome is logged by series name. NewSpecification derives the spec for a
 * re-estimation from a default spec, the current spec and a policy. Update writes the choices a
 * fitted regression model made back into a copy of a spec, and a static registry of outlier
 * factories is built once for the class.
 */
using System;
using System.Collections.Generic;
using log4net;
using CylaTec.Design;
using CylaTec.SeasonalAdjustment.LORSAVAN;
using CylaTec.TimeSeries;
using CylaTec.TimeSeries.SimpleTS;
using CylaTec.TimeSeries.SimpleTS.Calendars;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Regression;

namespace CylaTec.SeasonalAdjustment.X12
{
	public class Monitor
    {
    	private static readonly ILog ms_logger=LogManager.GetLogger(typeof(Monitor));
    	internal static OutliersFactory g_Outliers;
    	
    	/// <summary>
    	/// Registers the four outlier kinds once. Transitory change has MonthlyCoefficient on, and
    	/// level shift and seasonal outlier both have ZeroEnded on.
    	/// </summary>
    	static Monitor()
    	{
    		g_Outliers=new OutliersFactory();
    		g_Outliers.Register(new AdditiveOutlierFactory());
    		TransitoryChangeFactory tc=new TransitoryChangeFactory();
    		tc.MonthlyCoefficient=true;
    		g_Outliers.Register(tc);
    		LevelShiftFactory ls=new LevelShiftFactory();
    		ls.ZeroEnded=true;
    		g_Outliers.Register(ls);
    		SeasonalOutlierFactory so=new SeasonalOutlierFactory();
    		so.ZeroEnded=true;
    		g_Outliers.Register(so);
    	}
    	
        /// <summary>
        /// Rejects a series before any processing. A null series fails without logging; the other
        /// failures are logged, with the name prefixed when one is given.
        /// </summary>
        public bool CheckSeries(TSData s, string sname)
		{
			if (s==null)
			{
				return false;
			}
			// Needs at least three times Frequency observations; with a Frequency of 12, 35
			// observations fail.
			if (s.Length<3*s.Frequency)
			{
				string msg="Not enough observations";
				if (string.IsNullOrEmpty(sname))
				{
                    ms_logger.Error(msg);
				}
				else
				{
                    ms_logger.Error(sname+": "+msg);
				}
				return false;
			}
			// The limit uses integer arithmetic: for 60 observations it is 48, so 49 repeated
			// values fail.
			if(s.Values.RepeatCount > 4*s.Length/5)
			{
				string msg="Too many similar values";
				if (string.IsNullOrEmpty(sname))
				{
					ms_logger.Error(msg);
				}
				else
				{
					ms_logger.Error(sname+": "+msg);
				}
				return false;
			}
			// A fixed limit of 24 missing values, whatever the series length.
			if(s.Values.MissingValuesCount > 24)
			{
				string msg="Too many missing values";
				if (string.IsNullOrEmpty(sname))
				{
                    ms_logger.Error(msg);
				}
				else
				{
					ms_logger.Error(sname+": "+msg);
				}
				return false;
			}
			return true;
		}
        
        public X12Results Process(TSData series, string sname, Specification spec)
		{
			if (!CheckSeries(series, sname))
			{
				return null;
			}
			// The span is applied before conversion so that the domain given to Convert matches
			// the data sent to the engine.
			series=series.Select(spec.Basic.Span);
			X12.C2Net.Spec c2spec;
            X12.C2Net.Results c2rslts;
            // Conversion, the run and the reading of ErrorMsg all sit under the lock on the shared
            // engine instance. Callers of Process therefore run one at a time, and the message
            // logged below comes from this run.
            lock (X12.C2Net.Monitor.Instance)
			{
				c2spec=Convert(series.Domain, spec);
				c2rslts=X12.C2Net.Monitor.Instance.Process(series, c2spec);
				if (c2rslts!=null)
				{
					try
					{
						X12Results r = Convert(series, spec, c2rslts);
						if (string.IsNullOrEmpty(sname))
						{
							ms_logger.Info("X12 processed");
						}
						else
						{
							ms_logger.Info("X12 processed: " + sname);
						}
						return r;
					}
					catch(System.Exception)
					{
						if (string.IsNullOrEmpty(sname))
						{
							ms_logger.Error("Invalid model");
						}
						else
						{
							ms_logger.Error(sname + ": Invalid model");
						}
						return null;
					}
				}
				else
				{
					if (string.IsNullOrEmpty(sname))
					{
						ms_logger.Error(X12.C2Net.Monitor.Instance.ErrorMsg);
					}
					else
					{
						ms_logger.Error(sname + ": " + X12.C2Net.Monitor.Instance.ErrorMsg);
					}
				}
				return null;
			}
		}
		
		/// <summary>
		/// Complete ignores spec and returns a copy of defspec. Other policies start from a copy of
		/// spec and, only when preprocessing is used, bring back the parts of defspec that the
		/// policy re-estimates. The policy checks below are separate, so one policy can pass
		/// through several of them.
		/// </summary>
		public Specification NewSpecification(Specification defspec, Specification spec, TSDomain frozen, EstimationPolicyType policy)
		{
			if (policy==EstimationPolicyType.Complete)
			{
				return (Specification)(defspec.Clone());
			}
			Specification nspec=(Specification)(spec.Clone());
			if (!nspec.Basic.UsePreprocessing)
			{
				return nspec;
			}
			// Automatic model choice is restored only for this policy.
			if (policy==EstimationPolicyType.Outliers_StochasticComponent)
			{
				if (defspec.AutoModel!=null)
				{
					nspec.AutoModel=(AutoModelSpec)(defspec.AutoModel.Clone());
				}
			}
			// Both outlier policies drop the outliers the current spec fixes and take the
			// default's detection settings and prespecified outliers instead.
			if (policy==EstimationPolicyType.Outliers_StochasticComponent || policy==EstimationPolicyType.Outliers)
			{
				if (nspec.Regression!=null)
				{
					nspec.Regression.ClearPreSpecifiedOutliers();
				}
				if (defspec.Outlier!=null)
				{
					nspec.Outlier=(OutlierSpec)(defspec.Outlier.Clone());
				}
				if (defspec.Regression!=null && defspec.Regression.PreSpecifiedOutliersCount>0)
				{
					if (nspec.Regression==null)
					{
						nspec.Regression=new RegressionSpec();
					}
					nspec.Regression.PreSpecifiedOutliers=defspec.Regression.PreSpecifiedOutliers;
				}
			}
			if (policy==EstimationPolicyType.LastOutliers)
			{
				if (nspec.Regression!=null)
				{
					// Captured before the clear below, which would otherwise lose them.
					OutlierDefinition[] oldoutliers=nspec.Regression.PreSpecifiedOutliers;
					RegressionSpec drspec=defspec.Regression;
					nspec.Regression.ClearPreSpecifiedOutliers();
					if (drspec!=null && drspec.PreSpecifiedOutliersCount>0)
					{
						nspec.Regression.PreSpecifiedOutliers=drspec.PreSpecifiedOutliers;
					}
					// An old outlier is kept only when its position lies inside frozen and the
					// default does not already list it.
					if (frozen!=null && oldoutliers!=null && oldoutliers.Length>0)
					{
						foreach(OutlierDefinition definition in oldoutliers)
						{
							if (frozen.Search(definition.Position)>=0)
							{
								if (drspec==null || !drspec.Contains(definition))
								{
									nspec.Regression.Add(definition);
								}
							}
						}
					}
				}
				if (defspec.Outlier!=null)
				{
					nspec.Outlier=(OutlierSpec)(defspec.Outlier.Clone());
					if (frozen!=null)
					{
						// Detection is limited to a span starting at frozen.End.FirstDay.
						nspec.Outlier.Span=new TSPeriodSelector();
						nspec.Outlier.Span.From(frozen.End.FirstDay);
					}
				}
			}
			// These policies re-estimate ARIMA parameters. The default's ARIMA spec is copied, or,
			// when it has none, the current spec's parameters are cleared.
			if (policy==EstimationPolicyType.Outliers || policy==EstimationPolicyType.LastOutliers|| policy==EstimationPolicyType.FreeParameters )
			{
				if (defspec.Arima!=null)
				{
					nspec.Arima=new ArimaSpec(defspec.Arima);
				}
				else if (nspec.Arima!=null)
				{
					nspec.Arima.ClearParameters();
				}
			}
			// Fixed keeps the current ARIMA spec and marks its parameters as fixed.
			if (policy==EstimationPolicyType.Fixed && nspec.Arima!=null)
			{
				nspec.Arima.SetParameterType(ParameterType.Fixed);
			}
			return nspec;
		}
	
		/// <summary>
		/// Works on a copy so the caller's spec is untouched; without a model the copy is returned
		/// unchanged.
		/// </summary>
		public Specification Update(Specification spec, RegressionModel<SArimaStochasticComponent> regarima)
		{
			spec=(Specification)spec.Clone();
			if (regarima==null)
			{
				return spec;
			}
			bool islog=regarima.Y.Builder.IsLog;
			// An automatic transform is settled from whether the model's Y was log-transformed.
			// X11 mode follows: log gives multiplicative, none gives additive.
			if (spec.Transform!=null && spec.Transform.Function==TransformationFunction.Auto)
			{
				if (islog)
				{
					spec.Transform.Function=(TransformationFunction.Log);
					if (spec.X11!=null)
					{
						spec.X11.Mode=DecompositionMode.Multiplicative;
					}
				}
				else
				{
					spec.Transform.Function=(TransformationFunction.None);
					if (spec.X11!=null)
					{
						spec.X11.Mode=DecompositionMode.Additive;
					}
				}
			}
			if (spec.Regression!=null)
			{
				// A pretested trading-day spec is settled with its test switched off. If the model
				// kept no calendar variables, the trading-day and length-of-period options become
				// None.
				if (spec.Regression.TradingDays!=null && spec.Regression.TradingDays.AICTest != RegressionTestType.None)
				{
					RegressionItemSelection<ICalendarVariables> tds=regarima.X.Select<ICalendarVariables>();
					spec.Regression.TradingDays.AICTest=RegressionTestType.None;
					if (tds.ItemsCount>0)
					{
						bool replaced=false;
						// With log and kept calendar variables, Td and Td1Coef move to their
						// NoLpYear variants. The transform's Adjust is then set to LeapYear,
						// creating the transform spec if needed.
						if (spec.Regression.TradingDays.TDOption==TradingDaysOption.Td)
						{
							if (islog)
							{
								spec.Regression.TradingDays.TDOption=TradingDaysOption.TdNoLpYear;
								replaced=true;
							}
						}
						if (spec.Regression.TradingDays.TDOption==TradingDaysOption.Td1Coef)
						{
							if (islog)
							{
								spec.Regression.TradingDays.TDOption=TradingDaysOption.Td1NoLpYear;
								replaced=true;
							}
						}
						if (replaced)
						{
							if (spec.Transform==null)
							{
								spec.Transform=new TransformSpec();
							}
							spec.Transform.Adjust=(LengthOfPeriodType.LeapYear);
						}
					}
					else
					{
						spec.Regression.TradingDays.TDOption=(TradingDaysOption.None);
						spec.Regression.TradingDays.LPOption=(LengthOfPeriodOption.None);
					}
				}
				IList<MovingHolidaySpec> specs=spec.Regression.MovingHolidays;
				if (specs!=null)
				{
					// The new list holds the same spec objects, so the AICTest and W changes below
					// also alter the objects in the original list.
					specs=new List<MovingHolidaySpec>(specs);
					spec.Regression.ClearMovingHolidays();
					for(int i=0; i<specs.Count; ++i)
					{
						if (specs[i].AICTest != RegressionTestType.None)
						{
							specs[i].AICTest=RegressionTestType.None;
							if (specs[i].Type==MovingHolidayType.Easter)
							{
								// The list is rebuilt from a copy taken before the loop.
								// Easter is added back only when the model kept it, with the
								// duration the model used.
								RegressionItemSelection<EasterVariable> easters=regarima.X.Select<EasterVariable>();
								if (easters.ItemsCount>0)
								{
									specs[i].W=easters[0].Item.Variable.Duration;
									spec.Regression.Add(specs[i]);
								}
							}
							else
							{
								spec.Regression.Add(specs[i]);
							}
						}
						else
						{
							spec.Regression.Add(specs[i]);
						}
					}
				}
			}
			// Outliers the model found become regressors, skipping prespecified ones and ones the
			// regression already contains. Outlier is then set to null.
			if (spec.Outlier!=null)
			{
				RegressionItemSelection<IOutlierVariable> outliers=regarima.X.Select<IOutlierVariable>();
				if (outliers.ItemsCount>0)
				{
					if (spec.Regression==null)
					{
						spec.Regression=new RegressionSpec();
					}
					foreach(RegressionItemSelection<IOutlierVariable>.RegPos<IOutlierVariable> item in outliers.Elements())
					{
						if (!item.Item.Variable.IsPrespecified && !spec.Regression.Contains(item.Item.Variable))
						{
							spec.Regression.Add(item.Item.Variable);
						}
					}
				}
				spec.Outlier=null;
			}
			// ARIMA parameters are taken from the model's stochastic component, either by updating
			// the existing ARIMA spec or by building a new one.
			if (spec.Arima!=null)
			{
				spec.Arima.UpdateParameters(regarima.StochasticComponent);
			}
			else
			{
				spec.Arima=new ArimaSpec(regarima.StochasticComponent);
			}
			return spec;
		}
	
		private X12.C2Net.Spec Convert(TSDomain domain, Specification spec)
		{
			return spec.Convert(domain);
		}
		
		private X12Results Convert(TSData series, Specification spec, X12.C2Net.Results rslts)
		{
			X12Results r=new X12Results();
			r.Load(series, spec, rslts);
			return r;
		}
	}
}
