using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Series;
using CylaTec.Information;

namespace CylaTec.SeasonalAdjustment.SAProcessing {
    /// <summary>
    /// Represents a connected X12 or Tramo-Seats item;
    /// </summary>
    public class SAItem : ICloneable {
        
        /// <summary>
        /// Set by processing and by changes to priority, quality or the point specification;
        /// cleared only by ResetDirty.
        /// </summary>
        private bool m_dirty;

        /// <summary>
        /// Disallow creation
        /// </summary>
        private SAItem() { m_id[0] = g_id++; }
        /// <summary>
        /// Creates a SAItem by cloning another.
        /// </summary>
        /// <param name="item">The item to clone from.</param>
        public SAItem( SAItem item ) {

            // Every copy gets a new key. The specifications, series and warnings array are
            // references shared with the source item.
            m_id[0] = g_id++;
            m_dspec = item.m_dspec;
            m_espec = item.m_espec;
            m_estimation = item.m_estimation;
            m_locked = item.m_locked;
            m_priority = item.m_priority;
            m_pspec = item.m_pspec;
            // Quality is read through the property, so the read takes the source item's lock.
            m_quality = item.Quality;
            m_status = item.m_status;
            m_warnings = item.m_warnings;
            m_ts = item.m_ts;
        }
        /// <summary>
        /// Creates a new item using the domain specification and an estimation
        /// specification.
        /// </summary>
        /// <param name="dspec">Domain specification.</param>
        /// <param name="policy">Estimation policy.</param>
        /// <param name="espec">Estimation specification.</param>
        /// <param name="s">Time series associated with the specificaitons.</param>
        /// <remarks>
        /// Using this constructor without specifying a domain specification
        /// is deprecated.
        /// </remarks>
        public SAItem(ISASpecification dspec, EstimationPolicyType policy, ISASpecification espec, TS s) {
            m_dspec = dspec;
            m_estimation = policy;
            m_espec = espec;
            m_ts = s;
			m_id[0] = g_id++;
        }

        /// <summary>
        /// Creates a new item with a domain specification.
        /// </summary>
        /// <param name="dspec">Domain Specification.</param>
        /// <param name="s">Time series associated with the specification</param>
        public SAItem( ISASpecification dspec, TS s ) {
            m_dspec = dspec;
            m_estimation = EstimationPolicyType.Complete;
            m_ts = s;
			m_id[0] = g_id++;
        }

        /// <summary>
        /// Creates a new specification item encapsulating a new time series.
        /// </summary>
        /// <param name="s">A time series.</param>
        /// <param name="espec">X12 or Tramo-Seats parameter - estimation specification.</param>
        /// <param name="policy">Estimation policy</param>
        /// <returns>New specification</returns>
        public SAItem NewSpecification( TS s, ISASpecification espec, EstimationPolicyType policy ) {
            // m_id also serves as this item's lock object; every member that needs locking uses
            // it.
            lock( m_id ) {
                SAItem item = new SAItem();
                item.m_dspec = m_dspec;
                item.m_pspec = m_pspec;
                item.m_ts = s;
                // Without an estimation specification, the policy argument is ignored and Complete
                // is used.
                if( espec != null ) {
                    item.m_espec = espec;
                    item.m_estimation = policy;
                }
                else
                    item.m_estimation = EstimationPolicyType.Complete;
                // Only the specifications, series and priority carry over. Quality, warnings,
                // status and diagnostics start fresh on the new item.
                item.m_priority = m_priority;
                return item;
            }
        }
        /// <summary>
        /// Creates a new specification by replacing the estimation specification with a new one.
        /// </summary>
        /// <param name="espec">New estimation specification</param>
        /// <param name="policy">Estimation policy</param>
        /// <returns>A new specification item encapsulating the new estimation specification.</returns>
        public SAItem NewSpecification( ISASpecification espec, EstimationPolicyType policy ) {
            lock( m_id ) {
                SAItem item = new SAItem();
                item.m_dspec = m_dspec;
                item.m_pspec = m_pspec;
                item.m_ts = m_ts;
                if( espec != null ) {
                    item.m_espec = espec;
                    item.m_estimation = policy;
                }
                else
                    item.m_estimation = EstimationPolicyType.Complete;
                item.m_priority = m_priority;
                return item;
            }
        }
        /// <summary>
        /// Converts a specification to a string object.
        /// </summary>
        /// <returns>Representative string describing the item.</returns>
        public override string ToString() {
            lock( m_id ) {
                System.Text.StringBuilder builder = new System.Text.StringBuilder();
                builder.Append( EstimationSpecification );

                if( m_ts != null ) {
                    string name = m_ts.Moniker.Name;
                    if( name != null )
                        builder.Append( " - " ).Append( name );
                }

                return builder.ToString();
            }
        }

