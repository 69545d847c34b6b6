/*
 * Renders the Seats diagnostics as a document section that compares, for each component, the
 * theoretical model, the estimator model and the empirical estimate of the stationary
 * transformation. Both constructors build one SeatsDiagnostics object, with or without WK
 * estimators, and keep the series frequency, which sets how many ACF lags are shown. Write adds a
 * header, then the variance, autocorrelation and cross-correlation paragraphs, each a table whose
 * p-values are coloured against the diagnostics' bad and good thresholds.
 */
using System;

using CylaTec.UCArima;
using CylaTec.TimeSeries;
using CylaTec.TimeSeries.SimpleTS;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.Arima;
using CylaTec.Stats;
using CylaTec.DStats;
using CylaTec.SeasonalAdjustment;
using CylaTec.SeasonalAdjustment.SAProcessing;
using CylaTec.SeasonalAdjustment.TramoSeats;
using CylaTec.Maths;

namespace CylaTec.RTFDocuments.Implementation
{
	/// <summary>
	/// A class to output the Seats diagnostics.
	/// </summary>
	public class SeatsDiagnosticsDocument : AbstractDocument
	{
		SeatsDiagnostics m_diags;
		int m_freq;

		/// <summary>
		/// This constructor gives SeatsDiagnostics no WK estimators.
		/// </summary>
		public SeatsDiagnosticsDocument(TramoSeatsResults rslts)
		{
			m_freq = rslts.Domain.Frequency;
			m_diags = new SeatsDiagnostics(rslts, null);
		}

		public SeatsDiagnosticsDocument(InfiniteWKEstimators wk, TramoSeatsResults rslts)
		{
			m_freq = rslts.Domain.Frequency;
			m_diags = new SeatsDiagnostics(rslts, wk);
		}


		protected override void Write(Document doc)
		{
			doc.Add(Header("Distribution of component, theoretical estimator and empirical estimate (stationary transformation)"));
			doc.Add(Variance());
			doc.Add(ACF());
			doc.Add(CrossCorrelations());
		}


		/// <summary>
		/// One row per component: column 1 is lag 0 of the stationary component model's
		/// autocovariances, its theoretical variance, set beside the estimator and estimate
		/// variances and the p-value of their comparison.
		/// </summary>
		private Paragraph Variance()
		{
			Paragraph p = new Paragraph();
			p.Add(new Title("Variance"));
			CmpDescriptor[] cmps = m_diags.Descriptors;
			WKDiagnostics diags = m_diags.Diagnostics;
			p.FontSize(8);
			Table t = new Table();
			t.ColumnsCount = 5;
			Table.TableRow row = t.AddRow();
			row.Items[1] = new TextItem("Component");
			row.Items[2] = new TextItem("Estimator");
			row.Items[3] = new TextItem("Estimate");
			row.Items[4] = new TextItem("PValue");
			for (int i=0; i<cmps.Length; ++i)
			{
				row = t.AddRow();
				row.Items[0] = new TextItem(cmps[i].sName);
				row.Items[1] = new TextItem(m_diags.StationaryComponentModel(i).ACGF[0].ToString("F4"));
				row.Items[2] = new TextItem(diags.EstimatorVariance(i).ToString("F4"));
				row.Items[3] = new TextItem(diags.EstimateVariance(i).ToString("F4"));
				double pv = diags.PValue(i);
				TextFragment tf = new TextFragment();
				// P-values at or below BadThreshold get colour 1, those above GoodThreshold colour
				// 3, and those in between colour 2; the colour is reset to 0 after the value.
				if (pv <= m_diags.BadThreshold)
					tf.ForeColor(1);
				else if (pv > m_diags.GoodThreshold)
					tf.ForeColor(3);
				else
					tf.ForeColor(2);
				tf.Add(pv.ToString("f4")).ForeColor(0);
				row.Items[4] = tf;
			}
			p.Add(t);
			p.NewLine();
			return p;
		}


