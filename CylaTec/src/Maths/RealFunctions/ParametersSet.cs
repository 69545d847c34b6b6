using System;
using CylaTec;
using CylaTec.Data;

namespace CylaTec.Maths.RealFunctions
{
	/// <summary>
	/// Provides an indexable parameters set.
	/// </summary>
	public class ParametersSet : IRParametersSet, IRWParametersSet, IEquatable<ParametersSet>, IComparable<ParametersSet> 
	{
		/// <summary>
		/// Owns its values: every constructor copies, so later changes to the source do not affect
		/// it.
		/// </summary>
		double[] m_data;
		/// <summary>
		/// Initializes a new instance of the 
		/// <see cref="CylaTec.Maths.RealFunctions.ParametersSet"/> class.
		/// </summary>
		/// <param name='n'>
		/// Number of parameters.
		/// </param>
		/// <remarks>
		/// Initializes all values with zero.
		/// </remarks>
		public ParametersSet(int n)
		{
			m_data = new double[n];
		}
		/// <summary>
		/// Initializes a new instance of the 
		/// <see cref="CylaTec.Maths.RealFunctions.ParametersSet"/> class.
		/// </summary>
		/// <param name='p'>
		/// P.
		/// </param>
		public ParametersSet(IRParametersSet p)
		{
			m_data = new double[p.Count];
			for (int i=0; i<m_data.Length; i++)
				m_data[i] = p[i];
		}
		/// <summary>
		/// Initializes a new instance of the
		/// <see cref="CylaTec.Maths.RealFunctions.ParametersSet"/> class.
		/// </summary>
		public ParametersSet(double[] p)
		{
			m_data = (double[]) p.Clone();
		}
		/// <summary>
		/// Initializes a new instance of the
		/// <see cref="CylaTec.Maths.RealFunctions.ParametersSet"/> class.
		/// </summary>
		public ParametersSet(ParametersSet p)
		{
			m_data = (double[]) p.m_data.Clone();
		}
		/// <summary>
		/// Copy the specified parameters.
		/// </summary>
		/// <param name='p'>
		/// P.p
		/// </param>
		public void Copy(IRParametersSet p)
		{
			for (int i=0; i<m_data.Length; i++)
				m_data[i] = p[i];
		}
		/// <summary>
		/// Convert to RC
		/// </summary>
		/// <returns>
		/// The RC.
		/// </returns>
		public RC ToRC()
		{
			// RC receives the internal array, and may therefore see later changes to this set.
			return new RC(m_data);
		}
		/// <summary>
		/// Indexer property.
		/// </summary>
		/// <param name="idx">Item index.</param>
		public double this[int idx]
		{
			get
			{
				return m_data[idx];
			}
			set
			{
				m_data[idx] = value;
			}
		}
		/// <summary>
		/// Number of items in the set.
		/// </summary>
		public int Count
		{
			get
			{
				return m_data.Length;
			}
		}
		/// <summary>
		/// One parameters set is less than another if it has
		/// less parameters or lexicographically smaller
		/// values.
		/// </summary>
		/// <param name='other'>
		/// Other.
		/// </param>
		public int CompareTo(ParametersSet other)
		{
			// Ordered first by size and then element by element, so {1, 9} sorts before {2, 0}.
			int cmp = m_data.Length.CompareTo(other.m_data.Length);
			if (cmp != 0)
				return cmp;
			for (int i=0; i<m_data.Length; i++)
			{
				// assume that parameters set with smaller 
				// values are conceptually smaller
				cmp = m_data[i].CompareTo(other.m_data[i]);
				if (cmp != 0)
					return cmp;
			}
			return 0;
		}
		/// <summary>
		/// Two parameter sets are equal if they have
		/// identical values.
		/// </summary>
		/// <param name='other'>
		/// Other.
		/// </param>
		public bool Equals(ParametersSet other)
		{
			// Uses exact floating comparison, so NaN elements make two sets unequal, even a set
			// compared with itself.
			if (m_data.Length != other.m_data.Length)
				return false;
			for (int i=0; i<m_data.Length; i++)
			{
				// if any param is different return false
				if (m_data[i] != other.m_data[i])
					return false;
			}
			return true;
		}
		/// <summary>
		/// Generate hashcode.
		/// </summary>
		/// <returns>
		/// The hash code.
		/// </returns>
		public override int GetHashCode()
		{
			// The sum does not depend on element order, so permuted sets share a hash; integer
			// overflow wraps in the default unchecked context.
			int sum = 0;
			for (int i=0; i<m_data.Length; i++)
			{
				sum += m_data[i].GetHashCode();
			}
			return sum;
		}
	}

