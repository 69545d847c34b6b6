/*
 * Exposes a toolkit deterministic component to COM as an indexed list of regression items, and
 * converts it in both directions. Create turns any IDeterministicComponent into a toolkit
 * component. A wrapper of this class hands over its own toolkit component, and any other
 * implementation is rebuilt item by item through Add. Reading goes the other way: the indexer and
 * Variables wrap each stored toolkit variable through CreateVariable, which picks a COM class from
 * the variable's runtime type. VariableType maps the COM kind to a runtime type, and
 * VariablesCount and Variables use it as a filter.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using CylaTec.TimeSeries.SimpleTS.Regression;

namespace TSSCom
{
	/// <summary>
	/// COM wrapper over the toolkit's deterministic component: the regression variables of a
	/// model, each with its optional change of regime.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None), ComDefaultInterface(typeof(IDeterministicComponent)), ComVisible(true)]
	public class DeterministicComponent : IDeterministicComponent
	{
		/// <summary>
		/// The toolkit component that every member reads and writes. The constructor taking an
		/// instance stores that reference, so changes made here are visible to anyone else holding
		/// the same object.
		/// </summary>
		private CylaTec.TimeSeries.SimpleTS.Regression.DeterministicComponent m_instance;

		/// <summary>
		/// Null gives null; otherwise a new toolkit component holding the converted items.
		/// </summary>
		public static CylaTec.TimeSeries.SimpleTS.Regression.DeterministicComponent Create(IDeterministicComponent x)
		{
			if (x == null)
				return null;
			// A wrapper of this class passes its toolkit component straight to the toolkit
			// constructor, which skips the per-item conversion.
			DeterministicComponent dc = x as DeterministicComponent;
			if (dc != null)
				return new CylaTec.TimeSeries.SimpleTS.Regression.DeterministicComponent(dc.m_instance);
			// Other implementations are read through their indexer and re-added through this
			// class's Add, so any item Add cannot convert is dropped; three items with one failing
			// give a component of two.
			DeterministicComponent copy = new DeterministicComponent();
			for (int i = 0; i < x.ItemsCount; ++i)
				((IDeterministicComponent)copy).Add(x[i]);
			return copy.m_instance;
		}

		/// <summary>
		/// Wraps a toolkit variable in the COM class of its kind; kinds without one get a plain item.
		/// </summary>
		public static IRegressionItem CreateVariable(CylaTec.TimeSeries.SimpleTS.Regression.ITSVariable var, CylaTec.TimeSeries.SimpleTS.Regression.ChangeOfRegime regime, int pos)
		{
			// The tests run in order and the first match wins. The regime is passed only to the
			// Easter wrapper and to the fallback RegressionItem, not to the Outlier or TSVariable
			// wrappers.
			if (var is IOutlierVariable)
				return new Outlier((IOutlierVariable)var, pos);
			if (var is CylaTec.TimeSeries.SimpleTS.Regression.TSVariable)
				return new TSVariable((CylaTec.TimeSeries.SimpleTS.Regression.TSVariable)var, pos);
			if (var is CylaTec.TimeSeries.SimpleTS.Regression.EasterVariable)
				return new EasterVariable((CylaTec.TimeSeries.SimpleTS.Regression.EasterVariable)var, regime, pos);
			return new RegressionItem(var, regime, pos);
		}

		public DeterministicComponent()
		{
			m_instance = new CylaTec.TimeSeries.SimpleTS.Regression.DeterministicComponent();
		}

		public DeterministicComponent(CylaTec.TimeSeries.SimpleTS.Regression.DeterministicComponent instance)
		{
			m_instance = instance;
		}

		/// <summary>
		/// A kind with no case gives null; VariablesCount turns that into 0 and Variables into an
		/// empty array.
		/// </summary>
		private static Type VariableType(RegressionVariableType type)
		{
			switch (type)
			{
				case RegressionVariableType.Outlier: return typeof(IOutlierVariable);
				case RegressionVariableType.MovingHoliday: return typeof(IMovingHoliday);
				case RegressionVariableType.InterventionVariable: return typeof(InterventionVariable);
				case RegressionVariableType.UserDefinedVariable: return typeof(ITSRegVariable);
				case RegressionVariableType.Calendar: return typeof(CylaTec.TimeSeries.SimpleTS.Regression.ICalendarVariables);
				default: return null;
			}
		}

		#region IDeterministicComponent Members

		int IDeterministicComponent.ItemsCount
		{
			get { return m_instance.Items.Count; }
		}

		/// <summary>
		/// Items that cannot be converted (an outlier without a period, a variable without data)
		/// are not added.
		/// </summary>
		void IDeterministicComponent.Add(IRegressionItem item)
		{
			// Only Easter items and the private RegressionItem carry a regime; every other kind is
			// stored with a null regime.
			CylaTec.TimeSeries.SimpleTS.Regression.ITSVariable var = null;
			CylaTec.TimeSeries.SimpleTS.Regression.ChangeOfRegime regime = null;
			if (item is IOutlier)
				var = Outlier.Create((IOutlier)item);
			else if (item is ITSVariable)
				var = TSVariable.Create((ITSVariable)item);
			else if (item is IEasterVariable)
			{
				var = EasterVariable.Create((IEasterVariable)item);
				regime = ChangeOfRegime.Create(((IEasterVariable)item).ChangeOfRegime);
			}
			else if (item is RegressionItem)
			{
				// Items returned by the indexer or Variables for kinds without their own class
				// come back here with their toolkit variable and regime unchanged, so reading an
				// item and adding it again round-trips it.
				var = ((RegressionItem)item).Variable;
				regime = ((RegressionItem)item).Regime;
			}
			// A null variable, from a failed Create or from an item of no known kind, is skipped
			// without an error.
			if (var != null)
				m_instance.Add(new RegressionItem<CylaTec.TimeSeries.SimpleTS.Regression.ITSVariable>(var, regime));
		}

		void IDeterministicComponent.Clear()
		{
			m_instance.Items.Clear();
		}

		IRegressionItem IDeterministicComponent.this[int idx]
		{
			get
			{
				RegressionItem<CylaTec.TimeSeries.SimpleTS.Regression.ITSVariable> item = m_instance.Items[idx];
				// The position comes from the toolkit's ItemPosition, the same offset that
				// Variables builds by summing Dim.
				return CreateVariable(item.Variable, item.ChangeOfRegime, m_instance.ItemPosition(idx));
			}
		}

		int IDeterministicComponent.VariablesCount(RegressionVariableType type)
		{
			Type t = VariableType(type);
			return t == null ? 0 : m_instance.Count(t);
		}

		IRegressionItem[] IDeterministicComponent.Variables(RegressionVariableType type)
		{
			Type t = VariableType(type);
			List<IRegressionItem> result = new List<IRegressionItem>();
			// pos sums Dim over every item, matching or not, so a returned Position is the item's
			// offset among all regression columns; for items of Dim 1, 6 and 1, the third one has
			// position 7.
			int pos = 0;
			foreach (RegressionItem<CylaTec.TimeSeries.SimpleTS.Regression.ITSVariable> item in m_instance.Items)
			{
				if (t != null && t.IsInstanceOfType(item.Variable))
					result.Add(CreateVariable(item.Variable, item.ChangeOfRegime, pos));
				pos += item.Dim;
			}
			return result.ToArray();
		}

		#endregion

		/// <summary>
		/// A toolkit variable of a kind that has no COM class of its own (calendar, intervention, ...).
		/// </summary>
		private class RegressionItem : IRegressionItem
		{
			/// <summary>
			/// Internal so that Add can read the variable and regime back without going through the
			/// COM interface.
			/// </summary>
			internal readonly CylaTec.TimeSeries.SimpleTS.Regression.ITSVariable Variable;
			internal readonly CylaTec.TimeSeries.SimpleTS.Regression.ChangeOfRegime Regime;
			private readonly int m_pos;

			internal RegressionItem(CylaTec.TimeSeries.SimpleTS.Regression.ITSVariable var, CylaTec.TimeSeries.SimpleTS.Regression.ChangeOfRegime regime, int pos)
			{
				Variable = var;
				Regime = regime;
				m_pos = pos;
			}

			int IRegressionItem.Position
			{
				get { return m_pos; }
			}

			int IRegressionItem.Dim
			{
				get { return Variable.Dim; }
			}

			string IRegressionItem.Description
			{
				// The regime, which may be null, is handed as is to the toolkit's
				// ChangeOfRegime.Description together with the variable's text.
				get { return CylaTec.TimeSeries.SimpleTS.Regression.ChangeOfRegime.Description(Regime, Variable.Description); }
			}

			string IRegressionItem.ItemDescription(int idx)
			{
				return CylaTec.TimeSeries.SimpleTS.Regression.ChangeOfRegime.Description(Regime, Variable.ItemDescription(idx));
			}
		}
	}
}
