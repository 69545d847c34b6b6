/*
 * Represents a seasonal ARIMA model as a copied specification, one flat parameter array laid out
 * as regular AR, seasonal AR, regular MA, then seasonal MA coefficients, and an innovation
 * variance that starts at 1. The AR and MA properties expand those blocks into full backshift
 * polynomials by multiplying the regular factor by the seasonal factor of period Frequency and,
 * for AR, by the differencing factors. Each method that changes parameters or variance calls
 * ClearCachedObjects, so the spectrum, autocovariances and psi/pi filters cached by the base
 * classes are rebuilt from the new values on next access.
 */
using System;
using CylaTec.Utilities;

using CylaTec.Maths.LinearFilters;
using CylaTec.Maths.RealFunctions;
using CylaTec.Maths.Polynomials;
using CylaTec.Arima;

namespace CylaTec.SArima
{
	/// <summary>
	/// Implements a SArimaModel
	/// </summary>
	public class SArimaModel : AbstractArimaModel, IArimaModel, ILinearModel
	{
		#region Constants

		public const int PMax = 3;
		public const int QMax = 3;
		public const int DMax = 2;
		public const int BPMax = 1;
		public const int BQMax = 1;
		public const int BDMax = 1;

		#endregion

		#region Nested classes

		public enum DefModel
		{
			None, All, Arma, Regseas
		}

		#endregion

		#region Utility functions

		/// <summary>
		/// Maps a preset to starting values for regular AR, seasonal AR, regular MA and seasonal
		/// MA: All gives -0.1 to every block, Arma gives -0.1 to AR and -0.2 to MA, and Regseas
		/// gives -0.1 to regular and -0.2 to seasonal blocks; None returns null.
		/// </summary>
		public static SArimaModel DoDefaultModel(SArimaSpecification spec, DefModel def)
		{
			switch(def)
			{
				case DefModel.All:
					return DoDefaultModel(spec, -0.1, -0.1, -0.1, -0.1);
				case DefModel.Arma:
					return DoDefaultModel(spec, -0.1, -0.1, -0.2, -0.2);
				case DefModel.Regseas:
					return DoDefaultModel(spec, -0.1, -0.2, -0.1, -0.2);
			}
			return null;
		}

		public static SArimaModel DoDefaultModel(SArimaSpecification spec, Double ar, Double sar, Double ma, Double sma)
		{
			// The constructor already fills defaults through SetDefault; the loops below overwrite
			// the slots block by block in the same order as the parameter array.
			SArimaModel m = new SArimaModel(spec);
			int idx = 0;
			for(int i = 0; i < spec.P; ++i)
			{
				m.m_params[idx++] = ar;
			}
			for(int i = 0; i < spec.BP; ++i)
			{
				m.m_params[idx++] = sar;
			}
			for(int i = 0; i < spec.Q; ++i)
			{
				m.m_params[idx++] = ma;
			}
			for(int i = 0; i < spec.BQ; ++i)
			{
				m.m_params[idx++] = sma;
			}
			return m;
		}

		public static SArimaModel DoDefaultModel(SArmaSpecification spec, DefModel def)
		{
			return DoDefaultModel(new SArimaSpecification(spec), def);
		}

		public static SArimaModel DoDefaultModel(SArmaSpecification spec, Double ar, Double sar, Double ma, Double sma)
		{
			return DoDefaultModel(new SArimaSpecification(spec), ar, sar, ma, sma);
		}

		#endregion

		#region members data

		double m_var = 1;
		double[] m_params;
		SArimaSpecification m_spec;

		#endregion

		public SArimaModel()
		{
		}

		/// <summary>
		/// Each specification constructor copies the spec and sizes the array from its
		/// ParametersCount, then fills it with -0.1 for AR slots and -0.2 for MA slots.
		/// </summary>
		public SArimaModel(SArimaSpecification spec, Double var)
		{
			m_spec = new SArimaSpecification(spec);
			m_params = new double[spec.ParametersCount];
			m_var = var;
			SetDefault();
		}

