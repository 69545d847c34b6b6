/*
 * Writes a Litterman estimation result as a rich-text report of three sections in order: ro with
 * its standard error, likelihood statistics, and a regression coefficient table. Each coefficient
 * row shows the value, standard error, t-statistic and a two-sided p-value. The p-value comes from
 * a Student t distribution whose degrees of freedom, set once in the constructor, are effective
 * observations minus estimated parameters.
 */
using System;
using System.Collections.Generic;
using CylaTec.Benchmarking.TemporalDisaggregation;
using CylaTec.Eco.Likelihood;
using CylaTec.Maths.Matrices;

namespace CylaTec.RTFDocuments.Implementation
{
	/// <summary>
	/// Summary description for LittermanDocument.
	/// </summary>
	public class LittermanDocument : AbstractDocument
	{
		#region Private field
		
		private static string[] COEFF_HEADERS = new string[] {"Parameter", "Value", "Std error", "T-Stat", "P-value"};

		private Litterman m_lt;
		private DStats.T m_t = new DStats.T();
		#endregion

		#region Ctor
		public LittermanDocument(Litterman lt)
		{
			m_lt = lt;
			// Degrees of freedom are fixed here, e.g. 120 effective observations and 3 estimated
			// parameters give 117.
			m_t.DegreesofFreedom = lt.LikelihoodStatistics.NEffectiveObservations - lt.LikelihoodStatistics.NEstimatedParameters;
			SetDoubleFmt(false);
		}
			
		#endregion

		#region Public
		#endregion

		#region Private;

		protected override void Write(Document doc)
		{
			doc.Add(Model());
			doc.Add(Likelihood());
			doc.Add(Regression());

		}


		private Paragraph Regression()
		{
			Paragraph paragraph = new Paragraph();
			paragraph.Add(new SubTitle(@"Regression model"));
			paragraph.Font(1).FontSize(9);
			Table regTable = CreateParameters();
			paragraph.Add(regTable);

			DiffuseConcentratedLikelihood lklh = m_lt.Likelihood;
			double[] b = lklh.B;
			// Without coefficients the table keeps only its header row.
			if (b == null)
				// no need to iterate
				return paragraph;

			IList<string> descriptions = m_lt.RegressionDescription;
			bool parameterEstimatedRo = m_lt.EstimateRo;

			// The descriptions drive the loop, so b must hold at least that many entries. The last
			// argument to BSer is 0 when ro was estimated and 1 otherwise.
			for(int i=0;i<descriptions.Count;i++)
			{
				AddParameter(regTable, b[i], lklh.BSer(i, true, parameterEstimatedRo?0:1), descriptions[i]);
			}
			return paragraph;
		}

		private Paragraph Model()
		{
			Paragraph paragraph = new Paragraph();
			paragraph.Add(new Title(@"Litterman"));
			paragraph.Font(1).FontSize(9).NewLine();
			paragraph.Add(@"Ro = ").Add(m_lt.Ro.ToString(L_FMT)).NewLine();
			paragraph.Add(@"[Std error = ").Add(m_lt.StdeRo.ToString(L_FMT)).Add(']').NewLine();
			return paragraph;
		}

		public Paragraph Likelihood()
		{
			Paragraph paragraph = new Paragraph();
			paragraph.Add(new Title("Model adequation"));
			paragraph.Font(1).FontSize(9).NewLine();

			TimeSeries.SimpleTS.Regression.LikelihoodStatistics lklh = m_lt.LikelihoodStatistics;

			paragraph.Add(@"Number of effective observations = ").Add(lklh.NEffectiveObservations).NewLine();
			paragraph.Add(@"Number of estimated parameters = ").Add(lklh.NEstimatedParameters).NewLine(2);


			paragraph.Add(@"Loglikelihood = ").Add(lklh.LogLikelihood.ToString(L_FMT)).NewLine();
			// Divides by the number of effective observations, not by the residual degrees of
			// freedom; e.g. SsqErr 50 over 200 observations gives sqrt(0.25) = 0.5.
			double stdErr = Math.Sqrt(lklh.SsqErr / lklh.NEffectiveObservations);
			paragraph.Add(@"Standard error of the regression (ML estimate) = ").Add(stdErr.ToString(VAL_FMT)).NewLine();
			paragraph.Add(@"AIC = ").Add(lklh.AIC.ToString(L_FMT)).NewLine();
			paragraph.Add(@"BIC = ").Add(lklh.BIC.ToString(L_FMT)).NewLine();
			return paragraph;
		}


        private Table CreateParameters()
        {
            Table table = new Table();
            table.ColumnsCount = COEFF_HEADERS.Length;
            // The first row holds the column titles in italics, one cell per entry of
            // COEFF_HEADERS.
            Table.TableRow row = (Table.TableRow)table.AddRow();
            row.Header.Add(new Italic(true));
            row.Header.Add(new ForeColor(5));
            for (int i = 0; i < COEFF_HEADERS.Length; i++)
            {
                row.Items[i] = new TextItem(COEFF_HEADERS[i]);
            }
            table.Column(0).Width = 2000;
            return table;
        }

		private Table.TableRow AddParameter(Table table, double val, double err, object header)
		{
			Table.TableRow row = (Table.TableRow)table.AddRow();
			row.Items[0] = new TextItem(header);
			row.Items[1] = new TextItem(val.ToString(VAL_FMT));

			// A zero or NaN standard error leaves the error, t and p cells empty, which also
			// avoids dividing by zero.
			if (err!=0 && !double.IsNaN(err))
			{
				row.Items[2] = new TextItem(err.ToString(VAL_FMT));
				double t = val/err;
				row.Items[3] = new TextItem(t.ToString(T_FMT));
				// Two-sided p-value: one minus the probability that the t variable lies between -t
				// and t; e.g. a value of 2 with error 1 gives t=2.
				double pVal = 1-m_t.ProbabilityForInterval(-t, t);
				row.Items[4] = new TextItem(pVal.ToString(S_FMT));
			}
			return row;
		}

		#endregion
	}
}