	/// <summary>
	/// Provides an indexable parameters set of
	/// dimension one
	/// </summary>
	public class SingleParameter : IRParametersSet, IRWParametersSet 
	{
		/// <summary>
		/// The (single) value.
		/// </summary>
		public double Value;
		/// <summary>
		/// Initializes a new instance of the 
		/// <see cref="CylaTec.Maths.RealFunctions.SingleParameter"/> class.
		/// </summary>
		/// <param name='d'>
		/// D.
		/// </param>
		public SingleParameter(double d)
		{
			Value = d;
		}
		/// <summary>
		/// Indexer property.
		/// </summary>
		/// <returns>
		/// The indexer.
		/// </returns>
		/// <param name='idx'>
		/// Index.
		/// </param>
		public double this [int idx] 
		{
			get 
			{
				// Every index maps to the one value; the index is not checked.
				return Value;
			}
			set
			{
				Value = value;
			}
		}
		/// <summary>
		/// The number of items in the set (always one).
		/// </summary>
		public int Count 
		{
			get
			{
				return 1;
			}
		}
	}

	/// <summary>
	/// Provides an indexable parameters set.
	/// </summary>
	public class RefParametersSet : IRParametersSet, IRWParametersSet
	{
		/// <summary>
		/// Shares the caller's array instead of copying it, so writes go straight to the source
		/// data.
		/// </summary>
		double[] m_data; 
		int m_beg; 
		int m_n;
		/// <summary>
		/// Default constructor.
		/// </summary>
		public RefParametersSet() // default
		{	
		}
		/// <summary>
		/// Initializes a new instance of the
		/// <see cref="CylaTec.Maths.RealFunctions.RefParametersSet"/> class.
		/// </summary>
		public RefParametersSet(double[] data)
		{
			m_data = data;
			m_beg = 0;
			m_n = data.Length;
		}
		/// <summary>
		/// Copy the specified parameters.
		/// </summary>
		/// <param name='p'>
		/// P.p
		/// </param>
		public void Copy(IRParametersSet p)
		{
			for (int i=0; i<m_n; i++)
				m_data[m_beg + i] = p[i];
		}
		/// <summary>
		/// Initializes a new instance of the
		/// <see cref="CylaTec.Maths.RealFunctions.RefParametersSet"/> class.
		/// </summary>
		/// <param name="data">Reference to original data</param>
		/// <param name="beg">Starting position</param>
		/// <param name="n">Dimension</param>
		public RefParametersSet(double[] data, int beg, int n) // RC
		{
			m_data = data;
			m_beg = beg; 
			m_n = n;
		}
		/// <summary>
		/// Indexer property.
		/// </summary>
		/// <param name="idx">Item index.</param>
		public double this[int idx]
		{
			get
			{
				// Indices are offset by m_beg; only the array bound checks them, so an index past
				// m_n can reach neighbouring data.
				return m_data[m_beg + idx];
			}
			set
			{
				m_data[m_beg + idx] = value;
			}
		}
		/// <summary>
		/// Number of items in the set.
		/// </summary>
		public int Count
		{
			get
			{
				return m_n;
			}
		}
	}

	/// <summary>
	/// A semi-random access subset of an existing
	/// parameter set.
	/// </summary>
	public class SubRParametersSet: IRParametersSet
	{
		IRParametersSet m_p;
		int m_start;
		int m_n;
	/// <summary>
	/// Initialize this instance.
	/// </summary>
		public SubRParametersSet(IRParametersSet p, int start, int nc)
		{
			m_p = p;
			m_start = start;
			m_n = nc;
		}
		/// <summary>
		/// Size of this set.
		/// </summary>
		public int Count
		{
			get
			{
				return m_n;
			}
		}
		/// <summary>
		/// Indexer property.
		/// </summary>
		/// <param name="idx">Item index.</param>
		public double this[int idx]
		{
			get
			{
				// A view over m_p, not a copy; later changes to m_p show through.
				return m_p[idx + m_start];
			}
		}
	}

