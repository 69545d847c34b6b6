/*
 * Holds the two editable settings of an SDMX data source, the file and the factory name, and maps
 * them to and from SdmxDataSourceId through SdmxDataSourceIdFactory. The property grid edits the
 * fields through File and Factory. ToId and ToProperties carry File across as the id's Url and
 * Factory unchanged, so a round trip keeps both values.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms.Design;
using TSProviders;
using TSProviders.Sdmx;

namespace NTSBrowsers.Sdmx
{
    /// <summary>
    /// Editable form of an SDMX data source: the SDMX-ML file and the provider factory that reads
    /// it (by default the first one the provider registers).
    /// </summary>
    public class SdmxDataSourceProperties
    {
        string _factory;
        string _file;

        /// <summary>
        /// FirstOrDefault gives null when the provider registers no factory, and the file stays
        /// null until the user picks one.
        /// </summary>
        public SdmxDataSourceProperties()
            : this(SdmxProvider.Instance.DataSourceFactories.FirstOrDefault(), null)
        {
        }

        public SdmxDataSourceProperties(String factory, String file)
        {
            _factory = factory;
            _file = file;
        }

        [Description("The SDMX-ML file (generic or compact data message).")]
        [Editor(typeof(FileNameEditor), typeof(UITypeEditor))]
        [DisplayName("File")]
        public String File
        {
            get { return _file; }
            set { _file = value; }
        }

        [Description("The reader of the file, among the factories the provider registers.")]
        [DisplayName("Factory")]
        public String Factory
        {
            get { return _factory; }
            set { _factory = value; }
        }
    }

    /// <summary>
    /// Converts between the editable properties and the data source id (factory and url).
    /// </summary>
    class SdmxDataSourceIdFactory : IDataSourceFactory<SdmxDataSourceId, SdmxDataSourceProperties>
    {
        public SdmxDataSourceProperties CreateProperties()
        {
            return new SdmxDataSourceProperties();
        }

        public SdmxDataSourceId ToId(SdmxDataSourceProperties ds)
        {
            return new SdmxDataSourceId(ds.Factory, ds.File);
        }

        public SdmxDataSourceProperties ToProperties(SdmxDataSourceId id)
        {
            return new SdmxDataSourceProperties(id.Factory, id.Url);
        }

        public Boolean TryParse(String input, out SdmxDataSourceId id)
        {
            return SdmxDataSourceId.TryParse(input, out id);
        }

        public String ToString(SdmxDataSourceId id)
        {
            // Uses the id's explicit conversion to String.
            return (String)id;
        }

        public String ToLabel(SdmxDataSourceId id)
        {
            // Only the file name part of the url becomes the label, so "C:\data\m.xml" shows as
            // "m.xml".
            return System.IO.Path.GetFileName(id.Url);
        }
    }
}
