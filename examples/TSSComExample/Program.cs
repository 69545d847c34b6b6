using System;
using CylaTec.TimeSeries.SimpleTS.Data;
using TSSCom;

namespace TSSComExample
{
    /// <summary>
    /// Uses the library API (TSSCom) as a plain .NET caller: makes a monthly series, seasonally
    /// adjusts it with TramoSeats and with X12, and prints the two SA series.
    /// </summary>
    static class Program
    {
        static void Main()
        {
            // Eight years of monthly data from January 2000: trend, seasonality, a little noise.
            ITSPeriod start = new TSSCom.TSPeriod();
            start.Frequency = 12;
            start.Set(2000, 1);
            ITSData s = new TSSCom.TSData();
            s.Start = start;
            s.Length = 96;
            Random rnd = new Random(1);
            for (int i = 0; i < s.Length; ++i)
                s[i] = (100 + 0.5 * i) * (1 + 0.08 * Math.Sin(2 * Math.PI * i / 12)) + rnd.NextDouble();

            TSSCom.TramoSeats.ISpecification tspec = new TSSCom.TramoSeats.Specification();
            tspec.SetDefault(TSSCom.TramoSeats.TRSA.TRSA5);
            TSSCom.TramoSeats.IMonitor tramoseats = new TSSCom.TramoSeats.Monitor();
            IDecomposition tsDecomposition = tramoseats.Process(s, tspec).Decomposition;

            TSSCom.X12.ISpecification xspec = new TSSCom.X12.Specification();
            xspec.SetDefault(TSSCom.X12.XRSA.XRSA5c);
            TSSCom.X12.IMonitor x12 = new TSSCom.X12.Monitor();
            IDecomposition x12Decomposition = x12.Process(s, xspec).Decomposition;

            ITSData tsa = tsDecomposition.Series(ComponentType.SeasonallyAdjusted, ComponentInformation.Value);
            ITSData xsa = x12Decomposition.Series(ComponentType.SeasonallyAdjusted, ComponentInformation.Value);
            Console.WriteLine("period     series  TramoSeats SA  X12 SA");
            ITSPeriod p = s.Start;
            for (int i = 0; i < s.Length; ++i, p.Move(1))
                Console.WriteLine("{0,-8} {1,8:F2} {2,14:F2} {3,7:F2}", p.ToString(), s[i], tsa[i], xsa[i]);
        }
    }
}
