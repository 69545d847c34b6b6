/*
 * Contracts for running seasonal adjustment over stored processings. A repository stores named
 * processings, processors build specifications and produce results, and diagnostics factories
 * grade results with SAQuality levels. Output factories create instances that receive each
 * processed series, and batch information supplies bundles of items, with feedback hooks. Enums
 * name the storage actions, methods, item status and quality.
 */
using System;
using System.Collections.Generic;
using CylaTec.TimeSeries.SimpleTS;
using CylaTec.TimeSeries.SimpleTS.Series;
using CylaTec.TimeSeries.SimpleTS.Regression;
using CylaTec.TimeSeries.SimpleTS.Data;

namespace CylaTec.SeasonalAdjustment.SAProcessing
{
    public enum StorageAction
    {
        New, Update, Delete
    }

    /// <summary>
    /// Stores processings by code, and the StorageAction passed to UpdateProcessing selects New,
    /// Update or Delete for that code.
    /// </summary>
    public interface ISARepository : IDisposable
    {
        bool IsAvailable { get; }
        IList<string> SAProcessings { get; }

        string NextName();
        SAProcessing GetProcessing(string code);

        void UpdateProcessing(string code, SAProcessing processing, StorageAction action);
    }

    public enum SAMethod
    {
        Undefined, TramoSeats, X11, X12, X13, GeneralizedAirline, StructuralModel
    }

    public enum SAItemStatus
    {
        Unprocessed,
        NoSpec,
        NoData,
        Valid,
        Invalid
    }

    /// <summary>
    /// Accepted is -1 and Undefined 0; then come Error at 1 through Good at 5, in declaration
    /// order.
    /// </summary>
    public enum SAQuality
    {
        Accepted = -1,
        Undefined = 0,
        Error,
        Severe,
        Bad,
        Uncertain,
        Good
    }


    public interface ISAQualityDiagnostics
    {
        string Name { get; }
        IList<string> QualityTests { get; }
        SAQuality Diagnostic(string test);
        /// <summary>
        /// The bool result reports whether the test has a numeric value, which is returned through
        /// val.
        /// </summary>
        bool GetValue(string test, out double val);

        IList<string> Warnings { get; }
    }

    public interface ISADiagnosticsFactory : IDisposable
    {
        string Name { get; }
        string Description { get; }

        bool IsEnabled { get; set; }

        object Properties { get; set; }

        ISAQualityDiagnostics Create(ISeasonalAdjustment rslts);
    }

    public interface ISAReport
    {
        void Start();
        void End();

        bool Add(ISeasonalAdjustment rslts);
    }

    /// <summary>
    /// Event signature that carries the output instance and its sender.
    /// </summary>
    public delegate void SAOutputEvent(ISAOutputInstance factory, object sender);

    public interface ISAOutputInstance : IDisposable
    {
        string Name { get; }

        bool IsAvailable { get; }

        void Process(TS series, ISASpecification method, ISeasonalAdjustment results);
        void Start(TSMoniker moniker);
        void End(TSMoniker moniker);
    }

    public interface ISAOutputFactory : IDisposable
    {
        string Name { get; }
        string Description { get; }

        bool IsAvailable { get; }
        bool IsEnabled { get; set; }

        object Properties { get; set; }

        ISAOutputInstance Create(object properties);
    }

    public interface ISAProcessor : IDisposable
    {
        string Method { get; }
        string Version { get; }

        /// <summary>
        /// Process adjusts one named series under a specification; CreateMethod builds such a
        /// specification from an item, a frozen period and an estimation policy.
        /// </summary>
        ISeasonalAdjustment Process(TSData series, string sname, ISASpecification method);
        ISASpecification CreateMethod(SAItem info, TSDomain frozenPeriod, EstimationPolicyType policy);

        bool Update(SAItem info, ISeasonalAdjustment rslts);
    }

    public interface ISABatchFeedBack
    {
        void ShowAction(string action);
        void ShowItem(string item, string msg);
    }

    public interface ISABundle
    {
        IEnumerable<SAItem> Items { get; }

        void Flush();
    }

    public interface ISABatchInformation
    {
        bool Open();
        TSContext Context { get; }
        IEnumerator<ISABundle> Start();
        void Close();
    }
}
