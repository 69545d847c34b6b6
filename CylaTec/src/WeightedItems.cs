using System;
using System.Collections.Generic;

namespace CylaTec
{
	/// <summary>
	/// Takes an item and gives it a name
	/// </summary>
	/// <typeparam name="T">The type of item that gets a name</typeparam>
	public class NamedItem<T>
		where T : class
	{
		/// <summary>
		/// The name of the item.
		/// </summary>
		public String Name;
		/// <summary>
		/// The item that is being named.
		/// </summary>
		public readonly T Item;
		///<summary>
		///Constructor
		///</summary>
		public NamedItem(String name, T item)
		{
			// The name stays public and mutable while the item is readonly, so an item can be
			// renamed but never replaced.
			Name = name;
			Item = item;
		}
	}

	/// <summary>
	/// Given an item, gives it a weight.
	/// </summary>
	/// <typeparam name="T">The type to which to a WEIGHT is applied</typeparam>
	public class WeightedItem<T>
		where T : class
	{
		/// <summary>
		/// The item that is weighted
		/// </summary>
		public readonly T Item;
		/// <summary>
		/// The current weight
		/// </summary>
		public Double Weight;
		/// <summary>
		/// Constructor, sets the weight to 1.0
		/// </summary>
		/// <param name="item"></param>
		public WeightedItem(T item)
		{
			Item = item;
			// Each item starts at weight 1, so n unnormalised items sum to n until Normalize is
			// called.
			Weight = 1.0;
		}
		/// <summary>
		/// Constructor used to set the item and the weight. Useful for normalising.
		/// </summary>
		/// <param name="item"></param>
		/// <param name="w"></param>
		public WeightedItem(T item, Double w)
		{
			Item = item;
			Weight = w;
		}
	}
	/// <summary>
	/// A class that contains a list of WeightedItems. This will normalise all items
	/// held so that the sum of the weights always equals one.
	/// </summary>
	/// <typeparam name="T">Can be any type.</typeparam>
	public class WeightedItems<T>
		: ICloneable
		where T : class
	{
		/// <summary>
		/// The list of items that are contained within this class.
		/// </summary>
		protected List<WeightedItem<T>> m_items = new List<WeightedItem<T>>();
		/// <summary>
		/// Constructor. Creates an empty WeightedItems class
		/// </summary>
		public WeightedItems() { }

		/// <summary>
		/// Returns a copy of the array that is handled in this class
		/// </summary>
		public IList<WeightedItem<T>> Items()
		{
			// The wrapper is read-only but shares the underlying list, so later Add or RemoveAt
			// calls show through it.
			return m_items.AsReadOnly();
		}

		///<summary>
		///Clears this instance
		///</summary>
		public void Clear()
		{
			m_items.Clear();
		}
		/// <summary>
		/// Gets the number of item sin the list
		/// </summary>
		public int Count { get { return m_items.Count; } }
		/// <summary>
		/// Gets the tem with the given index
		/// </summary>
		/// <param name="idx"></param>
		/// <returns></returns>
		public WeightedItem<T> this[int idx] { get { return m_items[idx]; } }
		/// <summary>
		/// Adds an item to the list
		/// </summary>
		/// <param name="item"></param>
		public void Add(WeightedItem<T> item)
		{
			// Adding does not normalise, so the weights sum to one only after an explicit
			// Normalize call.
			m_items.Add(item);
		}
		///<summary>
		///Adds the range of items
		///</summary>
		///<param name="items"></param>
		public void Add(IEnumerable<WeightedItem<T>> items)
		{
			m_items.AddRange(items);
		}
		/// <summary>
		/// Removes an item at the given index.
		/// </summary>
		/// <param name="pos"></param>
		public void RemoveAt(int pos)
		{
			m_items.RemoveAt(pos);
		}
		/// <summary>
		/// Noramlises the items held in this list. 
		/// </summary>
		/// <returns>False if the total of the list is zero, else True.</returns>
		public bool Normalize()
		{
			double sum = SumWeights;
			// An empty list or weights that cancel to zero leave every weight unchanged and return
			// false instead of dividing by zero.
			if (sum == 0.0) return false;
			for (int i = 0; i < m_items.Count; i++)
				m_items[i].Weight /= sum;
			return true;
		}
		/// <summary>
		/// Returns the sum of all the weights held in the list.
		/// </summary>
		public double SumWeights
		{
			get
			{
				double sum = 0.0;
				for (int i = 0; i < m_items.Count; i++)
					sum += m_items[i].Weight;
				return sum;
			}
		}
		/// <summary>
		/// Performs a shallow copy
		/// </summary>
		/// <returns></returns>
		public object Clone()
		{
			WeightedItems<T> r = new WeightedItems<T>();
			// Only the list is copied; both instances share the WeightedItem objects, so
			// normalising one also changes the weights seen by the other.
			r.m_items.AddRange(m_items);
			return r;
		}
	}
}
