/*
 * Maps the seasonal-adjustment model to and from XmlSerializer-bound classes: whole processings,
 * LORSAVAN outlier specifications, TramoSeats calendar specifications, regression specifications,
 * period selections, series domains and series collections. Each class holds public fields the
 * serializer reads and writes, a Create() that builds the model object from those fields, and a
 * Copy(t) that fills the fields from a model object. Some classes also have a static Create(model)
 * that returns null when there is nothing to write, and a CopyTo(spec) that merges values into an
 * existing specification. Converters nest: a processing converts its items, their series and their
 * specifications, and a calendar spec converts trading days and Easter. Most xxxSpecified
 * properties have empty setters and derive presence from the field's value, so a field left at its
 * default is neither written nor applied on reading.
 */
using System;
using System.Collections.Generic;
using TSSXml;
using TSSXml.Calendar;
using TSSXml.Regression;
using TSSXml.SA;
using TSSXml.TramoSeats;
using TSSXml.LORSAVAN;
using TSSXml.X12;
using TSSXml.X13;
using CylaTec.SeasonalAdjustment;
using CylaTec.SeasonalAdjustment.SAProcessing;
using CylaTec.SeasonalAdjustment.LORSAVAN;
using CylaTec.SeasonalAdjustment.TramoSeats;
using CylaTec.TimeSeries;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Regression;
using CylaTec.TimeSeries.SimpleTS.Series;
using System.Xml;
using System.Xml.Serialization;

#pragma warning disable 1591

