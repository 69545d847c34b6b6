using System;
using System.Collections.Generic;
using System.Linq;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.Data;
using CylaTec.TimeSeries;
using CylaTec.TimeSeries.SimpleTS.Regression.Outliers;

namespace CylaTec.TimeSeries.SimpleTS.Regression
{
	/// <summary>
	/// Deterministic component of the regression model.
	/// </summary>
	public class DeterministicComponent : ICloneable
	{
		/// <summary>
		/// Checks whether an effect corresponds to a component, as in the case of
		/// a calendar variable (which corresponds only to Seasonal and CalendarEffect)
		/// </summary>
		/// <param name="cmp">The component kind</param>
		/// <param name="effect">The effect kind</param>
		/// <returns>True if the effect has been found</returns>
		static public bool Match(ComponentType cmp, ComponentType effect)
		{
			// Undefined matches nothing, Series matches every effect, SeasonallyAdjusted takes
			// everything but calendar and seasonal effects, Seasonal takes only those two, and any
			// other component matches only its own kind.
			switch (cmp)
			{
				case ComponentType.Undefined:
					return false;
				case ComponentType.Series:
					return true;
				case ComponentType.SeasonallyAdjusted:
					return !(effect == ComponentType.CalendarEffect || effect == ComponentType.Seasonal);
				case ComponentType.Seasonal:
					return effect == ComponentType.CalendarEffect || effect == ComponentType.Seasonal;
				default:
					return cmp == effect;
			}
		}
		/// <summary>
		/// The list of variables of the regression model
		/// </summary>
		private List<RegressionItem<ITSVariable>> m_vars = new List<RegressionItem<ITSVariable>>();

		/// <summary>
		/// Constructor
		/// </summary>
		public DeterministicComponent()
		{
		}

		/// <summary>
		/// Constructor/Cloner
		/// </summary>
		/// <param name="detcomp">The component to copy</param>
		public DeterministicComponent(DeterministicComponent detcomp)
		{
			// Each item is cloned so that the copy and the source never share RegressionItem
			// instances.
			foreach (RegressionItem<ITSVariable> item in detcomp.m_vars)
				m_vars.Add((RegressionItem<ITSVariable>)item.Clone());
		}

		/// <summary>
		/// Frequency of the deterministic component (as implied by its regression variables)
		/// </summary>
		public int Frequency
		{
			get
			{
				// Zero means no variable has imposed a frequency yet; variables reporting 0 are
				// skipped, so an empty or frequency-free component returns 0.
				int freq = 0;

				foreach (RegressionItem<ITSVariable> var in m_vars)
				{
					int dfreq = var.Variable.DefinitionFrequency;

					if (dfreq != 0)
					{
						if (freq == 0)
							freq = dfreq;
						else if (freq != dfreq)
							throw new TSException("Incompatible frequencies");
					}
				}
				return freq;
			}
		}
		/// <summary>
		/// Domain for all the variables in the regression model
		/// </summary>
		public TSDomain Domain
		{
			get
			{
				// Null means unrestricted: variables without a definition domain are ignored, and
				// an empty component returns null.
				TSDomain domain = null;

				foreach (RegressionItem<ITSVariable> item in m_vars)
				{
					TSDomain dom = item.Variable.DefinitionDomain;

					if (dom != null)
					{
						if (domain == null)
							domain = dom;
						else
						{
							// Domains of different frequencies cannot be intersected meaningfully,
							// so this throws before the intersection.
							if (domain.Frequency != dom.Frequency)
								throw new TSException("Incompatible frequencies");
							// The result narrows to the periods common to every variable that
							// defines a domain.
							domain = domain.Intersection(dom);
						}
					}
				}
				return domain;
			}
		}

