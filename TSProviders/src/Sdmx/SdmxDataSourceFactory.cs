/*
 * Contract for creating an SdmxDataSource from its identifier.
 */
namespace TSProviders.Sdmx {
    public interface SdmxDataSourceFactory {
        SdmxDataSource Create(SdmxDataSourceId di);
    }
}
