using System;
using System.Collections.Generic;
using System.Text;

namespace CylaTec.Information
{
    /// <summary>
    /// Structure holding statistical confidences
    /// </summary>
    public class StatisticalTest
    {
        /// <summary>
        /// A description of the test
        /// </summary>
        public readonly string Description;
        /// <summary>
        /// The observed value of the test
        /// </summary>
        public double Value;
        /// <summary>
        /// The observed probability of getting the value as extreme or more extreme than the observed value
        /// </summary>
        public double PValue;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="desc">Description</param>
        /// <param name="val">Value</param>
        /// <param name="pval">P-value</param>
        public StatisticalTest(string desc, double val, double pval)
        {
            Description = desc;
            Value = val;
            PValue = pval;
        }

        /// <summary>
        /// Constructor that constructs from the elements of a stats test
        /// </summary>
        /// <param name="test">The test to be added to the information set</param>
        public StatisticalTest(CylaTec.Stats.Test test)
        {

            // With no distribution, the description is null and the p-value NaN, but the observed
            // value is still copied.
            CylaTec.DStats.IDistribution distrib = test.Distribution;
            if (distrib != null)
            {
                Description = distrib.Description;
                PValue = test.PValue;
            }
            else
            {
                Description = null;
                PValue = Double.NaN;
            }
            Value = test.Value;
        }

        /// <summary>
        /// Display the StatisticalTest information
        /// </summary>
        /// <returns>The information string</returns>
        public override string ToString()
        {

            // Non-finite values display as an empty string; finite ones show four significant
            // digits.
            return CylaTec.Data.DescriptiveStatistics.IsFinite(Value) ? Value.ToString("g4") : String.Empty;
        }
    }

    /// <summary>
    /// Hold a regression variable or an ARIMA Parameter
    /// </summary>
    public class RegItem
    {
        /// <summary>
        /// A description of the item
        /// </summary>
        public readonly string Description;

        /// <summary>
        /// Whether this item is prespecified or not
        /// </summary>
        public readonly bool Prespecified;

        /// <summary>
        /// The value of the coefficient
        /// </summary>
        public readonly double Coefficient;

        /// <summary>
        /// Standard Error of the coefficient
        /// </summary>
        public readonly double StdError;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="desc">Description</param>
        /// <param name="prespecified">Prespecified</param>
        /// <param name="coeff">Coefficient</param>
        /// <param name="err">Standard error</param>
        public RegItem(string desc, bool prespecified, double coeff, double err)
        {
            Description = desc;
            Prespecified = prespecified;
            Coefficient = coeff;
            StdError = err;
        }

        /// <summary>
        /// Display the item
        /// </summary>
        /// <returns>The string value of the item</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            if (Description != null)
                sb.Append(Description).Append(':');

            sb.Append(Coefficient.ToString("f3"));
            // A zero standard error leaves out the bracketed t-ratio, which avoids an infinite or
            // NaN quotient. Example: 0.5 with error 0.25 prints "0.500[2.000]".
            if (StdError != 0.0)
                sb.Append('[').Append((Coefficient / StdError).ToString("f3")).Append(']');

