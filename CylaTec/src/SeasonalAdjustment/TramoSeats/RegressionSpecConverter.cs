/*
 * Turns a RegressionSpec into engine input. Three properties map to engine parameters: ITRAD,
 * IEAST and IDUR. They read from and write to the spec's calendar, and fall back to defaults when
 * the spec has no calendar. BuildSpec calls the base conversion and then appends regressors over
 * the sample plus two years. Prespecified outliers become outliers at 1-based positions.
 * Interventions, holiday trading days, user calendar variables, user variables and ramps become
 * named XVar regressors, in that order, each tagged with a RegEffect. Variables judged not
 * significant on the sample domain are skipped.
 */
using System.Collections.Generic;
using CylaTec.Data;
using CylaTec.SeasonalAdjustment.TramoSeats.C2Net;
using CylaTec.TimeSeries.SimpleTS.Calendars;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Regression;

namespace CylaTec.SeasonalAdjustment.TramoSeats
{
    /// <summary>
    /// Maps a RegressionSpec to the engine: the calendar options as ITRAD, IEAST and IDUR, and the
    /// regression variables as prespecified outliers and user regressors. The regressors are sent
    /// in the order TramoResults reads their coefficients back: interventions, holiday trading
    /// days, user calendar variables, user variables, ramps.
    /// </summary>
    internal class RegressionSpecConverter : SpecConverter<RegressionSpec>
    {
        internal RegressionSpecConverter(RegressionSpec spec)
            : base(spec)
        {
        }

        /// <summary>
        /// The trading days option, 0 when the spec has no calendar.
        /// </summary>
        [TramoSeats(IParam.ITRAD, 0)]
        public int ITRAD
        {
            // The enum value is passed through as an int. The setter has no effect while the spec
            // has no calendar.
            get { return Core.Calendar != null ? (int)Core.Calendar.TradingDaysOption : 0; }
            set
            {
                if (Core.Calendar != null)
                    Core.Calendar.TradingDaysOption = (TradingDaysOption)value;
            }
        }

        [TramoSeats(IParam.IEAST, 0)]
        public int IEAST
        {
            get { return Core.Calendar != null ? (int)Core.Calendar.EasterOption : 0; }
            set
            {
                if (Core.Calendar != null)
                    Core.Calendar.EasterOption = (TramoChoice)value;
            }
        }

        [TramoSeats(IParam.IDUR, CalendarSpec.DEF_IDUR)]
        public int IDUR
        {
            // Without a calendar, the default Easter duration is reported.
            get { return Core.Calendar != null ? Core.Calendar.EasterDuration : CalendarSpec.DEF_IDUR; }
            set
            {
                if (Core.Calendar != null)
                    Core.Calendar.EasterDuration = value;
            }
        }

