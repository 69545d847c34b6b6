/*
 * Builds a rich-text report of an estimated regression model with seasonal ARIMA errors: data
 * transformation, likelihood statistics, ARIMA coefficients, the mean, calendar and holiday
 * effects, outliers, ramps, interventions, user regressors and estimated missing values. The
 * constructor re-runs an estimation to get the likelihood statistics and sets up a Student t
 * distribution. The overridden Write then calls the section builders in a fixed order. Each
 * builder selects one kind of regression variable from the model and looks up its coefficients and
 * standard errors by the variable's position in the shared coefficient vector. The two
 * AddParameter overloads turn each coefficient into a table row with a t-statistic and a two-sided
 * p-value.
 */
using System;
using System.Text;
using CylaTec.RTFDocuments;
using CylaTec.RTFDocuments.Implementation;
using CylaTec.DStats;
using CylaTec.TimeSeries.SimpleTS.Series;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Regression;
using CylaTec.Data;
using CylaTec.Maths.Matrices;

namespace CylaTec.RTFDocuments.Implementation
{
  public class RegArimaDocument : AbstractDocument
  {
    public RegArimaDocument(
      TSMoniker moniker,
      RegressionModel<SArimaStochasticComponent> regarima)
    {
      // The moniker may be null, in which case Write emits no header.
      m_moniker = moniker;
      m_tramo = regarima.Estimation;
      // A separate estimation engine is run on the model only to obtain its likelihood statistics,
      // which are kept in m_stats for Likelihood. The ARIMA parameter count from the specification
      // is passed along with it.
      DefaultRegArimaEstimation<CylaTec.SArima.SArimaModel> eng = new DefaultRegArimaEstimation<CylaTec.SArima.SArimaModel>();
      eng.Estimate<SArimaStochasticComponent>(regarima, 
        regarima.StochasticComponent.Arima.Specification.ParametersCount, 
        null);

      m_regarima = regarima;
      m_stats = eng.Statistics;
      // This t distribution is shared by every AddParameter call. Its degrees of freedom come from
      // the model's own estimation, so every p-value in the report uses the same df.
      m_t = new T();
      m_t.DegreesofFreedom = regarima.Estimation.DegreesofFreedom;
      // The base class is told whether the series is log-transformed before any section is
      // written, so the value formats are set by the time Write runs.
      SetDoubleFmt(m_regarima.Y.Builder.IsLog);
    }

    #region AbstractDocument Implementation

