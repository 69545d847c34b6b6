using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace TSProviders.Sdmx.Common {
    /// <summary>
    /// Reads SDMX elements by their local name, whatever their prefix.
    /// </summary>
    public static class XmlHelper {
        /// <summary>
        /// The child elements of that local name; none for a null node.
        /// </summary>
        public static IEnumerable<XmlNode> GetChilds(this XmlNode node, string name) {
            if (node == null)
                return Enumerable.Empty<XmlNode>();
            return node.ChildNodes.Cast<XmlNode>().Where(o => o.NodeType == XmlNodeType.Element && o.LocalName == name).ToList();
        }

        /// <summary>
        /// The attributes of a node, by local name, leaving out namespace declarations.
        /// </summary>
        public static IEnumerable<KeyValuePair<string, string>> GetAttributes(this XmlNode node) {
            return node.Attributes.Cast<XmlAttribute>()
                .Where(o => o.Prefix != "xmlns" && o.Name != "xmlns")
                .Select(o => new KeyValuePair<string, string>(o.LocalName, o.Value)).ToList();
        }

        /// <summary>
        /// The values each attribute name takes over all the nodes.
        /// </summary>
        public static ILookup<string, string> GetAllAttributes(IEnumerable<XmlNode> nodes) {
            return nodes.SelectMany(o => o.GetAttributes()).ToLookup(o => o.Key, o => o.Value);
        }
    }
}