namespace TSSXml.SA {
    /// <remarks/>
    [System.Xml.Serialization.XmlRootAttribute("saProcessing", Namespace="ec/tss.sa")]
    [System.Xml.Serialization.XmlTypeAttribute("saProcessingType", Namespace="ec/tss.sa")]
    public class XmlSAProcessing : IXmlConverter<SAProcessing>, IXmlInfoConverter<SAProcessing> {
        /// <summary>
        /// Names matching the XmlType and XmlRoot attributes on this class.
        /// </summary>
        private const string NAME = "saProcessingType";
        private const string RNAME = "saProcessing";

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute]
        public System.DateTime timeStamp;
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute]
        public XmlMetaData metadata;
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("trsSpec", typeof (TSSXml.TramoSeats.XmlSpec)), 
        System.Xml.Serialization.XmlElementAttribute("x12Spec", typeof(TSSXml.X12.XmlSpec)),
        System.Xml.Serialization.XmlElementAttribute("x13Spec", typeof(TSSXml.X13.XmlSpec))]
        public AbstractXmlSASpecification[] defaultMethods;
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute]
        [System.Xml.Serialization.XmlArrayItemAttribute("saItem")]
        public XmlSAItem[] items;

        /// <summary>
        /// Builds the processing in two passes. First, every named default method is converted into
        /// a table keyed by its name. Then each item is rebuilt from its series and its optional
        /// point and estimation specifications, and takes its domain specification from that table
        /// through defaultMethod. Items sharing a name therefore share one converted specification
        /// object.
        /// </summary>
        public SAProcessing Create() {
            SAProcessing proc=new SAProcessing();
            Dictionary<String, ISASpecification> specs = new Dictionary<String, ISASpecification>();
            if (defaultMethods != null) {
                foreach (AbstractXmlSASpecification xspec in defaultMethods) {
                    // Dictionary.Add throws on a repeated or null name, so each defaultMethods
                    // entry needs a distinct, non-null name.
                    specs.Add(xspec.name, xspec.Convert());
                }
            }
            if (items != null) {
                foreach (XmlSAItem item in items) {
                    // The XML series becomes a TSInformation first, and the TS is then created
                    // from its moniker, metadata and data.
                    TSInformation ts_info=item.series.Create();
                    TS ts=TSFactory.Instance.CreateTS(ts_info.Moniker, ts_info.MetaData, ts_info.Data);
                    ISASpecification specification=null;
                    if (item.spec != null) specification=item.spec.Convert();
                    ISASpecification estimation_specification=null;
                    if (item.espec != null) estimation_specification=item.espec.Convert();
                    ISASpecification domain_specification=null;
                    // If defaultMethod is missing or names no entry in the table,
                    // domain_specification stays null and the item is built without a domain
                    // specification.
                    if (item.defaultMethod != null) specs.TryGetValue(item.defaultMethod, out domain_specification);
                    SAItem sai=null;
                    // Policy and espec are passed on only when a point specification exists.
                    // Otherwise the two-argument constructor is used and those fields are not
                    // applied.
                    if (specification != null) {
                        sai=new SAItem(domain_specification, item.policy, estimation_specification, ts);
                        sai.PointSpecification=specification;
                    } else {
                        sai=new SAItem(domain_specification, ts);
                    }
                    // Priority, quality and status are set after construction, so they apply the
                    // same way in both branches.
                    sai.Priority=item.priority;
                    sai.Quality=item.quality;
                    sai.Status=item.status;
                    proc.Add(sai);
                }
            }
            // The timestamp is stored as text in the processing's metadata under "TimeStamp",
            // formatted by DateTime.ToString.
            proc.MetaData.Set("TimeStamp", timeStamp.ToString());
            return proc;
        }

        /// <summary>
        /// Serializes the processing. The timestamp is the current time, not a value read from t.
        /// Items are written in the order Items() yields them. Each distinct domain specification
        /// is written once into defaultMethods under a generated name, and items refer to it by
        /// that name. An empty processing leaves items and defaultMethods untouched.
        /// </summary>
        public void Copy(SAProcessing t) { 
            timeStamp=DateTime.Now;
            int n=t.Count;
            if (n>0) {
                // Maps each domain specification already written to its generated name. Lookups
                // use the dictionary's default equality for ISASpecification.
                Dictionary<ISASpecification, String> specs=new Dictionary<ISASpecification, String>();
                // The array is sized from Count, so Items() has to yield exactly Count items or
                // the index write below fails.
                XmlSAItem[] xitems=new XmlSAItem[n];
                List<AbstractXmlSASpecification> xspecs=new List<AbstractXmlSASpecification>();
                int cur=0;
                int specNo=1;

                foreach(SAItem item in t.Items()){
                    XmlSAItem xitem=new XmlSAItem();
                    xitem.series=new XmlTS();
                    // Only Unprocessed items keep a live link to their series. Every other status
                    // stores a frozen copy of the data, so reloading reproduces the values that
                    // were processed.
                    if (item.Status == SAItemStatus.Unprocessed)
                        xitem.series.Copy(new TSInformation(item.Series, TSInformationType.Data));
                    else
                        xitem.series.Copy(new TSInformation(item.Series.Freeze(), TSInformationType.Data));
                    xitem.priority=item.Priority;
                    xitem.quality=item.Quality;
                    xitem.policy=item.EstimationPolicy;
                    xitem.status=item.Status;
                    // specs
                    ISASpecification pspec=item.PointSpecification;
                    ISASpecification dspec=item.DomainSpecification;
                    // The point specification is written only when the item has one. Create uses
                    // its presence to choose the constructor.
                    if (pspec != null)
                        xitem.spec=AbstractXmlSASpecification.Create(pspec);
                    // Both operands are interface-typed, so != compares references. An estimation
                    // specification that is the same object as the domain specification is not
                    // written. A distinct object is written in full even if its settings are
                    // equal.
                    if (item.EstimationSpecification != item.DomainSpecification)
                        xitem.espec=AbstractXmlSASpecification.Create(item.EstimationSpecification);
                    if (dspec != null) {
                        String xspecName=null;
                        if (!specs.TryGetValue(dspec, out xspecName)) {
                            // The first unseen domain spec is named "spec1" and specNo becomes 2,
                            // so the next distinct one gets "spec2". A spec that was seen before
                            // reuses its name.
                            xspecName="spec" + (specNo++).ToString();
                            specs.Add(dspec, xspecName);
                            AbstractXmlSASpecification xspec=AbstractXmlSASpecification.Create(dspec);
                            xspec.name=xspecName;
                            xspecs.Add(xspec);
                        }
                        xitem.defaultMethod=xspecName;
                    }
                    xitems[cur++]=xitem;
                }
                items=xitems;
                // Default methods appear in first-use order, matching the generated numbering.
                defaultMethods=xspecs.ToArray();
            }
        }
    }
}