        /// <summary>
        /// -1 means the priority was never set; the setter never stores it.
        /// </summary>
        int m_priority = -1;
        /// <summary>
        /// Gets or sets the specification priority level
        /// </summary>
        /// <value>The priority level.  0=Lowest,10=Highest.</value>
        /// <remarks>
        /// The default priority level is -1.  If a value outside the range 0-10 inclusive
        /// is given, priority level will be set to nearest boundary.
        /// </remarks>
        public int Priority {
            get { return m_priority; }
            set {
                // Values are clamped to the range 0 to 10; for example, 15 becomes 10 and -3
                // becomes 0.
                if( value != m_priority ) {
                    if( value < 0 ) m_priority = 0;
                    else if( value > 10 ) m_priority = 10;
                    else m_priority = value; m_dirty = true;
                }
            }
        }

        SAQuality m_quality;
        /// <summary>
        /// Gets or sets the model's quality.
        /// </summary>
        /// <value>Specification's <c>SAQuality</c>.</value>
        /// <remarks>
        /// A <see cref="SAQuality"/> value describes how reliable the SA model is. The possible values pertaining
        /// to year-on-year increments are <c>Undefined, Bad, Uncertain, Good, Accepted</c>, where <c>Undefined</c> means
        /// that quality is unknown, <c>Bad</c> means that the specification will likely output nonsensical results, <c>Uncertain</c> means
        /// that the result may be of some value but must not be taken for granted, <c>Accepted</c> means
        /// that the specification is well behaved.
        /// </remarks>
        public SAQuality Quality {
            get {
                lock( m_id ) {
                    return m_quality;
                }
            }
            set {
                lock( m_id ) {
                    if( m_quality != value ) {
                        // Going from Accepted back to Undefined recomputes the quality from the
                        // diagnostics. Reading Diagnostics there may start processing while the
                        // lock is held.
                        bool accepted = m_quality == SAQuality.Accepted && value == SAQuality.Undefined;
                        m_quality = value;
                        if( accepted )
                            m_quality = SADiagnostic.Summary( Diagnostics );
                        m_dirty = true;
                    }
                }
            }
        }

        InformationSet m_qsummary;
        /// <summary>
        /// The diagnostics of the specification.
        /// </summary>
        /// <value>An information set instance or <c>null</c>.</value>
        /// <remarks>
        /// Triggers the processing of the specification if the time series and the specification are ready.
        /// </remarks>
        public InformationSet Diagnostics {
            get {
                lock( m_id ) {
                    // Diagnostics are built lazily. An unprocessed item is processed first;
                    // otherwise the result is fetched from the manager.
                    if( m_qsummary == null ) {
                        if( m_status == SAItemStatus.Unprocessed )
                            Process();
                        else {

                            ISeasonalAdjustment rslt = SAManager.Instance.Process( this );
                            if( rslt != null )
                                UpdateSummary( rslt );
                        }
                    }
                    return m_qsummary;
                }
            }
        }

        string[] m_warnings;
        /// <summary>
        /// The warnings associated with the specification's diagnostics.
        /// </summary>
        /// <value>An array containing the diagnostics warnigns.</value>
        public System.Collections.Generic.IList<string> Warnings {
            get {
                lock( m_id ) {
                    // An empty array is returned in place of null, so callers can enumerate
                    // without a check.
                    return m_warnings == null ? new string[0] : m_warnings;
                }
            }
            set {
                lock( m_id ) {
                    // The value is copied into a new array, so later changes to the caller's list
                    // do not show here.
                    m_warnings = value.ToArray();
                }
            }
        }

        TS m_ts;
        /// <summary>
        /// The <see cref="TS"/> bound to the specification.
        /// </summary>
        /// <value>The time series bound to the specification.</value>
        /// <remarks>
        /// A time series can only be bound when the spec is created.
        /// </remarks>
        public TS Series { get { lock( m_id ) { return m_ts; } } }
        /// <summary>
        /// Gets the moniker describing the time series.
        /// </summary>
        /// <value>The time series <see cref="TSMoniker"/>.</value>
        /// <remarks>
        /// For more info on monikers, read the manual of the SimpleTS toolkit.
        /// </remarks>
        public TSMoniker Moniker { get { lock( m_id ) { return m_ts.Moniker; } } }

