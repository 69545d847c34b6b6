using System;
using System.Collections.Generic;
using System.Linq;

namespace TSProviders {
    /// <summary>
    /// Interface for a Data Source identifier.
    /// </summary>
    public interface Id : IEquatable<Id>, IComparable<Id>, IEnumerable<string> {
        /// <summary>
        /// The path element at the given index.
        /// </summary>
        string this[int index] { get; }

        /// <summary>
        /// Is the id at this level? I.E the last element has this index and is not null or empty.
        /// </summary>
        /// <param name="index">Index.</param>
        /// <returns>Is at this level.</returns>
        bool Is(int index);

        /// <summary>
        /// Returns a new instance which is either a copy of this, onto it appended all values from there.
        /// </summary>
        /// <param name="arg1">Extendsions.</param>
        /// <param name="args">N extendsions</param>
        /// <returns>A copy of this extended with elements there.</returns>
        Id Extend(String arg1, params String[] args);

        /// <summary>
        /// If <see cref="Count"/> > 0; the new instances is a copy of this with the last element removed.
        /// </summary>
        /// <returns>Parent or null.</returns>
        Id Parent();

        /// <summary>
        /// The last string. Null if path length is 0.
        /// </summary>
        /// <returns>Last parameter.</returns>
        String Tail();

        /// <summary>
        /// The text form of the id.
        /// </summary>
        string ToString();
        /// <summary>
        /// The chain of ids from the first path element down to this one.
        /// </summary>
        Id[] Path();
        /// <summary>
        /// The number of path elements.
        /// </summary>
        int Count { get; }
    }
}
