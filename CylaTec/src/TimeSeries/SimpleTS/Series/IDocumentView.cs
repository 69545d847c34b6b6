/*
 * Generic view exposing a Document of type T, which must implement ITSDocument.
 */
namespace CylaTec.TimeSeries.SimpleTS.Series
{
    public interface IDocumentView<T> where T : ITSDocument
    {
        T Document { get; }
    }
}
