using System.Collections.Generic;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.Data;

namespace CylaTec.TimeSeries.SimpleTS.Regression
{
	/// <summary>
	/// Ordered selection of regression items, each with the index of its first coefficient in a
	/// joint coefficient vector.
	/// </summary>
	public class RegressionItemSelection<T> where T:class, ITSVariable
	{ 
		public IList<RegPos<T>> Elements()
		{
			return m_regs.AsReadOnly();
		}

		public struct RegPos<S> where S : class, ITSVariable
		{
			public readonly RegressionItem<S> Item;
			public readonly int Position;
			public RegPos(RegressionItem<S> item, int pos)
			{
				Item = item;
				Position = pos;
			}
		}

		/// <summary>
		/// Elements of the selection
		/// </summary>
		private List<RegPos<T>> m_regs = new List<RegPos<T>>();

		public RegressionItemSelection()
		{
			 
		}

		/// <summary>
		/// Add a new regression variable (independent of its change of regime)
		/// </summary>
		/// <param name="item"></param>
		/// <param name="pos"></param>
		public void Add(RegressionItem<T> item, int pos)
		{
			m_regs.Add(new RegPos<T>(item, pos)); 
		}

		/// <summary>
		/// Add a new regression variable with or without a change of regime
		/// </summary>
		/// <param name="item"></param>
		/// <param name="chreg"></param>
		/// <param name="pos"></param>
		public void Add(T item, ChangeOfRegime chreg, int pos)
		{
			m_regs.Add(new RegPos<T>(new RegressionItem<T>(item, chreg), pos));
		}

		/// <summary>
		/// Number of elements (variables and change of regimes) integrating the selection.
		/// </summary>
		public int ItemsCount
		{
			get { return m_regs.Count; }
		}

		/// <summary>
		/// Element i of the selection
		/// </summary>
		/// <param name="idx"></param>
		/// <returns></returns>
		public RegPos<T> this[int idx]
		{
			get { return m_regs[idx]; }
		}

		/// <summary>
		/// Clear the selection
		/// </summary>
		public void Clear()
		{
			m_regs.Clear();
		}

		/// <summary>
		/// Computes the position of a variable inside the joint vector of variables and change of regimes
		/// </summary>
		public int[] Positions
		{
			// Expands each item into Dim consecutive indices. Example: an item at Position 4 with
			// Dim 3 gives 4, 5 and 6.
			get {
				List<int> vars = new List<int>();
				foreach (RegPos<T> reg in m_regs)
					for (int i = 0; i < reg.Item.Dim; i++) vars.Add(reg.Position + i);
				return vars.ToArray();
			}
		}

		/// <summary>
		/// Number of variables the selection handles (independent of its change of regime)
		/// </summary>
		public int VariablesCount
		{
			get {
				int dim = 0;
				foreach (RegPos<T> reg in m_regs) dim += reg.Item.Dim;
				return dim;
			}
		}

		/// <summary>
		/// Compute the rc values of the variables and chage of expordates
		/// </summary>
		/// <param name="domain"></param>
		/// <returns></returns>
		public IList<RC> RCData(TSDomain domain)
		{
			// Columns come out item by item in list order, each of domain length, so their order
			// follows the order in which items were added.
			List<RC> lvars = new List<RC>();

			foreach (RegPos<T> reg in m_regs) {
				RC[] buffer = new RC[reg.Item.Dim];
				for (int i = 0; i < buffer.Length; i++) buffer[i] = new RC(domain.Length);
				reg.Item.Data(domain, buffer);
				for (int i = 0; i < buffer.Length; i++) lvars.Add(buffer[i]); 
			}
			return lvars;
		}

		public IList<double[]> Data(TSDomain domain)
		{
			List<double[]> lvars = new List<double[]>();

			foreach (RegPos<T> reg in m_regs) {
				RC[] buffer = new RC[reg.Item.Dim];
				for (int i = 0; i < buffer.Length; i++) buffer[i] = new RC(domain.Length);
				reg.Item.Data(domain, buffer);
				for (int i = 0; i < buffer.Length; i++) lvars.Add(buffer[i].Data);
			}
			return lvars;
		}

		/// <summary>
		/// Returns the sum of coeffs[Position + i] times each column, or null when the selection is
		/// empty. coeffs must cover every Position + Dim - 1.
		/// </summary>
		public double[] Sum(RC coeffs, TSDomain domain)
		{
			if (m_regs.Count == 0) return null;
			RC ai = new RC(domain.Length);
			foreach (RegPos<T> reg in m_regs) {
				RC[] buffer = new RC[reg.Item.Dim];
				for (int i = 0; i < buffer.Length; i++) buffer[i] = new RC(domain.Length);
				reg.Item.Data(domain, buffer);
				for (int i = 0; i < buffer.Length; i++) ai.AddAY(coeffs[reg.Position + i], buffer[i]);
			}
			return ai.Data;
		}
	}
}