	/// <summary>
	/// A semi-random access subset of an existing
	/// parameter set.
	/// </summary>
	public class SubRWParametersSet: IRParametersSet, IRWParametersSet
	{
			IRWParametersSet m_p; int m_start; int m_n;
  /// <summary>
  /// Initialize this instance.
  /// </summary>
      public SubRWParametersSet(IRWParametersSet p, int start, int nc)
      {
              m_p = p;
              m_start = start;
              m_n = nc;
      }
  /// <summary>
  /// Size of this set.
  /// </summary>
      public int Count
      {
              get
              {
                      return m_n;
              }
      }
  /// <summary>
  /// Indexer property.
  /// </summary>
  /// <param name="idx">Item index.</param>
      public double this[int idx]
      {
              get
              {
                      return m_p[idx+m_start];
              }
              set
              {
                      m_p[idx + m_start] = value;
              }
      }
	}

	/// <summary>
	/// A semi-random access composition of two
	/// sets of parameters.
	/// </summary>
	public class RCompositeParametersSet: IRParametersSet
	{
			IRParametersSet m_rp;
			IRParametersSet m_lp;
			int m_n;
  /// <summary>
  /// Initialize this instance.
  /// </summary>
      public RCompositeParametersSet(IRParametersSet lp, IRParametersSet rp)
      {
              m_lp = lp;
              m_rp = rp;
              // Left size is taken once at construction; if lp is resized later, the split point
              // is wrong, although Count follows rp.
              m_n = lp.Count;
      }
		/// <summary>
		/// Size of this set.
		/// </summary>
      public int Count
      {
              get
              {
                      return m_n + m_rp.Count;
              }
      }
		/// <summary>
		/// Indexer property.
		/// </summary>
		/// <param name="idx">Item index.</param>
      public double this[int idx]
      {
              get
              {
                      // Indices below the left count go to lp; the rest are shifted by m_n, so
                      // with 2 left parameters, index 3 reads rp[1].
                      if (idx >= m_n)
                              return m_rp[idx - m_n];
                      else
                              return m_lp[idx];
              }
      }
	}

	/// <summary>
	/// A sequential composition of parameter sets
	/// </summary>
	public class RWCompositeParametersSet: IRParametersSet, IRWParametersSet
	{
      IRWParametersSet m_rp;
      IRWParametersSet m_lp;
      int m_n;
  /// <summary>
  /// Initialize this instance.
  /// </summary>
      public RWCompositeParametersSet(IRWParametersSet lp, IRWParametersSet rp)
      {
          m_lp = lp;
          m_rp = rp;
          m_n = lp.Count;
      }
  /// <summary>
  /// Size of this set.
  /// </summary>
      public int Count
      {
          get
          {
              return m_n + m_rp.Count;
          }
      }
  /// <summary>
  /// Indexer property.
  /// </summary>
  /// <param name="idx">Item index.</param>
      public double this[int idx]
      {
          get
          {
              if (idx >= m_n)
                  return m_rp[idx - m_n];
              else
                  return m_lp[idx];
          }
          set
          {
              // Writes are routed to the owning set, so the composite never holds values of its
              // own.
              if (idx < m_n)
                  m_lp[idx] = value;
              else
                  m_rp[idx - m_n] = value;
          }
      }
		}

		/// <summary>
		/// Default class implementing RealFunctions.IParametersDomain.
		/// </summary>
		public class DefaultParametersDomain : IParametersDomain
		{
			int m_dim;
		/// <summary>
		/// Initializes an instance with no bounds.
		/// </summary>
			public DefaultParametersDomain(int dim)
			{
				m_dim = dim;
			}
		/// <summary>
		/// Always succeeds.
		/// </summary>
			public ParamValidation Validate(IRWParametersSet ioparams)
			{
				// Leaves the parameters unchanged, so the minimizer never throws its bound error
				// with this domain.
				return ParamValidation.Valid;
			}
		/// <summary>
		/// Always succeeds.
		/// </summary>
			public bool CheckBoundaries(IRParametersSet inparams)
			{
				return true;
			}
		/// <summary>
		/// The step size to be used in the derivatives. 
		/// </summary>
      public double Epsilon(IRParametersSet inparams, int idx)
      {
          // default value
          return 0.000001;
      }
  /// <summary>
  /// Dimension of the domain.
  /// </summary>
      public int Dim
      {
          get
          {
              return m_dim;
          }
      }
      double IParametersDomain.LBound(int idx)
        {
            return Double.NegativeInfinity;
        }
      double IParametersDomain.UBound(int idx)
        {
            return Double.PositiveInfinity;
        }
		}
}
