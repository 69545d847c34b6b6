using System;

using CylaTec.Utilities;
using CylaTec.Data;
using CylaTec.Maths.LinearFilters;
using CylaTec.Maths.Polynomials;
using CylaTec.Maths.RealFunctions;

namespace CylaTec.Arima
{
	/// <summary>
	/// Partial implementation of <see cref="ILinearModel"/> interface
	/// </summary>
	public abstract class AbstractLinearModel : ILinearModel, ICloneable
	{
		#region Caached Objects
		/// <summary>
		/// Both caches depend on the model parameters, so any setter that changes them must call
		/// ClearCachedObjects.
		/// </summary>
		Spectrum m_spectrum;
		ACGF m_acgf;

		protected virtual void ClearCachedObjects()
		{
			m_spectrum = null;
			m_acgf = null;
		}
		#endregion

		public abstract IRFilter Filter { get; }
		public abstract bool IsStationary { get; }
		public abstract bool IsInvertible { get; }
		public abstract bool IsNull { get; }
		public abstract Double InnovationVariance { get; }

		public Spectrum Spectrum
		{
			get
			{
				if(m_spectrum == null)
				{
					m_spectrum = InitSpectrum();
				}
				return m_spectrum;
			}
		}

		public ACGF ACGF
		{
			get
			{
				// No autocovariance exists for a non-stationary model, so callers receive null
				// here.
				if(!IsStationary)
				{
					return null;
				}
				if(m_acgf == null)
				{
					m_acgf = InitAcgf();
				}
				return m_acgf;
			}
		}

		public abstract Object Clone();

		protected AbstractLinearModel()
		{
		}

		/// <summary>
		/// The copy shares the cached objects with the source instead of recomputing them.
		/// </summary>
		protected AbstractLinearModel(AbstractLinearModel m)
		{
			m_acgf = m.m_acgf;
			m_spectrum = m.m_spectrum;
		}

		protected virtual ACGF InitAcgf()
		{
			IRFilter filter = Filter;
			Polynomial ar = new Polynomial(filter.Denominator.Weights);
			Polynomial ma = new Polynomial(filter.Numerator.Weights);
			Polynomial p;
			// The MA part is stabilized before the covariances are computed, so a non-invertible
			// MA gives the same autocovariances as its invertible counterpart.
			CylaTec.Maths.LinearFilters.Utilities.Stabilize(ma, out p);
			return ACGF.Promote(ar.Coefficients, p.Coefficients, InnovationVariance);
		}

		protected virtual Spectrum InitSpectrum()
		{
			IRFilter filter = Filter;
			// Spectrum is the ratio of the MA filter scaled by the innovation variance to the AR
			// filter.
			return new Spectrum(new SFilter(filter.Numerator) * InnovationVariance, new SFilter(filter.Denominator));
		}
	}

	/// <summary>
	/// Partial implementation for the ArimaModel
	/// </summary>
	public abstract class AbstractArimaModel : AbstractLinearModel
	{
		#region Cached objects
		RBFilter m_pi;
		RBFilter m_psi;

		protected override void ClearCachedObjects()
		{
			base.ClearCachedObjects();
			m_pi = null;
			m_psi = null;
		}

		#endregion
		#region Abstract properties

		/// <summary>
		/// Total Auto Regressive polynomial
		/// </summary>
		public abstract BFilter AR { get; }
		/// <summary>
		/// Stationary auto regressive polynomial
		/// </summary>
		public abstract BFilter StationaryAR { get; }
		/// <summary>
		/// Non stationnary auto regressive polynomial
		/// </summary>
		public abstract BFilter NonStationaryAR { get; }
		/// <summary>
		/// Moving Average Polynomial
		/// </summary>
		public abstract BFilter MA { get; }
		/// <summary>
		/// ARCount
		/// </summary>
		public abstract int ARCount { get; }
		/// <summary>
		/// Number of parameters in the Stationnary Auto Regressive polynomial
		/// </summary>
		public abstract int StationaryARCount { get; }
		/// <summary>
		/// Number of parameters in the NonStatitonnary Auto Regressive polynomial
		/// </summary>
		public abstract int NonStationaryARCount { get; }
		/// <summary>
		/// Number of parameters in the Moving Average polynomial
		/// </summary>
		public abstract int MACount { get; }

		#endregion

		/// <summary>
		/// Implements Filter -> returns PsiWeights
		/// </summary>
		public override IRFilter Filter
		{
			// Psi weights are MA divided by AR, the moving-average form of the model; pi weights
			// are the inverse ratio.
			get
			{
				return PsiWeights;
			}
		}

		/// <summary>
		/// Gets Psi Weights
		/// </summary>
		public RBFilter PsiWeights
		{
			get
			{
				if(m_psi == null)
				{
					m_psi = InitPsi();
				}
				return m_psi;
			}
		}

		/// <summary>
		/// Gets Pi weights
		/// </summary>
		public RBFilter PiWeights
		{
			get
			{
				if(m_pi == null)
				{
					m_pi = InitPi();
				}
				return m_pi;
			}
		}

		/// <summary>
		/// Standard Ctor
		/// </summary>
		protected AbstractArimaModel()
		{
		}

		/// <summary>
		/// Copy Ctor
		/// </summary>
		/// <param name="m"></param>
		protected AbstractArimaModel(AbstractArimaModel m)
			: base(m)
		{
			m_pi = m.m_pi;
			m_psi = m.m_psi;
		}

		#region Toolboxing methode

		/// <summary>
		/// Add two ARIMA model
		/// </summary>
		/// <param name="l"></param>
		/// <param name="r"></param>
		/// <returns></returns>
		public static ArimaModel Add(IArimaModel l, IArimaModel r)
		{
			return new ArimaModel(l) + new ArimaModel(r);
		}

		/// <summary>
		/// Add to arima
		/// </summary>
		/// <param name="m"></param>
		/// <param name="d"></param>
		/// <returns></returns>
		public static ArimaModel Add(IArimaModel m, Double d)
		{
			return new ArimaModel(m) + d;
		}

		/// <summary>
		/// Subtract Arima
		/// </summary>
		/// <param name="l"></param>
		/// <param name="r"></param>
		/// <returns></returns>
		public static ArimaModel Subtract(IArimaModel l, IArimaModel r)
		{
			return new ArimaModel(l) - new ArimaModel(r);
		}

		public static ArimaModel Subtract(IArimaModel m, Double d)
		{
			return new ArimaModel(m) - d;
		}

		#endregion

		public override string ToString()
		{
			try
			{
				System.Text.StringBuilder sb = new System.Text.StringBuilder();
				sb.Append("AR = ").Append(AR.ToString()).Append("; ");
				sb.Append("MA = ").Append(MA.ToString()).Append("; ");
				sb.Append("var =").Append(InnovationVariance);
				return sb.ToString();
			}
			catch(ArimaException)
			{
				return "Invalid model";
			}
		}

		protected override ACGF InitAcgf()
		{
			return new ACGF(this.MA.Coefficients, this.AR.Coefficients, InnovationVariance);
		}

		protected override Spectrum InitSpectrum()
		{
			return new Spectrum(new SFilter(this.MA) * InnovationVariance, new SFilter(this.AR));
		}

		protected virtual RBFilter InitPsi()
		{
			return new RBFilter(MA, AR);
		}

		protected virtual RBFilter InitPi()
		{
			return new RBFilter(AR, MA);
		}
	}
}
