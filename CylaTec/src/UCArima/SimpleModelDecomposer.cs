using CylaTec.Arima;
using CylaTec.Data;

namespace CylaTec.UCArima
{
	/// <summary>
	/// root for decomposition algorithms
	/// </summary>
	public abstract class SimpleModelDecomposer
	{
	
		#region internal members
		internal ArimaModel m_model = null;
		internal ArimaModel m_s = null;
		internal ArimaModel m_n = null;
		#endregion
		#region Constructors
		/// <summary>
		/// default constructor, used from deriving classes only
		/// </summary>
		protected SimpleModelDecomposer()
		{
		}
		#endregion
		#region properties
		/// <summary>
		/// gets or sets a model to be decomposed
		/// </summary>
		public ArimaModel Model
		{
			set
			{
				// Stores a clone, so later changes to the caller's model have no effect here.
				// Setting the model drops both cached components.
				m_model = (ArimaModel)value.Clone();
				Clear();
			}
			get
			{
				return m_model;
			}
		}
		
		/// <summary>
		/// gets an arima model representing the signal component
		/// assumes model was assigned previously
		/// </summary>
		public ArimaModel Signal
		{
			get
			{
				// Computed lazily on first access. Calc must set both m_s and m_n, or the next
				// read runs it again.
				if (m_s == null)
				{
					Calc();
				}
				return m_s;
			}
		}

		/// <summary>
		/// gets an arima model representing the noise component
		/// assumes model was assigned previously
		/// </summary>
		public ArimaModel Noise
		{
			get
			{
				if (m_n == null)
				{
					Calc();
				}
				return m_n;
			}
		}
				
		#endregion
		#region methods
		protected abstract void Calc();
		protected virtual void Clear()
		{
			m_s = m_n = null;
		}
		#endregion
	}
}
