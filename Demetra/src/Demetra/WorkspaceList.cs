using System.Collections;
using System.Collections.Generic;

namespace Demetra
{
	/// <summary>
	/// The items of one kind held by a workspace (specifications, documents, processings). Names
	/// are unique in the list; new names are the prefix followed by the first free number.
	/// </summary>
	internal class WorkspaceList<T> : IEnumerable<T> where T : class, IWKSElement
	{
		readonly string m_prefix;
		readonly List<T> m_items = new List<T>();
		bool m_dirty;

		public WorkspaceList(string prefix)
		{
			m_prefix = prefix;
		}

		public int Count { get { return m_items.Count; } }

		public T this[int idx] { get { return m_items[idx]; } }

		/// <summary>
		/// Adds the element; an element without a name, or with a name already used in the list,
		/// takes the next free name. name gives the name the element holds. False if the element
		/// is already in the list.
		/// </summary>
		public bool Add(T element, out string name)
		{
			if (m_items.Contains(element))
			{
				name = element.Name;
				return false;
			}
			if (element.Name == null || Search(element.Name) != null)
				element.Name = GetNextName();
			name = element.Name;
			m_items.Add(element);
			m_dirty = true;
			return true;
		}

		public bool Remove(T element)
		{
			if (!m_items.Remove(element))
				return false;
			m_dirty = true;
			return true;
		}

		public void Clear()
		{
			m_items.Clear();
			m_dirty = true;
		}

		public string GetNextName()
		{
			for (int i = 1; ; ++i)
			{
				string name = m_prefix + i;
				if (Search(name) == null)
					return name;
			}
		}

		/// <summary>
		/// The element of the given name, or null
		/// </summary>
		public T Search(string name)
		{
			foreach (T t in m_items)
				if (t.Name == name)
					return t;
			return null;
		}

		/// <summary>
		/// The element shown in the given document window, or null
		/// </summary>
		public T Search(Nevron.UI.WinForm.Controls.NUIDocument document)
		{
			foreach (T t in m_items)
				if (t.Document == document)
					return t;
			return null;
		}

		public bool Contains(Nevron.UI.WinForm.Controls.NUIDocument document)
		{
			return Search(document) != null;
		}

		/// <summary>
		/// The element wrapping the given (loaded) object, or null
		/// </summary>
		public T SearchElement(object element)
		{
			foreach (T t in m_items)
				if (t.Contains(element))
					return t;
			return null;
		}

		public bool IsDirty
		{
			get
			{
				if (m_dirty)
					return true;
				foreach (T t in m_items)
					if (t.IsDirty)
						return true;
				return false;
			}
		}

		public void ResetDirty()
		{
			m_dirty = false;
			foreach (T t in m_items)
				t.IsDirty = false;
		}

		public IEnumerator<T> GetEnumerator()
		{
			return m_items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return m_items.GetEnumerator();
		}
	}
}
