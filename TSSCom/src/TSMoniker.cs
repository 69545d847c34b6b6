/*
 * Wraps a series moniker, made of a source, an id and a name, for COM clients; only the name can
 * be changed through the interface. The static Create builds a new library moniker from the three
 * strings of any ITSMoniker, or returns null for a null input.
 */
using System.Runtime.InteropServices;

using CylaTec.TimeSeries.SimpleTS.Series;

namespace TSSCom
{
    [ClassInterface(ClassInterfaceType.None), 
    ComDefaultInterface(typeof(ITSMoniker)), 
    ComVisible(true)]
    public class TSMoniker : ITSMoniker
    {
        private CylaTec.TimeSeries.SimpleTS.Series.TSMoniker m_instance;

        public static CylaTec.TimeSeries.SimpleTS.Series.TSMoniker Create(ITSMoniker instance)
        {
            if (instance == null)
                return null;
            return new CylaTec.TimeSeries.SimpleTS.Series.TSMoniker(
                instance.Source,
                instance.Id,
                instance.Name);
        }

        public TSMoniker()
        {
            m_instance = new CylaTec.TimeSeries.SimpleTS.Series.TSMoniker();
        }

        public TSMoniker(CylaTec.TimeSeries.SimpleTS.Series.TSMoniker instance)
        {
            m_instance = instance;
        }

        string ITSMoniker.Name
        {
            get { return m_instance.Name; }
            set { m_instance.Name = value; }
        }

        string ITSMoniker.Source
        {
            get { return m_instance.Source; }
        }
        
        string ITSMoniker.Id
        {
            get { return m_instance.Id; }
        }
    }
}
