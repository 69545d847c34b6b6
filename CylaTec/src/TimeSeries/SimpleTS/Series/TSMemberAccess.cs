using System;
using System.Collections.Generic;

using CylaTec.Data;
using CylaTec.Ssf;
using CylaTec.TimeSeries.SimpleTS.Data;


namespace CylaTec.TimeSeries.SimpleTS.Series
{
    /// <summary>
    /// Class containing Information on a specific time series
    /// </summary>
    /// <remarks>
    /// Can contain information about how to load ts data (meta and/or actual) and container
    /// information
    /// </remarks>
    public class TSInformation
    {
        #region Public Members
        /// <summary>
        /// Moniker to Identify this object
        /// </summary>
        public TSMoniker Moniker;

        /// <summary>
        /// List of metadata items
        /// </summary>
        public MetaData MetaData;

        /// <summary>
        /// time series data (original)
        /// </summary>
        public TSData Data;

        /// <summary>
        /// How was this object created?
        /// </summary>
        public TSInformationType Type;
        #endregion Public Members
        #region Constructors
        /// <summary>
        /// Default Ctor
        /// </summary>
        public TSInformation()
            : base()
        {
            // The default constructor leaves Data and MetaData null, so HasData and HasMetaData
            // then depend on whether those fields are filled.
            Moniker = new TSMoniker();
            Type = TSInformationType.UserDefined;
        }

        /// <summary>
        /// Construct an Ad-hoc time series object
        /// </summary>
        /// <param name="moniker">
        /// The identifier for this object
        /// </param>
        /// <param name="type">
        /// The type of information that is contained within this object
        /// </param>
        /// <remarks>
        /// This constructor is particularly useful for objects created on the fly
        /// for adding to existing containers
        /// </remarks>
        public TSInformation(TSMoniker moniker, TSInformationType type)
        {
            Moniker = moniker;
            Type = type;
        }

        /// <summary>
        /// Retrieves information from a single time series object
        /// </summary>
        /// <param name="ts">
        /// Time series object from which to extract 'data'
        /// </param>
        /// <param name="type">
        /// Indication of which 'data' elements to extract
        /// </param>
        /// <remarks>
        /// When creating links between disparate time series compilers
        /// (such as Regression and X12) accessing underlying TimeSeries data
        /// is made easier by using this ctor. Data is only extracted as requeseted.
        /// </remarks>
        public TSInformation(TS ts, TSInformationType type)
        {
            Moniker = ts.Moniker;
            Type = type;

            // The series must be loaded for this type before Data and MetaData are read from it.
            ts.Load(type);

            // For UserDefined, HasData is false here because Data is still null, so nothing is
            // copied.
            if (HasData)
                Data = ts.TSData;

            if (HasMetaData)
                MetaData = ts.MetaData;
        }
        #endregion Constructors

        public bool HasMetaData
        {
            get
            {
                // MetaData is reported present by request type alone for All, MetaData and
                // BaseInformation, even if the field is null. For UserDefined it depends on the field.
                return Type ==
                    TSInformationType.All ||
                    Type ==
                    TSInformationType.MetaData ||
                    Type ==
                    TSInformationType.BaseInformation ||
                    (Type ==
                    TSInformationType.UserDefined &&
                    MetaData != null);
            }
        }
        public bool HasData
        {
            get
            {
                return Type ==
                    TSInformationType.All ||
                    Type ==
                    TSInformationType.Data ||
                    (Type ==
                    TSInformationType.UserDefined &&
                    Data != null);
            }
        }
    }

    /// <summary>
    /// A collection consisting of object information
    /// </summary>
    public class TSCollectionInformation
    {
        #region Public Members
        /// <summary>
        /// Collection of time series object information
        /// </summary>
        public List<TSInformation> Items = 
            new List<TSInformation>();

        /// <summary>
        /// Moniker of this object
        /// </summary>
        public TSMoniker Moniker;

        /// <summary>
        /// Metadata for thios collection
        /// </summary>
        public MetaData MetaData;

        /// <summary>
        /// Type of this collection information object
        /// </summary>
        public TSInformationType Type;
        #endregion Public Members

        #region Construction
        /// <summary>
        /// Ctor TSCollection base time series object
        /// </summary>
        public TSCollectionInformation()
            : base()
        {
            Moniker = new TSMoniker();
            Type = TSInformationType.UserDefined;
        }

        /// <summary>
        /// Construct an Ad-hoc time series collection information object
        /// </summary>
        /// <param name="moniker">
        /// The identifier for this object
        /// </param>
        /// <param name="type">
        /// The type of collection information that is contained within this object
        /// </param>
        /// <remarks>
        /// This constructor is particularly useful for objects created on the fly
        /// for adding to existing containers
        /// </remarks>
        public TSCollectionInformation(TSMoniker moniker, TSInformationType type)
        {
            Moniker = moniker;
            Type = type;
        }
        #endregion Construction

        #region From Collection

        /// <summary>
        /// Retrieves information from a single time series object and all contained objects
        /// and adds them to the members of this object
        /// </summary>
        /// <param name="ts">
        /// Time series object from which to extract 'data'
        /// </param>
        /// <param name="type">
        /// Indication of which 'data' elements to extract
        /// </param>
        /// <remarks>
        /// When creating links between disparate time series compilers
        /// (such as Regression and X12) accessing underlying TimeSeries data
        /// is made easier by using this ctor. Data is only extracted as requeseted.
        /// </remarks>
        public TSCollectionInformation(TSCollection ts, TSInformationType type)
        {
            Moniker = ts.Moniker;
            Type = type;

            ts.Load(type);

            // Each element is loaded again with the same type through the TSInformation
            // constructor.
            foreach(TS subitem in ts.Elements())
                Items.Add(new TSInformation(subitem, type));

            if (HasMetaData)
                MetaData = ts.MetaData;
        }
        #endregion From Collection

        #region Properties
        public bool HasMetaData
        {
            get
            {
                // Unlike TSInformation, UserDefined never counts as having metadata here.
                return Type ==
                    TSInformationType.All ||
                    Type ==
                    TSInformationType.MetaData ||
                    Type ==
                    TSInformationType.BaseInformation;
            }
        }

        public bool HasData
        {
            get
            {
                // Decided by type alone; the Items are not checked.
                return Type ==
                    TSInformationType.All ||
                    Type ==
                    TSInformationType.Data;
            }
        }

        public bool HasDefinition
        {
            get
            {
                return Type ==
                    TSInformationType.All ||
                    Type ==
                    TSInformationType.Definition ||
                    Type ==
                    TSInformationType.BaseInformation || Type == TSInformationType.Data;
            }
        }
        #endregion Properties
    }
}
