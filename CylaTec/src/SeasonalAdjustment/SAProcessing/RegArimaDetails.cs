/*
 * Copies the results of a RegArima pre-processing into an InformationSet under fixed keys. Fill is
 * the entry point: it stores the transformation flags, residual tests and likelihood, then the
 * ARIMA model, and finally the calendar and outlier regression estimates when regressors exist.
 * Each Fill helper writes into its own named sub-set of info, with indexed keys such as out(n) and
 * td(n). Fill swallows any exception, so a failure partway through leaves only the entries written
 * before it.
 */
using System;
using CylaTec.TimeSeries.SimpleTS.Regression;
using CylaTec.Information;
using CylaTec.Stats;
using CylaTec.TimeSeries.SimpleTS.Calendars;
using CylaTec.SArima;
using CylaTec.Data;

namespace CylaTec.SeasonalAdjustment.SAProcessing
{

	/// <summary>
	/// Summary description for RegArimaDetails.
	/// </summary>
	public class RegArimaDetails
	{
		public const string I_ARIMA = "arima";
		public const string I_SARIMASPEC = "model";
		public const string I_P = "p";
		public const string I_D = "d";
		public const string I_Q = "q";
		public const string I_BP = "bp";
		public const string I_BD = "bd";
		public const string I_BQ = "bq";
		public static readonly string[] I_PHI = new string[] {"phi(1)","phi(2)","phi(3)", "phi(4)"};
		public static readonly string[] I_TH = new string[] {"th(1)","th(2)","th(3)", "th(4)"};
		public static readonly string[] I_BPHI = new string[] {"bphi(1)","bphi(2)"};
		public static readonly string[] I_BTH = new string[] {"bth(1)","bth(2)"};
		public const string I_MEAN = "mean";
		public const string I_REGS= "regressors";
		public const string I_OUTLIERS = "outliers";
		public static readonly string[] I_OUTLIERS_LIST = new string[] {
				"out(1)","out(2)","out(3)","out(4)","out(5)","out(6)","out(7)","out(8)","out(9)","out(10)",
				"out(11)","out(12)","out(13)","out(14)","out(15)","out(16)","out(17)","out(18)","out(19)","out(20)"};
		public const string I_CAL = "calendar";
		public static readonly string[] I_TD_LIST = new string[] {
				"td(1)","td(2)","td(3)","td(4)","td(5)","td(6)","td(7)","td(8)","td(9)","td(10)",
				"td(11)","td(12)","td(13)","td(14)"};
		public const string I_LOG = "log";
		public const string I_LP = "lpadjust";
		public const string I_EASTER = "easter";
		public const string I_EDUR = "easterduration";
		public const string I_OUTLIERSCOUNT = "noutliers";
		public const string I_TDCOUNT = "ntd";
		public const string I_RESIDUALS = "residuals";
		public const string I_LL = "likelihood";
		public const string I_LB = "lb";
		public const string I_SKEW = "skewness";
		public const string I_KURT = "kurtosis";
		public const string I_LB2 = "lb2";
		public const string I_SEASLB = "seaslb";
		/// <summary>
		/// Same text as I_BP, but it is written to the residuals sub-set while I_BP goes to the
		/// arima sub-set.
		/// </summary>
		public const string I_BPTest = "bp";
		public const string I_BP2 = "bp2";
		public const string I_SEASBP = "seasbp";
		public const string I_TDPEAK = "tdpeak";
		public const string I_SEASPEAK = "seapeak";
		public const string I_TDVPEAK = "tdvpeak";
		public const string I_SEASVPEAK = "seasvpeak";
		public const string I_SE = "stderr";
		public const string I_QVAL = "qval";
		public const string I_BIC = "bic";
		public const string I_LOGLL = "loglikelihood";

		/// <summary>
		/// Reads the series domain, because its Frequency sets the lag count that FillResiduals
		/// passes to the Ljung-Box and Box-Pierce p-value routines.
		/// </summary>
		public static void Fill(RegArimaPreProcessing preprocessing, InformationSet info)
		{
			try
			{
				CylaTec.TimeSeries.SimpleTS.Data.TSDomain emptyDomain = preprocessing.RegArima.Y.OriginalData.Domain;
				SArimaStochasticComponent stsDef = preprocessing.RegArima.StochasticComponent;
				FillTransformation(preprocessing.RegArima.Y, info);
				// stsDef is dereferenced here, so it is checked first.
				if (stsDef != null)
					FillResiduals(preprocessing.Residuals, stsDef.Arima.ParametersCount, emptyDomain.Frequency, info);
				FillLikelihood(preprocessing.Likelihood, info);

				if (stsDef!=null)
					Fill(stsDef, info);
				// Calendar and outlier entries are written only when a non-empty regression matrix
				// exists.
				if (preprocessing.RegArima.X != null && !preprocessing.RegArima.X.IsEmpty)
				{
					FillTD(preprocessing.RegArima, info);
					FillEaster(preprocessing.RegArima, info);
					// Outliers: use both new and prespecified
					System.Collections.Generic.IList<OutlierEstimation> newOutliers = preprocessing.RegArima.OutliersEstimation(false);
					System.Collections.Generic.IList<OutlierEstimation> fixedOutliers = preprocessing.RegArima.OutliersEstimation(true);
					// New outliers take slots 0 onward, and prespecified ones continue after them,
					// so the two lists never reuse a key.
					FillOutliers(newOutliers, info, 0, false);
					FillOutliers(fixedOutliers, info, newOutliers.Count, true);
					InformationSet outsinfo = info.SubSet(I_OUTLIERS);            
					outsinfo.Set<int>(I_OUTLIERSCOUNT, newOutliers.Count + fixedOutliers.Count); // backward compat
				}	
			}
			catch {}
		}
      