    /// <summary>
    /// Sections are added in report order. Most builders return null when the model has no
    /// variables of their kind.
    /// </summary>
    protected override void Write(Document doc)
    {
      if (m_moniker != null)
      {
        doc.Add(Header(m_moniker.Name));
      }
      doc.Add(Transformation());
      doc.Add(Likelihood());
      doc.Add(Arima());
      doc.Add(Mean());
      // The Gregorian layout with a derived Sunday or weekend row is preferred. The generic
      // per-variable calendar section is used only when no Gregorian calendar variable exists.
      TextBlocks cal = DefaultCalendar();
      if (cal != null)
      {
        doc.Add(cal);
      }
      else
      {
        doc.Add(Calendar());
      }
      doc.Add(MovingHolidays());
      doc.Add(Outliers(true));
      doc.Add(Outliers(false));
      doc.Add(Ramps());
      doc.Add(Interventions());
      doc.Add(UserVariables());
      doc.Add(Missings());
    }
    /// <summary>
    /// Builds a compact text summary of the model. Write does not call it.
    /// </summary>
    public Paragraph Summary(bool title)
    {
      Paragraph paragraph = new Paragraph();
      if (title)
        paragraph.Add(new Title("Summary")).NewLine();
      paragraph.Font(1).FontSize(8);
      paragraph.Add("Estimation span: ").Add('[').Add(m_regarima.Y.OriginalData.Start).Add(" : ").Add(
        m_regarima.Y.OriginalData.LastPeriod).Add(']');
      paragraph.NewLine();
      if (m_regarima.Y.Builder.IsLog)
      {
        paragraph.Add("Series has been log-transformed");
        paragraph.NewLine();
      }
      if (m_regarima.Y.Builder.Adjust!=null)
      {
        paragraph.Add("Series has been corrected for leap year");
        paragraph.NewLine();
      }
      RegressionItemSelection<ICalendarVariables> trdays = m_regarima.X.Select<ICalendarVariables>();
      if (trdays.ItemsCount == 0)
      {
        paragraph.Add("No trading days effects").NewLine();
      }
      else
      {
        // Only the first calendar variable's dimension is reported, even if several calendar
        // variables are present.
        int dim = trdays[0].Item.Dim;
        paragraph.Add("Trading days effects (").Add(
          dim).Add(dim > 1 ? " variables)" : " variable)").Add(
          new NewLine());
      }
      RegressionItemSelection<EasterVariable> easters = m_regarima.X.Select<EasterVariable>();
      if (easters.ItemsCount == 0)
      {
        paragraph.Add("No easter effect").NewLine();
      }
      else
      {
        paragraph.Add("Easter effect detected").NewLine();
      }
      // When there are no pre-specified outliers, nothing is written, whereas zero detected
      // outliers still gives a "No outliers found" line.
      RegressionItemSelection<IOutlierVariable> prespecified = m_regarima.X.SelectOutlier(true);
      int npre = prespecified.ItemsCount;
      if (npre == 1)
      {
        paragraph.Add("1 pre-specified outlier").NewLine();
      }
      else if (npre > 1)
      {
        paragraph.Add(npre).Add(" pre-specified outliers").NewLine();
      }
      RegressionItemSelection<IOutlierVariable> outliers = m_regarima.X.SelectOutlier(false);
      int no = outliers.ItemsCount;
      if (no == 0)
      {
        paragraph.Add("No outliers found").NewLine();
      }
      else if (no == 1)
      {
        paragraph.Add("1 outlier detected").NewLine();
      }
      else
      {
        paragraph.Add(no).Add(" outliers detected").NewLine();
      }
      return paragraph;
    }
    public Paragraph Transformation()
    {
      Paragraph paragraph = new Paragraph();
      paragraph.Add(new Title("Data transformation")).Font(1).FontSize(9).NewLine().Add("Estimation span: ").Add('[').Add(m_regarima.Y.OriginalData.Start).Add(" : ").Add(
        m_regarima.Y.OriginalData.LastPeriod).Add(']');
      paragraph.NewLine();
      if (m_regarima.Y.Builder.IsLog)
      {
        paragraph.Add("Series has been log-transformed");
        paragraph.NewLine();
      }
      if (m_regarima.Y.Builder.Adjust!=null)
      {
        paragraph.Add("Series has been corrected for leap year");
        paragraph.NewLine();
      }
      return paragraph;
    }
    public Paragraph Likelihood()
    {
      Paragraph paragraph = new Paragraph();
      paragraph.Add(new Title("Model adequation"));
      paragraph.Font(1).FontSize(9).NewLine();
      paragraph.Add("Number of effective observations = ").Add(m_stats.NEffectiveObservations).NewLine();
      paragraph.Add("Number of estimated parameters = ").Add(m_stats.NEstimatedParameters).NewLine(2);
      paragraph.Add("Loglikelihood = ").Add(m_stats.LogLikelihood.ToString(L_FMT)).NewLine();
      // The adjustment and adjusted-likelihood lines are shown only when the adjustment is a real,
      // nonzero number.
      if (m_stats.TransformationAdjustment != 0 &&
        !double.IsNaN(m_stats.TransformationAdjustment))
      {
        paragraph.Add("Transformation adjustment = ").Add(m_stats.TransformationAdjustment.ToString(L_FMT)).NewLine();
        paragraph.Add("Adjusted loglikelihood = ").Add(m_stats.AdjustedLogLikelihood.ToString(L_FMT)).NewLine(2);
      }
      // This is the maximum-likelihood estimate, which divides by the number of effective
      // observations and not by the residual degrees of freedom. For example, SsqErr = 50 with 200
      // observations gives sqrt(0.25) = 0.5.
      double seest =
        Math.Sqrt(m_stats.SsqErr / m_stats.NEffectiveObservations);
      paragraph.Add("Standard error of the regression (ML estimate) = ").Add(seest.ToString(VAL_FMT)).NewLine();
      paragraph.Add("AIC = ").Add(m_stats.AIC.ToString(L_FMT)).NewLine();
      paragraph.Add("AICC = ").Add(m_stats.AICC.ToString(L_FMT)).NewLine();
      paragraph.Add("BIC = ").Add(m_stats.BIC.ToString(L_FMT)).NewLine();
      paragraph.Add("BIC (Tramo definition) = ").Add(m_stats.BICC.ToString(L_FMT)).NewLine();
      paragraph.Add("Hannan-Quinn = ").Add(m_stats.HannanQuinn.ToString(L_FMT)).NewLine(2);
      return paragraph;
    }
    public Paragraph Arima()
    {
      Paragraph paragraph = new Paragraph();
      SArimaStochasticComponent arima = m_regarima.StochasticComponent;
      CylaTec.SArima.SArimaSpecification ser = arima.Arima.Specification;
      StringBuilder builder = new StringBuilder();
      builder.Append("ARIMA model [").Append(ser).Append(']');
      paragraph.Add(new Title(builder.ToString()));
      paragraph.Font(1).FontSize(9);

      Table table = CreateParameters();
      // Regular AR, regular MA, seasonal AR and seasonal MA coefficients are listed in that order
      // with 1-based labels. For example, P = 2 gives the rows Phi(1) and Phi(2).
      int l = arima.P;
      for (int i = 0; i < l; ++i)
      {
        StringBuilder tmp = new StringBuilder();
        tmp.Append("Phi(").Append(i + 1).Append(')');
        AddParameter(table, arima.Phi[i], tmp);
      }
      int q = arima.Q;
      for (int i = 0; i < q; ++i)
      {
        StringBuilder tmp = new StringBuilder();
        tmp.Append("Th(").Append(i + 1).Append(')');
        AddParameter(table, arima.Theta[i], tmp);
      }
      int lb = arima.BP;
      for (int i = 0; i < lb; ++i)
      {
        StringBuilder tmp = new StringBuilder();
        tmp.Append("BPhi(").Append(i + 1).Append(')');
        AddParameter(table, arima.BPhi[i], tmp);
      }
      int qb = arima.BQ;
      for (int i = 0; i < qb; ++i)
      {
        StringBuilder tmp = new StringBuilder();
        tmp.Append("BTh(").Append(i + 1).Append(')');
        AddParameter(table, arima.BTheta[i], tmp);
      }
      paragraph.Add(table);
      return paragraph;
    }
    public Paragraph Mean()
    {
      // The section is omitted either when the model has no mean correction or when the estimation
      // holds no mean coefficient.
      if (!m_regarima.StochasticComponent.MeanCorrection)
        return null;
      CylaTec.Eco.Regression.CoefficientEstimation mean = m_regarima.Estimation.Mean;
      if (mean == null)
        return null;
      Paragraph paragraph = new Paragraph();
      paragraph.Add(new Title("Mean effect"));
      paragraph.Font(1).FontSize(9);
      Table table = CreateParameters();
      paragraph.Add(table);
      AddParameter(table, mean.Value, mean.Stdev, "mu");
      return paragraph;
    }
    public TextBlocks DefaultCalendar()
    {
      RegressionItemSelection<GregorianCalendarVariables> gregs = m_regarima.X.Select<GregorianCalendarVariables>();
      if (gregs.ItemsCount == 0)
      {
        return null;
      }
      // Only the first Gregorian calendar variable is used. Dimension 7 is read as six day
      // coefficients plus a leap-year coefficient, and dimension 2 as one weekday coefficient plus
      // a leap-year coefficient. Any other dimension is passed through with no leap-year section.
      int dim = gregs[0].Item.Dim;
      int nd = dim;
      if (nd == 7)
      {
        nd = 6;
      }
      else if (nd == 2)
      {
        nd = 1;
      }

      TextBlocks paragraph = new TextBlocks();
      paragraph.Add(new Title("Calendar effects")).NewLine();
      paragraph.Add(TradingDays(gregs[0].Position, nd));
      if (dim == 2 || dim == 7)
      {
        // The leap-year coefficient sits right after the trading-day block. For example, position
        // 3 with dim 7 gives TradingDays(3, 6) and LeapYear(9).
        paragraph.Add(LeapYear(gregs[0].Position + nd));
      }
      return paragraph;
    }
    public Paragraph TradingDays(int pos, int nd)
    {
      Paragraph paragraph = new Paragraph();
      paragraph.Add(new SubTitle("Trading days"));
      paragraph.Font(1).FontSize(9);

      Table table = CreateParameters();
      paragraph.Add(table);

      // The trading-day coefficients are the nd entries starting at pos in the full coefficient
      // and standard-error vectors.
      RC allcoeffs = m_regarima.Estimation.Coefficients;
      RC coeffs = allcoeffs.Range(pos, pos + nd);
      RC allerrors = m_regarima.Estimation.StdErrors;
      RC errors = allerrors.Range(pos, pos + nd);
      if (nd == 6)
      {
        SubMatrix cov = m_regarima.Estimation.Variance;
        if (cov != null)
        {
          cov = cov.Extract(pos, pos + 6, pos, pos + 6);
        }
        for (int i = 0; i < 6; ++i)
        {
          // DayOfWeek numbers Sunday as 0, so i + 1 labels the six rows Monday through Saturday.
          AddParameter(table, coeffs[i], errors[i], (DayOfWeek)i + 1);
        }
        if (cov != null)
        {
          RC c = coeffs.Range(0, 6);
          // Sunday is derived as the negative sum of the six estimated day effects, so all seven
          // effects sum to zero. For example, day effects summing to 0.3 give Sunday = -0.3.
          double sun = -c.Sum(); // sun
          // The sum of every entry of the 6x6 covariance block is the variance of the sum of the
          // six coefficients. That sum's negative is the Sunday value, so its standard error is
          // the square root of that total.
          double sde = Math.Sqrt(cov.Sum());
          StringBuilder tmp = new StringBuilder();
          tmp.Append(DayOfWeek.Sunday).Append(" (derived)");
          Table.TableRow row = AddParameter(table, sun, sde, tmp);
          row.Header.Add(new Italic(true));
          row.Header.Add(new ForeColor(5));
        }

        if (cov != null)
        {
          // For the joint test, the covariance block is Cholesky-factored, the coefficients are
          // solved against the factor, and the sum of squares of the result is divided by 6 to
          // give F. F is then compared with an F distribution with 6 and model degrees of freedom.
          Matrix chol = new Matrix(cov);
          SymmetricMatrix.LCholesky(chol);
          double[] b = new double[6];
          coeffs.CopyTo(b, 0);
          LowerTriangularMatrix.RSolve(chol, b);
          double F = new RC(b).Ssq() / 6;
          F f = new F();
          f.DFNum = 6;
          f.DFDenom = m_regarima.Estimation.DegreesofFreedom;
          double p = f.Probability(F, ProbabilityType.Upper);

          paragraph.NewLine();
          // A p-value above 0.1 switches the text colour before the test line is written.
          if (p > 0.1)
          {
            paragraph.ForeColor(1);
          }
          paragraph.Add("Join F-Test on trading days: F = ").Add(
            F.ToString(S_FMT)).Add(" [P-Value = ").Add(p.ToString(S_FMT)).Add(']').NewLine();
        }
      }
      else
      {
        // This branch runs for every nd other than 6 but shows only the first coefficient. The
        // weekend row uses the factor -2.5 = -5/2, so five weekdays at c plus two weekend days at
        // the derived value sum to zero. For example, c = 0.02 with error 0.004 gives -0.05 with
        // error 0.01.
        AddParameter(table, coeffs[0], errors[0], "Week days");
        Table.TableRow row = AddParameter(table, -2.5 * coeffs[0], 2.5 * errors[0],
          "Sat./Sun. (derived)");
        row.Header.Add(new Italic(true));
        row.Header.Add(new ForeColor(5));
      }
      return paragraph;
    }
    /// <summary>
    /// This is the fallback calendar section. It gives one subsection per calendar variable, each
    /// with its own joint test.
    /// </summary>
    public TextBlocks Calendar()
    {
      RegressionItemSelection<ICalendarVariables> selection = m_regarima.X.Select<ICalendarVariables>();
      if (selection.ItemsCount == 0)
      {
        return null;
      }
      TextBlocks paragraph = new TextBlocks();
      paragraph.Add(new Title("Calendar effects")).NewLine();
      foreach (
        RegressionItemSelection<ICalendarVariables>.RegPos<ICalendarVariables> reg
          in selection.Elements())
      {
        paragraph.Add(CalendarReg(reg));
      }

      return paragraph;
    }