		/// <summary>
		/// Adds a variable to the support (without taking into account for a change of regimee)
		/// </summary>
		/// <param name="var">The variable to add</param>
		public void Add(ITSVariable var)
		{
			m_vars.Add(new RegressionItem<ITSVariable>(var));
		}
		/// <summary>
		/// Adds a variable to the support,together with its change of regime information
		/// </summary>
		/// <param name="var">The variable to add</param>
		public void Add(RegressionItem<ITSVariable> var)
		{
			m_vars.Add(var);
		}
		/// <summary>
		/// Checks whether the component contains variables
		/// </summary>
		public bool IsEmpty
		{
			get
			{
				return m_vars.Count == 0;
			}
		}
		/// <summary>
		/// List of (variable, change-of-regime) couples of the regression model
		/// </summary>
		public IList<RegressionItem<ITSVariable>> Items
		{
			get
			{
				return m_vars;
			}
		}
		/// <summary>
		/// The position (relative to the beginning of all variables) of the specified item
		/// </summary>
		/// <param name="idx">The index of the item in the regression model</param>
		/// <returns>The starting position of teh item in the support</returns>
		public int ItemPosition(int idx)
		{
			// Positions count columns, not items: with item dimensions 1, 6 and 1, item 2 starts
			// at position 7.
			int pos = 0;
			// idx must not exceed the item count, or the indexer throws.
			for (int i = 0; i < idx; ++i)
				pos += m_vars[i].Dim;
			return pos;
		}
		/// <summary>
		/// The position (relative to the beginning of all variables) of the specified variable
		/// </summary>
		/// <param name="var">The variable the position of which to calculate</param>
		/// <returns>The position of the variable</returns>
		public int ItemPosition(ITSVariable var)
		{
			int pos = 0;
			foreach (RegressionItem<ITSVariable> item in m_vars)
			{
				// Matching is by reference, so an equal but distinct variable instance is not
				// found.
				if (item.Variable == var)
					return pos;
				pos += item.Dim;
			}

			// -1 signals that the variable is not in the component.
			return -1;
		}

		/// <summary>
		/// Creates a selection object containing all the items of the support
		/// </summary>
		/// <returns>A selection of all items</returns>
		public RegressionItemSelection<ITSVariable> All()
		{
			RegressionItemSelection<ITSVariable> all = new RegressionItemSelection<ITSVariable>();
			int pos = 0;

			foreach (RegressionItem<ITSVariable> item in m_vars)
			{
				// Each selected item keeps its absolute column position so callers can index the
				// full regression matrix.
				all.Add(item, pos);
				pos += item.Dim;
			}
			return all;
		}

		/// <summary>
		/// Counts the total number of variables
		/// </summary>
		/// <returns>The number of variables</returns>
		public int VariablesCount
		{
			get
			{
				int nb = 0;
				foreach (RegressionItem<ITSVariable> var in m_vars)
					nb += var.Dim;
				return nb;
			}
		}
		/// <summary>
		/// Counts the number of variables corresponding to a specific type
		/// </summary>
		/// <param name="type">The type to search</param>
		/// <returns>The number of variables</returns>
		public int Count(System.Type type)
		{
			int nb = 0;
			// Each matching item contributes its dimension, so a six-column calendar variable
			// counts as six.
			foreach (RegressionItem<ITSVariable> var in m_vars)
				if (type.IsInterface)
				{
					// Interface matching uses the simple name only, so two interfaces of the same
					// name in different namespaces both match.
					if (var.Variable.GetType().GetInterface(type.Name) != null)
						nb += var.Dim;
				}
				else if (var.Variable.GetType().Equals(type) || var.Variable.GetType().IsSubclassOf(type))
					nb += var.Dim;
			return nb;
		}
		/// <summary>
		/// Generic selection function of a component type.
		/// </summary>
		/// <param name="kind">The component type the items of which to select</param>
		/// <returns>A selection object containing all items corresponding to the component type.</returns>
		public RegressionItemSelection<ITSVariable> Select(ComponentType kind)
		{
			RegressionItemSelection<ITSVariable> all = new RegressionItemSelection<ITSVariable>();
			int pos = 0;

			foreach (RegressionItem<ITSVariable> var in m_vars)
			{
				if (Match(kind, var.Variable.Component))
					all.Add(var, pos);
				// The position advances for every item, selected or not, so selected positions
				// stay absolute.
				pos += var.Dim;
			}
			return all;
		}
		/// <summary>
		/// Selects all items corresponding to a specified variable type (or subclass type)
		/// </summary>
		/// <typeparam name="T">The variable type to search</typeparam>
		/// <returns>A selection containing all items of the specified type</returns>
		public RegressionItemSelection<T> Select<T>() where T : class, ITSVariable
		{
			RegressionItemSelection<T> all = new RegressionItemSelection<T>();
			int pos = 0;
			T t;

			foreach (RegressionItem<ITSVariable> var in m_vars)
			{
				t = var.Variable as T;
				if (t != null)
					all.Add(t, var.ChangeOfRegime, pos);
				pos += var.Dim;
			}
			return all;
		}
		/// <summary>
		/// Selects all items corresponding to a specified variable type (or subclass type)
		/// </summary>
		/// <typeparam name="T">The variable type to search</typeparam>
		/// <param name="kind">The kind of variables to take into account</param>
		/// <returns>A selection containing all items of the specified type which comply with
		/// the component type</returns>
		public RegressionItemSelection<T> Select<T>(ComponentType kind) where T : class, ITSVariable
		{
			RegressionItemSelection<T> all = new RegressionItemSelection<T>();
			int pos = 0;
			T t;

			foreach (RegressionItem<ITSVariable> var in m_vars)
			{
				t = var.Variable as T;
				if (t != null && Match(kind, t.Component))
					all.Add(t, var.ChangeOfRegime, pos);
				pos += var.Dim;
			}
			return all;
		}

