/*
 * Declares an internal class whose only member is an empty parameterless constructor.
 */
namespace CylaTec.Fmt
{
    class TSCollectionHtmlFormatter
    {
        public TSCollectionHtmlFormatter()
        {
        }
    }
}
