/*
 * Declares two formatter contracts and an orientation enum. One exposes indexed models as data
 * objects, with names and sampled values at real or integer positions. The other reads and writes
 * time-series collections in a named format, with settable read and write options.
 */
using CylaTec.Maths.LinearFilters;
using CylaTec.Data;
using System.Windows.Forms;
using CylaTec.TimeSeries.SimpleTS.Series;

namespace CylaTec.Fmt
{
    public interface IModelsFormatter
    {
        int ModelsCount {get;}
        IDataObject Model(int idx);
        IDataObject Models {get;}
        string ModelName(int idx);
        double Data(int idx, double x);
        double DiscreteData(int idx, int x);
    }

    public interface ITSCollectionFormatter
    {
        string Name { get; }
        string Format { get; }
        TSCollectionInformation Read(IDataObject dataobj);
        object Write(TSCollectionInformation tscollection);
        object ReadProperties { get; set; }
        object WriteProperties { get; set; }
    }

    public enum Orientation { Horizontal = 0, Vertical = 1 }
}