namespace TSSXml.LORSAVAN {
    using OutlierSpec = CylaTec.SeasonalAdjustment.LORSAVAN.OutlierSpec;
    using SingleOutlierSpec = CylaTec.SeasonalAdjustment.LORSAVAN.SingleOutlierSpec;

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute("singleOutlierSpecType", Namespace="ec/tss.lorsavan")]
    public class XmlSingleOutlierSpec : IXmlConverter<SingleOutlierSpec>, IXmlInfoConverter<SingleOutlierSpec> {
        private const string NAME = "singleOutlierSpecType";

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute]
        public CylaTec.TimeSeries.SimpleTS.Regression.OutlierType type;
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute]
        public double cv;

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute]
        public bool cvSpecified {
            // A cv of 0 counts as absent. It is not written, and Create then leaves the critical
            // value at whatever SingleOutlierSpec sets.
            get { return cv != 0; }
            set {}
        }

        public SingleOutlierSpec Create() {
	        SingleOutlierSpec spec=new SingleOutlierSpec();
            spec.Type=type;
            // A missing or zero cv keeps SingleOutlierSpec's own critical value instead of forcing
            // 0.
            if (cvSpecified) spec.CriticalValue=cv;
            return spec;
        }
        public void Copy(SingleOutlierSpec t) {
            // A null source leaves type and cv as they were.
            if (t == null)
                return;
            type=t.Type;
            cv=t.CriticalValue;
        }
    }
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute("outlierSpecType", Namespace="ec/tss.lorsavan")]
    public class XmlOutlierSpec: IXmlConverter<OutlierSpec>, IXmlInfoConverter<OutlierSpec> {
        private const string NAME = "outlierSpecType";

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute]
        public XmlPeriodSelection span;
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute]
        public double defaultCv;
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute]
        [System.Xml.Serialization.XmlArrayItemAttribute("outlier")]
        public XmlSingleOutlierSpec[] type;
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute]
        public int lsrun;
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute]
        public OutliersDetectionMethod method;
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute]
        public double tcrate=0.7;

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute]
        public bool defaultCvSpecified {
            // Zero means absent: it is not written, and CopyTo does not apply it.
            get { return defaultCv != 0; }
            set {}
        }
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute]
        public bool lsrunSpecified {
            // Only positive runs are written or applied. A value of 0 or below leaves the target's
            // LSRun unchanged.
            get { return lsrun>0;}
            set {}
        }
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute]
        public bool methodSpecified {
            // The enum member with value 0 is never written. On reading, an absent or zero method
            // leaves the target's Method unchanged.
            get { return method != 0; }
            set {}
        }
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute]
        public bool tcrateSpecified {
            // This is an exact double comparison. A rate of exactly 0.7 is omitted and, on
            // reading, not applied, while 0.75 is written and applied.
            get { return tcrate != 0.7; }
            set {}
        }

        /// <summary>
        /// Copy does not touch defaultCv, so this method sets it separately. A null spec yields
        /// null, which lets the serializer omit the element.
        /// </summary>
        public static XmlOutlierSpec Create(OutlierSpec spec) {
	        if (spec == null) return null;
            XmlOutlierSpec xmlspec=new XmlOutlierSpec();
            xmlspec.Copy(spec);
            xmlspec.defaultCv=spec.DefaultCriticalValue;
            return xmlspec;
        }

        /// <summary>
        /// Merges into an existing spec. Only present or non-default values overwrite it, so for
        /// example a missing lsrun keeps the spec's current LSRun. Each single-outlier entry is
        /// converted and passed to spec.Add in array order.
        /// </summary>
        public void CopyTo(OutlierSpec spec) {
            if (this.span != null)
                spec.Span=span.Create();
            if (defaultCvSpecified) 
                spec.DefaultCriticalValue=defaultCv;
            if (this.type != null)
                for (int i=0; i<type.Length; ++i) 
                    spec.Add(type[i].Create());
            if (lsrunSpecified)
                spec.LSRun=lsrun;
            if (methodSpecified)
                spec.Method=method;
            if (tcrateSpecified)
                spec.MonthlyTCRate=tcrate;
        }

        /// <summary>
        /// Create is CopyTo applied to a fresh OutlierSpec, so unset fields keep OutlierSpec's
        /// defaults.
        /// </summary>
        public OutlierSpec Create() {
            OutlierSpec spec=new OutlierSpec();
            this.CopyTo(spec);
            return spec;
        }
        public void Copy(OutlierSpec t) { 
            // t must not be null, since t.Span is read right away. A null span leaves the span
            // field unset.
            if (t.Span != null) {
                span=new XmlPeriodSelection();
                span.Copy(t.Span);
            }
            SingleOutlierSpec[] som=t.Types;
            // An empty Types array leaves the type field as it was, which is null on a new object,
            // so no outlier element is written.
            if (som != null && som.Length>0) {
                type=new XmlSingleOutlierSpec[som.Length];
                for (int i=0; i<som.Length; ++i) {
                    type[i]=new XmlSingleOutlierSpec();
                    type[i].Copy(som[i]);
                }
            
            }
            method=t.Method;
            lsrun=t.LSRun;
            // MonthlyTCRate is copied as-is. If it equals 0.7, tcrateSpecified hides it in the
            // output.
            tcrate=t.MonthlyTCRate;
        }
    }
}

