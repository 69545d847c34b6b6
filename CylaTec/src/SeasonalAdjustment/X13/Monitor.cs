/*
 * Runs the X13 seasonal adjustment chain and derives the specifications used around it. Process
 * trims the series to the basic span and runs regarima pre-processing through PreProcess, which
 * first screens the series with CheckSeries and maps the specification to the regression engine's
 * settings. It then runs X11 on the linearized series and rebuilds the final components by folding
 * the deterministic regression effects back into the X11 tables. Failures at each stage surface as
 * null rather than as exceptions. NewSpecification derives a spec from an estimation policy, and
 * Update fixes the choices that a previous regarima estimation made.
 */
using System;
using CylaTec.Data;
using CylaTec.TimeSeries.SimpleTS.Calendars;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Regression;
using log4net;
using SeasonalFilter=CylaTec.SeasonalAdjustment.LORSAVAN.SeasonalFilter;
using CylaTec.SeasonalAdjustment.LORSAVAN;
using CylaTec.SeasonalAdjustment.X11;

namespace  CylaTec.SeasonalAdjustment.X13
{
	public class Monitor
	{
		private static readonly ILog LOGGER = LogManager.GetLogger(typeof (Monitor));

		/// <summary>
		/// Rejects null, series shorter than three years of periods, and series in which more than
		/// four fifths of the values repeat. Monthly data (frequency 12) needs at least 36 values;
		/// with 40 values the integer bound 4*40/5 is 32, so a repeat count of 33 rejects the
		/// series.
		/// </summary>
		public bool CheckSeries(TSData s)
		{
			if (s == null)
			{
				return false;
			}
			if (s == null || s.Length < 3*s.Frequency)
			{
				return false;
			}
			if (s.Values.RepeatCount > 4*s.Values.Length/5)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Executes x11.
		/// </summary>
		/// <param name="s">Series.</param>
		/// <param name="spec">X11 spec.</param>
		/// <returns></returns>
		public X11Results X11(TSData s, X11Spec spec)
		{
            try
            {
                X11Series X11series = new CylaTec.SeasonalAdjustment.X11.X11Series(s);
                CylaTec.SeasonalAdjustment.X11.ExecutionParameters X11param = Convert(spec);
                // Convert returns null when the mode is neither additive nor multiplicative, and
                // X11 is then not attempted.
                if (X11param == null)
                    return null;
                X11param.Frequency = s.Frequency;
                CylaTec.SeasonalAdjustment.X11.X11Kernel X11kernel = new CylaTec.SeasonalAdjustment.X11.X11Kernel();
                X11kernel.Parameters = X11param;
                X11kernel.PreAdjustmentStep.Data = X11series;
                X11kernel.Run();
                return ConvertRslts(X11kernel);
            }
            catch
            {
                // Any exception from the kernel or from the result conversion becomes a null
                // result, which Process treats as a missing decomposition rather than as a
                // failure.
                return null;
            }
		}

		/// <summary>
		/// Executes regarima.
		/// </summary>
		/// <param name="s">Series.</param>
		/// <param name="spec">Regarima specification,</param>
		/// <returns>Result or null if process could not be completed.</returns>
		public RegArimaPreProcessing PreProcess(TSData s, Specification spec)
		{
			// Screening runs before any spec conversion, so a null, short or mostly repeated
			// series returns null without running the regression.
			if (!CheckSeries(s))
			{
				return null;
			}

			var mSpec = Convert(spec);
			var mProcess = new RegX13();
			// A false return from the regression engine means there is no usable model, and the
			// caller receives null.
			if (!mProcess.Process(s, mSpec))
			{
				return null;
			}
			RegArimaPreProcessing result = new RegArimaPreProcessing();
			result.RegArima = mProcess.Result;
			result.Likelihood = mProcess.FinalStatistics;
			if (spec.Forecast != null)
			{
				double mForecastError = spec.Forecast.MaxLead;
			}

			return result;
		}

		/// <summary>
		/// Executes x13
		/// </summary>
		/// <param name="s">Series</param>
		/// <param name="sname">Unused.</param>
		/// <param name="spec">Specification.</param>
		/// <returns>Result or null if the process was not completed.</returns>
		public X13Results Process(TSData s, string sname, Specification spec)
		{
			try
			{
                // The span restriction is applied whenever the basic section gives one.
                if (spec.Basic != null && spec.Basic.Span != null)
                    s = s.Select(spec.Basic.Span);

				RegArimaPreProcessing mPreprocess = PreProcess(s, spec);
				if (mPreprocess == null)
				{
					return null;
				}

				// Without an X11 section the result carries only the pre-processing.
				if (spec.X11 == null)
				{
					return new X13Results(mPreprocess, null);
				}

				// The X11 section is cloned because its mode is overwritten below, and the
				// caller's specification must stay as it was.
				var mx11spec =   (X11Spec) spec.X11.Clone();

				// The decomposition mode follows the transformation the model actually used: a log
				// model gives multiplicative, any other gives additive, whatever mode the spec
				// requested.
				bool mIsLog = mPreprocess.RegArima.Y.Builder.IsLog;
				
                if (mIsLog)
                    mx11spec.Mode = DecompositionMode.Multiplicative;
                else
                    mx11spec.Mode = DecompositionMode.Additive;

                TSData ytl = mPreprocess.Series(SAComponentType.YL);
                // A multiplicative decomposition needs positive data, so when the linearized
                // series fails the positivity check the mode falls back to additive.
                if (mx11spec.Mode != DecompositionMode.Additive)
                {
                    DescriptiveStatistics st = new DescriptiveStatistics(ytl.Values);
                    if (!st.IsPositive)
                        mx11spec.Mode = DecompositionMode.Additive;
                }
			

				// X11 runs on the YL series from the pre-processing, not on the raw series; a null
				// X11 result still yields a result, only without the component series below.
				X11Results x11Results = X11(ytl,mx11spec);
				X13Results result = new X13Results(mPreprocess, x11Results);


				if (x11Results != null)
				{
					var mDecomposition = result.Decomposition;
					TSData mData;
					TSData mSeries;
					TSData mCalendarFact;

					// Each of the four blocks below takes one X11 D table (D12 trend, D10
					// seasonal, D11 seasonally adjusted, D13 irregular) and recombines it with the
					// matching regression effect (DETT, DETS, DETSA, DETI): multiplied for a log
					// model, added otherwise, or used unchanged when there is no such effect. For
					// example, with a log model a D10 factor of 1.02 and a seasonal effect of 0.99
					// give about 1.0098.
					mDecomposition.AddSeries(s, CylaTec.TimeSeries.SimpleTS.Data.ComponentType.Series, ComponentInformation.Value);
					mData = null;
					mSeries = null;
					mCalendarFact = mPreprocess.Series(SAComponentType.DETT);
					x11Results.DTables.TryGetValue("D12", out mData);
					if (mCalendarFact != null)
					{
						// The choice between product and sum uses the model's log flag, not the
						// X11 mode settled above.
						if (mIsLog)
							mSeries = mData*mCalendarFact;
						else mSeries = mData + mCalendarFact;
					}
					else mSeries = mData;

					mDecomposition.AddSeries(mSeries, 
						CylaTec.TimeSeries.SimpleTS.Data.ComponentType.Trend, 
                        ComponentInformation.Value);

					mData = null;
					mSeries = null;
					mCalendarFact = mPreprocess.Series(SAComponentType.DETS);
					x11Results.DTables.TryGetValue("D10", out mData);
					if (mCalendarFact != null)
					{
						if (mIsLog)
							mSeries = mData * mCalendarFact;
						else mSeries = mData + mCalendarFact;
					}
					else
						mSeries = mData;

					mDecomposition.AddSeries(mSeries, CylaTec.TimeSeries.SimpleTS.Data.ComponentType.Seasonal, ComponentInformation.Value);

					mData = null; mSeries = mCalendarFact = null;
					mCalendarFact = mPreprocess.Series(SAComponentType.DETSA);
					x11Results.DTables.TryGetValue("D11", out mData);
					if (mCalendarFact != null)
					{
						if (mIsLog)
							mSeries = mData * mCalendarFact;
						else mSeries = mData + mCalendarFact;
					}
					else
						mSeries = mData;

					mDecomposition.AddSeries(mSeries, 
						CylaTec.TimeSeries.SimpleTS.Data.ComponentType.SeasonallyAdjusted, ComponentInformation.Value);

					mData = null; mSeries = mCalendarFact = null;
					mCalendarFact = mPreprocess.Series(SAComponentType.DETI);
					x11Results.DTables.TryGetValue("D13", out mData);
					if (mCalendarFact != null)
					{
						if (mIsLog)
							mSeries = mData * mCalendarFact;
						else mSeries = mData + mCalendarFact;
					}
					else
						mSeries = mData;
					mDecomposition.AddSeries(mSeries, 
						CylaTec.TimeSeries.SimpleTS.Data.ComponentType.Irregular, ComponentInformation.Value);
				}
				return result;
			}
			catch (Exception exc)
			{
				// Any exception in the chain, including one from span selection or from the
				// component arithmetic, is logged at debug level and turned into a null result.
				LOGGER.Debug(exc);
				return null;
			}
		}

		/// <summary>
		/// Returns a new instance of the specification given a default specification, current specification, model domain and estimation policy.
		/// </summary>
		/// <param name="defspec">Default specification.</param>
		/// <param name="spec">Current specification.</param>
		/// <param name="frozen">Frozen domain.</param>
		/// <param name="policy">Estimation policy.</param>
		/// <returns>Specification.</returns>
		public Specification NewSpecification(Specification defspec, Specification spec, TSDomain frozen, EstimationPolicyType policy)
		{
			// A complete re-estimation ignores the current spec and starts from a copy of the
			// default.
			if (policy == EstimationPolicyType.Complete)
			{
				return (Specification)defspec.Clone();
			}

			// A new instance is created by cloning the spec input argument.
			Specification mSpec = (Specification)spec.Clone();

			// Under the two outlier policies, outliers fixed by an earlier run are dropped and the
			// detection settings are reset from the default, so outliers are searched for again;
			// any other non-complete policy returns an unchanged copy of the current spec.
			if (policy == EstimationPolicyType.Outliers_StochasticComponent
				|| policy == EstimationPolicyType.Outliers)
			{
				if (mSpec.Regression != null)
				{
					mSpec.Regression.ClearPreSpecifiedOutliers();
				}
				// Outlier specifications are replaced by the ones in the default specification.
				if (defspec.Outlier != null)
				{
					mSpec.Outlier = (OutlierSpec)defspec.Outlier.Clone();
				}
			}
			return mSpec;
		}


		/// <summary>
		/// Returns an instance of the specification updated with the regarima object.
		/// </summary>
		/// <param name="spec">Specification.</param>
		/// <param name="regarima">Result regarima.</param>
		/// <returns>Updated specification.</returns>
		public Specification Update(Specification spec, RegressionModel<SArimaStochasticComponent> regarima)
		{
			// Works on a clone, leaving the caller's spec untouched; the spec it returns records
			// the choices the estimated model made, so that a later run can reuse them without
			// testing again.
			spec = (Specification)spec.Clone();
			var log = regarima.Y.Builder.IsLog;
			// An automatic transformation is resolved to what the model chose, and the X11 mode is
			// aligned with it: log goes with multiplicative, none goes with additive.
			if (spec.Transform != null && spec.Transform.Function == TransformationFunction.Auto)
			{
				if (log)
				{
					spec.Transform.Function = TransformationFunction.Log;
					if (spec.X11 != null && spec.X11.Mode == DecompositionMode.Additive)
					{
						spec.X11.Mode = DecompositionMode.Multiplicative;
					}
				}
				else
				{
					spec.Transform.Function = TransformationFunction.None;
					if (spec.X11 != null && spec.X11.Mode != DecompositionMode.Additive)
					{
						spec.X11.Mode = DecompositionMode.Additive;
					}
				}
			}
			if (spec.Regression != null)
			{
				RegressionItemSelection<ICalendarVariables> sel;
				// Only a tested trading-day spec is updated: if the model kept calendar regressors
				// the test flag is cleared, and if it kept none, trading days are switched off.
				if (spec.Regression.TradingDays != null &&
					spec.Regression.TradingDays.AICTest != RegressionTestType.None)
				{
					sel = regarima.X.Select<ICalendarVariables>();
					if (sel.ItemsCount > 0)
					{
						// Removing trading days test flag
						spec.Regression.TradingDays.AICTest = RegressionTestType.None;
						// Changing TD option
						bool mTdChanged = false;
						// With a log model the full trading-day options switch to their
						// no-leap-year forms, and the transform's length-of-period adjustment is
						// set to LeapYear below; for example Td becomes TdNoLpYear with Adjust set
						// to LeapYear.
						if (spec.Regression.TradingDays.TDOption == TradingDaysOption.Td && regarima.Y.Builder.IsLog)
						{
							spec.Regression.TradingDays.TDOption = TradingDaysOption.TdNoLpYear;
							mTdChanged = true;
						}
						if (spec.Regression.TradingDays.TDOption == TradingDaysOption.Td1Coef)
						{
							if (log)
							{
								spec.Regression.TradingDays.TDOption = TradingDaysOption.Td1NoLpYear;
								mTdChanged = true;
							}
						}
						// Adjustment is set to lp year
						if (mTdChanged)
						{
							if (spec.Transform == null)
							{
								spec.Transform = new TransformSpec();
							}
							spec.Transform.Adjust = LengthOfPeriodType.LeapYear;
						}
					}
					else
					{
						// Regression not significant
						spec.Regression.TradingDays.TDOption = TradingDaysOption.None;
					}
				}
				// The holidays are read before the list is cleared and are then added back one by
				// one: untested entries, and tested entries other than Easter, return with any
				// test flag cleared, while a tested Easter entry returns only when the model kept
				// an Easter variable, with W set to the estimated duration of the first one.
				MovingHolidaySpec[] mArray = spec.Regression.MovingHolidays;
				if (mArray != null)
				{
					spec.Regression.ClearMovingHolidays();
					for (int i = 0; i < mArray.Length; i++)
					{
						if (mArray[i].AICTest != RegressionTestType.None)
						{
							mArray[i].AICTest = RegressionTestType.None;
							if (mArray[i].Type == MovingHolidayType.Easter)
							{
								RegressionItemSelection<EasterVariable> easterSel = regarima.X.Select<EasterVariable>();
								if (easterSel.ItemsCount > 0)
								{
									mArray[i].W = easterSel[0].Item.Variable.Duration;
									spec.Regression.Add(mArray[i]);
								}
							}
							else
							{
								spec.Regression.Add(mArray[i]);
							}
						}
						else
						{
							spec.Regression.Add(mArray[i]);
						}
					}
				}
			}

			// Outliers the model found become fixed regression variables, and a regression section
			// is created if needed; the detection section is then removed, so a later run keeps
			// these outliers without searching again.
			if (spec.Outlier != null)
			{
				RegressionItemSelection<IOutlierVariable> sel = regarima.X.Select<IOutlierVariable>();
				if (sel.ItemsCount > 0)
				{
					if (spec.Regression == null)
					{
						spec.Regression = new RegressionSpec();
					}
					foreach (RegressionItemSelection<IOutlierVariable>.RegPos<IOutlierVariable> pair in sel.Elements())
					{
						spec.Regression.Add(pair.Item.Variable);
					}
				}
				spec.Outlier = null;
			}
			return spec;
		}

		/// <summary>
		/// Maps the X11 section onto kernel parameters; returns null for a mode other than additive
		/// or multiplicative.
		/// </summary>
		private CylaTec.SeasonalAdjustment.X11.ExecutionParameters Convert(X11Spec spec)

		{
			CylaTec.SeasonalAdjustment.X11.ExecutionParameters r = new CylaTec.SeasonalAdjustment.X11.ExecutionParameters();

			if (spec.Mode == DecompositionMode.Additive)
                r.Multiplicative = false;
            else if (spec.Mode == DecompositionMode.Multiplicative)
                r.Multiplicative = true;
            else return null;

            // X11 never estimates trading days in this mapping, because calendar effects come from
            // the regression pre-processing.
            r.TradingDayRegression = false;

            r.UpperTreshold = spec.USigma;
            r.LowerTreshold = spec.LSigma;            

            // A trend length of zero leaves HendersonFilter unset.
            if (spec.TrendMA != 0)
                r.HendersonFilter = new HendersonFilter(spec.TrendMA);

            // Only the first seasonal filter is read; X11default resets the choice, and a value
            // with no case leaves the parameters as constructed.
            if (spec.SeasonalMA != null)
            {
                switch (spec.SeasonalMA[0])
                {
                    case SeasonalFilter.S3x1:
                        r.SetSeasonalityFilters
                        (FilterFactory.s3x1);
                        break;
                    case SeasonalFilter.S3x3:
                        r.SetSeasonalityFilters(FilterFactory.s3x3);
                        break;
                    case SeasonalFilter.S3x5:
                        r.SetSeasonalityFilters(FilterFactory.s3x5);
                        break;
                    case SeasonalFilter.S3x9:
                        r.SetSeasonalityFilters(FilterFactory.s3x9);
                        break;
                    case SeasonalFilter.S3x15:
                        r.SetSeasonalityFilters(FilterFactory.s3x15);
                        break;
                    case SeasonalFilter.Stable:
                        r.SetSeasonalityFilters(FilterFactory.stable);
                        break;
                    case SeasonalFilter.X11default:
                        r.ResetSeasonalFilter();
                        break;
                }
            }
            return r;
            
		}

		/// <summary>
		/// Copies every named table of the B, C, D and E result sets into the matching dictionary,
		/// converting each X11 series to TSData; Process later reads D10 to D13 from the D tables.
		/// </summary>
		private X11Results ConvertRslts(CylaTec.SeasonalAdjustment.X11.X11Kernel kernel)
		{
			X11Results r = new X11Results();

            foreach (string name in kernel.BResults.TableNames)
            {
                CylaTec.SeasonalAdjustment.X11.X11Series s = kernel.BResults.Table(name);
                TSData d = s.Transform();
                r.BTables.Add(name,d);
            }

            foreach (string name in kernel.CResults.TableNames)
            {
                CylaTec.SeasonalAdjustment.X11.X11Series s = kernel.CResults.Table(name);
                TSData d = s.Transform();
                r.CTables.Add(name, d);
            }

            foreach (string name in kernel.DResults.TableNames)
            {
                CylaTec.SeasonalAdjustment.X11.X11Series s = kernel.DResults.Table(name);
                TSData d = s.Transform();
                r.DTables.Add(name, d);
            }

            foreach (string name in kernel.EResults.TableNames)
            {
                CylaTec.SeasonalAdjustment.X11.X11Series s = kernel.EResults.Table(name);
                TSData d = s.Transform();
                r.ETables.Add(name, d);
            }
			
		

			return r;
		}

		


		private X13Spec Convert(Specification spec)
		{
			X13Spec x = new X13Spec();
			if (spec.Estimate != null)
			{
				x.Tol = spec.Estimate.Tol;
			}
			// A transform section supplies the function, the length-of-period adjustment and the
			// AIC difference, and with Td or Td1Coef it also sets LPAuto; with no transform
			// section, no function, no adjustment and a zero difference are used.
			if (spec.Transform != null)
			{
				x.Function = spec.Transform.Function;
				x.Adjust = spec.Transform.Adjust;
				if (spec.Regression != null
					&& spec.Regression.TradingDays != null)
				{
					if (spec.Regression.TradingDays.TDOption ==
						TradingDaysOption.Td ||
						spec.Regression.TradingDays.TDOption ==
						TradingDaysOption.Td1Coef)
					{
						x.LPAuto = true;
					}
				}
				x.AIC_Transform = spec.Transform.AICDiff;
			}
			else
			{
				x.Function = TransformationFunction.None;
				x.Adjust = LengthOfPeriodType.None;
				x.AIC_Transform = 0;
			}
			// Each listed outlier type switches its own flag on, and the critical value is
			// overwritten for each entry, so the last one wins: AO at 3.5 followed by LS at 4.0
			// gives 4.0. An outlier section with no type list leaves the flags at their
			// constructed values.
			if (spec.Outlier != null)
			{
				if (spec.Outlier.Types != null)
				{
					foreach (SingleOutlierSpec o in spec.Outlier.Types)
					{
						if (o.Type == OutlierType.AO)
						{
							x.AO = true;
						}
						else if (o.Type == OutlierType.LS)
						{
							x.LS = true;
						}
						else if (o.Type == OutlierType.SO)
						{
							x.SO = true;
						}
						else if (o.Type == OutlierType.TC)
						{
							x.TC = true;
						}
						x.CriticalValue = o.CriticalValue;
					}
				}
			}
			else
			{
				x.AO = false;
				x.LS = false;
				x.SO = false;
				x.TC = false;
			}
			if (spec.Regression != null)
			{
				x.AICC_reg = spec.Regression.AICCDiff;
				// Both settings start at None. Td1Coef and Td1NoLpYear give working days, Td and
				// TdNoLpYear give full trading days, and the NoLpYear forms leave the leap year at
				// None.
				x.TradingDays = DayOfWeekType.None;
				x.LeapYear = LengthOfPeriodType.None;
				if (spec.Regression.TradingDays != null)
				{
					// Regression variables
					if (spec.Regression.TradingDays.TDOption == TradingDaysOption.Td1Coef)
					{
						x.TradingDays = DayOfWeekType.WorkingDays;
						x.LeapYear = LengthOfPeriodType.LeapYear;
					}
					else if (spec.Regression.TradingDays.TDOption == TradingDaysOption.Td)
					{
						x.TradingDays = DayOfWeekType.TradingDays;
						x.LeapYear = LengthOfPeriodType.LeapYear;
					}
					else if (spec.Regression.TradingDays.TDOption == TradingDaysOption.Td1NoLpYear)
					{
						x.TradingDays = DayOfWeekType.WorkingDays;
						x.LeapYear = LengthOfPeriodType.None;
					}
					else if (spec.Regression.TradingDays.TDOption == TradingDaysOption.TdNoLpYear)
					{
						x.TradingDays = DayOfWeekType.TradingDays;
						x.LeapYear = LengthOfPeriodType.None;
					}
					// Regression test
					if (spec.Regression.TradingDays.AICTest != RegressionTestType.None)
					{
						x.TDPreTest = true;
					}
					// The length-of-period option is applied after the trading-day mapping and
					// overrides its leap-year choice; for example TdNoLpYear combined with LpYear
					// ends with LeapYear.
					if (spec.Regression.TradingDays.LPOption == LengthOfPeriodOption.LengthofPeriod)
					{
						x.LeapYear = LengthOfPeriodType.LengthofPeriod;
					}
					else if (spec.Regression.TradingDays.LPOption == LengthOfPeriodOption.LpYear)
					{
						x.LeapYear = LengthOfPeriodType.LeapYear;
					}
				}
				if (spec.Regression.MovingHolidays != null)
				{
					// Only Easter entries are read; if there are several, the last one sets the
					// duration and the pre-test.
					foreach (MovingHolidaySpec mh in spec.Regression.MovingHolidays)
					{
						if (mh.Type == MovingHolidayType.Easter)
						{
							x.Easter = true;
							x.Duration = mh.W;
							x.EasterPreTest = (mh.AICTest != RegressionTestType.None);
						}
					}
				}
				x.PrespecifiedOutliers = spec.Regression.PreSpecifiedOutliers;
			}
			return x;
		}

	}
}