		public SArimaModel(SArimaSpecification spec)
		{
			m_spec = new SArimaSpecification(spec);
			m_params = new double[spec.ParametersCount];
			SetDefault();
		}

		public SArimaModel(SArmaSpecification spec)
		{
			m_spec = new SArimaSpecification(spec);
			m_params = new double[spec.ParametersCount];
			SetDefault();
		}

		/// <summary>
		/// Throws ArimaException when the array length differs from the specification's parameter
		/// count; the array is cloned, so later changes by the caller do not reach the model.
		/// </summary>
		public SArimaModel(SArimaSpecification spec, double[] parameters, double var)
		{
			m_spec = new SArimaSpecification(spec);
			m_params = (double[]) parameters.Clone();
			if(parameters.Length != spec.ParametersCount)
			{
				throw new ArimaException("arima_err_invalid");
			}
			m_var = var;
		}

		/// <summary>
		/// Same length check as above, made before copying; the variance stays at its default of 1.
		/// </summary>
		public SArimaModel(SArimaSpecification spec, double[] parameters)
		{
			if(parameters.Length != spec.ParametersCount)
			{
				throw new ArimaException("arima_err_invalid");
			}
			m_spec = new SArimaSpecification(spec);
			m_params = (double[]) parameters.Clone();
		}

		/// <summary>
		/// Spec and parameters are copied, while the base constructors take over the cached
		/// spectrum, ACGF and filters, which match because the parameters are equal.
		/// </summary>
		public SArimaModel(SArimaModel model) : base(model)
		{
			m_spec = new SArimaSpecification(model.m_spec);
			m_params = (double[]) model.m_params.Clone();
			m_var = model.m_var;
		}

		/// <summary>
		/// Lowers orders by removing trailing zero coefficients, rebuilds the parameter array to
		/// match and clears caches; returns whether any order changed. Example: P=2, Q=1 with [0.5,
		/// 0, -0.3] gives P=1 and [0.5, -0.3].
		/// </summary>
		public bool AdjustSpecification()
		{
			bool adjusted = false;
			// The old orders are kept because block offsets must come from the original layout
			// while the spec's orders shrink.
			int p = m_spec.P, bp = m_spec.BP, q = m_spec.Q;
			// Trailing zero coefficients are dropped from each polynomial; the count goes down
			// once for each trailing zero.
			for(int i = m_spec.P; i > 0; --i)
			{
				// Phi checks lag against the current P, which stays valid because i never exceeds
				// the shrinking order.
				if(Phi(i) == 0)
				{
					--m_spec.P;
					adjusted = true;
				}
				else
				{
					break;
				}
			}
			for(int i = m_spec.BP; i > 0; --i)
			{
				if(m_params[p + i - 1] == 0)
				{
					--m_spec.BP;
					adjusted = true;
				}
				else
				{
					break;
				}
			}
			for(int i = m_spec.Q; i > 0; --i)
			{
				if(m_params[p + bp + i - 1] == 0)
				{
					--m_spec.Q;
					adjusted = true;
				}
				else
				{
					break;
				}
			}
			for(int i = m_spec.BQ; i > 0; --i)
			{
				if(m_params[p + bp + q + i - 1] == 0)
				{
					--m_spec.BQ;
					adjusted = true;
				}
				else
				{
					break;
				}
			}
			if(adjusted)
			{
				double[] newParameters = new double[m_spec.ParametersCount];
				int i = 0, n = 0;
				for(; i < m_params.Length; ++i)
				{
					// The compacted array keeps every parameter within the reduced orders, in
					// order, with only the trailing zeros removed.
					if(i < m_spec.P || (i >= p && i < p + m_spec.BP) || (i >= p + bp && i < p + bp + m_spec.Q) || (i >= p + bp + q && i < p + bp + q + m_spec.BQ))
					{
						newParameters[n++] = m_params[i];
					}
				}
				m_params = newParameters;
				ClearCachedObjects();
			}
			return adjusted;
		}

