/*
 * Writes a report on a fitted Fernandez disaggregation: a title, likelihood-based adequacy
 * statistics and a table of regression coefficients with standard errors, t-statistics and
 * p-values. The constructor reads the likelihood statistics at once to set the degrees of freedom
 * of the Student t distribution behind every p-value, so they must already exist.
 */
using System;
using System.Collections.Generic;
using CylaTec.Benchmarking.TemporalDisaggregation;
using CylaTec.DStats;
using CylaTec.Eco.Likelihood;
using CylaTec.TimeSeries.SimpleTS.Regression;

namespace CylaTec.RTFDocuments.Implementation
{
    public class FernandezDocument : AbstractDocument
    {
        private static string[] COEFF_HEADERS =
            new string[]{"Parameter","Value","Std error","T-Stat","P-value"};

        private Fernandez m_fn;
        private T m_t = new T();

        public FernandezDocument(Fernandez fn)
        {
            m_fn = fn;
            // Degrees of freedom are effective observations minus estimated parameters; for
            // example, 40 − 3 = 37.
            m_t.DegreesofFreedom =
                fn.LikelihoodStatistics.NEffectiveObservations - fn.LikelihoodStatistics.NEstimatedParameters;

            SetDoubleFmt(false);
        }

        protected override void  Write(Document doc)
        {
            doc.Add(Model());
            doc.Add(Likelihood());
            doc.Add(Regression());
        }

        private Paragraph Regression()
        {
            Paragraph p = new Paragraph();
            p.Add(new SubTitle("Regression model"));
            p.Font(1).FontSize(9);

            Table t = CreateParameters();
            p.Add(t);

            DiffuseConcentratedLikelihood dcl = m_fn.Likelihood;
            double[] B = dcl.B;
            // Without coefficients the table keeps only its header row.
            if (B == null)
                return p;

            IList<String> regs = m_fn.RegressionDescription;

            // Coefficients are matched to descriptions by position, so B must hold at least as
            // many entries as there are descriptions.
            for (int i=0;i<regs.Count;i++)
                AddParameter(t,B[i],dcl.BSer(i,true,0),regs[i]);

            return p;
        }

        private Paragraph Model()
        {
            Paragraph p = new Paragraph();
            p.Add(new Title("Fernandez"));
            p.Font(1).FontSize(9);
            p.NewLine();
            
            return p;
        }

        public Paragraph Likelihood()
        {
            Paragraph p = new Paragraph();
            p.Add(new Title("Model adequation"));
            p.Font(1).FontSize(9);
            p.NewLine();


            LikelihoodStatistics LL = m_fn.LikelihoodStatistics;

            p.Add("Number of effective observations = ");
            p.Add(LL.NEffectiveObservations);
            p.NewLine();


            p.Add("Number of estimated parameters = ");
            p.Add(LL.NEstimatedParameters);
            p.NewLine(2);


            p.Add("Loglikelihood = ").Add(LL.LogLikelihood.ToString(L_FMT));
            p.NewLine();

            // Divides by the observation count, not by the residual degrees of freedom, hence the
            // ML label; for example, SsqErr 50 over 50 observations gives 1.
            double stder = Math.Sqrt(LL.SsqErr / LL.NEffectiveObservations);
            p.Add("Standard error of the regression (ML estimate) = ");
            p.Add(stder.ToString(VAL_FMT));
            p.NewLine();

            p.Add("AIC = ").Add(LL.AIC.ToString(L_FMT));
            p.NewLine();

            p.Add("BIC = ").Add(LL.BIC.ToString(L_FMT));
            p.NewLine();

            return p;
        }

        private Table CreateParameters()
        {
            Table t = new Table();
            t.ColumnsCount = COEFF_HEADERS.Length;
            Table.TableRow tr = t.AddRow();
            // The header row is italic and uses colour index 5.
            tr.Header.Add(new Italic(true));
            tr.Header.Add(new ForeColor(5));
            for (int i=0;i<COEFF_HEADERS.Length;i++)
                tr.Items[i] = new TextItem(COEFF_HEADERS[i]);

            t.Column(0).Width=2000;

            return t;
        }

        private Table.TableRow AddParameter( Table table, double val, double err, object header)
        {
            Table.TableRow tr = table.AddRow();
            tr.Items[0] = new TextItem(header);
            
            tr.Items[1] = new TextItem(val.ToString(VAL_FMT));
            
            // A zero or NaN standard error leaves the last three columns empty instead of dividing
            // by it.
            if (err!=0 && !(Double.IsNaN(err)))
            {
                tr.Items[2] = new TextItem(err.ToString(VAL_FMT));
                
                double t = val / err;
                tr.Items[3] = new TextItem(t.ToString(T_FMT));
                
                // Two-sided p-value: the t-distribution mass outside [-t, t]; t = 2 with many
                // degrees of freedom gives about 0.05.
                double pval = 1.0 - m_t.ProbabilityForInterval(-t, t);
                tr.Items[4] = new TextItem(pval.ToString(S_FMT));
            }
                    
            return tr;
        }
    }
}