namespace TSSXml.TramoSeats {
    using CalendarSpec = CylaTec.SeasonalAdjustment.TramoSeats.CalendarSpec;
    using RegressionSpec = CylaTec.SeasonalAdjustment.TramoSeats.RegressionSpec;
    using Specification = CylaTec.SeasonalAdjustment.TramoSeats.Specification;
    using TramoChoice = CylaTec.SeasonalAdjustment.TramoSeats.TramoChoice;

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute("tradingDaysSpecType", Namespace="ec/tss.tramoseats")]
    public class XmlTradingDaysSpec: IXmlTramoSeatsSpec {
        private const string NAME = "tradingDaysSpecType";

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute()]
        public string calendar;
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute()]
        public string[] userVariables;
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute]
        public TDOption tdOption;
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute]
        public LPOption lpOption;
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool pretest;

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool tdOptionSpecified {
            // None is not written. On reading, an absent tdOption stays at its default value.
            get {return this.tdOption != TDOption.None;}
            set {}
        }
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool lpOptionSpecified {
            get { return this.lpOption != LPOption.None; }
            set { }
        }
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool pretestSpecified {
            // Pretest is written only when true. False is the serializer's default on reading, so
            // the result is the same.
            get { return this.pretest; }
            set { }
        }

        /// <summary>
        /// Converts the model's signed trading-days option. The sign carries the pretest flag and
        /// the magnitude picks the variant. For example, an option equal to -Td7 gives pretest
        /// true, td Td7, then TradingDays plus LeapYear. Null is returned when there is no calendar
        /// spec, or when the option is None and there are no user variables. A magnitude matching
        /// none of the four variants leaves tdOption and lpOption unset, and only the calendar and
        /// variables are carried.
        /// </summary>
        public static XmlTradingDaysSpec Create(CalendarSpec cspec) {
	        if (cspec == null || (cspec.TradingDaysOption==CylaTec.SeasonalAdjustment.TramoSeats.TradingDaysOption.None
                && cspec.UserVariables==null)) return null;
            XmlTradingDaysSpec spec=new XmlTradingDaysSpec();
            int td=(int)cspec.TradingDaysOption;
            if (td < 0) {
                spec.pretest=true;
                td=-td;
            }
            if (td==(int)CylaTec.SeasonalAdjustment.TramoSeats.TradingDaysOption.Td6) { // TradingDays
                spec.tdOption=TDOption.TradingDays;
            } else if (td==(int)CylaTec.SeasonalAdjustment.TramoSeats.TradingDaysOption.Td1) { // WorkingDays
                spec.tdOption=TDOption.WorkingDays;
            } else if (td==(int)CylaTec.SeasonalAdjustment.TramoSeats.TradingDaysOption.Td7) { // TradingDays + LP
                spec.tdOption=TDOption.TradingDays;
                spec.lpOption=LPOption.LeapYear;
            } else if (td==(int)CylaTec.SeasonalAdjustment.TramoSeats.TradingDaysOption.Td2) { // WorkingDays + LP
                spec.tdOption=TDOption.WorkingDays;
                spec.lpOption=LPOption.LeapYear;
            }
            spec.calendar=cspec.Holidays;
            spec.userVariables=cspec.UserVariables;
            return spec;
        }

        /// <summary>
        /// Creates the regression and calendar specs if missing, then rebuilds the signed option
        /// from the three XML flags.
        /// </summary>
        public void CopyTo(Specification spec) {
	        if(spec.Regression==null)
                spec.Regression=new RegressionSpec();
            if (spec.Regression.Calendar == null)
                spec.Regression.Calendar=new CalendarSpec();
            CalendarSpec cspec=spec.Regression.Calendar;
            int td=0;
            // Any tdOption other than TradingDays, including None, falls to the working-days base
            // value.
            if (tdOption == TDOption.TradingDays) { // TradingDays
                td=(int)CylaTec.SeasonalAdjustment.TramoSeats.TradingDaysOption.Td6;
            } else { // WorkingDays
                td=(int)CylaTec.SeasonalAdjustment.TramoSeats.TradingDaysOption.Td1;
            }
            // The leap-year flag adds one to the base value, and pretest then negates it. For
            // example, WorkingDays with LeapYear and pretest gives -(Td1+1).
            if (lpOption != LPOption.None) ++td;
            if (pretest) td=-td;
            cspec.TradingDaysOption=(CylaTec.SeasonalAdjustment.TramoSeats.TradingDaysOption)td;
            // Holidays and user variables are always overwritten, even with null when the XML
            // omits them.
            cspec.Holidays=calendar;
            cspec.UserVariables=userVariables;
        }
    }
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute("easterSpecType", Namespace="ec/tss.tramoseats")]
    public class XmlEaster : IXmlTramoSeatsSpec {
        private const string NAME = "easterSpecType";

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute]
        public int duration=6;
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute]
        public bool pretest;

        public static XmlEaster Create(CalendarSpec spec) {
	        // No means no Easter effect, and no element is written.
	        if (spec == null || spec.EasterOption == TramoChoice.No) return null;
            XmlEaster easter=new XmlEaster();
            easter.duration=spec.EasterDuration;
            // Any option other than No and Pretest is written without the pretest flag, so it
            // reads back as Yes.
            if (spec.EasterOption == TramoChoice.Pretest) easter.pretest=true;
            return easter;
        }
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute]
        public bool durationSpecified {
            // A duration of 6 is not written and not applied on reading. The calendar spec then
            // keeps its own EasterDuration. A duration of 8 would be written and applied.
            get { return this.duration != 6; }
            set { }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute]
        public bool pretestSpecified {
            get { return this.pretest; }
            set {}
        }

        /// <summary>
        /// The presence of an Easter element turns the effect on: Pretest if flagged, otherwise
        /// Yes.
        /// </summary>
        public void CopyTo(Specification spec) {
	        if (spec.Regression == null)
	            spec.Regression = new RegressionSpec();
            if (spec.Regression.Calendar == null)
                spec.Regression.Calendar = new CalendarSpec();
            CalendarSpec cspec = spec.Regression.Calendar;
            if (pretest)
                cspec.EasterOption = TramoChoice.Pretest;
            else
                cspec.EasterOption = TramoChoice.Yes;
            if (durationSpecified)
                cspec.EasterDuration=duration;
        }
    }
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute("movingHolidaysSpecType", Namespace="ec/tss.tramoseats")]
    public class XmlMovingHolidaysSpec {
        private const string NAME = "movingHolidaysSpecType";

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute]
        public XmlEaster easter;
    }
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute("calendarSpecType", Namespace="ec/tss.tramoseats")]
    public class XmlCalendarSpec: IXmlTramoSeatsSpec {
        private const string NAME = "calendarSpecType";

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute()]
        public XmlTradingDaysSpec tradingDays;
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute()]
        public XmlMovingHolidaysSpec movingHolidays;

        /// <summary>
        /// Returns null when neither the Easter nor the trading-days part produces anything, so no
        /// empty calendar element is written. A null spec.Calendar also leads to null, because both
        /// sub-creators return null for it.
        /// </summary>
        public static XmlCalendarSpec Create(RegressionSpec spec) {
	        if (spec == null) return null;
            XmlEaster easter=XmlEaster.Create(spec.Calendar);
            XmlTradingDaysSpec td=XmlTradingDaysSpec.Create(spec.Calendar);
            if (td == null && easter == null) return null;
            XmlCalendarSpec xspec = new XmlCalendarSpec();
            if (easter != null) {
                xspec.movingHolidays = new XmlMovingHolidaysSpec();
                xspec.movingHolidays.easter = easter;
            }
            xspec.tradingDays = td;
            return xspec;
        }

        /// <summary>
        /// Trading days are applied before Easter. Each part creates the regression and calendar
        /// specs itself if they are missing, so either part alone is enough.
        /// </summary>
        public void CopyTo(Specification spec) { 
	        if (tradingDays != null)
	            tradingDays.CopyTo(spec);
            if (movingHolidays != null) {
                if (movingHolidays.easter != null) {
                    movingHolidays.easter.CopyTo(spec);
                }
            }
        }
    }
}

