namespace CylaTec.TimeSeries.SimpleTS.Data
{
    /// <summary>
    /// The frequencies (number of periods in a year) of the time series, as integers; 0 is
    /// undefined.
    /// </summary>
    public static class TSFrequency
    {
        public const int Undefined = 0;
        public const int Annual = 1;
        public const int HalfYearly = 2;
        public const int QuadriMonthly = 3;
        public const int Quarterly = 4;
        public const int BiMonthly = 6;
        public const int Monthly = 12;
    }
}