		#region AR Polynomials

		public override int ARCount
		{
			get
			{
				// Degree of the full AR polynomial; with Frequency 1 the seasonal orders are left
				// out. Example: P=1, D=1, BP=0, BD=1, S=12 gives 14.
				int count = m_spec.P + m_spec.D;
				if(m_spec.Frequency != 1)
				{
					count += (m_spec.Frequency * (m_spec.BP + m_spec.BD));
				}
				return count;
			}
		}

		public override int StationaryARCount
		{
			get
			{
				int count = m_spec.P;
				if(m_spec.Frequency != 1)
				{
					count += m_spec.Frequency * m_spec.BP;
				}
				return count;
			}
		}

		public override int NonStationaryARCount
		{
			get
			{
				int count = m_spec.D;
				if(m_spec.Frequency != 1)
				{
					count += (m_spec.Frequency * m_spec.BD);
				}
				return count;
			}
		}

		#endregion

		public override int MACount
		{
			get
			{
				int count = m_spec.Q;
				if(m_spec.Frequency != 1)
				{
					count += (m_spec.Frequency * m_spec.BQ);
				}
				return count;
			}
		}

		public void Normalize()
		{
			// Skipping the reset when the variance is already 1 keeps the caches.
			if(m_var != 1)
			{
				m_var = 1;
				ClearCachedObjects();
			}
		}

		public override Object Clone()
		{
			return new SArimaModel(this);
		}

		#region IArimaModel Members

		public override bool IsStationary
		{
			get
			{
				// Stationary here means no regular and no seasonal differencing.
				return (m_spec.D == 0 && m_spec.BD == 0);
			}
		}

		public override bool IsInvertible
		{
			get
			{
				// Only the regular and seasonal MA factors are tested; the AR side does not enter
				// invertibility.
				return (CylaTec.Maths.LinearFilters.Utilities.CheckStability(this.RegularMA) && CylaTec.Maths.LinearFilters.Utilities.CheckStability(this.SeasonalMA));
			}
		}

		public override bool IsNull
		{
			get
			{
				return m_var == 0;
			}
		}

		public SArimaModel DoStationary(BFilter ur)
		{
			return dostationary(ur);
		}

		IArimaModel IArimaModel.DoStationary(BFilter ur)
		{
			return dostationary(ur);
		}

		/// <summary>
		/// A stationary model comes back as a copy and ur is left alone; otherwise ur, when given,
		/// is passed the differencing filter through Mul, and the result takes the spec from
		/// DoStationary with this model's parameter array and variance.
		/// </summary>
		private SArimaModel dostationary(BFilter ur)
		{
			if(IsStationary)
			{
				return new SArimaModel(this);
			}
			if(ur != null)
			{
				ur.Mul(m_spec.DifferencingFilter);
			}
			SArimaModel model = new SArimaModel();
			model.m_spec = new SArimaSpecification(m_spec.DoStationary());
			model.m_params = m_params;
			model.m_var = m_var;
			return model;
		}

		public override Double InnovationVariance
		{
			get
			{
				return m_var;
			}
		}