            return sb.ToString();
        }
    }

    /// <summary>
    /// An item of information to be added to a set
    /// </summary>
    /// <typeparam name="S">The type of information to be represented.</typeparam>
    public class Information<S>
    {
        /// <summary>
        /// The name to be given to the information
        /// </summary>
        public readonly string Name;
        /// <summary>
        /// The value to be saved
        /// </summary>
        public readonly S Value;

        /// <summary>
        /// -1 for items created by callers. Select fills it with the insertion index so results can
        /// be sorted by when they were added.
        /// </summary>
        internal readonly long Index;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="name">The name to be given to the information</param>
        /// <param name="value">The value to be saved</param>
        public Information(string name, S value)
        {
            // Names are lower-cased so that all lookups ignore case; a null name throws.
            Name = name.ToLower();
            Value = value;
            Index = -1;
        }

        internal Information(string name, S value, long idx)
        {
            Name = name.ToLower();
            Value = value;
            Index = idx;
        }

    }

    /// <summary>
    /// Class used to sort Information in the order in which it was added to an InformationSet
    /// </summary>
    /// <typeparam name="S">The type of information to be represented.</typeparam>
    public class InformationSorter<S> : IComparer<Information<S>>
    {
        #region IComparer<Information<S>> Members

        /// <summary>
        /// Compares two information items by their insertion order
        /// </summary>
        public int Compare(Information<S> x, Information<S> y)
        {
            // Orders by insertion index only, so items with the default index -1 all count as
            // equal.
            long idx = x.Index;
            return idx.CompareTo(y.Index);
        }

        #endregion
    }

    /// <summary>
    /// A container of InformationSets
    /// </summary>
    public class InformationSet
    {
        /// <summary>
        /// The name of the information that contains the errors
        /// </summary>
        public const string ERRORS = "errors";
        /// <summary>
        /// The name of the information that contains the warnings
        /// </summary>
        public const string WARNINGS = "warnings";        

        #region Private Data Members
        /// <summary>
        /// Keys are always lower-case names. Each value carries a global counter so the original
        /// insertion order can be recovered.
        /// </summary>
        private Dictionary<string, IndexedObject> information = new Dictionary<string, IndexedObject>();

        internal struct IndexedObject
        {
            internal readonly long Index;
            internal readonly object Obj;
            /// <summary>
            /// Shared by every InformationSet and not synchronized, so the indexes order entries
            /// across sets but are unique only under single-threaded use.
            /// </summary>
            internal static long CurIndex = 0;
                       
            internal IndexedObject(object obj)
            {
                Index = CurIndex++;                
                Obj = obj;
            }
        }

        internal struct IndexedName : IComparable<IndexedName>
        {
            internal readonly long Index;
            internal readonly string Name;
            internal IndexedName(long idx, string name)
            {
                Index = idx;                
                Name = name;
            }

            #region IComparable<IndexedName> Members

            public int CompareTo(IndexedName other)
            {
                return Index.CompareTo(other.Index);
            }
            #endregion
        }

        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public InformationSet()
        {            
        }

        /// <summary>
        /// Adds an information element to the information set
        /// If the element name already exists in the information set, the element is ignored.
        /// </summary>
        /// <typeparam name="S">The base type for this Information object</typeparam>
        /// <param name="name">The name of the information</param>
        /// <param name="info">The information</param>
        /// <returns>True if Information added. False otherwise.</returns>
        public bool Add<S>(string name, S info)
        {
            return this.Add<S>(new Information<S>(name, info));
        }

        /// <summary>
        /// Adds an information item to the information set
        /// If the element name already exists in the information set, the element is ignored.
        /// </summary>
        /// <typeparam name="S">The base type of the Information object</typeparam>
        /// <param name="info">The information to add</param>
        /// <returns>True if Information added. False otherwise.</returns>
        public bool Add<S>(Information<S> info)
        {
            // Null values are rejected, and so are duplicate names, which leaves the first value
            // in place.
            if (info == null || info.Value == null)
                return false;
            if (information.ContainsKey(info.Name))
                return false;

            information.Add(info.Name, new IndexedObject(info.Value));
            return true;
        }

        /// <summary>
        /// Adds an information element to the information set, overwriting rather than adding if already there
        /// </summary>
        /// <typeparam name="S">The base type of the Information object</typeparam>
        /// <param name="name">The name under which to save the information</param>
        /// <param name="info">The information to save if the key doesn't exist.</param>
        /// <returns>True if Information added or over-written. False otherwise</returns>
        public bool Set<S>(string name, S info)
        {
            string key = name.ToLower();
            IndexedObject obj;

            if (information.TryGetValue(key, out obj))
            {
                // Overwriting is refused only when the existing value is of a different type. A
                // replaced entry gets a new index, which moves it to the end of the insertion
                // order.
                if (!(obj.Obj is S))
                    return false;
            }
            information[key] = new IndexedObject(info);
            return true;
        }

        /// <summary>
        /// The names of the containing information/subsets
        /// </summary>
        public string[] Content
        {
            get
            {
                IndexedName[] info = new IndexedName[information.Count];
                int cnt = 0;
                
                foreach (KeyValuePair<string,IndexedObject> kvp in information)
                {
                    info[cnt++] = new IndexedName(kvp.Value.Index, kvp.Key);
                }

                // Sorting by IndexedName's index returns the names in the order they were
                // inserted.
                Array.Sort(info);

                string[] infoNames = new string[info.Length];
                for (int i = 0; i < info.Length; ++i)
                    infoNames[i] = info[i].Name;
                return infoNames;
            }
        }

        /// <summary>
        /// Get the information add to this InformationSet
        /// </summary>
        /// <typeparam name="S">The subtype of the Information object</typeparam>
        /// <param name="name">The name of the information to get</param>
        /// <returns>The requested information</returns>
        public Information<S> Get<S>(string name)
        {
            string key = name.ToLower();
            IndexedObject obj;

            if (information.TryGetValue(key, out obj))
            {
                // A name that exists but holds a value of another type returns null, just like a
                // missing name.
                if(obj.Obj is S)
                    return new Information<S>(key,(S)obj.Obj);                    
            }

                return null;                      
        }

        /// <summary>
        /// Returns the information under the given name creating a new information/subset if required.
        /// </summary>
        /// <param name="name">The information/sub set name</param>
        /// <returns>The requested sub information set - this new empty set if created</returns>
        public InformationSet SubSet(string name)
        {
            string key = name.ToLower();
            IndexedObject obj;

            if (information.TryGetValue(key, out obj))
            {

                // A name taken by a non-set value returns null instead of replacing it.
                if (!(obj.Obj is InformationSet))
                    return null;

                return (InformationSet)obj.Obj;
            }

            InformationSet info = new InformationSet();
            information.Add(key, new IndexedObject(info));
            return info;
        }

        /// <summary>
        /// Returns the Information given a name or null if that information does not exist
        /// </summary>
        /// <param name="name">The name of the Information subset</param>
        /// <returns>The Information subset</returns>
        public InformationSet GetSubSet(string name)
        {
            string key = name.ToLower();
            IndexedObject obj;

            if (information.TryGetValue(key, out obj))
            {

                if (!(obj.Obj is InformationSet))
                    return null;

                return (InformationSet)obj.Obj;
            }

            return null;
        }

        /// <summary>
        /// Removes an information of the given name
        /// </summary>
        /// <param name="name">The information to remove</param>
        public void Remove(string name)
        {
            string key = name.ToLower();
            if (information.ContainsKey(key))
                information.Remove(key);
        }

        /// <summary>
        /// Returns a list of all information of the requested type. The returned information is shallow.
        /// </summary>
        /// <typeparam name="S">The type of Information to return</typeparam>
        /// <returns>The requested values</returns>
        public IList<Information<S>> Select<S>()
        {
            List<Information<S>> info = new List<Information<S>>();

            foreach (KeyValuePair<string, IndexedObject> kvp in information)
            {
                if (kvp.Value.Obj is S)
                    info.Add(new Information<S>(kvp.Key, ((S)kvp.Value.Obj), kvp.Value.Index));
            }

            info.Sort(new InformationSorter<S>());
            return info;
        }

        /// <summary>
        /// Returns a list of all information of the requested type with the specified name. The requested information is shallow
        /// </summary>
        /// <typeparam name="S">The type of Information to return</typeparam>
        /// <param name="wc">The wild card</param>
        /// <returns>The requested values</returns>
        public IList<Information<S>> Select<S>(string wc)
        {
            List<Information<S>> info = new List<Information<S>>();
            
            foreach (KeyValuePair<string, IndexedObject> kvp in information)
            {
                if (kvp.Value.Obj is S)
                {
                    if (WildCompare(wc, kvp.Key))
                        info.Add(new Information<S>(kvp.Key, ((S)kvp.Value.Obj),kvp.Value.Index));
                }
            }

            info.Sort(new InformationSorter<S>());
            return info;
        }

        /// <summary>
        /// Clears all information from this InformationSet
        /// </summary>
        public void Clear()
        {
            information.Clear();
        }

        /// <summary>
        /// Search sub sets for the requested set
        /// </summary>
        /// <typeparam name="S">The type of Information object to return</typeparam>
        /// <param name="names">The sets to follow</param>
        /// <returns>The requested value. Null if not found or information type is incorrect type</returns>
        public Information<S> Search<S>(string[] names)
        {
            InformationSet set = this;
            // Every name but the last is a subset to step into; the last is looked up in the final
            // set. Subset names are not created on the way.
            for (int i = 0; i < names.Length-1;++i)
            {
                set = set.GetSubSet(names[i]);
                if (set == null)
                    return null;
            }
            return set.Get<S>(names[names.Length - 1]);
        }

        /// <summary>
        /// Search sub sets for the requested set
        /// </summary>
        /// <typeparam name="S">The type of Information object to return</typeparam>
        /// <param name="fullName">The sets to follow</param>
        /// <returns>The requested value. Null if not found or information type is incorrect type</returns>
        public Information<S> Search<S>(string fullName)
        {
            // A dotted path like "a.b.c" gets the value c inside subset b inside subset a.
            string[] names = fullName.Split(new char[] { '.' });
            return Search<S>(names);
        }

        /// <summary>
        /// Search the information set for the requested information. Search only goes one level deep and then it does a depth first search
        /// </summary>
        /// <typeparam name="S">The type of Information object to return</typeparam>
        /// <param name="name">The name to search for</param>
        /// <returns>The first requested value. Null if not found</returns>
        public Information<S> DeepSearch<S>(string name)
        {
            string key = name.ToLower();
            IndexedObject item;


            if (information.TryGetValue(key,out item))
            {
                // A local match of the wrong type ends the search with null; subsets are not
                // searched.
                if (item.Obj is S)
                    return new Information<S>(key, ((S)item.Obj));
                else
                    return null;
            }

            IList<Information<InformationSet>> subsets = this.Select<InformationSet>();

            // Subsets are searched depth first in insertion order, and the first match wins.
            if (subsets.Count == 0)
                return null;

            foreach (Information<InformationSet> iss in subsets)
            {
                Information<S> issinfo = iss.Value.DeepSearch<S>(key);
                if (issinfo != null)
                    return issinfo;
            }

            return null;            
        }

        /// <summary>
        /// Creates a dictionary with the structure of this information set
        /// </summary>
        public IList<string> Dictionary
        {
            get
            {
                List<string> items = new List<string>();
                string prefix = null;
                FillDictionary(prefix, items);
                return items;
            }
        }

        /// <summary>
        /// Fills the specified dictionary object with this info set
        /// </summary>
        /// <param name="prefix">The prefix to prepend to the name to indicate place in the hierarchy</param>
        /// <param name="items">The dictionary to be filled</param>
        public void FillDictionary(string prefix, List<string> items)
        {
            List<IndexedName> infoItems = new List<IndexedName>();
            List<IndexedName> sub = new List<IndexedName>();
                                    

            foreach (KeyValuePair<string, IndexedObject> kvp in information)
            {
                if (kvp.Value.Obj is InformationSet)
                    sub.Add(new IndexedName(kvp.Value.Index, kvp.Key));
                else
                    infoItems.Add(new IndexedName(kvp.Value.Index, kvp.Key));
            }

            // Plain items are listed before subsets at each level, and each group is kept in
            // insertion order.
            infoItems.Sort();
            sub.Sort();

            foreach (IndexedName name in infoItems)
            {
                items.Add(String.IsNullOrEmpty(prefix) ? name.Name : prefix + name.Name);
            }

            foreach (IndexedName name in sub)
            {
                string p = String.IsNullOrEmpty(prefix) ? name.Name : prefix + name.Name;
                // Child names are shown with dotted prefixes, e.g. "a.b" for item b in subset a.
                p += ".";
                InformationSet infoSet = GetSubSet(name.Name);
                if (infoSet != null)
                    infoSet.FillDictionary(p, items);
            }
        }

        /// <summary>
        /// Tests if the given string is a wild card match of another string
        /// </summary>
        /// <param name="wString">The string to use as a search string</param>
        /// <param name="curString">The string being compared</param>
        /// <returns>True if match. False otherwise</returns>
        public static bool WildCompare(string wString,string curString)
        {
            // A null pattern matches everything. '*' matches any run of characters and '?' matches
            // exactly one. The comparison is case-sensitive, but stored keys are lower-case.
            if (wString == null)
                return true;

            int wPtr = 0;
            int curPtr = 0;
            int wLen = wString.Length;
            int curLen = curString.Length;

            // Start by comparing from the beginning of the strings until we 
            // reach the first wildcard..
            for (; curPtr < curLen && wPtr < wLen && wString[wPtr] != '*'; curPtr++, wPtr++)
            {
                if ((wString[wPtr] != curString[curPtr]) && (wString[wPtr] != '?'))
                    return false;
            }

            // ..Now perform the actual wildcard search..
            int startPtr = 0;
            int wNextAttempt = 0;

            while (curPtr < curLen)
            {
                // If we have reached the end of the wild card string then we can stop processing..
                if (wPtr == wLen)
                    return false;

                if (wString[wPtr] == '*')
                {
                    // If we are at the end of the string then we are done..
                    if (++wPtr == wLen)
                        return true;

                    // Ok we found a wildcard and we are not at the end of the string yet..
                    startPtr = wPtr;
                    wNextAttempt = curPtr + 1;
                }
                else
                {
                    if ((wString[wPtr] == curString[curPtr]) || (wString[wPtr] == '?'))
                    {
                        wPtr++;
                        curPtr++;
                    }
                    else
                    {
                        // rewind back to where the wildcard was found and start searching from there..
                        wPtr = startPtr;
                        // Moves the match start one character on past the last '*' and tries
                        // again.
                        curPtr = wNextAttempt++;
                    }
                }
            }

            // The last few characters are wild..
            for (; wPtr < wLen && wString[wPtr] == '*'; wPtr++)
                ;

            // Trailing '*' characters may match nothing, e.g. "ab*" matches "ab".
            return wPtr == wLen;
        }

        /// <summary>
        /// Gets all of the warnings stored in this InformationSet as well as in all sub InformationSets
        /// </summary>
        public IList<string> AllWarnings
        {
            get
            {
                List<string> warnings = new List<string>();
                // Only a string[] stored under "warnings" is collected; a value of another type
                // under that name is ignored.
                Information<string []> info = Get<string[]>(WARNINGS);
                if (info != null)
                    warnings.AddRange(info.Value);

                IList<Information<InformationSet>> sub = this.Select<InformationSet>();

                foreach (Information<InformationSet> ss in sub)
                {
                    // Subsets are walked recursively, so warnings come from this level first, then
                    // from each subset in insertion order.
                    warnings.AddRange(ss.Value.AllWarnings);
                }                
                               
                return warnings;
            }
        }

        /// <summary>
        /// Gets the array of errors from this InformationSet as well as all InformationSets within it
        /// </summary>
        public IList<string> AllErrors
        {
            get
            {
                List<string> errors = new List<string>();
                Information<string[]> info = Get<string[]>(ERRORS);
                if (info != null)
                    errors.AddRange(info.Value);

                IList<Information<InformationSet>> sub = this.Select<InformationSet>();

                foreach (Information<InformationSet> ss in sub)
                {
                    errors.AddRange(ss.Value.AllErrors);
                }

                return errors;
            }
        }
    }
}
