using System.Collections.Generic;
using System.Linq;
using CylaTec.TimeSeries.SimpleTS.Data;

namespace TSProviders.Sdmx {
    /// <summary>
    /// The series read from one SDMX document, by series id (data source id, group key, series key).
    /// </summary>
    public class SdmxDataSource {
        private readonly SdmxDataSourceId id;
        private readonly IDictionary<Id, TSData> data;
        private readonly IList<Id> ids;

        public SdmxDataSource(SdmxDataSourceId id, IList<Id> ids, IDictionary<Id, TSData> data) {
            this.id = id;
            this.ids = ids;
            this.data = data;
        }

        public SdmxDataSourceId Id {
            get { return id; }
        }

        /// <summary>
        /// Every series id, in document order.
        /// </summary>
        public IList<Id> GetIdentifiers() {
            return new List<Id>(ids);
        }

        /// <summary>
        /// The ids of the series under a group id.
        /// </summary>
        public IEnumerable<Id> GetSeriesIds(Id group) {
            return ids.Where(o => group.Equals(o.Parent())).ToList();
        }

        /// <summary>
        /// The data of a series, or null for an unknown id.
        /// </summary>
        public TSData GetData(Id series) {
            TSData d;
            return data.TryGetValue(series, out d) ? d : null;
        }

        public IEnumerable<KeyValuePair<Id, TSData>> GetAllData(IEnumerable<Id> series) {
            return series.Select(o => new KeyValuePair<Id, TSData>(o, GetData(o))).ToList();
        }
    }
}
