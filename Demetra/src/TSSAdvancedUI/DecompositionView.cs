using System.Collections.Generic;
using System.Windows.Forms;
using CylaTec.TimeSeries.SimpleTS.Series;

namespace TSSAdvancedUI
{
	/// <summary>
	/// Main results of a decomposition: two charts one above the other, the main series (series,
	/// trend, seasonally adjusted, ... with their forecasts) on top and the other components
	/// (effects, factors) below.
	/// </summary>
	public class DecompositionView : UserControl
	{
		private readonly SplitContainer m_split = new SplitContainer();
		private readonly NPrileRix.TSChart m_main = new NPrileRix.TSChart();
		private readonly NPrileRix.TSChart m_others = new NPrileRix.TSChart();

		public DecompositionView()
		{
			m_split.Dock = DockStyle.Fill;
			m_split.Orientation = Orientation.Horizontal;
			m_main.Dock = DockStyle.Fill;
			m_others.Dock = DockStyle.Fill;
			m_split.Panel1.Controls.Add(m_main);
			m_split.Panel2.Controls.Add(m_others);
			Controls.Add(m_split);
			m_split.SplitterDistance = m_split.Height * 2 / 3;
		}

		/// <summary>
		/// Shows main in the upper chart and others in the lower one (hidden when empty)
		/// </summary>
		public void Set(List<TS> main, List<TS> others)
		{
			m_main.TSCollection = Collection(main);
			m_others.TSCollection = Collection(others);
			m_split.Panel2Collapsed = others == null || others.Count == 0;
		}

		private static TSCollection Collection(IEnumerable<TS> items)
		{
			TSCollection c = TSFactory.Instance.CreateTSCollection();
			if (items != null)
				c.Append(items);
			return c;
		}
	}
}