namespace TSSXml.SA {
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute("regressionSpecType", Namespace="ec/tss.sa")]
    public class XmlRegressionSpec {
        private const string NAME = "regressionSpecType";

        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute("preSpecifiedOutliers")]
        [System.Xml.Serialization.XmlArrayItemAttribute("ao", typeof(XmlAODefinition))]
        [System.Xml.Serialization.XmlArrayItemAttribute("ls", typeof(XmlLSDefinition))]
        [System.Xml.Serialization.XmlArrayItemAttribute("tc", typeof(XmlTCDefinition))]
        [System.Xml.Serialization.XmlArrayItemAttribute("so", typeof(XmlSODefinition))]
        public AbstractXmlOutlierDefinition[] preSpecifiedOutlier;
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("variable")]
        public TSSXml.Regression.XmlTSVariableDescriptor[] variables;
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("intervention")]
        public TSSXml.Regression.XmlInterventionVariable[] interventions;
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("ramp")]
        public TSSXml.Regression.XmlRamp[] ramps;

        public bool IsEmpty {
            // True only when all four arrays are null. The Add methods keep an array null for null
            // or empty input, so an empty input keeps this true.
            get { return this.preSpecifiedOutlier == null && this.variables == null && this.ramps == null && this.interventions == null; }
        }

        /// <summary>
        /// Replaces the whole outlier array rather than appending. A second non-empty call discards
        /// the first.
        /// </summary>
        public void Add(OutlierDefinition[] def) {
            if (def == null || def.Length == 0)
                return;
            preSpecifiedOutlier=new AbstractXmlOutlierDefinition[def.Length];
            for (int i=0; i<def.Length; ++i) {
                preSpecifiedOutlier[i]=AbstractXmlOutlierDefinition.Create(def[i]);
            }
        }

        /// <summary>
        /// Like the outlier Add, this replaces the variables array and leaves it untouched for null
        /// or empty input.
        /// </summary>
        public void Add(TSVariableDescriptor[] def) {
            if (def == null || def.Length == 0)
                return;
            variables=new TSSXml.Regression.XmlTSVariableDescriptor[def.Length];
            for (int i=0; i<def.Length; ++i) {
                variables[i]=new TSSXml.Regression.XmlTSVariableDescriptor();
                variables[i].Copy(def[i]);
            }
        }

        /// <summary>
        /// Replaces the interventions array, converting each element in order.
        /// </summary>
        public void Add(InterventionVariable[] def) {
            if (def == null || def.Length == 0)
                return;
            interventions=new TSSXml.Regression.XmlInterventionVariable[def.Length];
            for (int i=0; i<def.Length; ++i) {
                interventions[i]=new TSSXml.Regression.XmlInterventionVariable();
                interventions[i].Copy(def[i]);
            }
        }

        /// <summary>
        /// Replaces the ramps array, converting each element in order.
        /// </summary>
        public void Add(Ramp[] def) {
            if (def == null || def.Length == 0) return;
            this.ramps=new TSSXml.Regression.XmlRamp[def.Length];
            for (int i=0; i<def.Length; ++i) {
                this.ramps[i]=new TSSXml.Regression.XmlRamp();
                ramps[i].Copy(def[i]);
            }
        }

        /// <summary>
        /// Returns null rather than an empty array when no outliers were read. Each entry's
        /// Definition property supplies the model object.
        /// </summary>
        public OutlierDefinition[] CreateOutliers() {
            if (preSpecifiedOutlier == null)
                return null;
            else {
                OutlierDefinition[] def=new OutlierDefinition[preSpecifiedOutlier.Length];
                for (int i=0; i<def.Length; ++i) {
                    def[i]=this.preSpecifiedOutlier[i].Definition;
                }
                return def;
            }
        }

        /// <summary>
        /// Returns null when the variables element is absent. Otherwise it returns one converted
        /// descriptor per entry, in order.
        /// </summary>
        public TSVariableDescriptor[] CreateVariables() {
            if (variables == null)
                return null;
            else {
                TSVariableDescriptor[] def=new TSVariableDescriptor[variables.Length];
                for (int i=0; i<variables.Length; ++i) {
                    def[i]=variables[i].Create();
                }
                return def;
            }
        }

        /// <summary>
        /// Returns null when absent. Otherwise it returns one converted intervention per entry, in
        /// order.
        /// </summary>
        public InterventionVariable[] CreateInterventions() {
            if (interventions == null)
                return null;
            else {
                InterventionVariable[] def=new InterventionVariable[interventions.Length];
                for (int i=0; i<interventions.Length; ++i) {
                    def[i]=interventions[i].Create();
                }
                return def;
            }
        }

        /// <summary>
        /// Returns null when absent. Otherwise it returns one converted ramp per entry, in order.
        /// </summary>
        public Ramp[] CreateRamps() {
            if (ramps == null)
                return null;
            else {
                Ramp[] def=new Ramp[ramps.Length];
                for (int i=0; i<ramps.Length; ++i) {
                    def[i]=this.ramps[i].Create();
                }
                return def;
            }
        }
    }
}