		/// <summary>
		/// Stores whether the series is log-transformed and whether a length-of-period adjustment
		/// other than None is configured.
		/// </summary>
		public static void FillTransformation(Series series, InformationSet info)
		{
			info.Set<bool>(I_LOG, series.Builder.IsLog);
			info.Set<bool>(I_LP, series.Builder.Adjust !=null && !(series.Builder.Adjust.Type == LengthOfPeriodType.None));
		}
      
		public static void FillOutliers(System.Collections.Generic.IList<OutlierEstimation> outliers, InformationSet info, int pos, bool prespecified)
		{
			InformationSet outsinfo = info.SubSet(I_OUTLIERS);
			int k = pos;
			foreach (OutlierEstimation outval in outliers)
			{
				string m;
				// The first 20 slots use the precomputed names; later slots build the same
				// pattern, so slot k is always "out(k+1)", e.g. k=20 gives "out(21)".
				if (k < I_OUTLIERS_LIST.Length)
					m = I_OUTLIERS_LIST[k++];
				else
				{
					System.Text.StringBuilder mb = new System.Text.StringBuilder();
					mb.Append("out(").Append(++k).Append(')');
					m=mb.ToString();
				}
				// set:  no tstats!
				RegItem reg = new RegItem(outval.Outlier.ToString(), prespecified, outval.Value, outval.Stdev);
				outsinfo.Set<RegItem>(m, reg);
			}	
		}
      
		/// <summary>
		/// The variable count is stored even when no calendar regressor exists, before the early
		/// return.
		/// </summary>
		public static void FillTD(RegressionModel<SArimaStochasticComponent> regarima, InformationSet info)
		{
			RegressionItemSelection<ICalendarVariables> tde = regarima.X.Select<ICalendarVariables>();
			InformationSet tdinfo = info.SubSet(I_CAL);            
			tdinfo.Set<int>(I_TDCOUNT, tde.VariablesCount); // backward compat
			if (tde.ItemsCount == 0) return;
			RC c = regarima.Estimation.Coefficients;
			RC s = regarima.Estimation.StdErrors;
			int tdcount = tde.VariablesCount;
			int imax = Math.Min(tdcount, I_TD_LIST.Length);
			int k=0;
			// Each calendar item may span several columns; column j reads its coefficient and
			// standard error at Position + j. Keys run td(1), td(2), and so on, and past the
			// precomputed list they are built as td(k+1).
			foreach (RegressionItemSelection<ICalendarVariables>.RegPos<ICalendarVariables> item in tde.Elements())
			{
				for (int j = 0; j < item.Item.Dim; ++j)
				{
					RegItem reg = new RegItem(null, false, c[item.Position + j],  s[item.Position + j]);
					if (k < imax) 
						tdinfo.Set<RegItem>(I_TD_LIST[k++], reg);
					else
					{
						System.Text.StringBuilder b = new System.Text.StringBuilder();
						b.Append("td(").Append(++k).Append(')');
						tdinfo.Set<RegItem>(b.ToString(), reg);
					}
				}
			}
		}
		public static void FillEaster(RegressionModel<SArimaStochasticComponent> regarima, InformationSet info)
		{
			RegressionItemSelection<EasterVariable> easter = regarima.X.Select<EasterVariable>();
			// we don't set Easter if no easter
			if (easter.ItemsCount == 0) return;
			InformationSet einfo = info.SubSet(I_CAL);
			RC c = regarima.Estimation.Coefficients;
			RC s = regarima.Estimation.StdErrors;
			// Only the first Easter regressor is reported; its name embeds the duration, e.g.
			// duration 8 gives "easter(8)".
			int pos = easter[0].Position;
			int duration = easter[0].Item.Variable.Duration;
			System.Text.StringBuilder b = new System.Text.StringBuilder();
			b.Append(I_EASTER).Append('(').Append(duration).Append(')');
			RegItem reg = new RegItem(b.ToString(), false, c[pos], s[pos]);
			einfo.Set<RegItem>(I_EASTER, reg);
		}

