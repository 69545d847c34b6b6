/*
 * Has no members; only the presence of its element matters.
 */
namespace TSSXml
{
    public class XmlEmptyElement
    {
    }
}
