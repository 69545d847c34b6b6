using System;

namespace CylaTec.Ssf.Bsm
{
	/// <summary>
	/// Variances of a structural model; a component flagged as unused has zero variance, and slope
	/// needs the level.
	/// </summary>
	public class Specification : ICloneable
	{
		#region Fields

		protected bool m_sUsed;
		protected double m_lVar = 1.0;
		protected double m_sVar = 1.0;
		protected double m_seasVar = 1.0;
		protected double m_nVar = 1.0;
		protected bool m_lUsed = true;
		protected bool m_seasUsed = true;
		protected bool m_nUsed = true;
		protected BsmSeasonalModel m_seasmodel = BsmSeasonalModel.Trigonometric;

		#endregion

		#region Constructors

		public Specification()
		{
		}

		/// <summary>
		/// Copies every field, so a clone shares no state with its source.
		/// </summary>
		public Specification(Specification bsm)
		{
				m_lVar = bsm.m_lVar;
				m_sVar = bsm.m_sVar;
				m_seasVar = bsm.m_seasVar;
				m_nVar = bsm.m_nVar;
				m_lUsed = bsm.m_lUsed;
				m_sUsed = bsm.m_sUsed;
				m_seasUsed = bsm.m_seasUsed;
				m_nUsed = bsm.m_nUsed;
				m_seasmodel = bsm.m_seasmodel;
		} 
		#endregion

		/// <summary>
		/// Seasonal model
		/// </summary>
		public BsmSeasonalModel SeasonalModel
		{
			get { return m_seasmodel; }
			set
			{
				if (value != m_seasmodel)
				{
					m_seasmodel = value;
					UpdateStructure();
				}
			}
		}

		/// <summary>
		/// Level variance (default = 1)
		/// </summary>
		/// <remarks>HasLevel will be true.</remarks>
		public double LevelVar
		{
			get { return m_lVar; }
			set
			{
				// Assigning a variance switches the component on, and the structure is refreshed
				// only when that flag changes.
				bool changed = !m_lUsed;
				m_lUsed = true;
				m_lVar = value;
				if (changed)
					UpdateStructure();
			}
		}

		/// <summary>
		/// Indicates if the trend component is used in calculations
		/// (default = true)
		/// </summary>
		/// <remarks>If the trend is not used, the Slope component will not be used</remarks>
		public bool HasLevel
		{
			get { return m_lUsed; }
			set
			{
				m_lUsed = value;
				// Removing the level also removes the slope, keeping the slope-needs-level rule.
				if (!value)
				{
					m_lVar = 0;
					m_sVar = 0;
					m_sUsed = false;
				}
				else
					m_lVar = 1.0;
				UpdateStructure();
			}
		}

		/// <summary>
		/// Slope variance (default = 1)
		/// </summary>
		/// <remarks>HasSlope will be true.</remarks>
		public double SlopeVar
		{
			get { return m_sVar; }
			set
			{
				bool changed = !m_sUsed;
				m_sUsed = true;
				m_sVar = value;
				if (changed)
					UpdateStructure();
			}
		}

		/// <summary>
		/// Indicates if Slope component (drift) is used in calculations (default = false)
		/// </summary>
		public bool HasSlope
		{
			get { return m_sUsed; }
			set
			{
				// A slope cannot be enabled without a level; the request is silently ignored.
				if (value && !m_lUsed)
					return;
				m_sUsed = value;
				if (value)
					m_sVar = 1;
				else
					m_sVar = 0;
				UpdateStructure();
			}
		}

		/// <summary>
		/// Seasonal variance (default = 1)
		/// </summary>
		public double SeasVar
		{
			get { return m_seasVar; }
			set
			{
				bool changed = !m_seasUsed;
				m_seasUsed = true;
				m_seasVar = value;
				if (changed)
					UpdateStructure();
			}
		}

		/// <summary>
		/// Indicates if the seasonal component is used in calculations
		/// </summary>
		public bool HasSeas
		{
			get { return m_seasUsed; }
			set
			{
				m_seasUsed = value;
				if (value)
					m_seasVar = 1.0;
				else
					m_seasVar = 0;
				UpdateStructure();
			}
		}

		/// <summary>
		/// Irregular variance (default = 1)
		/// </summary>
		/// <remarks>Setting the variance to 0.0 will set HasNoise to false.</remarks>
		public double NoiseVar
		{
			get { return m_nVar; }
			set
			{
				// Unlike other variances, a zero noise variance switches the noise off.
				bool changed = m_nUsed;
				m_nUsed = (value != 0);
				m_nVar = value;
				if (changed != m_nUsed)
					UpdateStructure();
			}
		}

		/// <summary>
		/// Indicates if Noise component is used in calculations (default = true)
		/// </summary>
		public bool HasNoise
		{
			get { return m_nUsed; }
			set
			{
				m_nUsed = value;
				if (value)
					m_nVar = 1.0;
				else
					m_nVar = 0;
				UpdateStructure();
			}
		}