    private Paragraph CalendarReg(
      RegressionItemSelection<ICalendarVariables>.RegPos<ICalendarVariables> reg)
    {
      Paragraph paragraph = new Paragraph();
      paragraph.Add(new SubTitle(reg.Item.Variable.Description));
      paragraph.Font(1).FontSize(9);
      Table table = CreateParameters();
      paragraph.Add(table);
      int dim = reg.Item.Variable.Dim;
      int i0 = reg.Position;
      RC allcoeffs = m_regarima.Estimation.Coefficients;
      // The variable's coefficients, errors and covariance block all cover the same range [i0, i0
      // + dim). The joint F-test below is the same one as in TradingDays, with dim in place of 6.
      RC coeffs = allcoeffs.Range(i0, i0 + dim);
      RC allerrors = m_regarima.Estimation.StdErrors;
      RC errors = allerrors.Range(i0, i0 + dim);

      SubMatrix cov = m_regarima.Estimation.Variance;
      if (cov != null)
      {
        cov = cov.Extract(i0, i0 + dim, i0, i0 + dim);
      }
      for (int i = 0; i < dim; ++i)
      {
        AddParameter(table, coeffs[i], errors[i], reg.Item.Variable.ItemDescription(i));
      }

      if (cov != null)
      {
        Matrix chol = new Matrix(cov);
        SymmetricMatrix.LCholesky(chol);
        double[] b = new double[dim];
        coeffs.CopyTo(b, 0);
        LowerTriangularMatrix.RSolve(chol, b);
        double F = new RC(b).Ssq() / dim;
        F f = new F();
        f.DFNum = dim;
        f.DFDenom = m_regarima.Estimation.DegreesofFreedom;
        double p = f.Probability(F, ProbabilityType.Upper);

        paragraph.NewLine();
        if (p > 0.1)
        {
          paragraph.ForeColor(1);
        }
        paragraph.Add("Join F-Test: F = ").Add(F.ToString(S_FMT)).Add(" [P-Value = ").Add(
          p.ToString(S_FMT)).Add(']').NewLine();
      }

      return paragraph;
    }