        SAItemStatus m_status;
        /// <summary>
        /// Gets or sets the status attribute of the specification item.
        /// </summary>
        public SAItemStatus Status {
            get { return m_status; }
            set { m_status = value; }
        }
        /// <summary>
        /// Gets the SA method used for estimation.
        /// </summary>
        /// <value>The SA method used.</value>
        public SAMethod EstimationMethod {
            get {
                lock( m_id ) {
                    ISASpecification spec = EstimationSpecification;
                    // A specification that is neither Tramo-Seats nor X12 is reported as
                    // Undefined.
                    return spec == null ? SAMethod.Undefined :
                        spec is TramoSeats.Specification ? SAMethod.TramoSeats :
                        spec is X12.Specification ? SAMethod.X12 : SAMethod.Undefined;
                }
            }
        }
		/// <summary>
		/// Sets a regression context to this specification.
		/// </summary>
		/// <param name="context">Regression context</param>
		public void SetContext( TimeSeries.SimpleTS.Regression.TSContext context ) {
			lock( m_id ) {
				if( m_dspec != null )
					m_dspec.Context = context;
				if( m_espec != null )
					m_espec.Context = context;
				if( m_pspec != null )
					m_pspec.Context = context;
			}
		}
        ISASpecification m_pspec;
        /// <summary>
        /// Gets or sets the point specification.
        /// </summary>
        /// <value>The point specification.</value>
        /// <remarks>
        /// The point specification takes precedence over the estimation specification.
        /// </remarks>
        public ISASpecification PointSpecification {
            get { lock( m_id ) { return m_pspec; } }
            set {
                lock( m_id ) {
                    if( m_pspec != value ) {
                        m_pspec = value;
                        // Setting a point specification marks the item Valid; clearing it marks
                        // the item Unprocessed, so the next Process runs the estimation again.
                        m_status = m_pspec == null ? SAItemStatus.Unprocessed : SAItemStatus.Valid;
                        m_dirty = true;
                    }
                }
            }
        }
        ISASpecification m_espec;
        /// <summary>
        /// Gets the estimation specification
        /// </summary>
        /// <value>The estimation specification.</value>
        /// <remarks>
        /// If the estimation specification has not been set the domain specification will
        /// be returned.
        /// </remarks>
        public ISASpecification EstimationSpecification { get { lock( m_id ) { return m_espec != null ? m_espec : DomainSpecification; } } }
        EstimationPolicyType m_estimation;
        /// <summary>
        /// Gets the estimation policy.
        /// </summary>
        /// <value>An enumerated value describing the type of estimation to apply.</value>
        /// <remarks>
        /// The estimation policy is not read/write in the sense that, once the
        /// specification is setup it can't be changed. To do so, create a new
        /// estimation policy and pass it to the NewSpecification function which
        /// will create a new specification using the specified policy and the
        /// estimation specification specified, from an existing specification
        /// (see NewSpecification).
        /// </remarks>
        public EstimationPolicyType EstimationPolicy { get { return m_estimation; } }

        ISASpecification m_dspec;
        /// <summary>
        /// Gets the domain specification.
        /// </summary>
        /// <value>The return value is an instance extending <see cref="ISASpecification"/> that is the base for all
        /// X12 or Tramo-Seats manipulations.  It defines the
        /// default seasonal adjustement options for a given
        /// domain.  The estimation policy defines if estimated options
        /// must be added to the domain specification in order to 
        /// estimate the time series or if these estimated options must be
        /// discarded.</value>
        /// <remarks>
        /// Relying on the domain specification is deprecated. If a time series
        /// changes and the estimation specification is not in the same domain,
        /// the return value is an instance that does not describe the associated
        /// time series.  For backward compatibility purposes, this function returns an instance
        /// formatted to describe the current time series.
        /// </remarks>
        public ISASpecification DomainSpecification { get { lock( m_id ) { return m_dspec; } } }

        /// <summary>
        /// Gets the timeseries data.
        /// </summary>
        /// <value>A <see cref="TSData"/> instance containing the time series data.</value>
        /// <remarks>
        /// If the time series is not loaded, it will be loaded aumatically.
        /// </remarks>
        public TSData TSData {
            get {
                lock( m_id ) {
                    // Data is loaded on first access only.
                    if( m_ts.HasData == TSStatus.Undefined )
                        m_ts.Load( TSInformationType.Data );

                    return m_ts.TSData;
                }
            }
        }

