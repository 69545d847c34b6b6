/*
 * Holds an id as an array of string elements together with the aggregator that writes them as one
 * string. From and Parse build ids. Extend, Parent and Path derive new ids that keep the same
 * aggregator, and ToString writes the elements through it. Equals, GetHashCode and CompareTo look
 * only at the elements and never at the aggregator, so two ids written in different formats can
 * still be equal.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace TSProviders {
    /// <summary>
    /// An id made of a list of path elements, written as one string by an aggregator (an
    /// IStringHandler's Aggregate) and read back by the matching splitter. Two ids are equal when
    /// their elements are.
    /// </summary>
    public sealed class LinearId : Id {
        /// <summary>
        /// This aggregator is passed on to every derived id, so they all write in the same format.
        /// </summary>
        private readonly Func<string[], string> aggregate;
        private readonly string[] items;

        private LinearId(Func<string[], string> aggregate, string[] items) {
            this.aggregate = aggregate;
            this.items = items;
        }

        public static LinearId From(Func<string[], string> aggregate, string arg1, params string[] args) {
            return new LinearId(aggregate, ArrayHelper.Join(arg1, args));
        }

        /// <summary>
        /// Throws when the input can't be split.
        /// </summary>
        public static LinearId Parse(Func<string, string[]> split, Func<string[], string> aggregate, string input) {
            // Parse has no null or empty check, so an input that splits into zero elements gives
            // an empty id here.
            return new LinearId(aggregate, split(input));
        }

        public static bool TryParse(Func<string, string[]> split, Func<string[], string> aggregate, string input, out LinearId result) {
            // Result stays null on a null input and after an exception. When the split gives zero
            // elements the method returns false, but result holds that empty id.
            result = null;
            if (input == null)
                return false;
            try {
                result = Parse(split, aggregate, input);
                return result.Count > 0;
            } catch {
                result = null;
                return false;
            }
        }

        public string this[int index] {
            get { return items[index]; }
        }

        public int Count {
            get { return items.Length; }
        }

        public bool Is(int index) {
            // This is true only for the last index when its text is non-empty. For ["a","b"],
            // Is(1) is true and Is(0) is false. An index past the end returns false without
            // reading the array.
            return index == items.Length - 1 && !string.IsNullOrEmpty(items[index]);
        }

        public Id Extend(string arg1, params string[] args) {
            return new LinearId(aggregate, ArrayHelper.Join(items, arg1, args));
        }

        public Id Parent() {
            // An empty id has no parent and gives null. Otherwise the parent is built from
            // ArrayHelper.Sub over the first Count-1 elements, so a one-element id gives an empty
            // id, not null.
            return items.Length == 0 ? null : new LinearId(aggregate, ArrayHelper.Sub(items, 0, items.Length - 1));
        }

        public string Tail() {
            return items.Length == 0 ? null : items[items.Length - 1];
        }

        public Id[] Path() {
            Id[] path = new Id[items.Length];
            // Entry i is built from Sub(items, 0, i+1), so the entries run from the first element
            // alone up to the whole id.
            for (int i = 0; i < path.Length; i++)
                path[i] = new LinearId(aggregate, ArrayHelper.Sub(items, 0, i + 1));
            return path;
        }

        public override string ToString() {
            return aggregate(items);
        }

        public bool Equals(Id other) {
            // Count is compared first; SequenceEqual then compares the strings case-sensitively
            // and ordinally, in order, against any Id implementation.
            return other != null && other.Count == Count && this.SequenceEqual(other);
        }

        public override bool Equals(object obj) {
            return Equals(obj as Id);
        }

        public override int GetHashCode() {
            // Elements are hashed in order and a null element counts as 0, so two LinearIds that
            // are Equal get the same hash.
            int hash = 17;
            foreach (string s in items)
                hash = hash * 31 + (s == null ? 0 : s.GetHashCode());
            return hash;
        }

        /// <summary>
        /// Element by element (ordinal); a prefix comes first.
        /// </summary>
        public int CompareTo(Id other) {
            if (other == null)
                return 1;
            // Only the shared length is compared element by element; if that part is equal, the
            // shorter id sorts first. For example, [a] before [a,b] gives a negative result, and
            // [b] against [a,b] is positive at the first element.
            int n = Math.Min(Count, other.Count);
            for (int i = 0; i < n; i++) {
                int c = string.CompareOrdinal(items[i], other[i]);
                if (c != 0)
                    return c;
            }
            return Count.CompareTo(other.Count);
        }

        public IEnumerator<string> GetEnumerator() {
            return ((IEnumerable<string>)items).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }
    }
}
