using System;
using System.Collections.Generic;
using CylaTec.Arima;
using static CylaTec.Arima.Spectrum;
using CylaTec.Maths.LinearFilters;

namespace CylaTec.UCArima
{
	/// <summary>
	/// A model together with its components; the components should add up to the model. Components
	/// are copied in and owned by this object. A null model is rebuilt lazily from the sum of the
	/// components.
	/// </summary>
	public class UCModel : ICloneable
	{
		#region attributes

		private IArimaModel m_model;
		private List<ArimaModel> m_cmps = new List<ArimaModel>();

		#endregion

		#region constructors

		public UCModel()
		{ }

		public UCModel(IArimaModel model, IList<ArimaModel> cmps)
		{
			for (int i = 0; i < cmps.Count; i++)
			{
				m_cmps.Add((ArimaModel)cmps[i].Clone());
			}
			if (model != null)
				m_model = (IArimaModel)model.Clone();
		}

		public UCModel(UCModel ucm)
		{
			if (ucm.m_model != null)
				m_model = (IArimaModel)ucm.m_model.Clone();
			for (int i = 0; i < ucm.m_cmps.Count; i++)
			{
				m_cmps.Add(new ArimaModel(ucm.Component(i)));
			}
		}

		#endregion

		#region implementation

		public object Clone()
		{
			return new UCModel(this);
		}

		//	Normalize
		//		if innovation variance not 1 divide the innovation variance of all non-null
		//		components by it and normalize composition
		public void Normalize()
		{
			// Reading Model fills m_model with the sum of the components when it is null.
			if (Model == null) return;

			double inov_var = m_model.InnovationVariance;
			// Divides each component's innovation variance by the model's, so the model ends with
			// variance 1 and the components keep their shares.
			if (inov_var != 1)
			{
				for (int i = 0; i < m_cmps.Count; i++)
				{
					ArimaModel xm = m_cmps[i];
					if (xm != null)
						xm.SetInnovationVariance(xm.InnovationVariance / inov_var);
				}
			}
			m_model.Normalize();
		}

		// SetVarianceMax
		//	Push variance to the negative of the minimum of the spectrum
		//	if argument is negative, create a new model (noise) to put the variance
		//	if argument not negative, put all possible variance in the component
		public bool SetVarianceMax(int ncmp)
		{
			// For each component other than the target, removes the minimum of its spectrum and
			// adds all of these to the target component. The total stays the same.
			double sigma = 0;

			if (m_cmps.Count == 0)
				return true; // can't do it; it is a non model
			if (ncmp < 0)
			{
				// A negative index appends a new zero-variance component to take the moved
				// variance.
				m_cmps.Add(new ArimaModel(null, null, null, 0));
				ncmp = m_cmps.Count - 1;  // last element
			}
			else
			{	// create if necessary
				// Pads with zero-variance components until the index ncmp exists.
				for (int i = m_cmps.Count; i <= ncmp; i++)
					m_cmps.Add(new ArimaModel(null, null, null, 0));
			}
			Minimizer min = new Minimizer();
			for (int i = 0; i < m_cmps.Count; i++)
			{
				if (i != ncmp)
				{
					min.Minimize(m_cmps[i].Spectrum);
					if (min.Minimum != 0)
					{
						sigma += min.Minimum;
						// Subtracting the minimum can drive innovation variance negative; IsValid
						// reports this.
						m_cmps[i].Sub(min.Minimum);
					}
				}
			}
			List<ArimaModel> cmps = m_cmps;
			cmps[ncmp] = cmps[ncmp] + sigma;
			return IsValid;
		}

		#endregion

		#region properties

		public IArimaModel Model
		{
			get
			{
				if (m_model == null)
					m_model = Sum();
				return m_model;
			}
		}

		public int ComponentsCount
		{
			get { return m_cmps.Count; }
		}

		public ArimaModel Component(int idx)
		{
			return m_cmps[idx];
		}

		// AddComponent
		//	add component to list
		//	touch the model (invalidate) 
		public void AddComponent(ArimaModel model)
		{
			m_cmps.Add(new ArimaModel(model));
			// Clears the cached model so it is rebuilt from the new components.
			m_model = null;
		}

		// Clear
		//		reset internal values
		public void Clear()
		{
			m_cmps.Clear();
			m_model = null;
		}

		public void RemoveNullComponents()
		{
			List<ArimaModel> cmps = new List<ArimaModel>();

			for (int i = 0; i < m_cmps.Count; i++)
			{
				if (m_cmps[i].InnovationVariance != 0)
					cmps.Add(m_cmps[i]);
			}
			// The cached m_model is kept even though the components change.
			m_cmps = cmps;
		}
		#endregion

		#region operations

		public ArimaModel Complement(int cmp)
		{
			// With one component or none, the complement is a zero model.
			if (m_cmps.Count <= 1)
				return new ArimaModel(null, null, null, 0);

			ArimaModel sum = null;
			for (int i = 0; i < m_cmps.Count; i++)
			{
				if (cmp != i)
				{
					if (sum == null)
						sum = m_cmps[i];
					else sum += m_cmps[i];
				}
			}
			return sum;
		}

		public ArimaModel Sum()
		{
			if (m_cmps.Count == 0)
				return new ArimaModel(null, null, null, 0);
			ArimaModel sum = new ArimaModel(m_cmps[0]);
			for (int i = 1; i < m_cmps.Count; i++)
			{
				sum += m_cmps[i];
			}
			return sum;
		}

		public bool IsValid
		{
			get
			{
				try
				{
					for (int i = 0; i < m_cmps.Count; i++)
					{
						if (m_cmps[i].InnovationVariance < 0)
							return false;
					}
					return true;
				}
				catch (BaseException)
				{
					return false;
				}
			}
		}

		/// <summary>
		/// Replaces count components, starting at istart, with their sum; m_model is not
		/// invalidated.
		/// </summary>
		public void Compact(int istart, int count)
		{
			ArimaModel total = m_cmps[istart];
			for (int i = 1; i < count; i++)
				total += m_cmps[istart + i];
			m_cmps.RemoveRange(istart + 1, count - 1);
			m_cmps[istart] = total;
		}
		#endregion
	}
}
