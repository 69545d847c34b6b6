/*
 * Wraps, for COM, a regression model whose stochastic part is seasonal ARIMA. Create turns a COM
 * model description into a library model by converting Y, X and Arima with the Create methods of
 * their wrapper classes. The property setters convert one part at a time on an existing instance,
 * while the getters wrap library parts in new COM objects or return null. After estimation,
 * RegressionItemEstimates and Outliers pair each selected regression item with its slice of the
 * estimated coefficients, found by the item's position in X.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using CylaTec.SeasonalAdjustment;
using CylaTec.Utilities;
using CylaTec.Data;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Calendars;
using CylaTec.TimeSeries.SimpleTS.Regression;

namespace TSSCom
{
	[ClassInterface(ClassInterfaceType.None), ComDefaultInterface(typeof(IRegSArimaModel)), ComVisible(true)]
	public class RegSArimaModel : IRegSArimaModel
	{
		CylaTec.TimeSeries.SimpleTS.Regression.RegressionModel<CylaTec.TimeSeries.SimpleTS.Regression.SArimaStochasticComponent> m_instance;
		/// <summary>
		/// Y is required, and a Y that cannot be converted makes the result null. X and Arima are
		/// assigned whatever their Create returns, including null.
		/// </summary>
		public static CylaTec.TimeSeries.SimpleTS.Regression.RegressionModel<CylaTec.TimeSeries.SimpleTS.Regression.SArimaStochasticComponent> Create(IRegSArimaModel model)
		{
			if (model == null)
				return null;
			CylaTec.TimeSeries.SimpleTS.Regression.Series y = Series.Create(model.Y);
			if (y == null)
				return null;
			CylaTec.TimeSeries.SimpleTS.Regression.DeterministicComponent x = DeterministicComponent.Create(model.X);
			CylaTec.TimeSeries.SimpleTS.Regression.SArimaStochasticComponent arima = SArimaStochasticComponent.Create(model.Arima);
			CylaTec.TimeSeries.SimpleTS.Regression.RegressionModel<CylaTec.TimeSeries.SimpleTS.Regression.SArimaStochasticComponent> impl = new CylaTec.TimeSeries.SimpleTS.Regression.RegressionModel<CylaTec.TimeSeries.SimpleTS.Regression.SArimaStochasticComponent>();
			impl.Y = y;
			impl.X = x;
			impl.StochasticComponent = arima;
			return impl;
		}
		public RegSArimaModel(CylaTec.TimeSeries.SimpleTS.Regression.RegressionModel<CylaTec.TimeSeries.SimpleTS.Regression.SArimaStochasticComponent> impl)
		{
			m_instance = impl;
		}


		#region IRegSArimaModel Members

		IDeterministicComponent IRegSArimaModel.X
		{
			get { return m_instance.X == null ? null : new DeterministicComponent(m_instance.X); }
			set { m_instance.X = DeterministicComponent.Create(value); }
		}

		ISeries IRegSArimaModel.Y
		{
			get { return m_instance.Y == null ? null : new Series(m_instance.Y); }
			set { m_instance.Y = Series.Create(value); }
		}

		ISArimaStochasticComponent IRegSArimaModel.Arima
		{
			get { return m_instance.StochasticComponent == null ? null : new SArimaStochasticComponent(m_instance.StochasticComponent); }
			set { m_instance.StochasticComponent = SArimaStochasticComponent.Create(value); }
		}

		IRegressionModelEstimation IRegSArimaModel.Estimation
		{
			get { return m_instance.Estimation == null ? null : new RegressionModelEstimation(m_instance.Estimation); }
		}

		/// <summary>
		/// Selects the items of X of one kind and converts them through Convert. The result is null
		/// when X is absent, when the type is not one of the five handled kinds, or, through
		/// Convert, when no item of that kind exists.
		/// </summary>
		IRegressionItemEstimate[] IRegSArimaModel.RegressionItemEstimates(RegressionVariableType type)
		{
			if (m_instance.X == null)
				return null;
			switch (type)
			{
				case RegressionVariableType.UserDefinedVariable:
					return Convert<CylaTec.TimeSeries.SimpleTS.Regression.ITSRegVariable>(m_instance.X.Select<CylaTec.TimeSeries.SimpleTS.Regression.ITSRegVariable>(), m_instance.Estimation);
				case RegressionVariableType.InterventionVariable:
					return Convert<CylaTec.TimeSeries.SimpleTS.Regression.InterventionVariable>(m_instance.X.Select<CylaTec.TimeSeries.SimpleTS.Regression.InterventionVariable>(), m_instance.Estimation);
				case RegressionVariableType.MovingHoliday:
					return Convert<CylaTec.TimeSeries.SimpleTS.Regression.IMovingHoliday>(m_instance.X.Select<CylaTec.TimeSeries.SimpleTS.Regression.IMovingHoliday>(), m_instance.Estimation);
				case RegressionVariableType.Outlier:
					return Convert<CylaTec.TimeSeries.SimpleTS.Regression.IOutlierVariable>(m_instance.X.Select<CylaTec.TimeSeries.SimpleTS.Regression.IOutlierVariable>(), m_instance.Estimation);
				case RegressionVariableType.Calendar:
					return Convert<CylaTec.TimeSeries.SimpleTS.Regression.ICalendarVariables>(m_instance.X.Select<CylaTec.TimeSeries.SimpleTS.Regression.ICalendarVariables>(), m_instance.Estimation);
				default:
					return null;
			}
		}

		/// <summary>
		/// Builds one OutlierEstimate per outlier in X. The array is sized by ItemsCount and filled
		/// in enumeration order, so with no outliers it is empty rather than null.
		/// </summary>
		IOutlierEstimate[] IRegSArimaModel.Outliers()
		{
			RegressionItemSelection<CylaTec.TimeSeries.SimpleTS.Regression.IOutlierVariable> outSel = m_instance.X.Select<CylaTec.TimeSeries.SimpleTS.Regression.IOutlierVariable>();
			IOutlierEstimate[] result = new IOutlierEstimate[outSel.ItemsCount];
			int idx = 0;
			RC coeff = m_instance.Estimation.Coefficients;
			RC stderr = m_instance.Estimation.StdErrors;
			foreach (RegressionItemSelection<CylaTec.TimeSeries.SimpleTS.Regression.IOutlierVariable>.RegPos<CylaTec.TimeSeries.SimpleTS.Regression.IOutlierVariable> outlier in outSel.Elements())
				result[idx++] = new OutlierEstimate(new Outlier(outlier.Item.Variable,outlier.Position),coeff[outlier.Position],stderr[outlier.Position]);
			return result;
		}
		#endregion
		/// <summary>
		/// Converts a selection into COM estimates. For each item, Position is where its first
		/// coefficient sits and Dim is how many coefficients it spans. For example, an item at
		/// position 2 with Dim 6 requests e.Estimates(2, 8). An empty selection gives null, not an
		/// empty array.
		/// </summary>
		public static IRegressionItemEstimate[] Convert<T>(RegressionItemSelection<T> sel, CylaTec.TimeSeries.SimpleTS.Regression.IRegressionModelEstimation e) where T : class, CylaTec.TimeSeries.SimpleTS.Regression.ITSVariable
		{
			if (sel.ItemsCount == 0)
				return null;
			IRegressionItemEstimate[] result = new IRegressionItemEstimate[sel.ItemsCount];
			for (int idx = 0; idx < result.Length; ++idx)
			{
				int position = sel[idx].Position;
				// The COM variable is rebuilt from the library variable, its ChangeOfRegime
				// setting and its position.
				IRegressionItem v = DeterministicComponent.CreateVariable(sel[idx].Item.Variable, sel[idx].Item.ChangeOfRegime, sel[idx].Position);
				result[idx] = new RegressionVariablesEstimate(v,
					e.Estimates(position, position + sel[idx].Item.Dim));
			}
			return result;
		}
	}
}
