/*
 * Static helpers that translate the tool's own option values into library types. They map an
 * aggregation choice to TSAggregationType, a diffuse initialization to SsfOption, and a method
 * with a spec level to a Tramo-Seats or X12 specification. They also write regression coefficients
 * with their t-statistics as text. Values that are not listed fall back to Sum, DKF or the RSA5
 * level, and an unknown method yields null.
 */
using System;
using System.Linq;
using System.Text;
using CylaTec.Benchmarking.TemporalDisaggregation;
using CylaTec.Eco.Likelihood;
using CylaTec.SeasonalAdjustment;
using CylaTec.SeasonalAdjustment.TramoSeats;
using CylaTec.SeasonalAdjustment.X12;
using CylaTec.TimeSeries;
using CylaTec.TimeSeries.SimpleTS.Regression;
using Specification = CylaTec.SeasonalAdjustment.ISASpecification;

namespace TSTools
{
    using TramoSeats = CylaTec.SeasonalAdjustment.TramoSeats;
    using X12 = CylaTec.SeasonalAdjustment.X12;

    class Utilities
    {
        /// <summary>
        /// Average, First and Last map one to one, and any other value becomes Sum.
        /// </summary>
        internal static TSAggregationType Convert(Aggregation aggregation) 
        {
            switch(aggregation) {
                case Aggregation.Average:
                    return TSAggregationType.Average;
                case Aggregation.First:
                    return TSAggregationType.First;
                case Aggregation.Last:
                    return TSAggregationType.Last;
                default:
                    return TSAggregationType.Sum;
            }
        }

        /// <summary>
        /// Anything that is not one of the two AKF options falls back to DKF.
        /// </summary>
        internal static SsfOption Convert(SsfDiffuseInitialization init) 
        {
            switch(init) {
                case SsfDiffuseInitialization.DiffuseAKF:
                    return SsfOption.AKF_Diffuse;
                case SsfDiffuseInitialization.FixedAKF:
                    return SsfOption.AKF_Fixed;
                default:
                    return SsfOption.DKF;
            }
        }

        /// <summary>
        /// When nols is true, outlier detection is narrowed to the AO and TC types, and any other
        /// types the preset had are cleared.
        /// </summary>
        internal static Specification CreateSpec(SAMethod method, SASpec spec, bool nols) {
            switch(method) {
                case SAMethod.TramoSeats:
                    TramoSeats.Specification tss = null;

                    switch(spec) {
                        // No X11 preset is used for Tramo-Seats, so RSA0_X11 gets the same RSA1
                        // preset as RSA1.
                        case SASpec.RSA0_X11:
                            tss = new TramoSeats.Specification(TramoSeats.Specification.RSA1);
                            break;
                        case SASpec.RSA1:
                            tss = new TramoSeats.Specification(TramoSeats.Specification.RSA1);
                            break;
                        case SASpec.RSA2:
                            tss = new TramoSeats.Specification(TramoSeats.Specification.RSA2);
                            break;
                        case SASpec.RSA3:
                            tss = new TramoSeats.Specification(TramoSeats.Specification.RSA3);
                            break;
                        case SASpec.RSA4:
                            tss = new TramoSeats.Specification(TramoSeats.Specification.RSA4);
                            break;
                        default:
                            tss = new TramoSeats.Specification(TramoSeats.Specification.RSA5);
                            break;
                    }

                    // nols only has an effect when the preset has an outlier part, otherwise the
                    // preset is returned unchanged.
                    if(tss != null && tss.Outlier != null) {
                        if(nols) {
                            tss.Outlier.ClearTypes();
                            tss.Outlier.Add(OutlierType.AO);
                            tss.Outlier.Add(OutlierType.TC);
                        }
                    }
                    return tss;
                case SAMethod.X12:
                    X12.Specification xs = null;

                    switch(spec) {
                        case SASpec.RSA0_X11:
                            xs = new X12.Specification(X12.Specification.RX11);
                            break;
                        case SASpec.RSA1:
                            xs = new X12.Specification(X12.Specification.RSA1);
                            break;
                        case SASpec.RSA2:
                            // For X12, RSA2, RSA4 and the default use the presets with the c
                            // suffix, while RSA1 and RSA3 use the plain ones.
                            xs = new X12.Specification(X12.Specification.RSA2c);
                            break;
                        case SASpec.RSA3:
                            xs = new X12.Specification(X12.Specification.RSA3);
                            break;
                        case SASpec.RSA4:
                            xs = new X12.Specification(X12.Specification.RSA4c);
                            break;
                        default:
                            xs = new X12.Specification(X12.Specification.RSA5c);
                            break;
                    }
                    if(xs != null && xs.Outlier != null) {
                        if(nols) {
                            xs.Outlier.ClearTypes();
                            xs.Outlier.Add(OutlierType.AO);
                            xs.Outlier.Add(OutlierType.TC);
                        }
                    }
                    return xs;
                default:
                    return null;
            }
        }

        /// <summary>
        /// loc walks ll.B and the t-statistics in the order of x.Items and each item's Dim, so both
        /// arrays must list coefficients item by item. For example, items with Dim 2 and 1 use
        /// positions 0, 1 and 2. An array with fewer entries throws IndexOutOfRangeException.
        /// </summary>
        internal static void Format(DeterministicComponent x, DiffuseConcentratedLikelihood ll, StringBuilder builder)
        {
            int loc = 0;

            double[] coeff = ll.B;
            double[] tstats = ll.TStats(true, 0);

            foreach (var v in x.Items)
            {
                for (int i = 0; i < v.Dim; i++)
                {
                    string desc = v.Variable.ItemDescription(i);
                    // loc is zero-based, so a missing description for the third coefficient prints
                    // as "var-3".
                    if(desc == null || desc.Length == 0) desc = "var-"+(loc+1);
                    builder.Append(desc);
                    // Each line reads description, tab, coefficient, then the t-statistic in
                    // brackets. For example, a coefficient of 0.1234567 and a t-statistic of 2.3
                    // print as 0.123457 [2.30].
                    builder.Append('\t').Append(coeff[loc].ToString("G6")).Append(" [").Append(tstats[loc].ToString("F2")).Append(']');
                    builder.AppendLine();
                    loc++;
                }
            }
        }
    }
}
