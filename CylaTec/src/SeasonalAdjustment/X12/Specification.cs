/*
 * Describes an X-12 style seasonal-adjustment run and converts it into the flat C2Net Spec that
 * the engine consumes. A Specification holds optional sub-specs (transform, outliers, automatic or
 * fixed ARIMA, regression, estimation, X-11), and Convert walks them in a fixed order. Each
 * preprocessing section is applied only when Basic.UsePreprocessing is on; Check then adjusts a
 * few combined settings. Preset instances built in the static constructor are looked up by name in
 * Create and CreateClone, and are recognised again by reference or by value in ToString and
 * IsSystem. Regression building resolves user variables and holiday calendars through a TSContext,
 * falling back to TSContext.ActiveContext.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CylaTec.TimeSeries.SimpleTS.Regression;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Calendars;
using CylaTec.SeasonalAdjustment.LORSAVAN;
using CylaTec.SeasonalAdjustment.X12.C2Net;
using CylaTec.Utilities;
using CylaTec.Data;
using CylaTec.SArima;
using ArimaSpec = CylaTec.SeasonalAdjustment.LORSAVAN.ArimaSpec;
using AutoModelSpec = CylaTec.SeasonalAdjustment.LORSAVAN.AutoModelSpec;
using EstimateSpec = CylaTec.SeasonalAdjustment.LORSAVAN.EstimateSpec;
using OutlierSpec = CylaTec.SeasonalAdjustment.LORSAVAN.OutlierSpec;
using RegressionSpec = CylaTec.SeasonalAdjustment.LORSAVAN.RegressionSpec;
using TransformSpec = CylaTec.SeasonalAdjustment.LORSAVAN.TransformSpec;
namespace CylaTec.SeasonalAdjustment.X12
{
   /// <summary>
   /// Value equality comes from Equals(Specification), but the == tests used throughout this class
   /// compare references, because the class defines no operator overload.
   /// </summary>
   public class Specification : ISASpecification, ICloneable, IEquatable<Specification>
   {
      // name of decompositions.
      public const string N_NEW = "X12";
      public const string N_X11 = "X11";
      public const string N_RSA1 = "X12[RSA1]";
      public const string N_RSA2 = "X12[RSA2c]";
      public const string N_RSA3 = "X12[RSA3]";
      public const string N_RSA4 = "X12[RSA4c]";
      public const string N_RSA5 = "X12[RSA5c]";
      public const string N_DEFAULT = "X12[Default]";

      /// <summary>
      /// These short names are accepted by Create and CreateClone as aliases of the bracketed
      /// X12[...] names above; ToString only ever returns the bracketed forms or N_NEW.
      /// </summary>
      public const string N_DRSA1 = "RSA1";
      public const string N_DRSA2 = "RSA2";
      public const string N_DRSA3 = "RSA3";
      public const string N_DRSA4 = "RSA4";
      public const string N_DRSA5 = "RSA5";
      public const string N_DDEFAULT = "Default";

      /// <summary>
      /// Default is assignable and may stay null. Create and CreateClone return it or copy it only
      /// when it is set, and otherwise fall back to an empty Specification.
      /// </summary>
      static public Specification Default;
      /// <summary>
      /// The six readonly presets are filled once in the static constructor. Create hands out these
      /// same instances, so callers that need to modify one should use CreateClone.
      /// </summary>
      static public readonly Specification RX11;
      static public readonly Specification RSA1;
      static public readonly Specification RSA2c;
      static public readonly Specification RSA3;
      static public readonly Specification RSA4c;
      static public readonly Specification RSA5c;


      #region members
      /// <summary>
      /// A null context means the active context is resolved at each read of Context and at each
      /// regression build, not captured once.
      /// </summary>
      TSContext m_context;
      /// <summary>
      /// Both constructors set m_basic, and Convert, Equals and Summary read it without a null
      /// check.
      /// </summary>
      BasicSpec m_basic;
      OutlierSpec m_outliers;
      LORSAVAN.X11Spec m_x11;
      /// <summary>
      /// m_automdl and m_arima are kept mutually exclusive by the AutoModel and Arima setters. The
      /// copy constructor copies both fields as they are.
      /// </summary>
      AutoModelSpec m_automdl;
      ArimaSpec m_arima;
      TransformSpec m_transform;
      RegressionSpec m_regression;
      EstimateSpec m_estimate;
      #endregion members

      
      /// <summary>
      /// The local sub-specs are each created once and assigned to several presets by reference.
      /// For example, RSA1 through RSA5c all hold the same TransformSpec and OutlierSpec objects,
      /// so a change made through one preset's Transform or Outlier is seen by every preset holding
      /// it.
      /// </summary>
      static Specification()
      {
         TransformSpec mLogSpec = new TransformSpec();
         mLogSpec.Function = TransformationFunction.Auto;
         OutlierSpec mOuSpec = new OutlierSpec();
         // AO, LS and TC are added, so the OutlierSpec's TypesCount is above zero and
         // BuildSpec(C2Net.OutlierSpec) enables automatic outlier detection with all three flags
         // set.
         mOuSpec.Add(CylaTec.TimeSeries.SimpleTS.Regression.OutlierType.AO);
         mOuSpec.Add(CylaTec.TimeSeries.SimpleTS.Regression.OutlierType.LS);
         mOuSpec.Add(CylaTec.TimeSeries.SimpleTS.Regression.OutlierType.TC);
         AutoModelSpec mAmaSpec = new AutoModelSpec();
         ArimaSpec mAmrSpec = new ArimaSpec();
         mAmrSpec.Airline(0);
         RegressionSpec mRegSpec = new RegressionSpec();
         TDVariablesSpec mTD7_1 = new TDVariablesSpec();
         // The Remove test is not None, so BuildTD sets tdPretest for this trading-day spec. Check
         // therefore leaves its Td1Coef regression unchanged.
         mTD7_1.TDOption = TradingDaysOption.Td1Coef;
         mTD7_1.AICTest = RegressionTestType.Remove;
         TDVariablesSpec mTD7 = new TDVariablesSpec();
         mTD7.TDOption = TradingDaysOption.Td;
         mTD7.AICTest = RegressionTestType.Remove;
         MovingHolidaySpec mMHEaster = MovingHolidaySpec.EasterSpec(true);
         //RX11
         RX11 = new Specification();
         // With preprocessing off, Convert skips every preprocessing section, and only the X-11
         // part of this preset reaches the engine.
         RX11.Basic.UsePreprocessing = false;
         RX11.X11 = new LORSAVAN.X11Spec();
         RX11.X11.Mode = DecompositionMode.Multiplicative;
         //RSA1
         RSA1 = new Specification();
         RSA1.Transform = mLogSpec;
         // The Arima setter also clears AutoModel. RSA1 and RSA2c therefore use a fixed model,
         // while RSA3, RSA4c and RSA5c use automatic identification.
         RSA1.Arima = mAmrSpec;
         RSA1.Outlier = mOuSpec;
         RSA1.X11 = new LORSAVAN.X11Spec();
         //RSA2c
         RSA2c = new Specification();
         RSA2c.Transform = mLogSpec;
         RSA2c.Arima = mAmrSpec;
         RSA2c.Outlier = mOuSpec;
         RSA2c.Regression = new RegressionSpec();
         RSA2c.Regression.TradingDays = mTD7_1;
         // Each Regression.Add stores the shared Easter spec. When an X-12 spec is built,
         // BuildMHSpec reads it to set the easter flags and duration.
         RSA2c.Regression.Add(mMHEaster);
         RSA2c.X11 = new LORSAVAN.X11Spec();
         //RSA3
         RSA3 = new Specification();
         RSA3.Transform = mLogSpec;
         RSA3.Outlier = mOuSpec;
         RSA3.AutoModel = mAmaSpec;
         RSA3.X11 = new LORSAVAN.X11Spec();
         //RSA4c
         RSA4c = new Specification();
         RSA4c.Transform = mLogSpec;
         RSA4c.Outlier = mOuSpec;
         RSA4c.Regression = new RegressionSpec();
         RSA4c.Regression.TradingDays = mTD7_1;
         RSA4c.Regression.Add(mMHEaster);
         RSA4c.AutoModel = mAmaSpec;
         RSA4c.X11 = new LORSAVAN.X11Spec();
         //RSA5c
         RSA5c = new Specification();
         RSA5c.Transform = mLogSpec;
         RSA5c.Outlier = mOuSpec;
         RSA5c.Regression = new RegressionSpec();
         // RSA5c uses the seven-variable Td option, while RSA2c and RSA4c use the one-coefficient
         // Td1Coef option. Apart from that and the model choice, their regression setups are
         // identical.
         RSA5c.Regression.TradingDays = mTD7;
         RSA5c.Regression.Add(mMHEaster);
         RSA5c.AutoModel = mAmaSpec;
         RSA5c.X11 = new LORSAVAN.X11Spec();
      }

      /// <summary>
      /// Only Basic is created here. All other sub-specs start null, and Convert treats a null
      /// sub-spec as "section not used".
      /// </summary>
      public Specification()
      {
         m_basic = new BasicSpec();
      }

      /// <summary>
      /// Each non-null sub-spec is rebuilt through its own copy constructor, so changing the new
      /// Specification's sections does not change spec's section objects. The context reference is
      /// shared rather than rebuilt. The spec argument must not be null.
      /// </summary>
      public Specification(Specification spec)
      {
         m_basic = new BasicSpec(spec.m_basic);
         if (spec.m_transform != null)
         {
            m_transform = new TransformSpec(spec.m_transform);
         }
         if (spec.m_automdl != null)
         {
            m_automdl = new AutoModelSpec(spec.m_automdl);
         }
         if (spec.m_arima != null)
         {
            m_arima = new ArimaSpec(spec.m_arima);
         }
         if (spec.m_outliers != null)
         {
            m_outliers = new OutlierSpec(spec.m_outliers);
         }
         if (spec.m_regression != null)
         {
            m_regression = new RegressionSpec(spec.m_regression);
         }
         if (spec.m_x11 != null)
         {
            m_x11 = new LORSAVAN.X11Spec(spec.m_x11);
         }
         if (spec.m_estimate != null)
         {
            m_estimate = new EstimateSpec(spec.m_estimate);
         }
         m_context = spec.m_context;
      }


      /// <summary>
      /// Lookup is by exact, case-sensitive string equality. N_X11 has no short alias, and N_NEW is
      /// not matched, so it falls through. An unknown name, or a default name while Default is
      /// null, yields a fresh empty Specification rather than null.
      /// </summary>
      public static Specification Create(string name)
      {
         if (name == Specification.N_X11)
         {
            return RX11;
         }
         else if (name == Specification.N_RSA1 || name == Specification.N_DRSA1)
         {
            return RSA1;
         }
         else if (name == Specification.N_RSA2 || name == Specification.N_DRSA2)
         {
            return RSA2c;
         }
         else if (name == Specification.N_RSA3 || name == Specification.N_DRSA3)
         {
            return RSA3;
         }
         else if (name == Specification.N_RSA4 || name == Specification.N_DRSA4)
         {
            return RSA4c;
         }
         else if (name == Specification.N_RSA5 || name == Specification.N_DRSA5)
         {
            return RSA5c;
         }
         else if ((name == Specification.N_DEFAULT || name == Specification.N_DDEFAULT))
         {
            if (Specification.Default != null)
            {
               return Specification.Default;
            }
         }
         return new Specification();
      }

      /// <summary>
      /// Mirrors Create but always returns a new object built by the copy constructor. The result
      /// can be edited without touching the shared presets or Default.
      /// </summary>
      public static Specification CreateClone(string name)
      {
         if (name == Specification.N_X11)
         {
            return new Specification(RX11);
         }
         else if (name == Specification.N_RSA1 || name == Specification.N_DRSA1)
         {
            return new Specification(RSA1);
         }
         else if (name == Specification.N_RSA2 || name == Specification.N_DRSA2)
         {
            return new Specification(RSA2c);
         }
         else if (name == Specification.N_RSA3 || name == Specification.N_DRSA3)
         {
            return new Specification(RSA3);
         }
         else if (name == Specification.N_RSA4 || name == Specification.N_DRSA4)
         {
            return new Specification(RSA4c);
         }
         else if (name == Specification.N_RSA5 || name == Specification.N_DRSA5)
         {
            return new Specification(RSA5c);
         }
         else if ((name == Specification.N_DEFAULT || name == Specification.N_DDEFAULT) && Specification.Default != null)
         {
            return new Specification(Specification.Default);
         }
         return new Specification();
      }

      public override string ToString()
      {
         // Reference checks come first, so the presets themselves are named without a
         // field-by-field comparison. Only after all reference checks fail does the value-equality
         // chain below run. In that chain an edited copy that still matches a preset in every
         // sub-spec is reported under that preset's name.
         if (this == RX11)
         {
            return N_X11;
         }
         else if (this == RSA1)
         {
            return N_RSA1;
         }
         else if (this == RSA2c)
         {
            return N_RSA2;
         }
         else if (this == RSA3)
         {
            return N_RSA3;
         }
         else if (this == RSA4c)
         {
            return N_RSA4;
         }
         else if (this == RSA5c)
         {
            return N_RSA5;
         }
         else if (Specification.Default != null && this == Specification.Default)
         {
            return N_DEFAULT;
         }
         if (this.Equals(RX11))
         {
            return N_X11;
         }
         else if (this.Equals(RSA1))
         {
            return N_RSA1;
         }
         else if (this.Equals(RSA1))
         {
            return N_RSA1;
         }
         else if (this.Equals(RSA2c))
         {
            return N_RSA2;
         }
         else if (this.Equals(RSA3))
         {
            return N_RSA3;
         }
         else if (this.Equals(RSA4c))
         {
            return N_RSA4;
         }
         else if (this.Equals(RSA5c))
         {
            return N_RSA5;
         }
         else if (Specification.Default != null && this.Equals(Specification.Default))
         {
            return N_DEFAULT;
         }
         // N_NEW is returned for any specification that matches no preset or Default, including a
         // fresh empty one.
         return N_NEW;
      }

      public static bool IsDefault(Specification spec)
      {
         // Comparison is by value through Equals, so a copy of Default that has not been changed
         // also counts as default.
         return Specification.Default != null && Specification.Default.Equals(spec);
      }

      public static bool IsSystem(Specification spec)
      {
         Specification mSpec;
         return IsSystem(spec, out mSpec);
      }

      /// <summary>
      /// On success sysSpec is always the preset instance itself, even when spec is only an equal
      /// copy. This lets callers swap a copy for the shared object. A reference match
      /// short-circuits before Equals is called. Default is not considered, and spec must not be
      /// null.
      /// </summary>
      public static bool IsSystem(Specification spec, out Specification sysSpec)
      {
         sysSpec = null;
         if (spec == RX11 ||
            spec == RSA1 ||
            spec == RSA2c ||
            spec == RSA3 ||
            spec == RSA4c ||
            spec == RSA5c)
         {
            sysSpec = spec;
            return true;
         }
         else if (spec.Equals(RX11))
         {
            sysSpec = RX11;
            return true;
         }
         else if (spec.Equals(RSA1))
         {
            sysSpec = RSA1;
            return true;
         }
         else if (spec.Equals(RSA2c))
         {
            sysSpec = RSA2c;
            return true;
         }
         else if (spec.Equals(RSA3))
         {
            sysSpec = RSA3;
            return true;
         }
         else if (spec.Equals(RSA4c))
         {
            sysSpec = RSA4c;
            return true;
         }
         else if (spec.Equals(RSA5c))
         {
            sysSpec = RSA5c;
            return true;
         }
         return false;
      }
      #region properties
      public TSContext Context
      {
         get
         {
            // Reading never returns the stored null. An unset context resolves to
            // TSContext.ActiveContext at each call.
            if (m_context == null)
            {
               return TSContext.ActiveContext;
            }
            else
            {
               return m_context;
            }
         }
         // Setting a context on a predefined specification is silently ignored, which keeps shared
         // instances context-free. Otherwise every user regressor, user trading-day variable and
         // holiday calendar must exist in the new context, or a LORSAVANException is thrown before
         // anything is stored. A null value is accepted only when none of these are referenced.
         set
         {
            // Because these are reference checks, clones made by CreateClone can take a context,
            // and only the shared preset objects ignore assignment.
            if (this == RX11 ||
               this == RSA1 ||
               this == RSA2c ||
               this == RSA3 ||
               this == RSA4c ||
               this == RSA5c)
            {
               return;
            }
            if (m_regression != null)
            {
               if (m_regression.UserDefinedVariablesCount > 0)
               {
                  foreach (TSVariableDescriptor mVar in m_regression.UserDefinedVariables)
                  {
                     if (value == null || !value.Variables.Contains(mVar.Name))
                     {
                        throw new LORSAVANException("Invalid context");
                     }
                  }
               }
               if (m_regression.TradingDays != null)
               {
                  if (m_regression.TradingDays.UserVariables != null)
                  {
                     foreach (string key in m_regression.TradingDays.UserVariables)
                     {
                        if (value == null || !value.Variables.Contains(key))
                        {
                           throw new LORSAVANException("Invalid context");
                        }
                     }
                  }
                  if (!string.IsNullOrEmpty(m_regression.TradingDays.Holidays))
                  {
                     if (value == null || !value.Calendars.Contains(m_regression.TradingDays.Holidays))
                     {
                        throw new LORSAVANException("Invalid context");
                     }
                  }
               }
            }
            m_context = value;
         }
      }

      /// <summary>
      /// True only when a trading-day spec with a TDOption other than None has a non-null Holidays
      /// value. This is the test that makes BuildTD compute calendar regressors itself, and that
      /// lets Check keep its built-in trading-day settings.
      /// </summary>
      public bool HasSpecialHolidays
      {
         get
         {
            if (this.m_regression == null)
            {
               return false;
            }
            if (this.m_regression.TradingDays == null)
            {
               return false;
            }
            if (this.m_regression.TradingDays.TDOption == TradingDaysOption.None)
            {
               return false;
            }
            return this.m_regression.TradingDays.Holidays != null;
         }
      }

      /// <summary>
      /// User trading-day variables count even when both TDOption and LPOption are None. Otherwise
      /// at least one of the two options must be set. Summary uses this as the gate before it reads
      /// m_regression.TradingDays.
      /// </summary>
      public bool HasTradingDays
      {
         get
         {
            if (this.m_regression == null)
            {
               return false;
            }
            if (this.m_regression.TradingDays == null)
            {
               return false;
            }
            if (this.m_regression.TradingDays.UserVariables != null)
            {
               return true;
            }
            if (this.m_regression.TradingDays.TDOption == TradingDaysOption.None && this.m_regression.TradingDays.LPOption == LengthOfPeriodOption.None)
            {
               return false;
            }
            return true;
         }
      }

      // Basic
      public BasicSpec Basic
      {
         get
         {
            return m_basic;
         }
         set
         {
            m_basic = value;
         }
      }
      // transform
      public TransformSpec Transform
      {
         get
         {
            return m_transform;
         }
         set
         {
            m_transform = value;
         }
      }
      // AutoModel
      public AutoModelSpec AutoModel
      {
         get
         {
            return m_automdl;
         }
         // Assigning a non-null automatic-model spec discards any fixed ARIMA model, while
         // assigning null leaves Arima as it was.
         set
         {
            m_automdl = value;
            if (m_automdl != null)
            {
               m_arima = null;
            }
         }
      }
      // Arima
      public ArimaSpec Arima
      {
         get
         {
            return m_arima;
         }
         // Assigning a non-null ARIMA model discards automatic identification, so only one of the
         // two is ever reported to Convert after a setter call.
         set
         {
            m_arima = value;
            if (m_arima != null)
            {
               m_automdl = null;
            }
         }
      }
      // X11
      public LORSAVAN.X11Spec X11
      {
         get
         {
            return m_x11;
         }
         set
         {
            m_x11 = value;
         }
      }
      //Outlier
      public OutlierSpec Outlier
      {
         get
         {
            return m_outliers;
         }
         set
         {
            m_outliers = value;
         }
      }
      //Regression
      public RegressionSpec Regression
      {
         get
         {
            return m_regression;
         }
         set
         {
            m_regression = value;
         }
      }
      //Estimate
      public EstimateSpec Estimate
      {
         get
         {
            return m_estimate;
         }
         set
         {
            m_estimate = value;
         }
      }
      #endregion properties

      #region methods
      public object Clone()
      {
         return new Specification(this);
      }
      /// <summary>
      /// Sections are built in a fixed order. Transform and Arima are set before BuildX11Spec, so
      /// when preprocessing is off but X-11 forecasts are used, BuildX11Spec overwrites the default
      /// transform and re-enables the disabled Arima. Check runs last so that it sees the final
      /// transform and trading-day values.
      /// </summary>
      internal Spec Convert(TSDomain domain)
      {
         Spec spec = new Spec();
         spec.Preprocess = m_basic.UsePreprocessing;
         // When preprocessing is off, a present transform is ignored and the engine's default
         // transform is used instead.
         if (m_transform != null && m_basic.UsePreprocessing)
         {
            this.BuildSpec(spec.Transform, domain);
         }
         else
         {
            spec.Transform.SetDefault();
         }

         if (m_outliers != null && m_basic.UsePreprocessing)
         {
            this.BuildSpec(spec.Outliers, domain);
         }
         if (m_automdl != null && m_basic.UsePreprocessing)
         {
            this.BuildSpec(spec.AutoModel, domain);
         }
         else
         {
            spec.AutoModel.enabled = false;
         }
         if (m_arima != null && m_basic.UsePreprocessing)
         {
            this.BuildSpec(spec.Arima, domain);
            // imean is written to the regression part, so MeanCorrection applies only when a fixed
            // ARIMA model is given. With automatic modelling it is left at the Spec default.
            spec.Regression.imean = (m_arima.MeanCorrection) ? 1 : 0;
         }
         else
         {
            spec.Arima.enabled = false;
         }
         if (this.m_regression != null && m_basic.UsePreprocessing)
         {
            this.BuildSpec(spec.Regression, domain);
         }
         if (m_estimate != null && m_basic.UsePreprocessing)
         {
            this.BuildSpec(spec.Estimate);
         }
         if (this.m_x11 != null)
         {
            this.BuildX11Spec(spec, domain);
         }


         Check(spec);
         return spec;
      }
      /// <summary>
      /// The regular differencing order is capped at 2. The trading-day switch applies only when
      /// the transform code is 1, which is what Log produces in BuildSpec, and when no special
      /// holidays are set. For example, Log with Td and AICTest None gives td and no pretest. In
      /// that case the leap-year effect moves into the LpYear prior adjustment, and td becomes
      /// tdnolpyear. With a pretest, as in the presets, nothing changes.
      /// </summary>
      private void Check(Spec cspec)
      {
         if (cspec.Arima.d > 2)
         {
            cspec.Arima.d = 2;
         }
         if (!this.HasSpecialHolidays && cspec.Transform.Fcntyp == 1)
         {
            if (cspec.Regression.td == ITrad.td && !cspec.Regression.tdPretest)
            {
               cspec.Transform.Priadj = X12Priadj.LpYear;
               cspec.Regression.td = ITrad.tdnolpyear;
            }
            else if (cspec.Regression.td == ITrad.td1coef && !cspec.Regression.tdPretest)
            {
               cspec.Transform.Priadj = X12Priadj.LpYear;
               cspec.Regression.td = ITrad.td1nolpyear;
            }
         }
      }
      /// <summary>
      /// exar is true only for Arma likelihood. exma is true for Ma and also for None, so None is
      /// treated like Ma here.
      /// </summary>
      void BuildSpec(C2Net.EstimateSpec cspec)
      {
         cspec.used = true;
         cspec.tol = m_estimate.Tol;
         cspec.Mxiter = m_estimate.MaxIter;
         cspec.exar = (m_estimate.Likelihood == ExactLikelihood.Arma);
         cspec.exma = (m_estimate.Likelihood == ExactLikelihood.Ma || m_estimate.Likelihood == ExactLikelihood.None);

      }
      void BuildSpec(C2Net.TransformSpec cspec, TSDomain domain)
      {
         // Each function maps to its own numeric type code, and Lam is set where the function
         // fixes it. Auto writes only the code, and BoxCox takes Lam from Power.
         TransformationFunction func = m_transform.Function;
         switch (func)
         {
            case TransformationFunction.Auto:
               cspec.Fcntyp = 0;
               break;
            case TransformationFunction.BoxCox:
               cspec.Fcntyp = 5;
               cspec.Lam = m_transform.Power;
               break;
            case TransformationFunction.Log:
               cspec.Fcntyp = 1;
               cspec.Lam = 0.0;
               break;
            case TransformationFunction.None:
               cspec.Fcntyp = 4;
               cspec.Lam = 1.0;
               break;
            case TransformationFunction.Logistic:
               cspec.Fcntyp = 3;
               cspec.Lam = 1.0 / 2.0;
               break;
            default:
               cspec.Lam = 6.0;
               cspec.Lam = 1.0;
               break;
         }
         // A prior length-of-period adjustment is set only for an explicit function. With Auto it
         // stays Undefined, leaving the choice to the engine's automatic test.
         if (m_transform.Function != TransformationFunction.Auto)
         {
            switch (m_transform.Adjust)
            {
               case LengthOfPeriodType.LeapYear:
                  cspec.Priadj = X12Priadj.LpYear;
                  break;
               case LengthOfPeriodType.LengthofPeriod:
                  // Any frequency other than 12 gets the quarterly variant. For example, frequency
                  // 4 and frequency 2 both end up as Loq.
                  if (domain.Frequency == 12)
                  {
                     cspec.Priadj = X12Priadj.Lom;
                  }
                  else
                  {
                     cspec.Priadj = X12Priadj.Loq;
                  }
                  break;
               default:
                  cspec.Priadj = X12Priadj.None;
                  break;
            }
         }
         else
         {
            cspec.Priadj = X12Priadj.Undefined;
         }
      }
      /// <summary>
      /// The X-11 settings are always copied. Forecast handling depends on UseForecast: with
      /// preprocessing on, forecasts come from the preprocessing model already in cspec.Arima. With
      /// preprocessing off, a default airline model for the series frequency is built here, and the
      /// transform code is chosen from the decomposition mode.
      /// </summary>
      void BuildX11Spec(Spec cspec, TSDomain domain)
      {
         cspec.X11.mode = m_x11.Mode;
         cspec.X11.lter = m_x11.SeasonalMA;
         cspec.X11.trendma = m_x11.TrendMA;
         cspec.X11.lsigma = m_x11.LSigma;
         cspec.X11.usigma = m_x11.USigma;
         cspec.X11.ksdev = m_x11.CalendarSigma;
         cspec.X11.true7 = m_x11.True7Term;
         if (m_x11.UseForecast)
         {
            if (!m_basic.UsePreprocessing)
            {
               ArimaSpec arima = new ArimaSpec();
               arima.Airline(domain.Frequency);
               BuildSpec(arima, cspec.Arima, domain);
               switch (m_x11.Mode)
               {
                  case DecompositionMode.Additive:
                     // Multiplicative and LogAdditive both select the log code, so their forecasts
                     // are made on the log scale. Additive forecasts the raw series.
                     cspec.Transform.Fcntyp = 4; // None
                     break;
                  case DecompositionMode.Multiplicative:
                     cspec.Transform.Fcntyp = 1; // Log
                     break;
                  case DecompositionMode.LogAdditive:
                     cspec.Transform.Fcntyp = 1; // Log
                     break;
               }
            }
         }
         else
         {
            // Turning forecasts off is done by writing zero back and lead lengths and marking the
            // forecast section as used, not by leaving it unset.
            cspec.Forecast.maxback = 0;
            cspec.Forecast.maxlead = 0;
            cspec.Forecast.used = true;
         }
      }
      void BuildSpec(C2Net.OutlierSpec cspec, TSDomain domain)
      {
         // An OutlierSpec with no types disables detection, but its other fields are still
         // written.
         cspec.enabled = (m_outliers.TypesCount > 0);
         cspec.ao = m_outliers.Search(CylaTec.TimeSeries.SimpleTS.Regression.OutlierType.AO) != null;
         cspec.ls = m_outliers.Search(CylaTec.TimeSeries.SimpleTS.Regression.OutlierType.LS) != null;
         cspec.tc = m_outliers.Search(CylaTec.TimeSeries.SimpleTS.Regression.OutlierType.TC) != null;
         cspec.lsrun = m_outliers.LSRun;
         cspec.add1 = (m_outliers.Method == OutliersDetectionMethod.AddOne);
         // The optional detection span is cut out of the series domain, and its zero-based
         // positions are written one-based. For example, a span starting at period position 0
         // gives begp 1. Without a domain or a Span, the begin and end fields keep their Spec
         // defaults.
         if (domain != null && m_outliers.Span != null)
         {
            TSDomain span = domain.Select(m_outliers.Span);
            cspec.begy = span.Start.Year;
            cspec.begp = span.Start.Position + 1;
            cspec.endy = span.LastPeriod.Year;
            cspec.endp = span.LastPeriod.Position + 1;
         }
         // A critical value of exactly 0.0 is passed as -999. Any other value is passed through
         // unchanged.
         cspec.critvl = (m_outliers.DefaultCriticalValue == 0.0) ? -999 : m_outliers.DefaultCriticalValue;
      }
      void BuildSpec(C2Net.ArimaSpec cspec, TSDomain domain)
      {
         BuildSpec(m_arima, cspec, domain);
      }
      /// <summary>
      /// Lays out one coefficient array in a fixed order: regular differencing, seasonal
      /// differencing, regular AR, seasonal AR, regular MA, seasonal MA. Parallel arrays hold fixed
      /// flags and lags, and dim sums all six orders. Example for a monthly airline model
      /// (0,1,1)(0,1,1), s=12: dim 4, giving 1.0 at lag 1 fixed, 1.0 at lag 12 fixed, theta at lag
      /// 1 and btheta at lag 12.
      /// </summary>
      static void BuildSpec(CylaTec.SeasonalAdjustment.LORSAVAN.ArimaSpec arima, C2Net.ArimaSpec cspec, TSDomain domain)
      {
         int s = domain.Frequency;
         cspec.enabled = true;
         cspec.p = arima.P;
         cspec.d = arima.D;
         cspec.q = arima.Q;
         cspec.bp = arima.BP;
         cspec.bd = arima.BD;
         cspec.bq = arima.BQ;
         cspec.s = s;
         int dim = cspec.p + cspec.d + cspec.q + cspec.bp + cspec.bd + cspec.bq;
         cspec.arimap = new double[dim];
         cspec.arimaf = new bool[dim];
         cspec.arimal = new int[dim];
         int pos = 0;
         // differences regular
         if (cspec.d == 1)
         {
            // Differencing entries are stored as fixed coefficients, so the engine never estimates
            // them.
            cspec.arimap[pos] = 1.0; cspec.arimaf[pos] = true; cspec.arimal[pos++] = 1;
         }
         else if (cspec.d == 2)
         {
            // d=2 expands (1-B)^2 = 1 - 2B + B^2. Stored with negated signs as for AR terms, it
            // gives 2.0 at lag 1 and -1.0 at lag 2, which takes two slots of the array.
            cspec.arimap[pos] = 2.0; cspec.arimaf[pos] = true; cspec.arimal[pos++] = 1;
            cspec.arimap[pos] = -1.0; cspec.arimaf[pos] = true; cspec.arimal[pos++] = 2;
         }
         // differences seasonal
         if (cspec.bd == 1)
         {
            cspec.arimap[pos] = 1.0; cspec.arimaf[pos] = true; cspec.arimal[pos++] = s;
         }

         // regualr auto-regressive
         for (int i = 0; i < cspec.p; i++)
         {
            Parameter weight = arima.Phi[i];
            // A missing or Undefined parameter is written as 0.0 and left free. Its value is
            // negated to match the sign used in the array, and only parameters of type Fixed are
            // flagged as fixed.
            ParameterType type = (weight == null) ? ParameterType.Undefined : weight.Type;
            if (type == ParameterType.Undefined)
            {
               cspec.arimap[pos] = 0.0;
            }
            else
            {
               cspec.arimap[pos] = -weight.Value;
            }
            cspec.arimaf[pos] = (type == ParameterType.Fixed);
            cspec.arimal[pos] = i + 1;
            pos++;
         }
         // seasonal auto-regressive
         for (int i = 0; i < cspec.bp; i++)
         {
            Parameter weight = arima.BPhi[i];
            ParameterType type = (weight == null) ? ParameterType.Undefined : weight.Type;
            if (type == ParameterType.Undefined)
            {
               cspec.arimap[pos] = 0.0;
            }
            else
            {
               cspec.arimap[pos] = -weight.Value;
            }
            cspec.arimaf[pos] = (type == ParameterType.Fixed);
            // Seasonal lags are multiples of the frequency. For example, the second seasonal AR
            // term with s=4 gets lag 8.
            cspec.arimal[pos] = (i + 1) * s;
            pos++;
         }
         // regular moving average
         for (int i = 0; i < cspec.q; i++)
         {
            Parameter weight = arima.Theta[i];
            ParameterType type = (weight == null) ? ParameterType.Undefined : weight.Type;
            if (type == ParameterType.Undefined)
            {
               cspec.arimap[pos] = 0.0;
            }
            else
            {
               cspec.arimap[pos] = -weight.Value;
            }
            cspec.arimaf[pos] = (type == ParameterType.Fixed);
            cspec.arimal[pos] = i + 1;
            pos++;
         }
         // seasonal moving-average
         for (int i = 0; i < cspec.bq; i++)
         {
            Parameter weight = arima.BTheta[i];
            ParameterType type = (weight == null) ? ParameterType.Undefined : weight.Type;
            if (type == ParameterType.Undefined)
            {
               cspec.arimap[pos] = 0.0;
            }
            else
            {
               cspec.arimap[pos] = -weight.Value;
            }
            cspec.arimaf[pos] = (type == ParameterType.Fixed);
            cspec.arimal[pos] = (i + 1) * s;
            pos++;
         }

      }
      /// <summary>
      /// Enables automatic identification. The differencing and maximum ARMA order arrays are
      /// written only when their specs exist, as {regular, seasonal}, and otherwise keep the Spec
      /// defaults. exactdiff is true only for a Fixed differencing order. The remaining limits and
      /// flags are copied one-to-one.
      /// </summary>
      void BuildSpec(C2Net.AutoModelSpec cspec, TSDomain domain)
      {
         cspec.enabled = true;
         if (m_automdl.Diff != null)
         {
            cspec.diffam = new int[] { m_automdl.Diff.Regular, m_automdl.Diff.Seasonal };
            cspec.exactdiff = (m_automdl.Diff.Type == CylaTec.SeasonalAdjustment.LORSAVAN.OrderType.Fixed);
         }
         if (m_automdl.Arma != null)
         {
            cspec.maxorder = new int[] { m_automdl.Arma.Regular, m_automdl.Arma.Seasonal };
         }
         // The engine has no slot for Balanced.
         cspec.cancel = m_automdl.CancelationLimit;
         cspec.ub1lim = m_automdl.InitialUnitRootLimit;
         cspec.ub2lim = m_automdl.FinalUnitRootLimit;
         cspec.ubfin = m_automdl.UnitRootLimit;
         cspec.tsig = m_automdl.ArmaLimit;
         cspec.pcr = m_automdl.LjungBoxLimit;
         cspec.laccdf = m_automdl.AcceptDefault;
         cspec.hrinit = m_automdl.HR;
         cspec.lmixmd = m_automdl.Mixed;
         cspec.lchkmu = m_automdl.CheckMu;
      }

      /// <summary>
      /// Trading days and stock trading days are exclusive, and TradingDays wins when both are set.
      /// Outliers and ramps go into the outliers string list. User regressors are appended to users
      /// in this order: trading-day regressors first, then user variables, then interventions.
      /// </summary>
      void BuildSpec(C2Net.RegressionSpec cspec, TSDomain domain)
      {
         TSContext context = m_context;
         if (context == null)
         {
            context = TSContext.ActiveContext;
         }
         if (m_regression.TradingDays != null)
         {
            this.BuildTD(m_regression.TradingDays, cspec, domain, context);
         }
         else if (m_regression.StockTradingDays != null)
         {
            this.BuildStockTD(m_regression.StockTradingDays, cspec, domain, context);
         }
         if (m_regression.MovingHolidays != null)
         {
            this.BuildMHSpec(m_regression.MovingHolidays, cspec, domain, context);
         }
         if (m_regression.PreSpecifiedOutliersCount > 0)
         {
            this.BuildOutliers(m_regression.PreSpecifiedOutliers, cspec, domain);
         }
         if (m_regression.RampsCount > 0)
         {
            this.BuildRamps(m_regression.Ramps, cspec, domain);
         }
         if (m_regression.UserDefinedVariablesCount > 0)
         {
            this.BuildUserVariables(m_regression.UserDefinedVariables, cspec, domain, context);
         }
         if (m_regression.InterventionVariablesCount > 0)
         {
            this.BuildInterventions(m_regression.InterventionVariables, cspec, domain);
         }
      }
      void BuildInterventions(InterventionVariable[] vars, C2Net.RegressionSpec cspec, TSDomain domain)
      {
         // The regressor span is the domain extended by one year of periods. For example, 120
         // monthly observations give 132 values, so each regressor also covers the following
         // twelve periods.
         TSDomain span = new TSDomain(domain.Start, domain.Length + domain.Frequency);
         foreach (InterventionVariable variable in vars)
         {
            // An intervention is kept only if it is significant over the extended span. Its
            // component chooses the user type: Seasonal gives Seasonal, Trend gives LS, Irregular
            // gives AO, and any other component stays User.
            if (variable.IsSignificant(span))
            {
               RC rc = new RC(span.Length);
               variable.Data(span.Start, rc);
               ComponentType ct = variable.Component;
               UserType type = UserType.User;
               switch (ct)
               {
                  case ComponentType.Seasonal:
                     type = UserType.Seasonal;
                     break;
                  case ComponentType.Trend:
                     type = UserType.LS;
                     break;
                  case ComponentType.Irregular:
                     type = UserType.AO;
                     break;
               }
               cspec.users.Add(new UserReg(type, rc.Data));
            }
         }
      }
      void BuildUserVariables(TSVariableDescriptor[] vars, C2Net.RegressionSpec cspec, TSDomain domain, TSContext context)
      {
         TSDomain span = new TSDomain(domain.Start, domain.Length + domain.Frequency);
         foreach (TSVariableDescriptor desc in vars)
         {
            // The descriptor is resolved against the given context's variables. Significance is
            // tested on the original domain, while the data is drawn over the extended span.
            ITSVariable timeseries = desc.ToTSVariable(context.Variables);
            if (timeseries.IsSignificant(domain))
            {
               RC[] rcs = new RC[timeseries.Dim]; for (int i = 0; i < rcs.Length; ++i) { rcs[i] = new RC(span.Length); }
               timeseries.Data(span, rcs, 0);
               UserType type = UserType.User;
               // Mapping differs from interventions: Irregular gives TC here, not AO, and
               // CalendarEffect gives UserHoliday. Every dimension of a multi-dimensional variable
               // becomes its own regressor with the same type.
               switch (desc.Effect)
               {
                  case ComponentType.Trend:
                     type = UserType.LS;
                     break;
                  case ComponentType.Irregular:
                     type = UserType.TC;
                     break;
                  case ComponentType.CalendarEffect:
                     type = UserType.UserHoliday;
                     break;
               }
               for (int i = 0; i < rcs.Length; ++i)
               {
                  cspec.users.Add(new UserReg(type, rcs[i].Data));
               }
            }
         }
      }
      /// <summary>
      /// Outliers whose position falls outside the domain are dropped. Each kept one is encoded as
      /// type name, year, '.' and one-based period. For example, an AO at position 2 gives "AO"
      /// followed by the year and ".3".
      /// </summary>
      void BuildOutliers(OutlierDefinition[] outliers, C2Net.RegressionSpec spec, TSDomain domain)
      {
         foreach (OutlierDefinition outlier in outliers)
         {
            if (domain.Search(outlier.Position) >= 0)
            {
               StringBuilder builder = new StringBuilder();
               builder.Append(outlier.Type).Append(outlier.Position.Year).Append('.').Append(outlier.Position.Position + 1);
               spec.outliers.Add(builder.ToString());
            }
         }
      }
      /// <summary>
      /// Ramp endpoints are converted from dates to periods of the series frequency. The ramp is
      /// written as "rp" followed by start year.period, '-', and end year.period, all one-based.
      /// </summary>
      void BuildRamps(Ramp[] rps, C2Net.RegressionSpec spec, TSDomain domain)
      {
         foreach (Ramp rp in rps)
         {
            if (rp.IsSignificant(domain))
            {
               StringBuilder builder = new StringBuilder();
               builder.Append("rp");
               TSPeriod start = new TSPeriod(domain.Frequency, rp.Start.ToDateTime());
               TSPeriod end = new TSPeriod(domain.Frequency, rp.End.ToDateTime());
               builder.Append(start.Year).Append('.').Append(start.Position + 1);
               builder.Append('-').Append(end.Year).Append('.').Append(end.Position + 1);
               spec.outliers.Add(builder.ToString());
            }
         }
      }
      /// <summary>
      /// Null entries are skipped. When several specs have the same type, the last one wins because
      /// the fields are overwritten. For Easter, the Add test gives easter 0, which leaves
      /// easterdur unset. Labor and Thanksgiving are 1 without a test and -1 with any test.
      /// </summary>
      void BuildMHSpec(MovingHolidaySpec[] mhspec, C2Net.RegressionSpec spec, TSDomain domain, TSContext context)
      {
         foreach (MovingHolidaySpec ms in mhspec)
         {
            if (ms != null)
            {
               switch (ms.Type)
               {
                  case MovingHolidayType.Easter:
                     spec.easter = (ms.AICTest == RegressionTestType.Add) ? 0 : 1;
                     spec.easterPretest = (ms.AICTest != RegressionTestType.None);
                     if (spec.easter != 0)
                     {
                        spec.easterdur = ms.W;
                     }
                     break;
                  case MovingHolidayType.Labor:
                     spec.labor = (ms.AICTest == RegressionTestType.None) ? 1 : -1;
                     spec.labordur = ms.W;
                     break;
                  case MovingHolidayType.Thank:
                     spec.thank = (ms.AICTest == RegressionTestType.None) ? 1 : -1;
                     spec.thankdur = ms.W;
                     break;
               }
            }
         }
      }
      /// <summary>
      /// User trading-day variables replace the built-in options entirely. Keys missing from the
      /// context are skipped without error. A pretest is requested only when AICTest is not None
      /// and at least one variable proved significant on the domain.
      /// </summary>
      void BuildTD(TDVariablesSpec tdspec, C2Net.RegressionSpec spec, TSDomain domain, TSContext context)
      {
         TSDomain span = new TSDomain(domain.Start, domain.Length + domain.Frequency);
         if (tdspec.UserVariables != null)
         {
            bool bIsSignificant = false;
            foreach (string key in tdspec.UserVariables)
            {
               ITSVariableProvider vprov = context.Variables[key];
               if (vprov != null)
               {
                  TSVariable timeseries = new TSVariable(vprov.Make(), ComponentType.CalendarEffect);
                  if (timeseries.IsSignificant(domain))
                  {
                     bIsSignificant = true;
                     RC rc = new RC(span.Length);
                     timeseries.Data(span.Start, rc);
                     spec.users.Add(new UserReg(UserType.TD, rc.Data));
                  }
               }
            }
            if (tdspec.AICTest != RegressionTestType.None)
            {
               if (bIsSignificant)
               {
                  spec.tdPretest = true;
               }
            }
         }
         else
         {
            int nvars = 0;
            LengthOfPeriodType lptype = LengthOfPeriodType.None;
            DayOfWeekType datype = DayOfWeekType.None;

            // nvars counts the calendar regressors each option implies, and lptype records whether
            // leap year is already included. TDOption None leaves nvars at 0 and td untouched,
            // which keeps tdPretest false.
            switch (tdspec.TDOption)
            {
               case TradingDaysOption.Td:
                  nvars = 7;
                  datype = DayOfWeekType.TradingDays;
                  lptype = LengthOfPeriodType.LeapYear;
                  spec.td = ITrad.td;
                  break;
               case TradingDaysOption.Td1Coef:
                  nvars = 2;
                  datype = DayOfWeekType.WorkingDays;
                  lptype = LengthOfPeriodType.LeapYear;
                  spec.td = ITrad.td1coef;
                  break;
               case TradingDaysOption.TdNoLpYear:
                  nvars = 6;
                  datype = DayOfWeekType.TradingDays;
                  spec.td = ITrad.tdnolpyear;
                  break;
               case TradingDaysOption.Td1NoLpYear:
                  nvars = 1;
                  datype = DayOfWeekType.WorkingDays;
                  spec.td = ITrad.td1nolpyear;
                  break;
            }
            spec.tdPretest = ((nvars > 0) && (tdspec.AICTest != RegressionTestType.None));
            // A length-of-period option adds one variable only when the trading-day option did not
            // already include leap year. For example, Td with LpYear stays at 7, while TdNoLpYear
            // with LpYear becomes 7. For frequencies other than 12 and 4, LengthofPeriod
            // increments nvars but leaves lop unchanged.
            switch (tdspec.LPOption)
            {
               case LengthOfPeriodOption.LpYear:
                  if (lptype == LengthOfPeriodType.None)
                  {
                     nvars++;
                     spec.lop = ILop.lpyear;
                     lptype = LengthOfPeriodType.LeapYear;
                  }
                  break;
               case LengthOfPeriodOption.LengthofPeriod:
                  if (lptype == LengthOfPeriodType.None)
                  {
                     nvars++;
                     if (domain.Frequency == 12)
                     {
                        spec.lop = ILop.lom;
                     }
                     else if (domain.Frequency == 4)
                     {
                        spec.lop = ILop.loq;
                     }
                     lptype = LengthOfPeriodType.LengthofPeriod;
                  }
                  break;
            }
            // With a holiday calendar, the regressors are computed here from the calendar provider
            // and passed as users. The built-in td and lop are then cleared so the engine does not
            // add its own. This path requires a non-null context, because the provider is resolved
            // from it.
            if (this.HasSpecialHolidays)
            {
               RC[] mRC = new RC[nvars];
               for (int i = 0; i < nvars; i++)
               {
                  double[] values = new double[span.Length];
                  mRC[i] = new RC(values);
               }
               ICalendarProvider provider = tdspec.Provider(context);
               provider.CalendarData(datype, lptype, span, mRC, 0);
               int n = nvars;
               // Counts 7 and 2 are the sets that end with the length-of-period column. For
               // example, Td gives 6 TD columns and 1 LpYear column, and Td1Coef gives 1 and 1.
               // TdNoLpYear with a length-of-period option also reaches 7 and is split the same
               // way.
               if (n == 7 || n == 2)
               {
                  n--;
               }
               for (int i = 0; i < n; ++i)
               {
                  spec.users.Add(new UserReg(UserType.TD, mRC[i].Data));
               }
               for (int i = n; i < nvars; ++i)
               {
                  spec.users.Add(new UserReg(UserType.LpYear, mRC[i].Data));
               }
               spec.td = ITrad.none;
               spec.lop = ILop.none;
               // The pretest flag is recomputed from AICTest alone, so Check never rewrites these
               // settings, because HasSpecialHolidays is true here.
               spec.tdPretest = (tdspec.AICTest != RegressionTestType.None);
            }
         }
      }
      void BuildStockTD(TDStockVariablesSpec tdspec, C2Net.RegressionSpec spec, TSDomain domain, TSContext context)
      {
         // Stock trading days set only the engine's stock option and its weight. No user
         // regressors or pretest are added.
         spec.td = ITrad.tdstock;
         spec.wtdstock = tdspec.W;
      }

      #endregion methods

      #region IEquatable

      /// <summary>
      /// Context is not compared, so two specifications that differ only in context are equal. Each
      /// sub-spec pair is compared through its type's static Equals. ARIMA is compared through
      /// SArimaStochasticComponent.Equals.
      /// </summary>
      public bool Equals(Specification other)
      {
         if (other == null)
         {
            return false;
         }
         if (other == this)
         {
            return true;
         }
         return m_basic.Equals(other.m_basic) &&
                CylaTec.TimeSeries.SimpleTS.Regression.SArimaStochasticComponent.Equals(m_arima, other.m_arima) &&
                CylaTec.SeasonalAdjustment.LORSAVAN.AutoModelSpec.Equals(m_automdl, other.m_automdl) &&
                CylaTec.SeasonalAdjustment.LORSAVAN.EstimateSpec.Equals(m_estimate, other.m_estimate) &&
                CylaTec.SeasonalAdjustment.LORSAVAN.OutlierSpec.Equals(m_outliers, other.m_outliers) &&
                CylaTec.SeasonalAdjustment.LORSAVAN.RegressionSpec.Equals(m_regression, other.m_regression) &&
                CylaTec.SeasonalAdjustment.LORSAVAN.TransformSpec.Equals(m_transform, other.m_transform) &&
                CylaTec.SeasonalAdjustment.LORSAVAN.X11Spec.Equals(m_x11, other.m_x11);
      }
      #endregion

      #region ISASpecification Members
      /// <summary>
      /// Produces short tokens in a fixed order: transform, model, trading days, Easter, then
      /// outlier counts. With preprocessing off the list holds only the single "No preprocessing"
      /// entry.
      /// </summary>
      public IList<string> Summary()
      {
         List<string> specs = new List<string>();
         if (!m_basic.UsePreprocessing)
         {
            specs.Add("No preprocessing");
            return specs;
         }
         if (m_transform != null)
         {
            // The "lp" token is added for any adjustment other than None, and only Log adds a
            // function token, so Auto, BoxCox and the rest add nothing.
            if (m_transform.Adjust != LengthOfPeriodType.None)
            {
               specs.Add("lp");
            }
            if (m_transform.Function == TransformationFunction.Log)
            {
               specs.Add("log");
            }
         }
         if (m_arima != null)
         {
            if (m_arima.MeanCorrection)
            {
               specs.Add("mean");
            }
            specs.Add(m_arima.Arima.Specification.ToString());
         }
         else
         {
            // Without a fixed model, including under automatic identification, a monthly airline
            // model string is reported whatever the series frequency.
            SArimaSpecification mSpecification = new SArimaSpecification(12);
            mSpecification.Airline();
            specs.Add(mSpecification.ToString());
         }
         if (this.HasTradingDays)
         {
            // TDOption is checked first, so "tduser" appears only when user variables are set and
            // TDOption is None. Option names are the lower-cased enum names.
            if (this.m_regression.TradingDays.TDOption != TradingDaysOption.None)
            {
               string varName = this.m_regression.TradingDays.TDOption.ToString();
               varName = varName.ToLower();
               specs.Add(varName);
            }
            else if (this.m_regression.TradingDays.UserVariables != null)
            {
               specs.Add("tduser");
            }
            if (this.m_regression.TradingDays.LPOption != LengthOfPeriodOption.None)
            {
               string varName = this.m_regression.TradingDays.LPOption.ToString();
               varName = varName.ToLower();
               specs.Add(varName);
            }
         }
         if (m_regression != null)
         {
            MovingHolidaySpec easter = m_regression.Easter;
            if (easter != null)
            {
               StringBuilder builder = new StringBuilder();
               builder.Append("easter[").Append(easter.W).Append(']');
               specs.Add(builder.ToString());
            }
         }
         if (m_regression != null && m_regression.PreSpecifiedOutliersCount > 0)
         {
            OutlierDefinition[] outliers = m_regression.PreSpecifiedOutliers;
            int nao = 0, nls = 0, ntc = 0;
            foreach (OutlierDefinition od in outliers)
            { 
               switch (od.Type)
               {
                  case CylaTec.TimeSeries.SimpleTS.Regression.OutlierType.AO:
                     nao++;
                     break;
                  case CylaTec.TimeSeries.SimpleTS.Regression.OutlierType.LS:
                     nls++;
                     break;
                  case CylaTec.TimeSeries.SimpleTS.Regression.OutlierType.TC:
                     ntc++;
                     break;
               }
            }
            // Counts are reported in ao, tc, ls order, and types other than AO, LS and TC are not
            // counted.
            if (nao > 0)
            {
               StringBuilder builder = new StringBuilder();
               builder.Append("ao(").Append(nao).Append(')');
               specs.Add(builder.ToString());
            }
            if (ntc > 0)
            {
               StringBuilder builder = new StringBuilder();
               builder.Append("tc(").Append(ntc).Append(')');
               specs.Add(builder.ToString());
            }
            if (nls > 0)
            {
               StringBuilder builder = new StringBuilder();
               builder.Append("ls(").Append(nls).Append(')');
               specs.Add(builder.ToString());
            }
         }
         return specs;
      }
      #endregion
   }
}
