using System;
using System.Collections.Generic;

namespace CylaTec.TimeSeries.SimpleTS.Series
{

    /// <summary>
    /// Represents a workspace where calculations are done.
    /// </summary>
    public class TSWorkspace
    {
        /// <summary>
        /// Set by every successful change to the list; the only way it is cleared is through
        /// IsDirty.
        /// </summary>
        private bool m_bDirty;
        private bool m_bRead;

        /// <summary>
        /// Creates an empty workspace.
        /// </summary>
        public TSWorkspace() {}

        /// <summary>
        /// Creates a workspace containing the provided collection of TS collections.
        /// </summary>
        public TSWorkspace(System.Collections.Generic.IList<TSCollection> coll)
        {
            // Copies the elements into a private list; later changes to the list passed in are not
            // seen here.
            this.m_tsdata.AddRange(coll);
        }

        /// <summary>
        /// Returns the underlying collection of collections of TS.
        /// </summary>
        public System.Collections.Generic.IList<TSCollection> Elements()
        {
            // Callers get a read-only view, so changes must go through Add, RemoveTsCollection and
            // Clear, which respect IsReadOnly and set the dirty flag.
            return this.m_tsdata.AsReadOnly();
        }

        /// <summary>
        /// Appends the content of a collection at the end of the workspace. This method returns the 
        /// index of the added elements.
        /// </summary>
        public int Add(TSCollection collection)
        {
            // A read-only workspace rejects the addition and returns -1 instead of an index.
            if (this.m_bRead)
            {
                return -1;
            }

            this.m_tsdata.Add(collection);
            this.m_bDirty = true;

            // index of the added elements
            return this.m_tsdata.Count - 1;
        }

        /// <summary>
        /// The number of TS collections in the workspace.
        /// </summary>
        public Int32 Count { get { return this.m_tsdata.Count; } }

        /// <summary>
        /// Remove the speified collection from the workspace.
        /// </summary>
        public void RemoveTsCollection(TSCollection coll)
        {
            if (this.m_bRead)
            {
                return;
            }

            // Removal uses the collection's equality; if the collection is absent nothing is
            // removed, yet the workspace is still marked dirty.
            this.m_tsdata.Remove(coll);
            this.m_bDirty = true;

        }


        /// <summary>
        /// Empty the workspace.
        /// </summary>
        public void Clear()
        {
            if (this.m_bRead)
            {
                return;
            }
            // Clearing an empty workspace does not mark it dirty.
            if (this.m_tsdata.Count > 0)
            {
                this.m_tsdata.Clear();
                this.m_bDirty = true;
            }
        }

        /// <summary>
        /// Returns the element of the workspace located at position ipos of the collection located
        /// at collection coll.
        /// </summary>
        public TS Get(int icoll, int ipos)
        {

            // Out-of-range indices on either level give null rather than an exception.
            if (icoll < 0 || icoll >= this.m_tsdata.Count ||
                ipos < 0 || ipos >= this.m_tsdata[icoll].Count)
            {
                return null;
            }

            return this.m_tsdata[icoll][ipos];
        }

        /// <summary>
        /// Returns the collection located at position icoll.
        /// </summary>
        public TSCollection Get(int icoll)
        {

            if (icoll < 0 || icoll >= this.m_tsdata.Count)
            {
                return null;
            }

            return this.m_tsdata[icoll];
        }

        /// <summary>
        /// Determines if a workspace was modified.
        /// </summary>
        public bool IsDirty
        {
            get { return this.m_bDirty; }
            set { this.m_bDirty = value; }
        }

        /// <summary>
        /// Determines if a workspace is readonly (the operation on workspace are ignored wehn the value is true).
        /// </summary>
        public bool IsReadOnly
        {
            get { return this.m_bRead; }
            set { this.m_bRead = value; }
        }

        /// <summary>
        /// Determines if the worskpace contains a collection of a certain name.
        /// </summary>
        public bool Contains(System.String name)
        {
            foreach (TSCollection coll in this.m_tsdata)
            {
                // Compares by moniker name only; a null name matches a collection with a null
                // name.
                if (coll.Moniker.Name == name)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The name of the workspace.
        /// </summary>
        public String Name
        {
            set { this.m_name = value; }
            get { return this.m_name; }
        }

        private string m_name;
        private List<TSCollection> m_tsdata = new List<TSCollection>();
    }
}