		public override BFilter AR
		{
			get
			{
				int S = m_spec.Frequency;
				// Length is the full degree plus one; example: P=1, BP=1, D=1, BD=0, S=12 gives 15
				// slots.
				int length = m_spec.P + m_spec.D + (S * (m_spec.BP + m_spec.BD)) + 1;
				double[] w = new double[length];
				int n = 0;
				w[0] = 1;
				if(m_spec.P > 0)
				{
					Array.Copy(m_params, 0, w, 1, m_spec.P);
					n += m_spec.P;
				}
				// Slot (j+1)*S+i receives regular coefficient i times seasonal coefficient j+1,
				// the product of both factors. Example: P=1, BP=1, S=12 gives w[0]=1, w[1]=phi,
				// w[12]=Phi, w[13]=phi*Phi.
				if(S > 1 && m_spec.BP > 0)
				{
					int spos = m_spec.P;
					// When P < S the shifted copies of the regular part overlap neither it nor
					// each other, so assignment suffices; otherwise they can, so the regular part
					// is saved in wTmp first and products are added.
					if(m_spec.P < S)
					{
						for(int j = 0; j < m_spec.BP; ++j)
						{
							double val = m_params[spos + j];
							for(int i = 0; i <= n; ++i)
							{
								w[(j + 1) * S + i] = w[i] * val;
							}
						}
					}
					else
					{
						double[] wTmp = new double[m_spec.P + 1];
						Array.Copy(w, 0, wTmp, 0, wTmp.Length);
						for(int j = 0; j < m_spec.BP; ++j)
						{
							double val = this.m_params[spos + j];
							for(int n2 = 0; n2 < wTmp.Length; ++n2)
							{
								w[((j + 1) * S) + n2] += (wTmp[n2] * val);
							}
						}
					}
					n += (S * m_spec.BP);
				}
				// Each pass multiplies by (1 - B): going from the top index down, w[i+1] is
				// updated before w[i] changes, so every subtraction uses the previous pass's
				// value; n grows by one per pass.
				int d = 0;
				while(d < m_spec.D)
				{
					for(int i = n; i >= 0; --i)
					{
						w[i + 1] -= w[i];
					}
					++d;
					++n;
				}
				// Seasonal differencing multiplies by (1 - B^S) the same way, shifting by S
				// instead of one.
				d = 0;
				while(d < m_spec.BD)
				{
					for(int i = n; i >= 0; --i)
					{
						w[i + S] -= w[i];
					}
					++d;
					n += S;
				}
				Polynomial p = Polynomial.Promote(w);
				return BFilter.Promote(p);
			}
		}

		public override BFilter StationaryAR
		{
			get
			{
				int S = m_spec.Frequency;
				// Same expansion as AR without the differencing factors; MA below repeats it on
				// the Q and BQ blocks.
				int length = m_spec.P + (S * m_spec.BP) + 1;
				double[] w = new double[length];
				int n = 0;
				w[0] = 1;
				int spos = 0;
				for(int i = 0; i < m_spec.P; ++i)
				{
					w[i + 1] = m_params[spos + i];
				}
				n += m_spec.P;
				if(S > 1 && m_spec.BP > 0)
				{
					spos += m_spec.P;
					if(m_spec.P < S)
					{
						for(int j = 0; j < m_spec.BP; ++j)
						{
							double val = m_params[spos + j];
							for(int i = 0; i <= n; ++i)
							{
								w[(j + 1) * S + i] = w[i] * val;
							}
						}
					}
					else
					{
						double[] wTmp = new double[m_spec.P + 1];
						Array.Copy(w, 0, wTmp, 0, wTmp.Length);
						for(int j = 0; j < m_spec.BP; ++j)
						{
							double val = m_params[spos + j];
							for(int i = 0; i < wTmp.Length; ++i)
							{
								w[((j + 1) * S) + i] += (wTmp[i] * val);
							}
						}
					}
				}
				return BFilter.Promote(w);
			}
		}

		public override BFilter NonStationaryAR
		{
			get
			{
				// Comes from the specification's differencing filter, not from the parameters.
				return m_spec.DifferencingFilter;
			}
		}