    public Paragraph LeapYear(int pos)
    {
      Paragraph paragraph = new Paragraph();
      paragraph.Add(new SubTitle("Leap year"));
      paragraph.Font(1).FontSize(9);
      RC allcoeffs = m_regarima.Estimation.Coefficients;
      RC allerrors = m_regarima.Estimation.StdErrors;

      Table table = CreateParameters();
      AddParameter(table, allcoeffs[pos], allerrors[pos], "leap year");
      paragraph.Add(table);
      return paragraph;
    }
    /// <summary>
    /// Although any moving holiday enables the section, only Easter is written. If none of the
    /// holidays is an Easter variable, Easter returns null and the section holds only its title.
    /// </summary>
    public TextBlocks MovingHolidays()
    {
      RegressionItemSelection<IMovingHoliday> holidays = m_regarima.X.Select<IMovingHoliday>();
      if (holidays.ItemsCount == 0)
      {
        return null;
      }
      TextBlocks paragraph = new TextBlocks();
      paragraph.Add(new Title("Moving holidays")).NewLine();
      paragraph.Add(Easter());
      return paragraph;
    }
    public Paragraph Easter()
    {

      RegressionItemSelection<EasterVariable> easters = m_regarima.X.Select<EasterVariable>();
      if (easters.ItemsCount == 0)
      {
        return null;
      }
      Paragraph paragraph = new Paragraph();
      RC allcoeffs = m_regarima.Estimation.Coefficients;
      RC allerrors = m_regarima.Estimation.StdErrors;

      paragraph.Add(new SubTitle("Easter"));
      paragraph.Font(1).FontSize(9);
      // Only the first Easter variable is shown, labelled with its duration.
      double coeff = allcoeffs[easters[0].Position];
      double err = allerrors[easters[0].Position];

      Table table = CreateParameters();
      StringBuilder tmp = new StringBuilder();
      tmp.Append("easter [").Append(easters[0].Item.Variable.Duration).Append(']');
      AddParameter(table, coeff, err, tmp);

      paragraph.Add(table);

      return paragraph;
    }
    public Paragraph Outliers(bool prespecified)
    {
      // The flag chooses between pre-specified and automatically detected outliers, which are
      // listed in separate sections.
      RegressionItemSelection<IOutlierVariable> outp = m_regarima.X.SelectOutlier(prespecified);
      if (outp.ItemsCount == 0)
        return null;

      RC allcoeffs = m_regarima.Estimation.Coefficients;
      RC allerrors = m_regarima.Estimation.StdErrors;
      Paragraph paragraph = new Paragraph();
      if (prespecified)
      {
        paragraph.Add(new Title("Pre-specified outliers"));
      }
      else
      {
        paragraph.Add(new Title("Detected outliers"));
      }
      paragraph.Font(1).FontSize(9);
      Table table = CreateParameters();
      paragraph.Add(table);

      foreach (
        RegressionItemSelection<IOutlierVariable>.RegPos<IOutlierVariable> reg
          in outp.Elements())
      {
        double coeff = allcoeffs[reg.Position];
        double err = allerrors[reg.Position];
        StringBuilder tmp = new StringBuilder();
        // Each row is labelled with the outlier's type followed by its position in brackets.
        tmp.Append(reg.Item.Variable.Type).Append('[').Append(reg.Item.Variable.Position).Append(']');
        AddParameter(table, coeff, err, tmp);
      }
      return paragraph;
    }
    public Paragraph Interventions()
    {
      RegressionItemSelection<InterventionVariable> interv = m_regarima.X.Select<InterventionVariable>();
      if (interv.ItemsCount == 0)
        return null;

      RC allcoeffs = m_regarima.Estimation.Coefficients;
      RC allerrors = m_regarima.Estimation.StdErrors;
      Paragraph paragraph = new Paragraph();
      paragraph.Add(new Title("Intervention variables"));
      paragraph.Font(1).FontSize(9);
      Table table = CreateParameters();
      paragraph.Add(table);

      foreach (
        RegressionItemSelection<InterventionVariable>.RegPos<InterventionVariable> reg
          in interv.Elements())
      {
        double coeff = allcoeffs[reg.Position];
        double err = allerrors[reg.Position];
        StringBuilder tmp = new StringBuilder();
        string s = reg.Item.Variable.Description;
        if (s == null)
        {
          // An intervention without a description is named by its 1-based place in the coefficient
          // vector. For example, Position 4 gives Intervention_5.
          s = "Intervention_" + (reg.Position + 1);
        }
        tmp.Append(s);
        AddParameter(table, coeff, err, tmp);
      }
      return paragraph;
    }

