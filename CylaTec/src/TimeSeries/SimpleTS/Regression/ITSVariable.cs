using System;
using System.Collections.Generic;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.Data;

namespace CylaTec.TimeSeries.SimpleTS.Regression
{
    /// <summary>
    /// Inherits ICloneable, whose Clone returns object and needs a cast.
    /// </summary>
    public interface ITSVariable : IEquatable<ITSVariable>, ICloneable
    {
        int DefinitionFrequency { get; }
        TSDomain DefinitionDomain { get; }

        /// <summary>
        /// Takes the domain as an argument, so the answer can differ between domains.
        /// </summary>
        bool IsSignificant(TSDomain domain);

        /// <summary>
        /// Returns the number of components (that are to be included in the regression) of the variable.
        /// </summary>
        int Dim { get;}

        /// <summary>
        /// Some text that describes the variable.
        /// </summary>
        string Description { get;}

        /// <summary>
        /// Returns the textual representation of the idx'th regression component of this variable.
        /// </summary>
        string ItemDescription(int idx);

        /// <summary>
        /// Fills the regression components of the variable for the given domain.
        /// </summary>
        /// <param name="domain">The domain that shall be considered.</param>
        /// <param name="data">The buffers that receive the components.</param>
        /// <param name="start">The index of the first buffer to fill.</param>
        void Data(TSDomain domain, IList<RC> data, int start);

        ComponentType Component { get; }
    }
}
