/*
 * Pairs a state-space form of type F with the data held by SsfModelData. The copying constructor,
 * and so Clone, clones the form, while the other constructors keep the instance given.
 */
namespace CylaTec.Ssf
{
	public class SsfModel<F> : SsfModelData where F : ISsf
	{
		public SsfModel(F ssf, ISsfData data, CylaTec.Maths.Matrices.SubMatrix X, int[] DiffuseX) : base(data, X, DiffuseX)
		{
			m_ssf = ssf;
		}
		
		public SsfModel(SsfModel<F> model) : base(model)
		{
			m_ssf = (F)model.m_ssf.Clone();
		}
		
		public SsfModel(F ssf, SsfModelData model) : base(model)
		{
			m_ssf = ssf;
		}

		public F Ssf { get { return m_ssf; } }

		public object Clone()
		{
			return new SsfModel<F>(this);
		}

		private SsfModel() {}

		private F m_ssf;
	}
}