		/// <summary>
		/// Stores the model orders, mean flag and specification. Each parameter is stored only when
		/// it is not Fixed, under the key for its position, so fixed parameters leave gaps in the
		/// phi/th/bphi/bth keys.
		/// </summary>
		public static void Fill(SArimaStochasticComponent sarima, InformationSet info)
		{
			InformationSet arimainfo = info.SubSet(I_ARIMA);
			arimainfo.Set<SArimaSpecification>(I_SARIMASPEC, sarima.Arima.Specification);
			arimainfo.Set<int>(I_P, sarima.P);
			arimainfo.Set<int>(I_D, sarima.D);
			arimainfo.Set<int>(I_Q, sarima.Q);
			arimainfo.Set<int>(I_BP, sarima.BP);
			arimainfo.Set<int>(I_BD, sarima.BD);
			arimainfo.Set<int>(I_BQ, sarima.BQ);
			arimainfo.Set<bool>(I_MEAN, sarima.MeanCorrection);

			
			Parameter[] phi = sarima.Phi;
			if (phi != null)
				for (int j = 0; j < phi.Length; ++j)
					if (phi[j].Type != ParameterType.Fixed)
						arimainfo.Set<Parameter>(I_PHI[j], phi[j]);

			Parameter[] theta = sarima.Theta;
			if (theta != null)
				for (int j = 0; j < theta.Length; ++j)
					if (theta[j].Type != ParameterType.Fixed)
						arimainfo.Set<Parameter>(I_TH[j], theta[j]);
			
			Parameter[] bphi = sarima.BPhi;
			if (bphi != null)
				for (int j = 0; j < bphi.Length; ++j)
					if (bphi[j].Type != ParameterType.Fixed)
						arimainfo.Set<Parameter>(I_BPHI[j], bphi[j]);
			
			Parameter[] btheta = sarima.BTheta;
			if (btheta != null)
				for (int j = 0; j < btheta.Length; ++j)
					if (btheta[j].Type != ParameterType.Fixed)
						arimainfo.Set<Parameter>(I_BTH[j], btheta[j]);				
		}

		public static void FillResiduals(CylaTec.TimeSeries.SimpleTS.Regression.Residuals res, int np, int freq, InformationSet info)
		{		
			// No residuals means no residual sub-set at all.
			if (res == null) return;
			// The residual count is the sample size for the skewness and kurtosis p-values.
			int n = res.Values.Length;
			InformationSet rinfo = info.SubSet(I_RESIDUALS);
			rinfo.Set<double>(I_SE, res.StandardError);
			rinfo.Set<StatisticalTest>(I_SKEW, new StatisticalTest(null, res.Skewness, SkewnessTest.CalcPValue(n, res.Skewness)));
			rinfo.Set<StatisticalTest>(I_KURT, new StatisticalTest(null, res.Kurtosis, KurtosisTest.CalcPValue(n, res.Kurtosis)));
			// The autocorrelation tests use the model's parameter count and a lag count derived
			// from the frequency; the seasonal variants use fixed arguments 1 and 3 instead.
			rinfo.Set<StatisticalTest>(I_LB, new StatisticalTest(null, res.LjungBox, LjungBoxTest.CalcPValue(np, NIIDTest.CalcLBLength(freq), res.LjungBox)));
			rinfo.Set<StatisticalTest>(I_LB2, new StatisticalTest(null, res.LjungBoxOnSquare, LjungBoxTest.CalcPValue(np, NIIDTest.CalcLBLength(freq), res.LjungBoxOnSquare)));
			rinfo.Set<StatisticalTest>(I_SEASLB, new StatisticalTest(null, res.SeasonalLjungBox, LjungBoxTest.CalcPValue(1, 3, res.SeasonalLjungBox)));
			rinfo.Set<StatisticalTest>(I_BPTest, new StatisticalTest(null, res.BoxPierce, BoxPierceTest.CalcPValue(np, NIIDTest.CalcLBLength(freq), res.BoxPierce)));
			rinfo.Set<StatisticalTest>(I_BP2, new StatisticalTest(null, res.BoxPierceOnSquares, LjungBoxTest.CalcPValue(np, NIIDTest.CalcLBLength(freq), res.BoxPierceOnSquares)));
			rinfo.Set<StatisticalTest>(I_SEASBP, new StatisticalTest(null, res.SeasonalBoxPierce, LjungBoxTest.CalcPValue(1, 3, res.SeasonalBoxPierce)));
		}

		public static void FillLikelihood(LikelihoodStatistics ll, InformationSet info)
		{
			// Without likelihood statistics nothing is written, not even an empty sub-set.
			if (ll == null) return;
			InformationSet llinfo = info.SubSet(I_LL);
			llinfo.Set<double>(I_BIC, ll.BIC);
			llinfo.Set<double>(I_LOGLL, ll.LogLikelihood);
		}
	}
}