		public override BFilter MA
		{
			get
			{
				int S = m_spec.Frequency;
				int length = m_spec.Q + (S * m_spec.BQ) + 1;
				double[] w = new double[length];
				int n = 0;
				w[0] = 1;
				// The MA blocks start after both AR blocks.
				int spos = m_spec.P + m_spec.BP;
				for(int i = 0; i < m_spec.Q; ++i)
				{
					w[i + 1] = m_params[spos + i];
				}
				n += m_spec.Q;
				if(S > 1 && m_spec.BQ > 0)
				{
					spos += m_spec.Q;
					if(m_spec.Q < S)
					{
						for(int j = 0; j < m_spec.BQ; ++j)
						{
							double val = m_params[spos + j];
							for(int i = 0; i <= n; ++i)
							{
								w[(j + 1) * S + i] = w[i] * val;
							}
						}
					}
					else
					{
						double[] wTmp = new double[m_spec.Q + 1];
						Array.Copy(w, 0, wTmp, 0, wTmp.Length);
						for(int j = 0; j < m_spec.BQ; ++j)
						{
							double val = m_params[spos + j];
							for(int i = 0; i < wTmp.Length; ++i)
							{
								w[((j + 1) * S) + i] += (wTmp[i] * val);
							}
						}
					}
				}
				Polynomial pMa = Polynomial.Promote(w);
				return BFilter.Promote(pMa);
			}
		}
		#endregion

		public bool IsWhiteNoise
		{
			get
			{
				// White noise means no ARMA parameters and no differencing.
				return (this.m_spec.ParametersCount == 0 && this.m_spec.D == 0 && this.m_spec.BD == 0);
			}
		}

		public Polynomial RegularAR
		{
			get
			{
				Polynomial p = new Polynomial(m_spec.P);
				p[0] = 1;
				for(int i = 0; i < m_spec.P; ++i)
				{
					p[i + 1] = m_params[i];
				}
				return p;
			}
		}

		public Polynomial RegularMA
		{
			get
			{
				Polynomial p = new Polynomial(m_spec.Q);
				p[0] = 1;
				int spos = m_spec.P + m_spec.BP;
				if(m_spec.Q > 0)
				{
					for(int i = 0; i < m_spec.Q; ++i)
					{
						p[i + 1] = m_params[spos + i];
					}
				}
				return p;
			}
		}

		public Polynomial SeasonalAR
		{
			get
			{
				Polynomial p = new Polynomial(m_spec.BP);
				p[0] = 1;
				int spos = m_spec.P;
				if(m_spec.BP > 0)
				{
					for(int i = 0; i < m_spec.BP; ++i)
					{
						p[i + 1] = m_params[spos + i];
					}
				}
				return p;
			}
		}

		public Polynomial SeasonalMA
		{
			get
			{
				Polynomial p = new Polynomial(m_spec.BQ);
				p[0] = 1;
				int spos = m_spec.P + m_spec.BP + m_spec.Q;
				if(m_spec.BQ > 0)
				{
					for(int i = 0; i < m_spec.BQ; ++i)
					{
						p[i + 1] = m_params[spos + i];
					}
				}
				return p;
			}
		}

		public int RegularDifferenceOrder
		{
			get
			{
				return m_spec.D;
			}
		}

		public int SeasonalDifferenceOrder
		{
			get
			{
				return m_spec.BD;
			}
		}

		public int DifferenceOrder
		{
			get
			{
				// Example: D=1, BD=1, S=12 gives 13.
				return m_spec.D + (m_spec.Frequency > 1 ? m_spec.Frequency * m_spec.BD : 0);
			}
		}

		public int Frequency
		{
			get
			{
				return m_spec.Frequency;
			}
		}

		public SArimaSpecification Specification
		{
			get
			{
				// A copy, so changing it leaves this model's orders unchanged.
				return new SArimaSpecification(m_spec);
			}
		}

