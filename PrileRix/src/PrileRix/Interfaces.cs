using System;
using System.Collections ;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms ;
using CylaTec.TimeSeries.SimpleTS.Series;
using CylaTec.Data;
using CylaTec.Maths.LinearFilters;
using PrileRix.X12;
using PrileRix.X13;
using CylaTec.TimeSeries.SimpleTS.Data;


namespace PrileRix
{
    #region Basic events

    /// <summary>
    /// EventType
    /// </summary>
    /// 

    [Serializable]
    public enum TSEvent
    {
        /// <summary>
        /// Values are explicit and the type is serializable, so renumbering would change stored or
        /// transferred values.
        /// </summary>
        Undefined = 0,
        New = 1,
        Selection = 2,
        Display = 3,
        Content = 4,
        Definition =5 ,
    }

    /// <summary>
    /// TSControlEvent delegate
    /// </summary>
    public delegate void TSControlEvent (TSEvent ev, object sender);
    /// <summary>
    /// Redraw delegate
    /// </summary>
    public delegate void Redraw();
    /// <summary>
    /// RedrawTS delegate
    /// </summary>
    public delegate void RedrawTS (TS s);
    /// <summary>
    /// ProcessTS delegate
    /// </summary>
    public delegate void TSEventUI(TS ts);
    public delegate void TSCollectionEventUI(TSCollection tscollection);


    #endregion

    /// <summary>
    /// IControl - Provides the common interface for the TSChart and TSList classes
    /// </summary>
    public interface IControl: IDisposable
    {
        /// <summary>
        /// Untyped, so each implementation decides what object the property grid shows.
        /// </summary>
        object Properties
        {
            get;
            set;
        }

        Control Frame { get; }
        Control Presentation { get; }

    }
    public interface IDataSetView
    {
        void SetData(IDataSet data);
        void Reset();
    }
    public interface IFilterView
    {
        void Add(string name, IRFilter f, Color color);
        void Add(string name, double[] data, Color color);
        void Clear();
    }
    public interface IFreqDataSetView
    {
        void SetData(string name, int freq,  IDataSet data);
        void Reset();
    }

    public interface IManaged
    {
        IManaged Owner { get; }
        string Name { get; }
        bool CanAdd(IManaged owner);
        void Add(IManaged owner);
        bool CanRemove { get; }
        void Remove();
        bool CanDependOn(string name);
        bool Check();
    }

    /// <summary>
    /// Called by property proxies such as OutlierSpecProperties after an edit that changes other
    /// properties.
    /// </summary>
    public interface IPropertyOwner 
    {
        void UpdateProperties();
    }
   public interface ITSBrowser : IControl
    {
        event TSEventUI SelectedTS;
        event TSEventUI ProcessTS;
        event TSCollectionEventUI SelectedTSCollection;
        event TSCollectionEventUI ProcessTSCollection;
        CylaTec.TimeSeries.SimpleTS.Series.ITSProvider Provider { get;}
    }

    /// <summary>
    /// Combines collection view, control and display options for charts.
    /// </summary>
    public interface ITSChart : ITSCollectionView, ITSControl, IControl
    {
        bool ShowLegend { get; set; }
        bool ShowTitle { get; set; }
        bool ShowAxis { get; set; }
        void ShowAll();
        string Title { get; set; }
    }

    public interface ITSCollectionTable : ITSCollectionView, ITSControl, IControl
    {
        TSTableOrientation Orientation { get; set; }
    }
    public interface ITSCollectionView : ITSControl, IControl
    {
        TSCollection TSCollection { get; set; }
        IList<TS> Selection { get;}

        void Select(IList<TS> ts, object sender);
        TSUpdateMode UpdateMode { get; set; }
    }

    /// <summary>
    /// ITSControlBase - Provides the common interface for the TSChart and TSList classes
    /// </summary>
    public interface ITSControl : IControl, IDisposable
    {
        // Data Methods
        event TSControlEvent Changed;

        bool ToolWindowLayout { get; set; }
        TSToolTipType TSToolTip { get; set; }
        // Information Methods
        void RedrawAll();

        // Obsolete : should use Instance of ITSPrinter print the result
        ITSPrinter Printer { get; }
        ITSHelper Helper { get; }

        ITSDataFormatter TSDataFormatter { get; set; }

    }

    public interface ITSDataFormatter
    {
        string Header(TS series);
        string Format(TSPeriod period);
        string Format(double data);
        string Undefined { get; }
        string Empty { get; }
        Color ForeColor(TS series);
        DashStyle GetDashStyle(TS series);
    }

    public interface ITSDataTransfer
    {
        /// <summary>
        /// Copies all or the selected data to the clipboard
        /// </summary>
        /// <param name="all">All data or Selected</param>
        /// <returns>
        /// Whether the transfer was successful
        /// </returns>
        bool Copy(bool all);
        /// <summary>
        /// Pastes the data from the IDataObject
        /// </summary>
        /// <param name="dobj">Source data object</param>
        /// <returns></returns>
        bool Paste(IDataObject dobj);
        /// <summary>
        /// Initiates a Drag and Drop operation
        /// </summary>
        /// <param name="all">
        /// All data or Selected
        /// </param>
        /// <returns>
        /// Whether the transfer was successful
        /// </returns>
        bool DoDragDrop(bool all);
    }

    public interface ITSDataView
    {
        void SetData(string name, TSData tsdata);
        void Reset();
    }

    /// <summary>
    /// ITSList - Provides the common interface for the TSList class.
    /// </summary>
    public interface ITSList : ITSCollectionView, ITSControl, IControl
    {
        // Public Data Properties
        bool MultiSelection { get; set; }
        bool ShowHeader { get; set;}
        bool Sortable { get; set; }

        TSInfoType[] Information { get; set; }
        TSInfoType SortInfo { get; set; }
    }
    public interface ITSPrinter
    {
        bool PrintPreview();
        bool Print();
    }
    public interface ITSTable : ITSView, ITSControl, IControl
    {
        TSTableOrientation Orientation { get; set; }

        ITSDataFormatter Formatter { get; }
    }

    /// <summary>
    /// ITSView - Provides the common interface for the TS View classes.
    /// </summary>
    public interface ITSView : ITSControl, IControl
    {
        TS TS { get; set; }
    }

    #region enumerators and structures

    /// <summary>
    /// Tells a collection view how incoming series are merged: ignored, single, replacing or
    /// appended.
    /// </summary>
    public enum TSUpdateMode
    {
        None, Single, Replace, Append
    }

    /// <summary>
    /// Serializable, so reordering members changes persisted values.
    /// </summary>
    [Serializable]
    public enum TSInfoType
    {
        Name,
        Source,
        Identifier,
        Frequency,
        Start,
        End,
        Length
    }

    /// <summary>
    /// Type of tooltip displayed info
    /// </summary>
    [Serializable]
    public enum TSToolTipType
    {
        /// <summary>
        /// None is fixed at 0, so a default-initialised value means no tooltip.
        /// </summary>
        None = 0,
        SmallChart,
        LastObs,
        Name,
        Identifier
    }

    public enum TSTableOrientation
    {
        Normal,
        Reversed
    }

    #endregion

    #region Delegates

    public delegate void OutliersSelection();

    public enum PropertiesLevel
    {
        Summary,
        Normal,
        Advanced
    }
    #endregion
}