        /// <summary>
        /// A null result marks the item Invalid and keeps the earlier diagnostics and warnings.
        /// </summary>
        internal void Update( CylaTec.SeasonalAdjustment.ISeasonalAdjustment rslt ) {
            lock( m_id ) {
                if( rslt != null ) {
                    m_status = SAItemStatus.Valid;
                    m_qsummary = SADiagnostic.Create( rslt );

                    // An Accepted quality is kept; any other quality is replaced by the diagnostic
                    // summary.
                    if( m_quality != SAQuality.Accepted )
                        m_quality = SADiagnostic.Summary( m_qsummary );

                    m_warnings = m_qsummary.AllWarnings.ToArray();
                    // The manager is told only after the item's own state has been updated.
                    SAManager.Instance.Update( this, rslt );
                }
                else
                    m_status = SAItemStatus.Invalid;
            }
        }
        internal void UpdateSummary( CylaTec.SeasonalAdjustment.ISeasonalAdjustment rslt ) {
            lock( m_id ) {
                m_qsummary = SADiagnostic.Create( rslt );

                if( m_quality != SAQuality.Accepted )
                    m_quality = SADiagnostic.Summary( m_qsummary );

                m_warnings = m_qsummary.AllWarnings.ToArray();
            }
        }
        /// <summary>
        /// Processes the X12/TramoSeats specification.
        /// </summary>
        /// <returns>A SA instance holding the SA decomposition.</returns>
        /// <remarks>
        /// This function triggers the estimation of the time series. The X12 or Tramo-Seats
        /// specification is exported using the <see cref="Series"/> as the input, the
        /// specification(s) are launched and the resulting decomposition is imported back
        /// into another X12 or Tramo-Seats class.  This class is then cast to 
        /// <see cref="ISeasonalAdjustment"/>.  If the time series is not loaded, this function
        /// loads it prior to any operations.  If the item has already been processed, the
        /// result is obtained from the manager without updating the item.  The status
        /// of the size item will be updated to match the result of the estimation process.
        /// </remarks>
        public ISeasonalAdjustment Process() {
            lock(m_id) {
                // An item that has already been processed gets its result from the manager, and
                // its own state is not updated.
                if( m_status != SAItemStatus.Unprocessed )
                    return SAManager.Instance.Process( this );

                // The item is marked dirty before the early returns, so the NoSpec and NoData
                // outcomes also count as changes.
                m_dirty = true;
                // Check if we have a spec
                if( m_espec == null && m_dspec == null ) {
                    m_status = SAItemStatus.NoSpec;
                    return null;
                }
                // See if we have any data

                m_ts.Load( TSInformationType.Data );
                // The series is loaded just before this check, so Invalid here means the data
                // could not be obtained.
                if( m_ts.HasData == TSStatus.Invalid ) {
                    m_status = SAItemStatus.NoData;
                    return null;
                }
                ISeasonalAdjustment rslt = SAManager.Instance.Process( this );
                Update( rslt );
                
                return rslt;
            }
        }
        /// <summary>
        /// Sets or gets a value describing if this specification has changed since
        /// the last processing or not.
        /// </summary>
        /// <value>
        /// If <c>true</c>, this specification has changed since the last processing and
        /// has not been processed since.  If <c>false</c> the specification has not changed.
        /// </value>
        /// <seealso cref="ResetDirty"/>
        public bool IsDirty { get { return m_dirty; } }
        bool m_locked;
        /// <summary>
        /// Gets or sets a value determining if this specification is exclusive for use
        /// by a thread only.
        /// </summary>
        /// <value>Specification locked.</value>
        public bool IsLocked { get { return m_locked; } set { m_locked = value; } }

        /// <summary>
        /// Resets the <see cref="IsDirty"/> attribute.
        /// </summary>
        public void ResetDirty() {
            m_dirty = false;
        }

        /// <summary>
        /// A readonly one-element array holds the key and also serves as the lock object, since an
        /// int cannot be locked.
        /// </summary>
        readonly int[] m_id = new int[1];

        /// <summary>
        /// The counter is shared by all items and increases with each construction.
        /// </summary>
        static int g_id = 0;
        /// <summary>
        /// Gets a key identifying this item.
        /// </summary>
        /// <value>A value representing this item uniquely.</value>
        public int Key { get { return m_id[0]; } }
        #region ICloneable Members

        /// <summary>
        /// Creates a copy of this item.
        /// </summary>
        /// <returns>A new item cloned from this one.</returns>
        public object Clone() {
            // Cloning uses the copy constructor, so the clone gets a new key.
            return new SAItem( this );
        }

        #endregion
    }
}