namespace TSSXml.Regression {
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute("residualsType", Namespace="ec/tss.core")]
    internal class XmlResiduals : IXmlInfoConverter<Residuals> {
        private const string NAME = "residualsType";

        public void Copy(Residuals t) { 
        }
    }
}

namespace TSSXml {
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="ec/tss.core")]
    public class PeriodSelection_Between {
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute]
        public string start;
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute]
        public string end;
    }
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="ec/tss.core")]
    public class PeriodSelection_Excluding {
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute]
        public int nfirst;
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute]
        public int nlast;
    }
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute("periodSelectionType", Namespace="ec/tss.core")]
    public class XmlPeriodSelection : IXmlConverter<TSPeriodSelector>, IXmlInfoConverter<TSPeriodSelector> {
        private const string NAME = "periodSelectionType";

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute]
        public Empty all;
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute]
        public Empty none;
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute]
        public string from;
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute]
        public string to;
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute]
        public string first;
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute]
        public string last;
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute]
        public PeriodSelection_Excluding excluding;
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute]
        public PeriodSelection_Between between;

        /// <summary>
        /// Only one selection is applied. The first non-null field wins, in this order: excluding,
        /// between, from, to, all, none, first, last. XML holding both from and to applies only
        /// From. If no field is set, the selector is returned as constructed.
        /// </summary>
        public TSPeriodSelector Create() {
            TSPeriodSelector sel=new TSPeriodSelector();
            if (this.excluding != null) {
                sel.Excluding(this.excluding.nfirst, this.excluding.nlast);
            }
            else if (this.between != null) {
                // Start dates are formatted to the beginning of their period and end dates to its
                // end, so a partial date covers the whole period.
                sel.Between(XmlFormatter.Format(this.between.start, Day.BEG), XmlFormatter.Format(this.between.end, Day.END));
            }
            else if (this.from != null) {
                sel.From(XmlFormatter.Format(from, Day.BEG));
            }
            else if (this.to != null) {
                sel.To(XmlFormatter.Format(to, Day.END));
            }
            else if (this.all != null) {
                sel.All();
            }
            else if (this.none != null) {
                sel.None();
            }
            else if (this.first != null) {
                // first and last are stored as text, so int.Parse throws FormatException on
                // non-numeric content.
                sel.First(int.Parse(first));
            }
            else if (this.last != null) {
                sel.Last(int.Parse(last));
            }
            return sel;
        }
        public void Copy(TSPeriodSelector t) {
            // Sets exactly one field per selection type and clears no others, so this method
            // expects a fresh object. Any type not listed, including None, is written as none.
            switch (t.Type) {
                case TSPeriodSelectionType.All:
                    all=new Empty();
                    break;
                case TSPeriodSelectionType.Between:
                    between=new PeriodSelection_Between();
                    between.start=XmlFormatter.Format(t.D0, Day.BEG);
                    between.end=XmlFormatter.Format(t.D1, Day.END);
                    break;
                case TSPeriodSelectionType.From:
                    from=XmlFormatter.Format(t.D0, Day.BEG);
                    break;
                case TSPeriodSelectionType.To:
                    to=XmlFormatter.Format(t.D1, Day.END);
                    break;
                case TSPeriodSelectionType.First:
                    // First keeps its count in N0 and Last in N1, matching the arguments read back
                    // in Create.
                    first=t.N0.ToString();
                    break;
                case TSPeriodSelectionType.Last:
                    last=t.N1.ToString();
                    break;
                case TSPeriodSelectionType.Excluding:
                    excluding=new PeriodSelection_Excluding();
                    excluding.nfirst=t.N0;
                    excluding.nlast=t.N1;
                    break;
                default:
                    none=new Empty();
                    break;
            }
        }
    }
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute("tsDomainType", Namespace="ec/tss.core")]
    public class XmlTSDomain : IXmlConverter<TSDomain>, IXmlInfoConverter<TSDomain> {
        private const string NAME = "tsDomainType";

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute]
        public int freq;
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute]
        public int firstYear;
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute]
        public int firstPeriod=1;
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute]
        public bool firstPeriodSpecified;
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute]
        public int length;

        public TSDomain Create() {
            TSPeriod start=new TSPeriod(freq);
            if (firstPeriodSpecified) {
                // For example, freq 12 with firstPeriod 3 sets position 2. Without firstPeriod,
                // the series starts at position 0 of firstYear.
                start.Set(firstYear, firstPeriod-1);
            }
            else {
                start.Set(firstYear, 0);
            }
            return new TSDomain(start, length);
        }
        public void Copy(TSDomain t) {
            TSPeriod start=t.Start;
            this.freq=start.Frequency;
            // Annual series have one period per year, so firstPeriod is omitted. Every other
            // frequency writes it, even at the first position: a quarterly start at position 0
            // writes firstPeriod 1.
            if (freq!=1) {
                this.firstPeriod=start.Position+1;
                this.firstPeriodSpecified=true;
            } else {
                this.firstPeriodSpecified=false;
            }
            this.firstYear=start.Year;
            this.length=t.Length;
        }
    }
    /// <remarks/>
    [System.Xml.Serialization.XmlRootAttribute("tsCollection", Namespace="ec/tss.core")]
    [System.Xml.Serialization.XmlTypeAttribute("tsCollectionType", Namespace="ec/tss.core")]
    public class XmlTSCollection : IXmlConverter<TSCollectionInformation>, IXmlInfoConverter<TSCollectionInformation> {
        private const string NAME = "tsCollectionType";
        private const string RNAME = "tsCollection";

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute]
        public XmlMetaData metadata;
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute]
        public string name;
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute]
        public string source;
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute]
        public string identifier;
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute("data")]
        [System.Xml.Serialization.XmlArrayItemAttribute("ts")]
        public XmlTS[] tslist;

        public TSCollectionInformation Create() {
            // The moniker is rebuilt from the three attributes, and missing attributes pass
            // through as null.
            TSMoniker moniker=new TSMoniker(source, identifier, name);
            // The collection info starts with type None, and the series are then appended in XML
            // order.
            TSCollectionInformation info=new TSCollectionInformation(moniker, TSInformationType.None);
            if (this.metadata != null) info.MetaData=this.metadata.Create();
            if (this.tslist != null) {
                for(int i=0; i<this.tslist.Length; ++i) 
                    info.Items.Add(this.tslist[i].Create());
            }
            return info;
        }
        public void Copy(TSCollectionInformation t) { 
            this.source=t.Moniker.Source;
            this.identifier=t.Moniker.Id;
            this.name=t.Moniker.Name;
            // Null or empty metadata is omitted from the output.
            if (t.MetaData == null || t.MetaData.Dictionary.Count==0) {
                this.metadata=null;
            } else {
                this.metadata=new XmlMetaData();
                this.metadata.Copy(t.MetaData);
            }

            // A collection with no items sets tslist to null, so no data element is written.
            int n=t.Items.Count;
            if (n>0) {
                this.tslist=new XmlTS[n];
                for (int i=0; i<n; ++i) {
                    XmlTS xts=new XmlTS();
                    xts.Copy(t.Items[i]);
                    tslist[i]=xts;
                }
            } else {
                tslist=null;
            }
        }
    }
}
