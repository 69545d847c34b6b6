using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace CylaTec.Design
{
    /// <summary>
    /// Manages unique non ambigus unique link between a string and an object
    /// instance. The goal here is to safely enumarate all possible variables. If
    /// an object implements equals() differently than identity operator "==" and more
    /// than one variable points to the same instance this class won't handle it properly.
    /// 
    /// The design pattern coupling with this class had to top off those proberbleme. Simple
    /// ambiguity and security. There shall not be any null variables as acceptable obects.
    /// A Null pointer should not be received by it.
    /// </summary>
    /// <remarks>
    /// No memory management has been forseen for the object
    /// instances. The strings are almost immortal and should
    /// point to constant short strings variables.
    /// </remarks>
    public class NameManager<T> where T : class
    {
        /// <summary>
        /// Private indicator of dirty properties.
        /// (Something had changed on this object)
        /// </summary>
        private bool m_dirty;

        /// <summary>
        /// Default prefix for variables
        /// (Enables uniqueness of default nominations)
        /// </summary>
        private string PREFIX = "X_";
        //name to object
        private Dictionary<string, T> m_tdic
        = new Dictionary<string, T>();
        //object to name
        private Dictionary<T, NameKey> m_ndic
            = new Dictionary<T, NameKey>();

        /// <summary>
        /// Mapping from variable to integer (lock count)
        /// </summary>
        private Dictionary<string, int> m_locks
            = new Dictionary<string, int>();

        #region Construction and assignment
        /// <summary>
        /// Default constructor. This object is many 2 ways singleton
        /// </summary>
        /// <param name="prefix">
        /// The default prefix for automatical variable nomination
        /// "X_" by default
        /// </param>
        public NameManager(String prefix)
        {
            // The prefix is used unchecked. A null prefix makes names like "1", "2" through string
            // concatenation.
            PREFIX = prefix;
        }
        #endregion

        #region Clearing Methods that arguably need but to be exported
        /// <summary>
        /// Remove all non locked variables
        /// </summary>
        public virtual void Clear()
        {
            // Every member locks m_tdic. This one lock covers both dictionaries and the lock
            // counts, keeping them consistent with each other.
            lock (m_tdic)
            {
                if (m_tdic.Count == 0)
                    //Always clean
                    return;

                if (m_locks.Count == 0)
                {
                    //Clean if no lock
                    m_tdic.Clear();
                    m_ndic.Clear();
                }
                else
                {
                    //not all of them can be locked.
                    String[] s = UnlockedNames();
                    //forall names (which are then unlocked)
                    foreach (String str in s)
                    {
                        //Get the object
                        T var = m_tdic[str];
                        //remove from hash.
                        m_ndic.Remove(var);
                        m_tdic.Remove(str);
                    }
                }

                //push the dirty.
                m_dirty = true;
            }
        }

        /// <summary>
        /// Lock a variable
        /// </summary>
        /// <remarks>
        /// Check that the variable exists.
        /// </remarks>
        public virtual void Lock(String name)
        {
            lock (m_tdic)
            {
                if (!m_tdic.ContainsKey(name))
                    throw new BaseException("CylaTec", "Unknown name");

                int c = 0;
                // Locks are counted. A name locked twice needs two Unlock(name) calls before it
                // can be removed or renamed.
                if (!m_locks.TryGetValue(name, out c))
                {
                    //not locked yet
                    m_locks.Add(name, 1);
                }
                else
                {
                    //locked many times
                    m_locks[name] = c + 1;
                }
            }
        }

        /// <summary>
        /// Unlocks a variable.
        /// </summary>
        public virtual void Unlock(String name)
        {
            lock (m_tdic)
            {
                if (!m_tdic.ContainsKey(name))
                    throw new BaseException("CylaTec", "Unknown name");

                int c = 0;
                // Unlocking a name that is not locked does nothing. A count of one removes the
                // entry, so IsLocked only reports true while the count is above zero.
                if (m_locks.TryGetValue(name, out c))
                {
                    //locked more than once
                    if (c == 1)
                        m_locks.Remove(name);
                    else
                        m_locks[name] = c - 1;
                }
            }
        }

        /// <summary>
        /// Unlocks all variables
        /// </summary>
        public virtual void Unlock()
        {
            lock (m_tdic)
            {
                // Every lock count is dropped at once, whatever its value.
                m_locks.Clear();
            }
        }

        /// <summary>
        /// Checks for locked variables
        /// </summary>
        public virtual bool IsLocked(String name)
        {
            lock (m_tdic)
            {
                return m_locks.ContainsKey(name);
            }
        }
        #endregion

        /// <summary>
        /// Easy output for variables
        /// </summary>
        public virtual IList<T> Variables()
        {
            lock (m_tdic)
            {
                // The array is a snapshot. Later changes to the registry do not show in it.
                return m_tdic.Values.ToArray();
            }
        }

        /// <summary>
        /// Count of variables
        /// </summary>
        public virtual int Count
        {
            get 
            {
                lock (m_tdic)
                {
                    return m_tdic.Count;
                }
            }
        }

        #region Indexer methods
        /// <summary>
        /// Indexer method. Returns the variable associated with the name.
        /// </summary>
        public virtual T this[String name]
        {
            get 
            {
                T var;
                lock (m_tdic)
                {
                    if (m_tdic.TryGetValue(name, out var))
                        return var;
                    else
                        return null;
                }
            }
        }

        /// <summary>
        /// Indexer method. Returns the name associated with an objet
        /// instance
        /// </summary>
        public virtual String this[T obj]
        {
            get 
            { 
                NameKey key;
                lock (m_tdic)
                {
                    if (m_ndic.TryGetValue(obj, out key))
                        return key.name;
                    else
                        return null;
                }
            }
        }

        /// <summary>
        /// Change the name of a variable.
        /// </summary>
        /// <param name="item">The already initialized name</param>
        /// <param name="newname">The new name to be assigned</param>
        /// <returns>False if name change is not successful</returns>
        public virtual bool Rename(String item, String newname)
        {
            T obj;
            lock (m_tdic)
            {
                // A rename to the current name also fails, because the new name is already taken.
                if (m_tdic.ContainsKey(newname))
                    //name already taken
                    return false;

                if (m_locks.ContainsKey(item))
                    //locked objects cannot be renamed
                    return false;

                //check if name exists
                if (!m_tdic.TryGetValue(item, out obj))
                    return false;

                //Remove old link
                m_tdic.Remove(item);
                //Add new name
                m_tdic.Add(newname, obj);
                //Modify reversed hasher
                m_ndic[obj] = new NameKey(newname);
                //dirty the datas'
                m_dirty = true;
            }
            return true;
        }

        /// <summary>
        /// Sets a variable's name. 
        /// </summary>
        /// <exception cref="BaseException">
        /// If name already belongs to another variable
        /// </exception>
        public virtual void Set(String name, T var)
        {
            T obj;
            NameKey key;
            lock (m_tdic)
            {
                if (m_tdic.TryGetValue(name, out obj))
                {
                    // Rebinding a name to the object it already holds changes nothing. Reference
                    // equality is used here.
                    if (var == obj)
                        //Nothing changed
                        return;

                    //Default exception
                    throw new BaseException("CylaTec", "Name already in use");
                }

                //name not already used
                if (m_ndic.TryGetValue(var, out key))
                {
                    //variable already assigned a name
                    if (m_locks.ContainsKey(key.name))
                        throw new BaseException("CylaTec", "Locked object");

                    //change keys
                    m_tdic.Remove(key.name);

                    //reassign new key
                    m_tdic.Add(name, var);
                    // The NameKey is edited in place, so m_ndic keeps the same entry while
                    // reporting the new name.
                    key.name = name;
                    //dirty
                    m_dirty = true;

                }
                else
                {
                    //new variable, unknown name
                    m_tdic.Add(name, var);
                    m_ndic.Add(var, new NameKey(name));
                    //dirty
                    m_dirty = true;
                }
            }
        }

        /// <summary>
        /// Returns the next unused variable name. 
        /// </summary>
        /// <remarks>
        /// This function is O(n) withe n the number of variables already assigned.
        /// </remarks>
        public virtual String NextName()
        {
            // Numbering starts at 1 and returns the first gap, so a freed name like X_2 is handed
            // out again. The name is not reserved, so another caller can take it before Set.
            int i = 1;
            String name;
            lock (m_tdic)
            {
                do
                {
                    name = PREFIX + i.ToString();
                    ++i;
                }
                while (m_tdic.ContainsKey(name));
            }
            return name;
        }
        #endregion

        #region Document methods
        /// <summary>
        /// Checks if name is taken
        /// </summary>
        public virtual bool Contains(String name)
        {
            lock (m_tdic)
            {
                return m_tdic.ContainsKey(name);
            }
        }

        /// <summary>
        /// Checks if the object instance has a name
        /// </summary>
        public virtual bool Contains(T obj)
        {
            lock (m_tdic)
            {
                return m_ndic.ContainsKey(obj);
            }
        }

        /// <summary>
        /// Will remove the binding between this name and it's object instance
        /// iff the object isn't locked.
        /// </summary>
        public virtual bool Remove(String name)
        {
            T obj;
            lock (m_tdic)
            {
                // A locked name is refused before the lookup, so an unknown locked name also gives
                // false.
                if (m_locks.ContainsKey(name))
                    return false;
                if (!m_tdic.TryGetValue(name, out obj))
                    return false;
                m_tdic.Remove(name);
                m_ndic.Remove(obj);
                m_dirty = true;
            }
            return true;
        }

        /// <summary>
        /// Will remove the binding name-objectInstance iff object isn't locked
        /// </summary>
        public virtual bool Remove(T obj)
        {
            NameKey key;
            lock (m_tdic)
            {
                lock (m_tdic)
                {
                    if (!m_ndic.TryGetValue(obj, out key))
                        return false;
                    if (m_locks.ContainsKey(key.name))
                        return false;
                    m_tdic.Remove(key.name);
                    m_ndic.Remove(obj);
                    m_dirty = true;
                }
            }
            return true;
        }
        #endregion

        #region Sets' of names
        /// <summary>
        /// Returns the sorted list of names taken the the document
        /// </summary>
        public virtual String[] Names()
        {
            String[] names;
            lock (m_tdic)
            {
                // The lookup runs over m_ndic rather than m_tdic. Both dictionaries are kept in
                // step, so they hold the same names.
                names = NameKey.Sort(m_ndic.Values);
            }
            return names;
        }

        /// <summary>
        /// Returns the sorted list of unlocked names
        /// </summary>
        public virtual String[] UnlockedNames()
        {
            lock (m_tdic)
            {
                System.Collections.Generic.List<NameKey> v
                    = new System.Collections.Generic.List<NameKey>();
                foreach (NameKey key in m_ndic.Values)
                {
                    if (!m_locks.ContainsKey(key.name))
                        v.Add(key);
                }
                return NameKey.Sort(v);
            }
        }
        #endregion

        #region Dirty properties
        /// <summary>
        /// Dirty property. 
        /// 
        /// If the object was modifiend by an add or remove of a name, this property will
        /// be set to true. It's used mainly for document saving operations.
        /// </summary>
        public virtual bool IsDirty
        {
            // This flag is read and reset without taking the lock.
            get { return m_dirty; }
        }

        /// <summary>
        /// Unsets the dirty property by forcing it to false. Should be done after save has completed
        /// successfully.
        /// </summary>
        public virtual void ResetDirty()
        {
            m_dirty = false;
        }
        #endregion
    }
}
