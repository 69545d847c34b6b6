/*
 * Exposes the SimpleTS time series library to COM callers through the ITS* interfaces: series
 * data, named series, collections, workspaces, name-keyed dictionaries, calendars, regression
 * variables, contexts, a factory, an observation collector, a table and an aggregator. Each
 * wrapper keeps one library object in a private field and forwards interface calls to it, wrapping
 * any library object it returns in a new wrapper. Static Create and Fill methods go the other way:
 * they read an interface value and build or fill library objects, so data from any ITS*
 * implementation can reach the library. TSData.Create is the shared entry point for incoming
 * series data, and most other converters call it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

using NBTP = CylaTec.TimeSeries.SimpleTS;
using NBTPC = CylaTec.TimeSeries.SimpleTS.Calendars;
using NBTPD = CylaTec.TimeSeries.SimpleTS.Data;
using NBTPS = CylaTec.TimeSeries.SimpleTS.Series;
using NBTPR = CylaTec.TimeSeries.SimpleTS.Regression;
using NBT = CylaTec.TimeSeries;

namespace TSSCom
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(ITSData))]
    public class TSData : ITSData
    {
        /// <summary>
        /// The wrapped library series. Every ITSData member reads it or forwards to it, and the
        /// Domain setter replaces it outright.
        /// </summary>
        private NBTPD.TSData m_instance;

        /// <summary>
        /// Reads only Start and Data from the interface, so it accepts any ITSData implementation,
        /// not just this class. A null argument gives null, which TSTable.Insert, TSAggregator and
        /// TSVariableDictionary.Add check for.
        /// </summary>
        public static NBTPD.TSData Create(ITSData data)
        {
            if (data == null)
            {
                return null;
            }
            return new NBTPD.TSData(TSPeriod.Create(data.Start), data.Data);
        }

        public TSData()
        {
            m_instance = new NBTPD.TSData();
        }

        /// <summary>
        /// Stores the given instance as is instead of copying it, so later setters on this wrapper
        /// act on that same object.
        /// </summary>
        public TSData(NBTPD.TSData instance)
        {
            m_instance = instance;
        }


        #region ITSData Members

        int ITSData.Frequency
        {
            get
            {
                return m_instance.Start.Frequency;
            }
        }

        int ITSData.FirstYear
        {
            get
            {
                return m_instance.Start.Year;
            }
        }

        int ITSData.FirstPeriod
        {
            get
            {
                // Turns the zero-based Start.Position into a one-based period number, so Position
                // 0 is reported as period 1.
                return m_instance.Start.Position + 1;
            }
        }

        int ITSData.Length
        {
            get
            {
                return m_instance.Length;
            }
            set
            {
                m_instance.Length = value;
            }
        }

        double ITSData.this[int i]
        {
            get
            {
                return m_instance[i];
            }
            set
            {
                m_instance[i] = value;
            }
        }

        double[] ITSData.Data
        {
            get
            {
                // TSData.Create reads this property to rebuild library data from an interface
                // value.
                return m_instance.Values.InternalStorage();
            }
        }


        ITSPeriod ITSData.Start
        {
            get
            {
                // Each read builds a new TSPeriod wrapper; the setter converts back through
                // TSPeriod.Create.
                return new TSPeriod(m_instance.Start);
            }
            set
            {
                m_instance.Start = TSPeriod.Create(value);
            }
        }

        ITSDomain ITSData.Domain
        {
            get
            {
                return new TSDomain(m_instance.Domain);
            }
            set
            {
                // Builds a fresh object from the domain alone; the previous values are not passed
                // to it.
                m_instance = new NBTPD.TSData(TSDomain.Create(value));
            }
        }

        bool ITSData.IsMissing(int idx)
        {
            return m_instance.Values.IsMissing(idx);
        }

        ITSData ITSData.Abs()
        {
            // This method and the transforms after it wrap whatever the library call returns in a
            // new TSData wrapper.
            return new TSData(m_instance.Abs());
        }

        ITSData ITSData.Chs()
        {
            return new TSData(m_instance.Chs());
        }

        ITSData ITSData.Ln()
        {
            // Ln maps to the library's parameterless Log; the Log member below passes an explicit
            // base instead.
            return new TSData(m_instance.Log());
        }

        ITSData ITSData.Exp()
        {
            return new TSData(m_instance.Exp());
        }

        ITSData ITSData.Log(double lbase)
        {
            return new TSData(m_instance.Log(lbase));
        }

        ITSData ITSData.Pow(double exponent)
        {
            return new TSData(m_instance.Pow(exponent));
        }

        ITSData ITSData.Sqrt()
        {
            return new TSData(m_instance.Sqrt());
        }

        ITSData ITSData.Inv()
        {
            return new TSData(m_instance.Inv());
        }

        ITSData ITSData.MovingMedian(int nperiods, bool centered)
        {
            return new TSData(m_instance.MovingMedian(nperiods, centered));
        }


        /// <summary>
        /// weights is taken by ref to match the interface signature; this method never reassigns
        /// it.
        /// </summary>
        ITSData ITSData.MovingAverage(ref double[] weights, bool centered, bool rescale)
        {
            return new TSData(m_instance.MovingAverage(weights, centered, rescale));
        }


        ITSData ITSData.Delta(int lag, int power)
        {
            return new TSData(m_instance.Delta(lag, power));
        }

        ITSData ITSData.PctVariation(int lag)
        {
            return new TSData( m_instance.PctVariation(lag));
        }

        ITSData ITSData.Index(ITSPeriod refperiod, double refval)
        {
            return new TSData( m_instance.Index(TSPeriod.Create(refperiod), refval));
        }

        ITSData ITSData.Select(ITSPeriodSelection selection)
        {
            return new TSData(m_instance.Select(PeriodSelection.Create(selection)));
        }


        ITSData ITSData.Update(ITSData newts)
        {
            // The argument is converted with Create before being handed to the library's Update.
            return new TSData(m_instance.Update(Create(newts)));

        }

        ITSData ITSData.FitToDomain(ITSDomain newdomain)
        {
            return new TSData(m_instance.FitToDomain(TSDomain.Create(newdomain)));
        }

        ITSData ITSData.CleanExtremities()
        {
            return new TSData(m_instance.CleanExtremities());
        }

        ITSData ITSData.ChangeFrequency(int newfreq, NBT.TSAggregationType type, bool fullperiods)
        {
            return new TSData(m_instance.ChangeFrequency(newfreq, type, fullperiods));
        }

        ITSData ITSData.AddTS(ITSData rts)
        {
            // The four series operations convert the right operand with Create and then use the
            // library's overloaded operators. The scalar versions below apply the same operators
            // with a double.
            return new TSData(m_instance + Create(rts));

        }

        ITSData ITSData.SubtractTS(ITSData rts)
        {
            return new TSData(m_instance - Create(rts));

        }

        ITSData ITSData.MultiplyTS(ITSData rts)
        {
            return new TSData(m_instance * Create(rts));

        }

        ITSData ITSData.DivideTS(ITSData rts)
        {
            return new TSData(m_instance / Create(rts));

        }

        ITSData ITSData.Add(double val)
        {
            return new TSData(m_instance + val);

        }

        ITSData ITSData.Subtract(double val)
        {
            return new TSData(m_instance - val);

        }

        ITSData ITSData.Multiply(double val)
        {
            return new TSData(m_instance * val);

        }

        ITSData ITSData.Divide(double val)
        {
            return new TSData(m_instance / val);
        }

        ITSData ITSData.Clone()
        {
            // Uses the library's copy constructor, so the result wraps a separate object from
            // m_instance.
            return new TSData(new CylaTec.TimeSeries.SimpleTS.Data.TSData(m_instance));
        }

        #endregion

        #region ITSData Members


        ITSData ITSData.MeanCorrected()
        {
            return new TSData( m_instance.MeanCorrected());
        }

        #endregion

        #region ITSData Members


        ITSData ITSData.SeasonalMeanCorrected()
        {
            return new TSData(m_instance.SeasonalMeanCorrected());
        }

        #endregion
    }

    [ComVisible(true)]
    [ClassInterface( ClassInterfaceType.None )]
    [ComDefaultInterface( typeof( ITS ) )]
    public class TS : ITS
    {
        /// <summary>
        /// The wrapped library series, which carries a moniker, metadata and data.
        /// </summary>
        private NBTPS.TS m_instance;

        /// <summary>
        /// Rebuilds a library series from any ITS: it converts the moniker, copies the metadata
        /// entries into a new MetaData, converts the data (a null TSData stays null), and passes
        /// all three to the factory singleton.
        /// </summary>
        internal static NBTPS.TS Create(ITS ts)
        {
            NBTPS.TSMoniker m = TSMoniker.Create(ts.Moniker);
            CylaTec.MetaData meta = new CylaTec.MetaData();
            MetaData.Copy(ts.MetaData,meta);
            var data = TSData.Create((ts.TSData));
            
            return NBTPS.TSFactory.Instance.CreateTS(m, meta, data);
        }


        public TS()
        { m_instance = NBTPS.TSFactory.Instance.CreateTS(new NBTPS.TSMoniker(), new CylaTec.MetaData(), null); }

        internal TS(NBTPS.TS instance)
        {
            m_instance = instance;
        }

        #region ITS Members


        ITSMoniker ITS.Moniker
        {
            // Each getter returns a new wrapper around the current library object.
            get { return new TSMoniker( m_instance.Moniker); }
        }

        IMetaData ITS.MetaData
        {
            get { return new MetaData(m_instance.MetaData); }
        }

        ITSData ITS.TSData
        {
            get
            {
                return new TSData(m_instance.TSData); 
            }
            set
            {
                // The incoming data is converted to a library object before Set stores it on the
                // series.
                m_instance.Set( TSData.Create(value)); 

            }
        }

        #endregion
    }

    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [ComDefaultInterface(typeof(ITSCollection))]
    public class TSCollection : ITSCollection
    {
        /// <summary>
        /// The wrapped library collection of series.
        /// </summary>
        private NBTPS.TSCollection m_instance;

        /// <summary>
        /// A null argument gives null. Otherwise it copies the moniker and metadata and converts
        /// the elements one by one with TS.Create, keeping index order. An empty collection gives
        /// an empty list.
        /// </summary>
        internal static NBTPS.TSCollection Create( ITSCollection coll )
        {
            if (coll == null)
            {
                return null;
            }

            NBTPS.TSMoniker m = TSMoniker.Create(coll.Moniker);
            CylaTec.MetaData meta = new CylaTec.MetaData();
            MetaData.Copy(coll.MetaData, meta);
            var ls = new List<NBTPS.TS>();
            for (int i = 0; i < coll.Count; i++)
            {
                ls.Add(TS.Create(coll[i]));  
            }
            return NBTPS.TSFactory.Instance.CreateTSCollection(m, meta, ls); 
        }

        public TSCollection()
        {
            // The default collection has an empty moniker, empty metadata and a null element list.
            m_instance = NBTPS.TSFactory.Instance.CreateTSCollection(new NBTPS.TSMoniker(), new CylaTec.MetaData(), null);
        }

        internal TSCollection( NBTPS.TSCollection instance )
        {
            m_instance = instance;
        }


        #region ITSCollection Members


        System.Collections.IEnumerator ITSCollection.GetEnumerator()
        {
            // Unlike the indexer, the enumerator hands out the library elements without wrapping
            // them.
            return m_instance.Elements().GetEnumerator();
        }

        ITSMoniker ITSCollection.Moniker
        {
            get { return new TSMoniker(m_instance.Moniker); }
        }

        IMetaData ITSCollection.MetaData
        {
            get { return new MetaData(m_instance.MetaData); }
        }


        void ITSCollection.Clear()
        {
            m_instance.Clear();
        }

        void ITSCollection.Add(ITS data)
        {
            // The series is converted through TS.Create, so the collection stores a library object
            // built from the argument's current state.
            m_instance.Add( TS.Create(data));
        }


        ITS ITSCollection.this[int idx]
        {
            // Each access builds a new TS wrapper around the element at idx.
            get { return new TS( m_instance[idx]); }
        }

        int ITSCollection.Count
        {
            get { return m_instance.Count; }
        }

        ITSCollection ITSCollection.MakeCopy()
        {
            // The copy comes from the library's MakeCopy and is wrapped in a new TSCollection.
            return new TSCollection( m_instance.MakeCopy());
        }

        #endregion
    }

    [ComDefaultInterface(typeof(ITSWorkspace))]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    class TSWorkspace : ITSWorkspace
    {
        private NBTPS.TSWorkspace m_instance;

        /// <summary>
        /// A null argument gives null. Otherwise it creates an empty workspace and adds each
        /// collection, converted with TSCollection.Create, in index order.
        /// </summary>
        internal static NBTPS.TSWorkspace Create(ITSWorkspace ws)
        {
            if (ws == null)
            {
                return null;
            }

            NBTPS.TSWorkspace w = new NBTPS.TSWorkspace();
            for (int i = 0; i < ws.Count; i++)
            {
                w.Add(TSCollection.Create(ws[i]));
            }
            return w;
        }

        public TSWorkspace()
        { m_instance = new NBTPS.TSWorkspace(); }

        internal TSWorkspace(NBTPS.TSWorkspace instance)
        {
            m_instance = instance;
        }

        #region ITSWorkspace Members

        System.Collections.IEnumerator ITSWorkspace.GetEnumerator()
        {
            return m_instance.Elements().GetEnumerator();
        }


        void ITSWorkspace.Clear()
        {
            m_instance.Clear();
        }

        void ITSWorkspace.Add(ITSCollection data)
        {
            m_instance.Add( TSCollection.Create(data));
        }

        ITSCollection ITSWorkspace.this[int idx]
        {
            // Reads through the library's Get method and wraps the result in a new TSCollection.
            get { return new TSCollection( m_instance.Get(idx)); }
        }

        int ITSWorkspace.Count
        {
            get { return m_instance.Count; }
        }

        
        #endregion
    }

    [ComVisible(true)]
    [ComDefaultInterface(typeof(ITSDataDictionary))]
    [ClassInterface(ClassInterfaceType.None)]
    public class TSDataDictionary : ITSDataDictionary
    {
        /// <summary>
        /// Unlike the other wrappers, this one holds wrapper TSData objects keyed by name rather
        /// than a single library object.
        /// </summary>
        private Dictionary<string, TSData> m_instance;

        /// <summary>
        /// Copies the entries of idic into dic and returns true only if every name was added. A
        /// name already in dic, or one whose item converts to null, is skipped and makes the result
        /// false. Example: dic holds "a" and idic holds "a" and "b"; "b" is added and the result is
        /// false. Null names return true and add nothing.
        /// </summary>
        public static bool Fill( Dictionary<string, NBTPD.TSData> dic, ITSDataDictionary idic )
        {
            string [] names = idic.Names;
            if (names == null)
            {
                return true;
            }

            bool allset = true;
            for (int i = 0; i < names.Length; i++)
            {
                NBTPD.TSData data = null;
                if (!dic.ContainsKey(names[i])) // Can't use the SET command here because we refuse to overwrite an existing value with that method.
                {
                    data = TSData.Create(idic.Item(names[i]));
                    if (data != null)
                    {
                        dic.Add(names[i], data);
                    }
                    else
                    {
                        allset = false;
                    }
                }
                else
                {
                    allset = false;
                }
            }

            return allset;
        }

        internal void Set(string name, ITSData value)
        {
            // Converts the value to library data and wraps it again. Unlike the interface Set, it
            // makes no null check before converting.
            m_instance[name] = new TSData(TSData.Create(value));
        }

        private string m_name = "";

        public TSDataDictionary()
        {
            m_instance = new Dictionary<string, TSData>();
        }

        #region ITSDataDictionary Members

        void ITSDataDictionary.Clear()
        {
            m_instance.Clear();
        }

        void ITSDataDictionary.Set(string name, ITSData value)
        {
            // A null value is stored as a null entry, so the name still appears in Names, and Item
            // returns null for it.
            m_instance[name] = value == null ? null : new TSData(TSData.Create(value));
        }


        string[] ITSDataDictionary.Names
        {
            get
            {

                // Returns a new array of the current keys, so later changes to the dictionary do
                // not affect it.
                return m_instance.Keys.ToArray();
            }
        }


        ITSData ITSDataDictionary.Item(string name)
        {
            TSData value;

            // A name that is absent gives null, the same result as a name stored with a null
            // value.
            if (m_instance.TryGetValue(name, out value))
            {
                return value;
            }

            return null;
        }

        int ITSDataDictionary.Count
        {
            get { return m_instance.Count; }
        }



        #endregion

    }

    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [ComDefaultInterface(typeof(ICalendarDictionary))]
    public class CalendarDictionary : ICalendarDictionary
    {
        /// <summary>
        /// The wrapped library calendar manager.
        /// </summary>
        private NBTPC.CalendarManager m_instance;


        /// <summary>
        /// Converts each named item through GregorianCalendarFactory.Create and sets it on mgr. No
        /// check for names already in mgr is made. The result is false if any item converts to
        /// null, and null names return true with nothing set.
        /// </summary>
        public static bool Fill(NBTPC.CalendarManager mgr, ICalendarDictionary dic)
        {
            string [] names = dic.Names;
            if (names == null)
            {
                return true;
            }

            bool allset = true;
            for (int i = 0; i < names.Length; i++)
            {
                NBTPC.ICalendarProvider data = GregorianCalendarFactory.Create(dic.Item(names[i]));

                if (data != null)
                {
                    mgr.Set(names[i], data);
                }
                else
                {
                    allset = false;
                }
            }

            return allset;
        }

        public CalendarDictionary()
        {
           m_instance = new NBTPC.CalendarManager(); 
        }

        public CalendarDictionary( NBTPC.CalendarManager mgr )
        {
            m_instance = mgr;
        }

        #region ICalendarDictionary Members

        void ICalendarDictionary.Clear()
        {
            m_instance.Clear();
        }

        void ICalendarDictionary.Set(string name, object value)
        {
            // A value that the factory turns into null is ignored, and the name is not set.
            NBTPC.ICalendarProvider provider = GregorianCalendarFactory.Create(value);
            if (provider != null)
            {
                m_instance.Set(name, provider);
            }
            
        }

        string[] ICalendarDictionary.Names
        {
            get { return m_instance.Names(); }
        }

        object ICalendarDictionary.Item(string name)
        {
            // The factory is called on the stored provider to produce the object returned to the
            // caller.
            return GregorianCalendarFactory.Create(m_instance[name]);
        }

        int ICalendarDictionary.Count
        {
            get { return m_instance.Count; }
        }

        #endregion
    }

    [ComVisible(true)]
    [ComDefaultInterface(typeof(ITSVariableDescriptor))]
    [ClassInterface(ClassInterfaceType.None)]
    public class TSVariableDescriptor : ITSVariableDescriptor
    {
        /// <summary>
        /// The wrapped regression variable descriptor: a name and a lag range.
        /// </summary>
        private NBTPR.TSVariableDescriptor m_instance;


        /// <summary>
        /// A null argument gives null. Otherwise it copies Name and the lag range into a new
        /// descriptor, calling the library's SetLags directly rather than going through the lag
        /// check below.
        /// </summary>
        public static NBTPR.TSVariableDescriptor Create(ITSVariableDescriptor var)
        {
            if (var == null)
            {
                return null;
            }

            NBTPR.TSVariableDescriptor out_var = new NBTPR.TSVariableDescriptor();
            out_var.Name = var.Name;
            out_var.SetLags(var.FirstLag, var.LastLag);
            return out_var;
        }

        public TSVariableDescriptor()
        {
            m_instance = new NBTPR.TSVariableDescriptor();
        }

        public TSVariableDescriptor(NBTPR.TSVariableDescriptor desc)
        {
            m_instance = desc;
        }

        #region ITSVariableDescriptor Members

        string ITSVariableDescriptor.Name
        {
            get
            {
                return m_instance.Name;
            }
            set
            {
                m_instance.Name = value;
            }
        }

        int ITSVariableDescriptor.FirstLag
        {
            get { return m_instance.FirstLag; }
        }

        int ITSVariableDescriptor.LastLag
        {
            get { return m_instance.LastLag; }
        }


        void ITSVariableDescriptor.SetLags(int first, int last)
        {
            // Rejects a range whose first lag is above its last before it reaches the library. For
            // example, SetLags(3, 1) throws, while SetLags(2, 2) is accepted.
            if (first > last) throw new NBT.TSException("Invalid lags");
            m_instance.SetLags(first, last);
        }

        #endregion
    }

    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(ITSVariableDictionary))]
    public class TSVariableDictionary : ITSVariableDictionary
    {
        /// <summary>
        /// The wrapped variable manager, which maps names to providers that produce the data on
        /// request.
        /// </summary>
        private NBTPD.TSVariableManager m_instance;

        public TSVariableDictionary()
        {
            m_instance = new NBTPD.TSVariableManager();
        }

        public TSVariableDictionary(NBTPD.TSVariableManager mgr)
        {
            m_instance = mgr;
        }

        #region ITSVariableDictionary Members

        void ITSVariableDictionary.Clear()
        {
            m_instance.Clear();
        }

        /// <summary>
        /// Returns false without storing anything if the name is taken or the data converts to
        /// null. Otherwise it stores a static provider holding the converted data.
        /// </summary>
        bool ITSVariableDictionary.Add(string name, ITSData var)
        {
            if (m_instance.Contains(name))
            {
                return false;
            }
            var data = TSData.Create(var);
            if (data == null)
            {
                return false;
            }
            m_instance.Set(name, new NBTPD.StaticTSVariableProvider(data));
            return true;
        }

        /// <summary>
        /// Stores a dynamic provider built from the converted moniker, with null as its second
        /// argument, instead of a copy of the data.
        /// </summary>
        bool ITSVariableDictionary.Add(string name, ITSMoniker moniker)
        {
            // Check if already in workspace
            if (m_instance.Contains(name))
            {
                return false;
            }

            var mon = TSMoniker.Create(moniker);
            if (mon == null)
            {
                return false;
            }

            m_instance.Set(name, new NBTPS.DynamicTSVariableProvider(mon, null));
            return true;

        }

        private bool contains( string name)
        {
            return m_instance.Contains(name);
        }

        /// <summary>
        /// Looks up the provider and calls Make to produce the data. A missing provider or a null
        /// result gives null; otherwise the data is wrapped as a Series component.
        /// </summary>
        ITSVariable ITSVariableDictionary.this[string name]
        {
            get {

                var pvd = m_instance[name];
                if (pvd == null)
                {
                    return null;
                }

                var data = pvd.Make();
                if (data == null)
                {
                    return null;
                }

                return new TSVariable( new NBTPR.TSVariable(data, NBTPD.ComponentType.Series), -1 );
            }
        }

        int ITSVariableDictionary.Count
        {
            get { return m_instance.Count; }
        }

        string[] ITSVariableDictionary.Names
        {
            get { return m_instance.Names().ToArray(); }
        }

        void ITSVariableDictionary.Remove(string name)
        {
            m_instance.Remove(name);

        }


        #endregion

        /// <summary>
        /// Copies every name in cmgr into mgr as a static provider. Names already in mgr, and
        /// entries whose TSVariable.Create result is null, are skipped and make the result false.
        /// When cmgr is this class, its indexer calls Make, so a moniker-based entry arrives here
        /// as data and is stored as static.
        /// </summary>
        internal static bool Fill(NBTPD.TSVariableManager mgr, ITSVariableDictionary cmgr)
        {
            var names = cmgr.Names;
            int len = names.Length;
            bool allset = true;
            for (int i = 0; i < len; i++)
            {
                if (mgr.Contains(names[i]))
                {
                    allset = false;
                    continue;
                }

                var data = TSVariable.Create(cmgr[names[i]]);
                if (data == null)
                {
                    allset = false;
                    continue;
                }

                mgr.Set(names[i], new NBTPD.StaticTSVariableProvider( data.TSData ) );
            }

            return allset;
        }

    }

    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [ComDefaultInterface(typeof(ITSContext))]
    public class TSContext : ITSContext
    {
        /// <summary>
        /// The wrapped library context, which owns the calendar and variable managers.
        /// </summary>
        private NBTPR.TSContext m_context;

        /// <summary>
        /// Fills calendars first and then variables. Because &amp;&amp; short-circuits, the
        /// variables are not filled when the calendar fill returns false.
        /// </summary>
        public static bool Fill(NBTPR.TSContext context, ITSContext ccontext)
        {
            return CalendarDictionary.Fill(context.Calendars, ccontext.Calendars)
                 && TSVariableDictionary.Fill(context.Variables, ccontext.Variables);
        }

        /// <summary>
        /// Fills both dictionaries into a new context whatever their Fill results are, so entries
        /// that could not be set are simply absent.
        /// </summary>
        public static NBTPR.TSContext Create(ITSContext context)
        {
            NBTPR.TSContext data = new NBTPR.TSContext();
            CalendarDictionary.Fill(data.Calendars, context.Calendars);
            TSVariableDictionary.Fill(data.Variables, context.Variables);
            return data;
        }

        public TSContext()
        {
            m_context = new NBTPR.TSContext();
        }

        public TSContext(NBTPR.TSContext cnt)
        {
            m_context = cnt;
        }

        #region ITSContext Members

        ITSVariableDictionary ITSContext.Variables
        {
            // Each read returns a new dictionary wrapper over the same manager in the context, so
            // changes made through it reach m_context.
            get { return new TSVariableDictionary(m_context.Variables); }
        }

        ICalendarDictionary ITSContext.Calendars
        {
            get { return new CalendarDictionary(m_context.Calendars); }
        }

        #endregion
    }


    [ComDefaultInterface(typeof(ITSFactory))]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class TSFactory : ITSFactory
    {
        public ITSMoniker CreateMoniker(string source, string id, string name)
        {
           return new TSMoniker(new NBTPS.TSMoniker(source, id, name));
        }

        /// <summary>
        /// Converts the moniker and asks the library factory for the series with
        /// TSInformationType.All.
        /// </summary>
        public ITS CreateTS(ITSMoniker moniker)
        {
            var source = TSMoniker.Create(moniker);
            var ts = NBTPS.TSFactory.Instance.CreateTS(source,NBTPS.TSInformationType.All);
            return new TS( ts);
        }

        /// <summary>
        /// Builds a collection the same way as CreateTS, asking for TSInformationType.All.
        /// </summary>
        public ITSCollection CreateTSCollection(ITSMoniker moniker)
        {
            var source = TSMoniker.Create(moniker);
            var table = NBTPS.TSFactory.Instance.CreateTSCollection(source, NBTPS.TSInformationType.All);
            return new TSCollection(table);
        }
    }

    [ComVisible(true)]
    [ComDefaultInterface(typeof(ITSDataCollector))]
    [ClassInterface(ClassInterfaceType.None)]
    public class TSDataCollector : ITSDataCollector
    {
        /// <summary>
        /// Collects dated observations and missing-value markers until Make turns them into series
        /// data.
        /// </summary>
        private NBTPD.TSDataCollector m_instance = new NBTPD.TSDataCollector();

        public TSDataCollector()
        {
        }


        #region ITSDataCollector Members

        public void Add(DateTime date, double val)
        {
            m_instance.AddObservation(date,val);
        }

        public void AddMissing(DateTime date)
        {
            m_instance.AddMissingValue(date);
        }

        public void Clear()
        {
            m_instance.Clear();
        }

        /// <summary>
        /// Builds data at the requested frequency, using type to aggregate the collected
        /// observations. A null result from the library is passed on as null rather than wrapped.
        /// </summary>
        public ITSData Make( int freq, NBT.TSAggregationType type )
        {
            var data = m_instance.Make(freq, type);
            if (data == null)
            {
                return null;
            }
            return new TSData(data);
        }

        #endregion
    }

    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(ITSTable))]
    [ComVisible(true)]
    public class TSTable : ITSTable
    {
        private NBTPD.TSTable m_instance;

        public TSTable()
        {
            m_instance = new NBTPD.TSTable();
        }

        internal TSTable(NBTPD.TSTable table)
        {
            m_instance = table;
        }

        #region ITSTable Members

        ITSPeriodSelection ITSTable.Selection
        {
            // Returns null when the table has no selector, and otherwise a new PeriodSelection
            // wrapper.
            get
            {
                if (m_instance.Selector != null)
                {
                    return new PeriodSelection(m_instance.Selector);
                }
                return null;
            }
            set
            {
                m_instance.Selector = PeriodSelection.Create(value);
            }
        }

        ITSDomain ITSTable.Domain
        {
            get { return new TSDomain( m_instance.Domain); }
        }

        void ITSTable.Clear()
        {
            m_instance.Clear();
        }

        void ITSTable.Insert(int pos, ITSData data)
        {
            // Data that converts to null is ignored, and nothing is inserted.
            var tsdata = TSData.Create(data);
            if (tsdata == null)
            {
                return;
            }
            m_instance.Insert(pos, tsdata);
        }

        int ITSTable.SeriesCount
        {
            get { return m_instance.SeriesCount; }
        }

        #endregion

        #region ITSTable Members

        bool ITSTable.IsEmpty
        {
            get { return m_instance.IsEmpty; }
        }

        /// <summary>
        /// Cell information and values are looked up by a period index and a series index.
        /// </summary>
        NBTPD.TableInfo ITSTable.Info(int periodId, int seriesId)
        {
            return m_instance.DataInfo(periodId, seriesId);
        }

        double ITSTable.Data(int periodId, int seriesId)
        {
            return m_instance.Data(periodId, seriesId);
        }

        /// <summary>
        /// Each access wraps the library series at idx in a new TSData.
        /// </summary>
        ITSData ITSTable.this[int idx]
        {
            get { return new TSData( m_instance.Series(idx)); }
        }

        #endregion
    }

    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(ITSAggregator))]
    [ComVisible(true)]
    public class TSAggregator : ITSAggregator
    {
        /// <summary>
        /// The wrapped aggregator, which accumulates series, optionally with weights, until Sum is
        /// called.
        /// </summary>
        private NBTPD.TSAggregator m_instance = new NBTPD.TSAggregator();

        public TSAggregator()
        {
            
        }

        #region ITSAggregator Members

        ITSData ITSAggregator.Sum()
        {
            // A null sum is returned as null rather than wrapped.
            NBTPD.TSData data =  m_instance.Sum();
            if (data != null)
            {
                return new TSData(data);
            }
            return null;
        }

        void ITSAggregator.AddTSData(ITSData data)
        {
            // Data that converts to null is ignored here and in the weighted overload.
            var tsdata = TSData.Create(data);
            if (tsdata != null)
            {
                m_instance.Add(tsdata);
            }
            
        }

        void ITSAggregator.AddWeigthedTSData(ITSData data, double w)
        {
            var tsdata = TSData.Create(data);
            if (tsdata != null)
            {
                m_instance.Add(tsdata, w);
            }
        }

        void ITSAggregator.Clear()
        {
            m_instance.Clear();
        }

        bool ITSAggregator.IsRescalingWeights
        {
            get
            {
                return m_instance.IsRescalingWeights;
            }
            set
            {
                m_instance.IsRescalingWeights = value;
            }
        }

        bool ITSAggregator.IsSettingMissingToZero
        {
            get
            {
                return m_instance.IsSettingMissingToZero;
            }
            set
            {
                m_instance.IsSettingMissingToZero = value;
            }
        }

        ITSDomain ITSAggregator.UnionDomain
        {
            get
            {
                // A null domain from the library is returned as null, as is the intersection
                // domain below.
                NBTPD.TSDomain domain = m_instance.UnionDomain;
                if (domain == null)
                {
                    return null;
                }
                return new TSDomain(domain);
            }
        }

        ITSDomain ITSAggregator.IntersectionDomain
        {
            get
            {
                NBTPD.TSDomain domain = m_instance.IntersectionDomain;
                if (domain == null)
                {
                    return null;
                }
                return new TSDomain(domain);
            }
        }

        #endregion
    }
}