		#region Methods
		/// <summary>
		/// Variance of a component
		/// </summary>
		public double Var(BsmComponent cmp)
		{
			switch (cmp)
			{
				case BsmComponent.Level:
					return m_lVar;
				case BsmComponent.Slope:
					return m_sVar;
				case BsmComponent.Seas:
					return m_seasVar;
				case BsmComponent.Noise:
					return m_nVar;
				default:
					return 0;
			}
		}

		/// <summary>
		/// The component with the greatest variance, will have that variance
		/// equals to <code>var</code>, while the other variance will be 
		/// propcortionally scaled.
		/// </summary>
		public void SetMaxVariance(double var)
		{
			BsmComponent cmp = BsmComponent.Undefined;
			double maxVar = GetMaxVariance(ref cmp);
			// Throws nothing on a zero maximum, so with every component unused or zero this
			// divides by zero.
			ScaleVariances(var / maxVar);
		}

		/// <summary>
		/// Returns the component that has the maximal variance.
		/// </summary>
		/// <param name="cmp">Component</param>
		/// <returns>Its variance.</returns>
		public double GetMaxVariance(ref BsmComponent cmp)
		{
			cmp = BsmComponent.Undefined;
			double retVal = 0;
			if (m_lUsed)
			{
				retVal = m_lVar;
				cmp = BsmComponent.Level;
			}
			if (m_sUsed && m_sVar > retVal)
			{
				retVal = m_sVar;
				cmp = BsmComponent.Slope;
			}
			if (m_seasUsed && m_seasVar > retVal)
			{
				retVal = m_seasVar;
				cmp = BsmComponent.Seas;
			}
			if (m_nUsed && m_nVar > retVal)
			{
				retVal = m_nVar;
				cmp = BsmComponent.Noise;
			}
			return retVal;
		}

		public double GetMinVariance(ref BsmComponent cmp)
		{
			cmp = BsmComponent.Undefined;
			double retVal = double.MaxValue;
			// Zero variances are skipped so a component already fixed at zero is never the
			// minimum.
			if (m_lUsed && m_lVar != 0)
			{
				retVal = m_lVar;
				cmp = BsmComponent.Level;
			}
			if (m_sUsed && m_sVar != 0 && m_sVar < retVal)
			{
				retVal = m_sVar;
				cmp = BsmComponent.Slope;
			}
			if (m_seasUsed && m_seasVar != 0 && m_seasVar < retVal)
			{
				retVal = m_seasVar;
				cmp = BsmComponent.Seas;
			}
			if (m_nUsed && m_nVar != 0 && m_nVar < retVal)
			{
				retVal = m_nVar;
				cmp = BsmComponent.Noise;
			}
			return retVal;
		}

		/// <summary>
		/// Multiples variances
		/// </summary>
		public void ScaleVariances(double factor)
		{
			// Zero variances stay zero, so scaling never revives a fixed component.
			if (m_lUsed && m_lVar != 0)
				m_lVar *= factor;
			if (m_sUsed && m_sVar != 0)
				m_sVar *= factor;
			if (m_seasUsed && m_seasVar != 0)
				m_seasVar *= factor;
			if (m_nUsed && m_nVar != 0)
				m_nVar *= factor;
		}

		/// <summary>
		/// Checks if there are variances smaller than <code>eps</code>.
		/// If true, the component with the smaller variance is set to
		/// zero, and the model structure is updated, then returns true.
		/// </summary>
		/// <returns>True, if a component is set to zero.</returns>
		public bool FixSmallVariances(double eps)
		{
			BsmComponent cmp = BsmComponent.Undefined;
			double sv = GetMinVariance(ref cmp);
			// Fixes at most one component per call; e.g. variances 1, 0.5, 1e-8 with eps 1e-6 zero
			// only the third.
			if (cmp != BsmComponent.Undefined && sv < eps)
			{
				switch (cmp)
				{
					case BsmComponent.Level:
						// Level, slope and seasonal stay flagged as used with zero variance, while
						// noise is also switched off.
						m_lVar = 0;
						UpdateStructure();
						return true;
					case BsmComponent.Slope:
						m_sVar = 0;
						UpdateStructure();
						return true;
					case BsmComponent.Seas:
						m_seasVar = 0;
						UpdateStructure();
						return true;
					case BsmComponent.Noise:
						m_nVar = 0;
						m_nUsed = false;
						UpdateStructure();
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Hook for derived classes, called whenever the set of components or the seasonal model
		/// changes.
		/// </summary>
		protected virtual void UpdateStructure()
		{
		} 
		#endregion

		#region ICloneable Members
		public virtual object Clone()
		{
			return new Specification(this);
		}

		#endregion
	}
}
