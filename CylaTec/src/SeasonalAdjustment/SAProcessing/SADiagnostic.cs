/*
 * Builds and scores seasonal-adjustment quality diagnostics. Create(sa) asks each enabled factory
 * in SAManager.Instance.Diagnostics for a named set of tests, and stores each test as an
 * SADiagnostic that pairs a numeric value with a quality. Summary then combines all tests into one
 * overall quality and caches it in the set under "quality".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CylaTec.Information;

namespace CylaTec.SeasonalAdjustment.SAProcessing {

	/// <summary>Contains information about model diagnostic (tests)</summary>
	public struct SADiagnostic {
        /// <summary>
        /// Returns null when sa is null or the factory produces no diagnostics. A test with no
        /// available value is stored with NaN.
        /// </summary>
        public static Information<InformationSet> Create(ISADiagnosticsFactory dfac, ISeasonalAdjustment sa) {
            if (sa == null) return null;

            ISAQualityDiagnostics diag = dfac.Create(sa);
            if (diag == null) return null;

            var summary = new InformationSet();

			double dvalue;

            foreach (string test in diag.QualityTests) {
                if (!diag.GetValue(test, out dvalue)) {
                    dvalue = Double.NaN;
                }
                SADiagnostic sad = new SADiagnostic(dvalue, diag.Diagnostic(test));
                summary.Set(test, sad);
            }
			{
				// The "warnings" entry is written only when at least one warning exists.
				IList<string> warn = diag.Warnings;
				if (warn != null && warn.Count > 0) {
					summary.Set<string[]>("warnings", warn.ToArray());
				}
				return new Information<InformationSet>(diag.Name, summary);
			}
		}

	    public static InformationSet Create(ISeasonalAdjustment sa) {
            InformationSet set = new InformationSet();
            foreach (ISADiagnosticsFactory dfac in SAManager.Instance.Diagnostics) {
                if (dfac.IsEnabled)
                    set.Add(Create(dfac, sa));
            }
            return set;
        }

        /// <summary>
        /// A quality already stored under QUALITY is returned without rescanning, so later changes
        /// to the tests are not reflected. The first Error or Severe found in scan order is stored
        /// and returned at once.
        /// </summary>
        public static SAQuality Summary(InformationSet summary) {
            SAQuality quality = SAQuality.Undefined;

            int good = 0;
            int actual_tests = 0;

            Information<SAQuality> q = summary.Get<SAQuality>(QUALITY);
            if (q != null) return q.Value;

            IList<Information<InformationSet>> diags = summary.Select<InformationSet>();
            foreach (Information<InformationSet> cat in diags) {
                IList<Information<SADiagnostic>> tests = cat.Value.Select<SADiagnostic>();
                foreach (Information<SADiagnostic> test in tests) {
                    SAQuality qtest = test.Value.Quality;

                    // Good scores 3, Uncertain 2 and Bad 0, and each of these counts as a test.
                    // Any other quality is ignored entirely.
                    switch (qtest) {
                    case SAQuality.Error:
                        summary.Set(QUALITY, SAQuality.Error);
                        return SAQuality.Error;
                    case SAQuality.Severe:
                        summary.Set(QUALITY, SAQuality.Severe);
                        return SAQuality.Severe;
                    case SAQuality.Good:
                        actual_tests++;
                        good += 3;
                        break;
                    case SAQuality.Uncertain:
                        actual_tests++;
                        good += 2;
                        break;
                    case SAQuality.Bad:
                        actual_tests++;
                        break;
                    }
                }
            }

            // Example: two Good and one Bad give 6 / 3 = 2.0, which is Uncertain. When no test is
            // counted, Undefined is stored and returned.
            if (actual_tests > 0) {
                double grade = good;
                grade /= actual_tests;
                if (grade >= 2.5) {
                    quality = SAQuality.Good;
                } else if (grade >= 1.5) {
                    quality = SAQuality.Uncertain;
                } else {
                    quality = SAQuality.Bad;
                }
            }
            summary.Set(QUALITY, quality);

            return quality;
        }

		/// <summary>Diagnostic value.</summary>
		public readonly double Value;

        public readonly SAQuality Quality;

        public SADiagnostic(double value, SAQuality quality) {
			Value = value;
			Quality = quality;
		}

        /* Summary name */
        public const string QUALITY = "quality";


    }
}
