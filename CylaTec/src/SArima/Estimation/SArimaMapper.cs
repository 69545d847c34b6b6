using System;
using CylaTec.Maths.Polynomials;
using CylaTec.Maths.RealFunctions;

namespace CylaTec.SArima.Estimation
{
	/// <summary>
	/// Maps a SArima model to its parameters (P regular AR, BP seasonal AR, Q regular MA, BQ
	/// seasonal MA). Valid parameters give stable (stationary and invertible) polynomials;
	/// Validate replaces unstable polynomials by their stabilized counterparts.
	/// </summary>
	public class SArimaMapper : IParametricMapper<SArimaModel>, IParametersDomain
	{
		public const double EPS = 1e-6;

		private SArimaSpecification m_spec;

		public SArimaMapper(SArimaSpecification spec)
		{
			m_spec = spec;
		}

		/// <summary>
		/// Stabilizes the polynomials of the model. Returns true if the model has been changed.
		/// </summary>
		public static bool Stabilize(SArimaModel m)
		{
			SArimaSpecification spec = m.Specification;
			double[] p = new double[spec.ParametersCount];
			IRParametersSet cur = m.Parameters;
			for (int i = 0; i < p.Length; ++i)
				p[i] = cur[i];
			if (!Stabilize(spec, p))
				return false;
			m.Parameters = new RefParametersSet(p);
			return true;
		}

		private static bool Stabilize(SArimaSpecification spec, double[] p)
		{
			bool rslt = false;
			int start = 0;
			int[] blocks = new int[] { spec.P, spec.BP, spec.Q, spec.BQ };
			for (int i = 0; i < blocks.Length; ++i)
			{
				if (StabilizeBlock(p, start, blocks[i]))
					rslt = true;
				start += blocks[i];
			}
			return rslt;
		}

		private static bool StabilizeBlock(double[] p, int start, int n)
		{
			if (n == 0)
				return false;
			double[] c = new double[n + 1];
			c[0] = 1;
			Array.Copy(p, start, c, 1, n);
			Polynomial np;
			if (!CylaTec.Maths.LinearFilters.Utilities.Stabilize(new Polynomial(c), out np))
				return false;
			// Roots left on the unit circle (inside the stability margin) are moved just outside
			// it, so that the stabilized parameters pass CheckBoundaries.
			Polynomial snp;
			if (!CylaTec.Maths.LinearFilters.Utilities.CheckStability(np)
				&& CylaTec.Maths.LinearFilters.Utilities.Stabilize(np, 0.9999, out snp))
				np = snp;
			double[] nc = np.Coefficients;
			for (int i = 0; i < n; ++i)
				p[start + i] = i + 1 < nc.Length ? nc[i + 1] : 0;
			return true;
		}

		private int BlockLength(int idx)
		{
			int[] blocks = new int[] { m_spec.P, m_spec.BP, m_spec.Q, m_spec.BQ };
			for (int i = 0; i < blocks.Length; ++i)
			{
				if (idx < blocks[i])
					return blocks[i];
				idx -= blocks[i];
			}
			return 0;
		}

		#region IParametricMapper<SArimaModel> Members

		public IRParametersSet Map(SArimaModel t)
		{
			IRParametersSet p = t.Parameters;
			double[] c = new double[p.Count];
			for (int i = 0; i < c.Length; ++i)
				c[i] = p[i];
			return new RefParametersSet(c);
		}

		public bool Map(IRParametersSet p, SArimaModel t)
		{
			if (p.Count != m_spec.ParametersCount)
				return false;
			t.Parameters = p;
			return true;
		}

		#endregion

		#region IParametersDomain Members

		public ParamValidation Validate(IRWParametersSet ioparams)
		{
			double[] p = new double[ioparams.Count];
			for (int i = 0; i < p.Length; ++i)
				p[i] = ioparams[i];
			if (!Stabilize(m_spec, p))
				return ParamValidation.Valid;
			for (int i = 0; i < p.Length; ++i)
				ioparams[i] = p[i];
			return ParamValidation.Changed;
		}

		public bool CheckBoundaries(IRParametersSet inparams)
		{
			double[] p = new double[inparams.Count];
			for (int i = 0; i < p.Length; ++i)
				p[i] = inparams[i];
			int start = 0;
			int[] blocks = new int[] { m_spec.P, m_spec.BP, m_spec.Q, m_spec.BQ };
			for (int i = 0; i < blocks.Length; ++i)
			{
				if (blocks[i] > 0 && !CylaTec.Maths.LinearFilters.Utilities.CheckStability(new RefParametersSet(p, start, blocks[i])))
					return false;
				start += blocks[i];
			}
			return true;
		}

		public double Epsilon(IRParametersSet inparams, int idx)
		{
			return EPS;
		}

		public int Dim
		{
			get { return m_spec.ParametersCount; }
		}

		/// <summary>
		/// A polynomial of degree 1 is stable inside (-1, 1); higher degrees have no simple bounds.
		/// </summary>
		public double LBound(int idx)
		{
			return BlockLength(idx) == 1 ? -1 : Double.NegativeInfinity;
		}

		public double UBound(int idx)
		{
			return BlockLength(idx) == 1 ? 1 : Double.PositiveInfinity;
		}

		#endregion
	}
}