    public Paragraph Ramps()
    {
      RegressionItemSelection<Ramp> ramps = m_regarima.X.Select<Ramp>();
      if (ramps.ItemsCount == 0)
        return null;

      RC allcoeffs = m_regarima.Estimation.Coefficients;
      RC allerrors = m_regarima.Estimation.StdErrors;
      Paragraph paragraph = new Paragraph();
      paragraph.Add(new Title("Ramps"));
      paragraph.Font(1).FontSize(9);
      Table table = CreateParameters();
      paragraph.Add(table);

      foreach (
        RegressionItemSelection<Ramp>.RegPos<Ramp> reg
          in ramps.Elements())
      {
        double coeff = allcoeffs[reg.Position];
        double err = allerrors[reg.Position];
        StringBuilder tmp = new StringBuilder();
        string s = reg.Item.Variable.Description;
        tmp.Append(s);
        AddParameter(table, coeff, err, tmp);
      }
      return paragraph;
    }
    public Paragraph UserVariables()
    {
      RegressionItemSelection<IUserRegVariable> usr = m_regarima.X.Select<IUserRegVariable>();
      if (usr.ItemsCount == 0)
        return null;
      RC allcoeffs = m_regarima.Estimation.Coefficients;
      RC allerrors = m_regarima.Estimation.StdErrors;
      Paragraph paragraph = new Paragraph();
      paragraph.Add(new Title("Other variables"));
      paragraph.Font(1).FontSize(9);
      Table table = CreateParameters();
      paragraph.Add(table);

      foreach (
        RegressionItemSelection<IUserRegVariable>.RegPos<IUserRegVariable> reg
          in usr.Elements())
      {
        // A user variable may span several regression columns. Column i of the variable is found
        // at Position + i in the coefficient vector.
        for (int i = 0; i < reg.Item.Variable.Dim; ++i)
        {
          double coeff = allcoeffs[reg.Position + i];
          double err = allerrors[reg.Position + i];
          StringBuilder tmp = new StringBuilder();
          string s = reg.Item.Variable.ItemDescription(i);
          if (s == null)
          {
            // Unnamed columns are numbered from 1 by their place in the coefficient vector. For
            // example, Position 4 and i = 1 give User_6.
            s = "User_" + (reg.Position + i + 1);
          }
          tmp.Append(s);
          AddParameter(table, coeff, err, tmp);
        }
      }
      return paragraph;
    }
    public Paragraph Missings()
    {
      System.Collections.Generic.IList<MissingValueEstimation> missings =
        m_regarima.Estimation.Missings;
      if (missings == null || missings.Count == 0)
        return null;

      Paragraph paragraph = new Paragraph();
      paragraph.Add(new Title("Missings"));
      paragraph.Font(1).FontSize(9);
      bool log = m_regarima.Y.Builder.IsLog;

      Table table = CreateMissings(log);
      paragraph.Add(table);

      TSDataTransformationList trans = null;
      if (log)
      {
        // For log models, the back-transformations are fetched once and reused for each missing
        // value.
        trans = m_regarima.Y.Builder.BackTransformations(ComponentType.Series, true);
      }
      foreach (MissingValueEstimation missing in missings)
      {
        Table.TableRow row = table.AddRow();
        row.Items[0] = new TextItem(missing.Position.ToString());
        // Column k advances so that log models fill Position, back-transformed Value, log-scale
        // Estimate and Std error, while other models fill Position, Value and Std error.
        int k = 1;
        if (log)
        {
          // The log-scale estimate is wrapped in a one-point series at its position, so the
          // back-transformation returns it on the original scale.
          TSData d = new TSData(missing.Position, new double[] { missing.Value });
          trans.Transform(d, null);
          row.Items[k++] = new TextItem(d[0].ToString(VAL_FMT));
        }
        row.Items[k++] = new TextItem(missing.Value.ToString(VAL_FMT));
        row.Items[k] = new TextItem(missing.Ser.ToString(VAL_FMT));
      }
      return paragraph;
    }
    #endregion


