/*
 * Exposes a library metadata object, a string-keyed dictionary of strings, to COM, and copies COM
 * metadata into library metadata through Copy and Create.
 */
using System.Runtime.InteropServices;

namespace TSSCom
{
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[ComDefaultInterface(typeof(IMetaData))]
	public class MetaData : IMetaData 
	{
		private CylaTec.MetaData m_instance;
		internal static void Copy(IMetaData imd, CylaTec.MetaData md)
		{  
			// Copy adds every name reported by PropertyNames together with its value from Item; a
			// null input or no names adds nothing.
			if (imd == null)
				return;
			string[] names = imd.PropertyNames;
			if (names == null)
				return;
			foreach(string p in names)
				md.Dictionary.Add(p, imd.Item(p));
		}
		internal static CylaTec.MetaData Create(IMetaData md)
		{
			if (md == null)
				return null;
			CylaTec.MetaData x = new CylaTec.MetaData();
			Copy(md, x);
			return x;
		}
		public MetaData()
		{
			this.m_instance = new CylaTec.MetaData();
		}
		internal MetaData(CylaTec.MetaData md)
		{
			this.m_instance = md;
		}
		#region IMetaData Members
		void IMetaData.Clear()
		{
			m_instance.Clear();
		}
		void IMetaData.Set(string name, string value)
		{
			m_instance.Set(name, value);
		}

		string[] IMetaData.PropertyNames
		{
			get 
			{
				int n = m_instance.Dictionary.Count;
				// No properties gives null rather than an empty array, which Copy treats as
				// nothing to copy.
				if (n == 0)
					return null;
				string[] results = new string[n];
				int idx = 0;
				foreach (string s in m_instance.Dictionary.Keys)
					results[idx++] = s;
				return results;
			}
		}

		string IMetaData.Item(string name)
		{
			string val;
			// An absent name yields an empty string, not null.
			if (m_instance.Dictionary.TryGetValue(name, out val))
				return val;
			else
				return "";
		}

		int IMetaData.Count
		{
			get 
			{
				return m_instance.Dictionary.Count;
			}
		}

		#endregion
	}
}
