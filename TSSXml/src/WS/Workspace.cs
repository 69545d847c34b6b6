/*
 * Root XML element of a workspace: a "timeseries" list of "tscollection" items, each built from
 * the workspace collection at the same index.
 */
using System.Xml.Serialization;
using CylaTec.TimeSeries.SimpleTS.Series;

namespace TSSXml.WS
{
    /// <summary>
    /// The root sits in the cylatec namespace, not in the core one.
    /// </summary>
    [XmlRoot("tsworkspace", Namespace = XmlConstants.CYLATEC)]
    [XmlType("tsworkspace", Namespace = XmlConstants.CYLATEC)]
    public class Workspace
    {
        private const string NAME = "tsworkspace";
        
        [XmlArray("timeseries")]
        [XmlArrayItem("tscollection")] 
        public Collection[] tsclist;

        public void Copy(TSWorkspace ws)
        {
            // Sized to ws.Count, so an empty workspace gives an empty list rather than null.
            this.tsclist = new Collection[ws.Count];
            for (int i = 0; i < tsclist.Length; ++i)
            {
                tsclist[i] = new Collection();
                tsclist[i].Copy(ws.Get(i));
            }
        }
    }
}
