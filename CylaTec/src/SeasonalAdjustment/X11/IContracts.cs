/*
 * X11 building-block contracts. Filters with coefficients, a midpoint and bounds are applied from
 * one data block to another, and end-point processors create and process X11 series. There are
 * growth, normalization, Easter-effect and annual-total helpers, and data blocks are indexed views
 * that expose an array. A selector picks a Henderson filter from a value r and a frequency.
 */
namespace CylaTec.SeasonalAdjustment.X11
{
    /// <summary>
    /// Same name as CylaTec.Maths.LinearFilters.IFilter, so qualify it where both namespaces are
    /// imported.
    /// </summary>
    public interface IFilter
    {
        int Length { get; }
        int MidPoint { get; }
        int Lower { get; }
        int Upper { get; }

        double[] Coefficients { get; }
        double this[int idx] { get; set; }

        bool IsSymmetric { get; }

        void ApplyTo(IDataBlock dbin, IDataBlock dbout, int shift);
    }

    public interface IEndPointProcessor
    {
        X11Series Create(X11Series xs);
        void Process(X11Series xs);
        int SizeChange { get; }
    }

    public interface IGrowthComputer
    {
        double XBar { get; set; }
        double Growth(X11Series xs);
        double[] MeanGrowth(X11Series xs);
        X11Series SeriesEvolution(X11Series xs);
        EvolutionStatistics LaggedEvolution(X11Series xs);
    }

    public interface IDataBlock
    {
        double this[int idx] { get; set; }
        int Count { get; }
        double[] DataArray { get; }
    }

    public interface IHFilterSelector
    {
        HendersonFilter Select(double r, int frequency);
    }

    public interface INormalizer
    {
        X11Series Normalize(X11Series xs1, X11Series xs2);
        /// <summary>
        /// The two Denormalize overloads differ only in one extra X11Series before tst.
        /// </summary>
        X11Series Denormalize(X11Series orig, X11Series xs1, X11Series xs2, X11Series xs3, X11Series tst);
        X11Series Denormalize(X11Series orig, X11Series xs1, X11Series xs2, X11Series tst);
        X11Series Normalize(X11Series xs1, int offset1, X11Series xs2, int offset2);

        X11Series MakeStationary(X11Series xs, double b, double a);
        X11Series Normalize(X11Series xs);
    }

    public interface IEasterEffect
    {
        X11Series Calc();

        double A { get; }
        double B { get; }

        /// <summary>
        /// Multiplicative and Series can be set before Calc, which takes no arguments.
        /// </summary>
        bool Multiplicative { get; set; }
        X11Series Series { get; set; }
    }

    public interface IAnnualReporter
    {
        AnnualTotalReport TotalReport(X11Series xs1, X11Series xs2);
        AnnualTotalReport TotalReportAll(X11Series xs1, X11Series xs2);
    }
}
