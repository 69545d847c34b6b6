/*
 * Shared seasonal-adjustment vocabulary: enums for estimation and update policies, decomposition
 * mode, component kinds and calendar estimation, plus the result and specification contracts.
 * Results extend TS data output, return a series for each component and fill an information set.
 * RegArima-based results add their pre-processing, and a specification is cloneable, with a
 * context and a text summary.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using CylaTec.TimeSeries.SimpleTS;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Regression;
using CylaTec.TimeSeries.SimpleTS.Analysis;
using CylaTec.Information;

namespace CylaTec.SeasonalAdjustment
{
    #region Enumerations

    /// <summary>
    /// Serializable and COM-visible, with implicit values, so member order fixes the numbers seen
    /// by outside callers; inserting a member renumbers every later one.
    /// </summary>
    [Serializable]
    [ComVisible(true)]
    public enum EstimationPolicyType
    {
        None
        , Complete
        , Outliers_StochasticComponent
        , Outliers
        , LastOutliers
        , FreeParameters
        , FixedFilterDefinition
        , Fixed
        , UseForecasts
        , Interactive
    }

    [Serializable]
    [ComVisible(true)]
    public enum UpdatePolicyType
    {
        NoUpdate
        , Full
        , DateLimited
        , RelativeDateLimited
        , LengthLimited
        , RelativeLengthLimited
        , AbsoluteDateLimited
    }

    [Serializable]
    [ComVisible(true)]
    public enum DecompositionMode { Undefined, Additive, Multiplicative, LogAdditive }

    /// <summary>
    /// Values are implicit, with Undefined at 0 and SI last, so reordering changes every lookup
    /// key.
    /// </summary>
    [ComVisible(true)]
    public enum SAComponentType
    {
        Undefined
        , Y
        , Yc
        , YCal
        , YL
        , T
        , S
        , I
        , TDE
        , MHE
        , EE
        , RMDE
        , OMHE
        , CAL
        , OT
        , OS
        , OI
        , OTOT
        , REGT
        , REGS
        , REGI
        , REGY
        , REGSA
        , REGTOT
        , DETS
        , DETT
        , DETI
        , DETSA
        , DETY
        , DET
        , CT
        , CS
        , CI
        , L
        , SA
        , CSA
        , SI
    }

    [Serializable]
    [ComVisible(true)]
    public enum EstimationCalendarType
    {
        Undefined,
        FixedPeriod,
        FixedLength
    }

    #endregion

    public interface ISeasonalAdjustment : ITSDataOutput
    {
        DecompositionMode Mode { get; }
        /// <summary>
        /// Returns the series for one SAComponentType kind.
        /// </summary>
        TSData Series(SAComponentType cmp);
        void Fill(InformationSet info);
    }

    public interface IRegArimaSeasonalAdjustment : ISeasonalAdjustment
    {
        RegArimaPreProcessing PreProcessing { get; }
    }

    public interface ISASpecification : ICloneable
    {
        TSContext Context { get; set; }
        IList<string> Summary();
    }
}
