/*
 * A serializable specification with no settings. Clone returns a new empty instance, and the
 * static Equals counts any two non-null instances as equal but returns false when exactly one of
 * them is null.
 */
using System;

#region Using CylaTec.SeasonalAdjustment.X12.C2Net
using CylaTec.SeasonalAdjustment.X12.C2Net;
#endregion

namespace CylaTec.SeasonalAdjustment.LORSAVAN
{
    [Serializable]
    public class ConstVariableSpec: ICloneable 
    {
        #region ICloneable Members

        public object Clone()
        {
            return new ConstVariableSpec();
        }

        #endregion

        public static bool Equals(ConstVariableSpec l, ConstVariableSpec r)
        {
            if (object.ReferenceEquals(l,r)) return true;

            if (l == null || r == null) return false;


            return true;
        }
    }
}
