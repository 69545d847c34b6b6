/*
 * Shows a seasonally adjusted series next to a benchmarked version of it. A series dropped on the
 * upper chart, or any edit in the property grid, starts calc. calc adjusts the first input series,
 * benchmarks the adjusted series against the original with TSCholette, and shows the original,
 * adjusted and benchmarked series in the upper chart. The benchmarked-to-adjusted differences go
 * in the lower chart. The m_calc flag keeps calls from overlapping.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using NPrileRix;
using CylaTec;
using PrileRix;
using CylaTec.Benchmarking;
using CylaTec.Benchmarking.Cholette;
using CylaTec.SeasonalAdjustment;
using CylaTec.SeasonalAdjustment.SAProcessing;
using CylaTec.TimeSeries;
using CylaTec.TimeSeries.SimpleTS.Series;
using CylaTec.TimeSeries.SimpleTS.Data;

namespace TSTools
{
	public partial class CholetteView : UserControl
	{
		public CholetteView() {
			InitializeComponent();
			algProperties.SelectedObject = m_props;
		}

		private void tsInput_Changed(TSEvent ev, object sender)
		{
			// Selection and display notifications are skipped so that they do not start a
			// recalculation.
			if (ev != TSEvent.Display && ev != TSEvent.Selection)
				calc();
		}

		/// <summary>
		/// Set while calc runs, so that a nested call, such as one raised when calc replaces the
		/// input chart's series, returns at once.
		/// </summary>
		private bool m_calc = false;

		/// <summary>
		/// Settings object edited in the property grid. Every calc reads it again, so an edit takes
		/// effect on the next recalculation.
		/// </summary>
		private class Properties
		{
			private SAMethod m_seasonalAdjustmentMethod;
			[DisplayName("SA method")]
			[Category("Seasonal adjustment")]
			public SAMethod SeasonalAdjustmentMethod {
				get { return m_seasonalAdjustmentMethod; }
				set { m_seasonalAdjustmentMethod = value; }
			}

			private SASpec m_saspec = SASpec.RSA5;
			[Category("Seasonal adjustment")]
			[DisplayName("SA specification")]
			public SASpec Specification {
				get { return m_saspec; }
				set { m_saspec = value; }
			}

			private TSCholette.BiasCorrection m_bias;
			[DisplayName("Bias correction")]
			[Category("Benchmarking")]
			public TSCholette.BiasCorrection Bias {
				get { return m_bias; }
				set { m_bias = value; }
			}
			private double m_lambda = 1.0;
			private double m_ro = 1.0;

			[Category("Benchmarking")]
			[DisplayName("Ro")]
			public double Ro {
				get { return m_ro; }
				set { m_ro = value; }
			}

			[DisplayName("Lambda")]
			[Category("Benchmarking")]
			public double Lambda {
				get { return m_lambda; }
				set { m_lambda = value; }
			}
		}
		Properties m_props = new Properties();

		private void algProperties_PropertyValueChanged(object s, PropertyValueChangedEventArgs e) {
			calc();
		}

		/// <summary>
		/// Each run rebuilds all output from series 0 of the input chart. Any exception ends the
		/// run with the lower chart already cleared.
		/// </summary>
		private void calc()
		{
			if (m_calc)
				return;
			try {
			m_calc = true;
				clear();
				// always 1 series
				if (tsInput.TSCollection.Count == 0)
					return;
				TS t = tsInput.TSCollection[0];
				if (t.HasData == TSStatus.Undefined)
					t.Load(TSInformationType.Data);
				ISASpecification spec = Utilities.CreateSpec(m_props.SeasonalAdjustmentMethod, m_props.Specification, false);

				ISeasonalAdjustment adj = SAManager.Instance.Process(t.TSData, null, spec);

				if(adj == null)
					return;

				TS sa = TSFactory.Instance.CreateTS();
				sa.Moniker.Name = t.Moniker.Name + " (SA)";
				sa.Set(adj.Series(SAComponentType.SA));

				TSData bsa = cholette(sa.TSData, t.TSData);
				TS bsaTS = TSFactory.Instance.CreateTS();
				bsaTS.Moniker.Name = t.Moniker.Name + " (benchmarked)";
				bsaTS.Set(bsa);

				// Multiplicative decompositions compare by ratio, additive ones by difference. For
				// example, benchmarked 102 against adjusted 100 gives 1.02 or 2.
				TSData delta =  adj.Mode != DecompositionMode.Additive  ? bsa / sa.TSData : bsa - sa.TSData;

				TS deltaTS = TSFactory.Instance.CreateTS();
				deltaTS.Moniker.Name = t.Moniker.Name + " (differences)";
				deltaTS.Set(delta);

				// The original series stays at index 0, so the next calc starts from it again.
				tsInput.TSCollection.Replace(new TS[3] { t, sa, bsaTS }); 
				tsDel.TSCollection.Replace(deltaTS);
			}
			catch {

			}
			finally {
				m_calc = false;
			}
		}

		/// <summary>
		/// The benchmark target is s after ChangeFrequency(1, ...) with averaging, matching the
		/// Average aggregation type set on TSCholette.
		/// </summary>
		private TSData cholette(TSData sa, TSData s) 
		{
			TSCholette copt = new TSCholette();
			copt.Bias = m_props.Bias;
			copt.Lambda = m_props.Lambda;
			copt.Ro = m_props.Ro;
			copt.AggregationType = TSAggregationType.Average;
			AbstractTSBenchmarking ben = copt as AbstractTSBenchmarking;

			return ben.Process(sa, s.ChangeFrequency(1, TSAggregationType.Average, true));
		}

		private void clear()
		{
			tsDel.TSCollection.Clear();
		}
	}
}