		public Boolean IsStable
		{
			get
			{
				// Each nonempty block is tested alone through a view of the array at its offset;
				// an empty block counts as stable.
				if(m_spec.P > 0 && CylaTec.Maths.LinearFilters.Utilities.CheckStability(new RefParametersSet(m_params, 0, m_spec.P)) == false)
				{
					return false;
				}
				if(m_spec.BP > 0 && CylaTec.Maths.LinearFilters.Utilities.CheckStability(new RefParametersSet(m_params, m_spec.P, m_spec.BP)) == false)
				{
					return false;
				}
				if(m_spec.Q > 0 && CylaTec.Maths.LinearFilters.Utilities.CheckStability(new RefParametersSet(m_params, m_spec.P + m_spec.BP, m_spec.Q)) == false)
				{
					return false;
				}
				if(m_spec.BQ > 0 && CylaTec.Maths.LinearFilters.Utilities.CheckStability(new RefParametersSet(m_params, m_spec.P + m_spec.BP + m_spec.Q, m_spec.BQ)) == false)
				{
					return false;
				}
				return true;
			}
		}

		public IRParametersSet Parameters
		{
			get
			{
				return new RefParametersSet(m_params);
			}
			set
			{
				// Rejects a set whose count differs from the spec, then copies values into the
				// existing array and clears caches.
				if(value.Count != m_spec.ParametersCount)
				{
					throw new ArimaException("arima_err_invalid");
				}
				for(int i = 0; i < m_params.Length; ++i)
				{
					m_params[i] = value[i];
				}
				ClearCachedObjects();
			}
		}

		public int ParametersCount
		{
			get
			{
				return m_params.Length;
			}
		}

		public void SetDefault()
		{
			SetDefault(-0.1, -0.2);
		}

		public void SetDefault(Double ar, Double ma)
		{
			// All AR slots, regular and seasonal, get ar; every remaining slot, regular and
			// seasonal MA, gets ma.
			int limit = m_spec.P + m_spec.BP;
			int i = 0;
			for(; i < limit; ++i)
			{
				m_params[i] = ar;
			}
			limit = m_params.Length;
			for(; i < limit; ++i)
			{
				m_params[i] = ma;
			}
			ClearCachedObjects();
		}

		public double Phi(int lag)
		{
			// Lags are one-based within their block; a lag outside 1..order throws ArimaException,
			// and each accessor below adds its block offset.
			if(lag <= 0 || lag > m_spec.P)
			{
				throw new ArimaException("sarima_err_out");
			}
			return m_params[lag - 1];
		}

		public double BPhi(int lag)
		{
			if(lag <= 0 || lag > m_spec.BP)
			{
				throw new ArimaException("sarima_err_out");
			}
			return m_params[m_spec.P + lag - 1];
		}

		public double Theta(int lag)
		{
			if(lag <= 0 || lag > m_spec.Q)
			{
				throw new ArimaException("sarima_err_out");
			}
			return m_params[m_spec.P + m_spec.BP + lag - 1];
		}

		public double BTheta(int lag)
		{
			if(lag <= 0 || lag > m_spec.BQ)
			{
				throw new ArimaException("sarima_err_out");
			}
			return m_params[m_spec.P + m_spec.BP + m_spec.Q + lag - 1];
		}

		public void SetPhi(int lag, double val)
		{
			if(lag <= 0 || lag > m_spec.P)
			{
				throw new ArimaException("sarima_err_out");
			}
			// Caches are cleared since every derived filter depends on the changed coefficient.
			m_params[lag - 1] = val;
			ClearCachedObjects();
		}

		public void SetBPhi(int lag, double val)
		{
			if(lag <= 0 || lag > m_spec.BP)
			{
				throw new ArimaException("sarima_err_out");
			}
			m_params[m_spec.P + lag - 1] = val;
			ClearCachedObjects();
		}

		public void SetTheta(int lag, double val)
		{
			if(lag <= 0 || lag > m_spec.Q)
			{
				throw new ArimaException("sarima_err_out");
			}
			m_params[m_spec.P + m_spec.BP + lag - 1] = val;
			ClearCachedObjects();
		}

		public void SetBTheta(int lag, double val)
		{
			if(lag <= 0 || lag > m_spec.BQ)
			{
				throw new ArimaException("sarima_err_out");
			}
			m_params[m_spec.P + m_spec.BP + m_spec.Q + lag - 1] = val;
			ClearCachedObjects();
		}
	}
}