		private Paragraph CrossCorrelations()
		{
			Paragraph p = new Paragraph();
			p.Add(new Title("Cross-correlation"));
			p.FontSize(8);
			Table t = new Table();
			t.ColumnsCount = 4;
			t.Column(0).Width = 2500;

			CmpDescriptor[] cmps = m_diags.Descriptors;
			WKDiagnostics diags = m_diags.Diagnostics;
			Table.TableRow row = t.AddRow();
			row.Items[1] = new TextItem("Estimator");
			row.Items[2] = new TextItem("Estimate");
			row.Items[3] = new TextItem("PValue");
			// Lists each pair of signal components once, with j below i and labelled j/i;
			// components whose bSignal is false are skipped, and the header row leaves the label
			// column empty.
			for (int i=1; i < cmps.Length; ++i)
			{
				if (cmps[i].bSignal)
				{
					for (int j=0; j<i; ++j)
					{
						if (cmps[j].bSignal)
						{
							row = t.AddRow();
							row.Items[0] = new TextItem(cmps[j].sName+"/"+cmps[i].sName);
							row.Items[1] = new TextItem(diags.EstimatorCrossCorrelation(i, j).ToString("f4"));
							row.Items[2] = new TextItem(diags.EstimateCrossCorrelation(i, j).ToString("f4"));
							double pv = diags.PValue(i, j);
							TextFragment tf = new TextFragment();
							if (pv <= m_diags.BadThreshold)
								tf.ForeColor(1);
							else if (pv > m_diags.GoodThreshold)
								tf.ForeColor(3);
							else
								tf.ForeColor(2);
							tf.Add(pv.ToString("f4")).ForeColor(0);
							row.Items[3] = tf;
						}
					}
				}
			}
			p.Add(t);
			p.NewLine();
			return p;
		}


		private Paragraph ACF()
		{
			Paragraph p = new Paragraph();
			p.Add(new Title("Autocorrelation function"));
			p.NewLine();

			CmpDescriptor[] cmps = m_diags.Descriptors;
			WKDiagnostics diags = m_diags.Diagnostics;
			// Each component gets its own subtitle and table, covering lags 1 up to the series
			// frequency, so 12 rows for monthly data.
			for (int i=0; i < cmps.Length; ++i)
			{
				p.Add(new SubTitle(cmps[i].sName));
				p.FontSize(8);
				Table t = new Table();
				t.ColumnsCount = 5;
				Table.TableRow row = t.AddRow();
				row.Items[0] = new TextItem("Lag");
				row.Items[1] = new TextItem("Component");
				row.Items[2] = new TextItem("Estimator");
				row.Items[3] = new TextItem("Estimate");
				row.Items[4] = new TextItem("PValue");
				AutoCorrelations ac = new AutoCorrelations(m_diags.StationaryData(i));
				double iv = m_diags.StationaryComponentModel(i).ACGF[0];
				double ev = m_diags.StationaryEstimatorModel(i).ACGF[0];
				BartlettApproximation baprox = new BartlettApproximation();
				baprox.X = m_diags.StationaryEstimatorModel(i);
				for (int j=1; j<=m_freq; ++j)
				{
					row = t.AddRow();
					row.Items[0] = new TextItem(j);
					// Theoretical and estimator autocorrelations are the autocovariances at lag j
					// divided by those at lag 0.
					double iacf = m_diags.StationaryComponentModel(i).ACGF[j]/iv;
					double eacf = m_diags.StationaryEstimatorModel(i).ACGF[j]/ev;
					double sacf = ac.AutoCorrelation(j);
					row.Items[1] = new TextItem(iacf.ToString("F4"));
					row.Items[2] = new TextItem(eacf.ToString("F4"));
					row.Items[3] = new TextItem(sacf.ToString("F4"));
					// The p-value tests the gap between the estimator and sample autocorrelations
					// at lag j, scaled by the Bartlett standard deviation for the estimator model
					// and the sample count, and takes the two-sided tail outside ±arg.
					double sd = baprox.SDAutoCorrelation(ac.DataCount, j);
					Normal nml = new Normal();
					double arg = Math.Abs(eacf-sacf)/sd;
					double pv = 1 - nml.ProbabilityForInterval(-arg, arg);

					TextFragment tf = new TextFragment();
					if (pv <= m_diags.BadThreshold)
						tf.ForeColor(1);
					else if (pv > m_diags.GoodThreshold)
						tf.ForeColor(3);
					else
						tf.ForeColor(2);
					tf.Add(pv.ToString("f4")).ForeColor(0);
					row.Items[4] = tf;
				}
				p.Add(t);
				p.NewLine();
			}

			return p;
		}
	}
}