		/// <summary>
		/// Selects all items corresponding to a specified variable type (or subclass type)
		/// </summary>
		/// <typeparam name="T">The variable type to search</typeparam>
		/// <param name="kind">The exact kind of variables to take into account</param>
		/// <returns>A selection containing all items of the specified type which comply with
		/// the component type (without subtype differenciation)</returns>
		public RegressionItemSelection<T> SelectExact<T>(ComponentType kind) where T : class, ITSVariable
		{
			RegressionItemSelection<T> all = new RegressionItemSelection<T>();
			int pos = 0;
			T t;

			foreach (RegressionItem<ITSVariable> var in m_vars)
			{
				t = var.Variable as T;
				if (t != null && kind == t.Component)
					all.Add(t, var.ChangeOfRegime, pos);
				pos += var.Dim;
			}
			return all;
		}

		#region Outliers

		/// <summary>
		/// Selects all items corresponding to outliers
		/// </summary>
		/// <param name="code">The outlier type</param>
		/// <param name="predefined">Select on pre-specified (true) or detected (false) outliers</param>
		/// <returns>A selection containing all items of the specified outlier type</returns>
		public RegressionItemSelection<IOutlierVariable> SelectOutlier(OutlierType code, bool predefined)
		{
			RegressionItemSelection<IOutlierVariable> all = new RegressionItemSelection<IOutlierVariable>();
			int pos = 0;
			IOutlierVariable o;

			foreach (RegressionItem<ITSVariable> var in m_vars)
			{
				o = var.Variable as IOutlierVariable;
				if (o != null && o.IsPrespecified == predefined)
				{
					// OutlierType.Undefined acts as a wildcard selecting every outlier of the
					// requested origin.
					if (code == OutlierType.Undefined || o.Type == code)
						all.Add(o, var.ChangeOfRegime, pos);
				}
				pos += var.Dim;
			}
			return all;
		}
		/// <summary>
		/// Selects all items corresponding to outliers
		/// </summary>
		/// <param name="predefined">Select on pre-specified (true) or detected (false) outliers</param>
		/// <returns>A selection containing all items of the specified outlier type</returns>
		public RegressionItemSelection<IOutlierVariable> SelectOutlier(bool predefined)
		{
			RegressionItemSelection<IOutlierVariable> all = new RegressionItemSelection<IOutlierVariable>();
			int pos = 0;
			IOutlierVariable o;

			foreach (RegressionItem<ITSVariable> var in m_vars)
			{
				o = var.Variable as IOutlierVariable;
				if (o != null && o.IsPrespecified == predefined)
					all.Add(o, var.ChangeOfRegime, pos);
				pos += var.Dim;
			}
			return all;
		}
		#endregion

