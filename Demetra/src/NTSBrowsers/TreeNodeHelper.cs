/*
 * Extension helpers for a tree whose nodes carry an Id in their Tag. Nodes are keyed by the Id's
 * string form and labelled with its Tail, which lets repeated lookups reuse existing nodes. A
 * node's Id, passed through a caller-supplied moniker function, yields data-loaded series or
 * collections.
 */
using System.Windows.Forms;
using TSProviders;
using CylaTec.TimeSeries.SimpleTS.Series;

namespace NTSBrowsers {
    static class TreeNodeHelper {
        /// <summary>
        /// Top-level nodes are never leaves, even when they have no children.
        /// </summary>
        public static bool IsLeaf(this TreeNode node) {
            return node.Level > 0 && node.Nodes.Count == 0;
        }

        /// <summary>
        /// Returns the existing child when the key exists, so calling it again with the same id
        /// never creates a duplicate node.
        /// </summary>
        public static TreeNode GetOrCreate(this TreeNodeCollection parent, Id id) {
            string k = id.ToString();
            if (parent.ContainsKey(k))
                return parent[k];

            var c = parent.Add(k, id.Tail());
            c.Tag = id;
            return c;
        }

        /// <summary>
        /// The node's Tag must hold an Id; otherwise the cast throws InvalidCastException.
        /// </summary>
        public static TS GetTS(this TreeNode node, System.Func<Id, TSMoniker> f) {
            return TSFactory.Instance.CreateTS(f((Id)node.Tag), TSInformationType.Data);
        }

        public static TSCollection GetTSCollection(this TreeNode node, System.Func<Id, TSMoniker> f) {
            return TSFactory.Instance.CreateTSCollection(f((Id)node.Tag), TSInformationType.Data);
        }
    }
}
