/*
 * Splits an ARIMA model into components by chaining decomposers. Each one receives the part left
 * by the previous one; its signal becomes a component and its noise is passed on. So n decomposers
 * yield n + 1 components, the last being the final remainder, and with none the whole model is the
 * only component.
 */
using System.Collections.Generic;
using CylaTec.Maths.Polynomials;
using CylaTec.Arima;

namespace CylaTec.UCArima
{
	public class ModelDecomposer
	{
		private List<SimpleModelDecomposer> m_smds = new List<SimpleModelDecomposer>();

		public ModelDecomposer()
		{
		}

		public UCModel Decompose(IArimaModel m)
		{
			int n = m_smds.Count;
			ArimaModel[] cmps = new ArimaModel[n + 1];
			if (n == 0)
				cmps[0] = new ArimaModel(m);
			else
			{
				ArimaModel rest = new ArimaModel(m);
				for (int i = 0; i < n; i++)
				{
					SimpleModelDecomposer smd = m_smds[i];
					// Model must be set before Signal and Noise are read, and setting it changes
					// the stored decomposer.
					smd.Model = rest;
					cmps[i] = smd.Signal;
					rest = smd.Noise;
				}
				cmps[n] = new ArimaModel(rest);
			}
			return new UCModel(m, cmps);
		}

		public void Add(SimpleModelDecomposer smd)
		{
			m_smds.Add(smd);
		}

		public void Add(IRootSelector selector)
		{
			// A root selector is wrapped in a RootDecomposer and used like any other decomposer in
			// the chain.
			RootDecomposer rd = new RootDecomposer(selector);
			m_smds.Add(rd);
		}

		public void Clear()
		{
			m_smds.Clear();
		}
	}
}
