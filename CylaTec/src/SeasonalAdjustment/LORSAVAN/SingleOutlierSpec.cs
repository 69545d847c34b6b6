/*
 * Holds an outlier type with its critical value, supports copying and field-wise equality, and
 * compares two spec lists as unordered multisets.
 */
namespace CylaTec.SeasonalAdjustment.LORSAVAN {
	using System;
	using System.Collections.Generic;

	using TSRegressors = CylaTec.TimeSeries.SimpleTS.Regression;

	[Serializable]
    public class SingleOutlierSpec : ICloneable, IEquatable<SingleOutlierSpec> {
		private TSRegressors.OutlierType m_type;
		private double m_cv;

		public SingleOutlierSpec() { }
		public SingleOutlierSpec(TSRegressors.OutlierType type){ m_type = type; }

		#region Properties
		public TSRegressors.OutlierType Type { get { return m_type; } set { m_type = value; } }
		public double CriticalValue { get { return m_cv; } set { m_cv = value; } }
		#endregion

		#region ICloneable Members

		public object Clone() {
			SingleOutlierSpec retVal = new SingleOutlierSpec();
			retVal.m_cv = m_cv;
			retVal.m_type = m_type;
			return retVal;
		}

		#endregion

		#region IEquatable<SingleOutlierSpec> Members

		public bool Equals(SingleOutlierSpec other) { return m_cv == other.m_cv && m_type == other.m_type; }
		public static bool Equals(IList<SingleOutlierSpec> l, IList<SingleOutlierSpec> r){
			if (object.ReferenceEquals(l, r))
				return true;
			// A null list counts as equal to an empty one.
			if (l == null) return r.Count == 0;
			if (r == null) return l.Count == 0;
			if (l.Count != r.Count)
				return false;
			// Marks items of r already matched, so each is paired only once; for l={A,A}, r={A,B}
			// the second A finds no free match and the result is false.
			bool[] found = new bool[l.Count];
			foreach (SingleOutlierSpec sos1 in l){
				int index = 0;
				for (; index<found.Length; index++){
					if (!found[index] && sos1.Equals(r[index])){
						found[index] = true;
						break;
					}
				}
				// The scan ended without finding an unmatched equal item in r.
				if (index == found.Length) return false;
			}
			return true;
		}
		#endregion
	}
}
