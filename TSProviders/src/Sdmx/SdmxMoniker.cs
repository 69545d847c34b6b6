namespace TSProviders.Sdmx {
    /// <summary>
    /// Moniker ids of the SDMX provider: [0] the data source id, then the group key and the series
    /// key, joined by the Base64 string handler.
    /// </summary>
    public static class SdmxMoniker {
        private static readonly IStringHandler SH = Base64StringHandler.Instance;

        public static Id From(string dataSourceId, params string[] args) {
            return LinearId.From(SH.Aggregate, dataSourceId, args);
        }

        public static Id Parse(string input) {
            return LinearId.Parse(SH.Split, SH.Aggregate, input);
        }
    }
}