    #region Table generation

    /// <summary>
    /// Creates a five-column coefficient table whose styled header row is taken from COEFF_HEADERS.
    /// Both AddParameter overloads write into columns 0 to 4 of this layout.
    /// </summary>
    private Table CreateParameters()
    {
      Table table = new Table();
      table.ColumnsCount = COEFF_HEADERS.Length;

      Table.TableRow hrow = table.AddRow();
      hrow.Header.Add(new Italic(true));
      hrow.Header.Add(new ForeColor(5));
      for (int i = 0; i < COEFF_HEADERS.Length; ++i)
      {
        hrow.Items[i] = new TextItem(COEFF_HEADERS[i]);
      }
      table.Column(0).Width = 2000;
      return table;
    }
    /// <summary>
    /// The column count and header labels depend on whether the series is log-transformed, which
    /// matches the column layout that Missings fills.
    /// </summary>
    private Table CreateMissings(bool log)
    {
      Table table = new Table();
      if (log)
      {
        table.ColumnsCount = LOG_MISSING_HEADERS.Length;

        Table.TableRow hrow = table.AddRow();
        hrow.Header.Add(new Italic(true));
        hrow.Header.Add(new ForeColor(5));
        for (int i = 0; i < LOG_MISSING_HEADERS.Length; ++i)
        {
          hrow.Items[i] = new TextItem(LOG_MISSING_HEADERS[i]);
        }
        table.Column(0).Width = 2500;
        return table;
      }

      table.ColumnsCount = MISSING_HEADERS.Length;

      Table.TableRow hrow1 = table.AddRow();
      hrow1.Header.Add(new Italic(true));
      hrow1.Header.Add(new ForeColor(5));
      for (int i = 0; i < MISSING_HEADERS.Length; ++i)
      {
        hrow1.Items[i] = new TextItem(MISSING_HEADERS[i]);
      }
      table.Column(0).Width = 2500;
      return table;
    }

