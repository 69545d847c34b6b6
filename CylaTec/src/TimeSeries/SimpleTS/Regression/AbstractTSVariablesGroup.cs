using System;
using System.Collections.Generic;
using CylaTec.Data;
using CylaTec.TimeSeries.SimpleTS.Data;

namespace CylaTec.TimeSeries.SimpleTS.Regression
{
    /// <summary>
    /// Groups one or more regression variables behind ITSVariable. Every member is abstract, so
    /// subclasses define the dimension, per-item descriptions, data filling, domain and equality.
    /// Clone may be shallow, because the series are treated as read-only.
    /// </summary>
    public abstract class AbstractTSVariablesGroup : ITSVariable, IEquatable<ITSVariable>, ICloneable
    {
        /// <summary>
        /// The description - can't be null (even if it's empty)
        /// </summary>
        public abstract string Description { get; }
        /// <summary>
        /// A description for an individual component item
        /// </summary>
        public abstract string ItemDescription(int item);
        /// <summary>
        /// How long this data is?
        /// </summary>
        public abstract int Dim { get; }
        /// <summary>
        /// Data for the indicated domain - maximum domain defined by DefinitionDomain
        /// </summary>
        public abstract void Data(TSDomain domain, IList<RC> data, int start);
        /// <summary>
        /// The frequency this data works with
        /// </summary>
        public abstract int DefinitionFrequency { get; }
        /// <summary>
        /// The frequency this data works with - always with copy.
        /// </summary>
        public abstract TSDomain DefinitionDomain { get; }
        /// <summary>
        /// Is this data included in the domain - assuming that it can be.
        /// </summary>
        public abstract bool IsSignificant(TSDomain domain);
        /// <summary>
        /// Just to look up the ComponentType for something
        /// </summary>
        public abstract ComponentType Component { get; }
        /// <summary>
        /// Must be close to a deep-copy (preferably a deep copy) -- for our purposes,
        /// all of our time series are read only, so we just need a shallow-copy
        /// </summary>
        /// <returns></returns>
        public abstract object Clone();
        /// <summary>
        /// Two variables equal?
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public abstract bool Equals(ITSVariable other);
    }
}