        public override void BuildSpec(Spec spec, TSDomain domain, TSContext context)
        {
            // The base conversion runs first and is the only step when no domain is given. The
            // regressors below need the domain.
            if (Core == null)
                return;
            base.BuildSpec(spec, domain, context);
            if (domain == null)
                return;

            // Regressors cover the sample and two years of forecasts.
            TSDomain span = new TSDomain(domain.Start, domain.Length + 2 * domain.Frequency);

            OutlierDefinition[] outliers = Core.PreSpecifiedOutliers;
            if (outliers != null)
            {
                foreach (OutlierDefinition o in outliers)
                {
                    // Outliers whose position lies outside the sample are skipped. A match at
                    // index 0 is sent as position 1. Outlier types outside these four cases are
                    // dropped.
                    int pos = domain.Search(o.Position);
                    if (pos < 0)
                        continue;
                    // The engine counts positions from 1.
                    switch (o.Type)
                    {
                        case CylaTec.TimeSeries.SimpleTS.Regression.OutlierType.AO:
                            spec.AddOutlier(pos + 1, C2Net.OutlierType.AO);
                            break;
                        case CylaTec.TimeSeries.SimpleTS.Regression.OutlierType.LS:
                            spec.AddOutlier(pos + 1, C2Net.OutlierType.LS);
                            break;
                        case CylaTec.TimeSeries.SimpleTS.Regression.OutlierType.TC:
                            spec.AddOutlier(pos + 1, C2Net.OutlierType.TC);
                            break;
                        case CylaTec.TimeSeries.SimpleTS.Regression.OutlierType.SO:
                            spec.AddOutlier(pos + 1, C2Net.OutlierType.SO);
                            break;
                    }
                }
            }

            InterventionVariable[] ivars = Core.InterventionVariables;
            if (ivars != null)
            {
                foreach (InterventionVariable iv in ivars)
                {
                    // Significance is tested on the sample domain, but the values are generated
                    // over the whole span, forecasts included.
                    if (!iv.IsSignificant(domain))
                        continue;
                    RC rc = new RC(span.Length);
                    iv.Data(span.Start, rc);
                    AddVar(spec, rc.Data, iv.Description, Monitor.Convert(iv.Component));
                }
            }

            CalendarSpec cal = Core.Calendar;
            if (cal != null && cal.Holidays != null && cal.TradingDaysOption != TradingDaysOption.None)
            {
                // With a holiday calendar, the trading days are computed here and sent as
                // regressors; the engine's own trading days are switched off.
                spec.Remove(IParam.ITRAD);
                // A pretest option (negative) is read as its plain option.
                TradingDaysOption td = (TradingDaysOption)System.Math.Abs((int)cal.TradingDaysOption);
                LengthOfPeriodType lp = LengthOfPeriodType.None;
                // Td2 and Td7 add a leap-year length-of-period variable. Td1 and Td2 use working
                // days, and the other options use the full trading-days set.
                if (td == TradingDaysOption.Td2 || td == TradingDaysOption.Td7)
                    lp = LengthOfPeriodType.LeapYear;
                DayOfWeekType dy;
                if (td == TradingDaysOption.Td1 || td == TradingDaysOption.Td2)
                    dy = DayOfWeekType.WorkingDays;
                else
                    dy = DayOfWeekType.TradingDays;
                ICalendarProvider provider = cal.Provider(context);
                GregorianCalendarVariables vartd = new GregorianCalendarVariables(provider, dy, lp);
                // A null name lets each generated variable keep its own item description.
                AddVars(spec, vartd, span, RegEffect.CALENDAR, null);
            }

            if (cal != null && cal.UserVariables != null && context != null)
            {
                foreach (string name in cal.UserVariables)
                {
                    // Names not found in the context are skipped; the variable is built as a
                    // calendar effect.
                    ITSVariableProvider p = context.Variables[name];
                    if (p == null)
                        continue;
                    TSVariable v = new TSVariable(p.Make(), ComponentType.CalendarEffect);
                    if (!v.IsSignificant(domain))
                        continue;
                    RC rc = new RC(span.Length);
                    v.Data(span.Start, rc);
                    AddVar(spec, rc.Data, name, RegEffect.CALENDAR);
                }
            }

            TSVariableDescriptor[] uvars = Core.UserDefinedVariables;
            if (uvars != null && context != null)
            {
                foreach (TSVariableDescriptor desc in uvars)
                {
                    ITSVariable v = desc.ToTSVariable(context.Variables);
                    if (v == null || !v.IsSignificant(domain))
                        continue;
                    // The descriptor's name is used for the regressors, with an index suffix when
                    // the variable has several dimensions.
                    AddVars(spec, v, span, Monitor.Convert(desc.Effect), desc.Name);
                }
            }

            Ramp[] ramps = Core.Ramps;
            if (ramps != null)
            {
                foreach (Ramp rp in ramps)
                {
                    if (!rp.IsSignificant(domain))
                        continue;
                    RC rc = new RC(span.Length);
                    rp.Data(span.Start, rc);
                    AddVar(spec, rc.Data, rp.Description, Monitor.Convert(rp.Component));
                }
            }
        }

        private static void AddVars(Spec spec, ITSVariable v, TSDomain span, RegEffect effect, string name)
        {
            // One buffer of span length per dimension; v.Data fills them all at once, starting at
            // buffer offset 0.
            RC[] rcs = new RC[v.Dim];
            for (int i = 0; i < rcs.Length; ++i)
                rcs[i] = new RC(span.Length);
            v.Data(span, rcs, 0);
            for (int i = 0; i < rcs.Length; ++i)
            {
                // For example, a variable named "x" with three dimensions gives "x(1)", "x(2)" and
                // "x(3)", while a one-dimension variable keeps "x". Without a name, each item's
                // own description is used.
                string iname = name;
                if (iname == null)
                    iname = v.ItemDescription(i);
                else if (rcs.Length > 1)
                    iname = name + "(" + (i + 1) + ")";
                AddVar(spec, rcs[i].Data, iname, effect);
            }
        }

        private static void AddVar(Spec spec, double[] data, string name, RegEffect effect)
        {
            // Each column becomes one XVar carrying its data, name and effect.
            XVar x = new XVar();
            x.Data = data;
            x.Name = name;
            x.Effect = effect;
            spec.AddVar(x);
        }
    }
}