    /// <summary>
    /// Used for the ARIMA parameters. A null parameter leaves only the label. When the standard
    /// error is zero or NaN, the row shows just the value and leaves the test columns blank.
    /// </summary>
    private Table.TableRow AddParameter(Table table,
      Parameter p, object header)
    {
      Table.TableRow row = table.AddRow();
      row.Items[0] = new TextItem(header);
      if (p != null)
      {
        row.Items[1] = new TextItem(p.Value.ToString(S_FMT));
        if (p.Stde != 0 && !double.IsNaN(p.Stde))
        {
          row.Items[2] = new TextItem(p.Stde.ToString(S_FMT));
          double tstat = p.Value / p.Stde;
          row.Items[3] = new TextItem(tstat.ToString(T_FMT));
          // Two-sided p-value: one minus the probability that T lies within plus or minus the
          // t-statistic. For example, t = 2 with large degrees of freedom gives about 0.046.
          double t = 1 - m_t.ProbabilityForInterval(-tstat, tstat);
          row.Items[4] = new TextItem(t.ToString(S_FMT));
        }
      }
      return row;
    }
    /// <summary>
    /// Does the same as the Parameter overload, but formats the value and error with VAL_FMT. It
    /// returns the row so callers can style the label of derived rows.
    /// </summary>
    private Table.TableRow AddParameter(Table table, double val, double err, object header)
    {
      Table.TableRow row = table.AddRow();
      row.Items[0] = new TextItem(header);
      row.Items[1] = new TextItem(val.ToString(VAL_FMT));
      if (err != 0 && !double.IsNaN(err))
      {
        row.Items[2] = new TextItem(err.ToString(VAL_FMT));
        double tstat = val / err;
        row.Items[3] = new TextItem(tstat.ToString(T_FMT));
        double t = 1 - m_t.ProbabilityForInterval(-tstat, tstat);
        row.Items[4] = new TextItem(t.ToString(S_FMT));
      }
      return row;
    }



    #endregion

    #region Data

    private CylaTec.TimeSeries.SimpleTS.Regression.IRegressionModelEstimation m_tramo;
    private TSMoniker m_moniker;
    private RegressionModel<SArimaStochasticComponent> m_regarima;
    /// <summary>
    /// These statistics come from the constructor's own estimation run, not from the model's stored
    /// estimation.
    /// </summary>
    private LikelihoodStatistics m_stats;
    private T m_t;
    #endregion

    #region Tables constants
    /// <summary>
    /// The order of these headers fixes the meaning of columns 0 to 4 in every coefficient row.
    /// </summary>
    private static string[] COEFF_HEADERS = new string[] {
      "Parameter", "Value", "Std error", "T-Stat", "P-value"
    };
    private static string[] MISSING_HEADERS = new string[] {
      "Position", "Value", "Std error"
    };

    /// <summary>
    /// The extra Estimate column holds the log-scale value, placed after the back-transformed one.
    /// </summary>
    private static string[] LOG_MISSING_HEADERS = new string[] {
      "Position", "Value", "Estimate", "Std error"
    };
    #endregion
  }
}