		#region Count overloads
		/// <summary>
		/// Counts the number of calendar-related variables
		/// </summary>
		/// <returns>The number of variables</returns>
		public int TDRegsCount
		{
			get
			{
				return Count(typeof(GregorianCalendarVariables));
			}
		}
		/// <summary>
		/// Counts the number of moving holiday variables
		/// </summary>
		/// <returns>The number of variables</returns>
		public int MovingHolidaysRegsCount
		{
			get
			{
				return Count(typeof(IMovingHoliday));
			}
		}
		/// <summary>
		/// Counts the number of outlier variables
		/// </summary>
		/// <returns>The number of variables</returns>
		public int OutliersCount
		{
			get
			{
				int nb = 0;
				// Unlike the other counts, this counts items rather than columns.
				foreach (RegressionItem<ITSVariable> var in m_vars)
					if (var.Variable is IOutlierVariable)
						nb++;
				return nb;
			}
		}

		#endregion

		/// <summary>
		/// Calculates the values of the regression variables for a (direct) domain
		/// </summary>
		/// <param name="domain">The domain the data will correspond to</param>
		/// <returns>The list of values for each variable in each support</returns>
		public double[][] Data(TSDomain domain)
		{
			// The domain is copied so that item computations cannot alter the caller's domain.
			TSDomain fwdomain = new TSDomain(domain);
			List<double[]> data = new List<double[]>();
			int length = domain.Length;
			foreach (RegressionItem<ITSVariable> item in m_vars)
			{
				// One buffer of the domain length is created per dimension of the item, and the
				// item fills them in place.
				List<RC> buffer = new List<RC>();
				for (int i = 0; i < item.Dim; ++i)
					buffer.Add(new RC(length));
				item.Data(fwdomain, buffer);
				foreach (RC rc in buffer)
					data.Add(rc.Data);
			}
			return data.ToArray();
		}

		/// <summary>
		/// Calculates the values of the regression variables for a (direct) domain, and store them in the argument 
		/// </summary>
		/// <param name="domain">The domain the data will correspond to</param>
		/// <param name="buffer">The buffer the data will be stored to</param>
		/// <returns>True if the buffer exactly matches the number of variables, false otherwise</returns>
		public bool Data(TSDomain domain, IList<RC> buffer)
		{
			TSDomain fwdomain = new TSDomain(domain);
			int length = domain.Length;
			int idx = 0;
			foreach (RegressionItem<ITSVariable> item in m_vars)
			{
				List<RC> bitem = new List<RC>();
				for (int i = 0; i < item.Dim; ++i)
				{
					// The caller's buffer is too short for the variables; the columns filled so
					// far stay written.
					if (idx >= buffer.Count)
						return false;
					bitem.Add(buffer[idx++]);
				}
				item.Data(fwdomain, bitem);
			}
			// A buffer longer than the total dimension also returns false, but every variable has
			// still been filled.
			return idx == buffer.Count;
		}

		/// <summary>
		/// Calculates the values of the regression variables for a (direct) domain
		/// </summary>
		/// <param name="cmp">The component type to take into account</param>
		/// <param name="domain">The domain the data will correspond to</param>
		/// <returns>The list of values for each variable in each support, or null if a variable does not comply
		/// with the specified component</returns>
		public double[][] Data(ComponentType cmp, TSDomain domain)
		{
			TSDomain fwdomain = new TSDomain(domain);
			int length = domain.Length;
			List<double[]> data = new List<double[]>();

			foreach (RegressionItem<ITSVariable> item in m_vars)
			{
				if (Match(cmp, item.Variable.Component))
				{
					List<RC> buffer = new List<RC>();
					for (int i = 0; i < item.Dim; ++i)
						buffer.Add(new RC(length));
					item.Data(fwdomain, buffer);
					foreach (RC rc in buffer)
						data.Add(rc.Data);
				}
				else
				{
					// Non-matching items still produce one null entry per dimension so that column
					// indexes stay aligned with ItemPosition.
					for (int i = 0; i < item.Dim; ++i)
						data.Add(null);
				}
			}
			return data.ToArray();
		}
		
		#region ICloneable Members
		/// <summary>
		/// The deterministic component cloner
		/// </summary>
		/// <returns>A copy of the deterministic component</returns>
		public object Clone()
		{
			return new DeterministicComponent(this);
		}

		#endregion
	}

}
