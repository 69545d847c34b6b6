namespace TSProviders.Odbc {
    /// <summary>
    /// Moniker ids of the ODBC provider: [0] the data source id, [1] the domain, [2] the series,
    /// joined by the Base64 string handler.
    /// </summary>
    public static class OdbcMoniker {
        private static readonly IStringHandler SH = Base64StringHandler.Instance;

        public static Id From(string dataSourceId, params string[] args) {
            return LinearId.From(SH.Aggregate, dataSourceId, args);
        }

        public static Id Parse(string input) {
            return LinearId.Parse(SH.Split, SH.Aggregate, input);
        }
    }
}
