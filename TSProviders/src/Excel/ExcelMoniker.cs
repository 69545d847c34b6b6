namespace TSProviders.Excel {
    /// <summary>
    /// Moniker ids of the Excel provider: [0] the workbook, [1] the sheet, [2] the series, the
    /// parts joined by the Base64 string handler.
    /// </summary>
    public static class ExcelMoniker {
        private static readonly IStringHandler SH = Base64StringHandler.Instance;

        public static Id From(string workbook, params string[] args) {
            return LinearId.From(SH.Aggregate, workbook, args);
        }

        public static Id Parse(string input) {
            return LinearId.Parse(SH.Split, SH.Aggregate, input);
        }
    }
}
