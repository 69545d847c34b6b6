using System.Collections.Generic;
using CylaTec.TimeSeries.SimpleTS.Data;

namespace TSProviders.Sdmx.DataSources {
    /// <summary>
    /// Collects the series of a document, in order, into a data source. A series added twice keeps
    /// its last data.
    /// </summary>
    public class DataSourceBuilder {
        private readonly SdmxDataSourceId id;
        private readonly List<Id> ids = new List<Id>();
        private readonly Dictionary<Id, TSData> data = new Dictionary<Id, TSData>();

        public DataSourceBuilder(SdmxDataSourceId id) {
            this.id = id;
        }

        public DataSourceBuilder Add(Id series, TSData tsdata) {
            if (!data.ContainsKey(series))
                ids.Add(series);
            data[series] = tsdata;
            return this;
        }

        public SdmxDataSource Build() {
            return new SdmxDataSource(id, ids, data);
        }
    }

    /// <summary>
    /// Checks made by the data source factories.
    /// </summary>
    public static class SdmxPrec {
        /// <summary>
        /// The id must name the factory type that reads it.
        /// </summary>
        public static void Factory(System.Type factory, SdmxDataSourceId id) {
            Common.Prec.ArgumentNotNull(id, "id");
            Common.Prec.Argument(factory.FullName == id.Factory, "The data source id doesn't name the factory " + factory.FullName);
        }
    }
}
