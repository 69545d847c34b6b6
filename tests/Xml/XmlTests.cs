/*
 * Tests that the XML classes write and read back the library's objects: seasonal adjustment
 * specifications of three methods, processings of items, calendars, user variables, series and
 * collections, information sets, ARIMA models and an X13 document. Most tests build an object,
 * fill an XML class from it with Copy, pass that through Write and Read, rebuild with Create, and
 * compare the result with the original. The helpers generate monthly data from a seed, so
 * regenerating with the same seed gives the expected values. Specifications instead go through the
 * AbstractXmlSASpecification factory, and calendars go through a temporary file.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using CylaTec.Information;
using CylaTec.SeasonalAdjustment;
using CylaTec.SeasonalAdjustment.SAProcessing;
using CylaTec.TimeSeries;
using CylaTec.TimeSeries.SimpleTS.Calendars;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Regression;
using CylaTec.TimeSeries.SimpleTS.Series;
using CylaTec;
using TSSXml;
using TSSXml.Calendar;
using TSSXml.Regression;
using TSSXml.SA;
using Xunit;
using LOR = CylaTec.SeasonalAdjustment.LORSAVAN;
using TRS = CylaTec.SeasonalAdjustment.TramoSeats;
using X12Spec = CylaTec.SeasonalAdjustment.X12.Specification;
using X13Spec = CylaTec.SeasonalAdjustment.X13.Specification;

namespace Tests.Xml
{
    public class XmlTests
    {
        /// <summary>
        /// Ten years of monthly data: trend + seasonality + noise, fixed seed.
        /// </summary>
        static TSData MonthlySeries(int seed)
        {
            Random rnd = new Random(seed);
            // 120 values give the ten years of monthly data the summary describes.
            double[] x = new double[120];
            // Each value is 100 plus a trend of 0.3 per step, a sine with period 12, a cosine with
            // period 6, and uniform noise in [-0.5, 0.5). For example, i = 3 gives 100 + 0.9 + 8 +
            // 3·cos(π) = 105.9, plus noise.
            for (int i = 0; i < x.Length; ++i)
                x[i] = 100 + 0.3 * i + 8 * Math.Sin(2 * Math.PI * i / 12) + 3 * Math.Cos(4 * Math.PI * i / 12) + rnd.NextDouble() - 0.5;
            // The start built from 12, 2000 and 0 is the same one the calendar test uses for its
            // 120-step domain, so both cover the same span.
            return new TSData(new TSPeriod(12, 2000, 0), x);
        }

        /// <summary>
        /// Wraps seeded data in a series whose moniker carries only a name, with no metadata. Tests
        /// that check a series by name can then rebuild its expected data from the same seed.
        /// </summary>
        static TS Series(string name, int seed)
        {
            return TSFactory.Instance.CreateTS(new TSMoniker(null, null, name), null, MonthlySeries(seed));
        }

        /// <summary>
        /// The serializer is built for the static type T, so the declared type of the argument
        /// decides how it is written.
        /// </summary>
        static string Write<T>(T obj)
        {
            StringWriter w = new StringWriter();
            new XmlSerializer(typeof(T)).Serialize(w, obj);
            return w.ToString();
        }

        /// <summary>
        /// XmlSerializer throws if the root element does not match T, so a wrong type fails the
        /// test here rather than at a later assertion.
        /// </summary>
        static T Read<T>(string xml)
        {
            return (T)new XmlSerializer(typeof(T)).Deserialize(new StringReader(xml));
        }

        /// <summary>
        /// Domains are compared first. Values are then compared to 10 decimal places over the
        /// expected length, which tolerates rounding in the text form but not a shifted or rescaled
        /// series.
        /// </summary>
        static void AssertSameData(TSData expected, TSData actual)
        {
            Assert.Equal(expected.Domain, actual.Domain);
            for (int i = 0; i < expected.Length; ++i)
                Assert.Equal(expected[i], actual[i], 10);
        }

        /// <summary>
        /// Create chooses the XML wrapper from the specification's runtime type, and the static
        /// Deserialize returns it as an ISASpecification. The callers' IsType checks therefore show
        /// whether the reader tells the methods apart from the XML alone.
        /// </summary>
        static ISASpecification RoundTrip(ISASpecification spec)
        {
            StringWriter w = new StringWriter();
            AbstractXmlSASpecification.Create(spec).Serialize(w);
            return AbstractXmlSASpecification.Deserialize(w.ToString());
        }

        /// <summary>
        /// Each specification starts from a preset and gets non-default settings, so Equals after
        /// the round trip shows those settings were written and read. The settings are critical
        /// values, prespecified outliers, estimation tolerance, X11 filters, span, ramps and mode.
        /// </summary>
        [Fact]
        public void SpecificationsOfTheThreeMethodsRoundTripAndAreToldApart()
        {
            TRS.Specification trs = TRS.Specification.CreateClone(TRS.Specification.N_RSA5);
            trs.Outlier.CriticalValue = 3.5;
            trs.Regression.Add(new OutlierDefinition(new TSPeriod(12, 2003, 4), OutlierType.LS));

            X12Spec x12 = X12Spec.CreateClone(X12Spec.N_RSA2);
            x12.Outlier.DefaultCriticalValue = 3.8;
            x12.Regression.PreSpecifiedOutliers = new[] { new OutlierDefinition(new TSPeriod(12, 2004, 1), OutlierType.AO) };
            x12.Estimate = new LOR.EstimateSpec();
            x12.Estimate.Tol = 1e-6;
            x12.X11.SeasonalMA = new[] { LOR.SeasonalFilter.S3x5 };
            x12.X11.LSigma = 1.8;

            X13Spec x13 = X13Spec.CreateClone(X13Spec.N_RSA4);
            x13.Basic.Span.From(new Day(new DateTime(2001, 1, 1)));
            x13.Regression.Ramps = new[] { new Ramp(new Day(new DateTime(2002, 1, 1)), new Day(new DateTime(2002, 12, 1))) };
            x13.X11.Mode = DecompositionMode.Additive;

            // IsType demands the exact type, not a subtype; Equals then compares the content.
            ISASpecification rtrs = RoundTrip(trs);
            Assert.IsType<TRS.Specification>(rtrs);
            Assert.True(trs.Equals((TRS.Specification)rtrs));

            ISASpecification rx12 = RoundTrip(x12);
            Assert.IsType<X12Spec>(rx12);
            Assert.True(x12.Equals((X12Spec)rx12));

            ISASpecification rx13 = RoundTrip(x13);
            Assert.IsType<X13Spec>(rx13);
            Assert.True(x13.Equals((X13Spec)rx13));

            // A predefined specification comes back as the shared preset itself.
            Assert.Same(X12Spec.RSA3, RoundTrip(X12Spec.CreateClone(X12Spec.N_RSA3)));
            // An unknown root element gives null rather than an exception.
            Assert.Null(AbstractXmlSASpecification.Deserialize("<notASpec/>"));
        }

        [Fact]
        public void SAProcessingOfTwoItemsIsWrittenAndReadBack()
        {
            X13Spec spec = X13Spec.CreateClone(X13Spec.N_RSA4);
            SAProcessing processing = new SAProcessing();
            processing.Add(new SAItem(spec, Series("a", 1)));
            SAItem b = new SAItem(spec, Series("b", 2));
            b.Priority = 3;
            processing.Add(b);

            // Copy converts the domain objects into serializable fields; the next assertion reads
            // one of those fields directly.
            XmlSAProcessing xml = new XmlSAProcessing();
            xml.Copy(processing);
            // Both items share one domain specification, written once.
            Assert.Single(xml.defaultMethods);
            // Write, Read and Create are chained, so everything the items need must travel through
            // the XML text.
            SAProcessing read = Read<XmlSAProcessing>(Write(xml)).Create();

            Assert.Equal(2, read.Count);
            int i = 0;
            // The read items are expected in insertion order: index 0 is "a" with the default
            // priority, index 1 is "b" with priority 3.
            foreach (SAItem item in read.Items())
            {
                SAItem org = i == 0 ? processing.Items()[0] : b;
                Assert.Equal(org.Moniker.Name, item.Moniker.Name);
                Assert.Equal(org.Priority, item.Priority);
                // Every read item is compared with the single original specification, which shows
                // the shared entry is resolved for each item.
                Assert.True(spec.Equals((X13Spec)item.DomainSpecification));
                AssertSameData(org.TSData, item.TSData);
                ++i;
            }
            // Processing the first read item shows that the rebuilt specification and data are
            // usable, not merely equal.
            SAItem first = null;
            foreach (SAItem item in read.Items()) { first = item; break; }
            Assert.NotNull(first.Process());
            Assert.Equal(SAItemStatus.Valid, first.Status);
        }

        [Fact]
        public void CalendarsAreSavedAndLoaded()
        {
            // "be" has two events and "fr" has three; the Ascension event is limited by a validity
            // period starting in 2005.
            NationalCalendar be = new NationalCalendar();
            be.Add(new SpecialDayEvent(new FixedDay(20, Month.July)));
            be.Add(new SpecialDayEvent(EasterRelatedDay.EasterMonday));
            NationalCalendar fr = new NationalCalendar();
            fr.Add(new SpecialDayEvent(new FixedDay(13, Month.July)));
            SpecialDayEvent ascension = new SpecialDayEvent(new SpecialCalendarDay(DayEvent.Ascension, 0));
            ascension.ValidityPeriod = new ValidityPeriod(new Day(new DateTime(2005, 1, 1)), Day.END);
            fr.Add(ascension);
            fr.Add(new SpecialDayEvent(new FixedWeekDay(2, DayOfWeek.Monday, Month.May)));

            CalendarManager manager = new CalendarManager();
            manager.Set("be", new NationalCalendarProvider(be));
            manager.Set("fr", new NationalCalendarProvider(fr));
            // The chained and composite providers refer to providers already held by the manager.
            // The reader must restore those references, not copies.
            ChainedCalendarProvider chained = new ChainedCalendarProvider();
            chained.First = manager["be"];
            chained.Second = manager["fr"];
            // The break in 2006 falls inside the test domain, so the regressors of "befr" mix both
            // calendars.
            chained.Break = new Day(new DateTime(2006, 1, 1));
            manager.Set("befr", chained);
            CompositeCalendarProvider composite = new CompositeCalendarProvider();
            // The weights 0.25 and 0.75 make the mixture asymmetric, so swapped weights would
            // change the regressors.
            composite.Add(new WeightedItem<ICalendarProvider>(manager["be"], 0.25));
            composite.Add(new WeightedItem<ICalendarProvider>(manager["fr"], 0.75));
            manager.Set("mix", composite);

            // The file is removed in the finally block even when an assertion fails.
            string file = Path.GetTempFileName();
            try
            {
                new XmlCalendarSerializer(file).Save(manager);
                Assert.Contains("<calendars", File.ReadAllText(file));
                CalendarManager read = new CalendarManager();
                Assert.True(new XmlCalendarSerializer(file).Load(read));

                // All four entries, "be", "fr", "befr" and "mix", must come back.
                Assert.Equal(manager.Count, read.Count);
                NationalCalendarProvider rfr = Assert.IsType<NationalCalendarProvider>(read["fr"]);
                Assert.Equal(3, rfr.Events.Count);
                ChainedCalendarProvider rchained = Assert.IsType<ChainedCalendarProvider>(read["befr"]);
                // Assert.Same requires the chain to point at the very instances stored under "be"
                // and "fr" in the read manager.
                Assert.Same(read["be"], rchained.First);
                Assert.Same(read["fr"], rchained.Second);
                Assert.Equal(chained.Break, rchained.Break);
                CompositeCalendarProvider rcomposite = Assert.IsType<CompositeCalendarProvider>(read["mix"]);
                Assert.Equal(2, rcomposite.Count);
                Assert.Equal(0.75, rcomposite[1].Weight, 10);

                // The calendars read back give the same regressors as the originals.
                TSDomain domain = new TSDomain(new TSPeriod(12, 2000, 0), 120);
                // "be" is still covered, because both "befr" and "mix" use it.
                foreach (string name in new[] { "fr", "befr", "mix" })
                    AssertSameCalendarData(manager[name], read[name], domain);
            }
            finally
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// Each provider fills one regressor column of working days, without a length-of-period
        /// term, over the domain. The columns are compared to 10 decimal places.
        /// </summary>
        static void AssertSameCalendarData(ICalendarProvider expected, ICalendarProvider actual, TSDomain domain)
        {
            CylaTec.Data.RC[] e = new CylaTec.Data.RC[] { new CylaTec.Data.RC(domain.Length) };
            CylaTec.Data.RC[] a = new CylaTec.Data.RC[] { new CylaTec.Data.RC(domain.Length) };
            expected.CalendarData(DayOfWeekType.WorkingDays, LengthOfPeriodType.None, domain, e, 0);
            actual.CalendarData(DayOfWeekType.WorkingDays, LengthOfPeriodType.None, domain, a, 0);
            for (int i = 0; i < domain.Length; ++i)
                Assert.Equal(e[0][i], a[0][i], 10);
        }

        [Fact]
        public void UserVariablesRoundTrip()
        {
            // "x" carries a description and "y" does not, so the test covers an optional field
            // both set and absent.
            TSVariableManager manager = new TSVariableManager();
            StaticTSVariableProvider x = new StaticTSVariableProvider(MonthlySeries(7));
            x.Description = "strike";
            manager.Set("x", x);
            manager.Set("y", new StaticTSVariableProvider(MonthlySeries(8)));

            XmlVariables xml = new XmlVariables();
            xml.Copy(manager);
            TSVariableManager read = Read<XmlVariables>(Write(xml)).Create();

            Assert.NotNull(read);
            Assert.Equal(2, read.Count);
            Assert.Equal("strike", ((StaticTSVariableProvider)read["x"]).Description);
            // Make rebuilds the data, and the expected series is regenerated from the same seeds,
            // 7 and 8.
            AssertSameData(MonthlySeries(7), read["x"].Make());
            AssertSameData(MonthlySeries(8), read["y"].Make());
        }

        [Fact]
        public void SeriesRoundTripInTheCoreAndTheOldWorkspaceFormats()
        {
            // Quarterly data with negative, fractional and very small values checks that the
            // number text survives the round trip, including 1e-7.
            TSData q = new TSData(new TSPeriod(4, 1999, 2), new double[] { 1.5, -2, 3.25, 1e-7 });
            XmlTSData xdata = new XmlTSData();
            xdata.Copy(q);
            AssertSameData(q, Read<XmlTSData>(Write(xdata)).Create());

            // The collection sets source, identifier and name in its moniker and adds metadata, so
            // each part can be checked after reading.
            TSCollectionInformation coll = new TSCollectionInformation(new TSMoniker("src", "id", "coll"), TSInformationType.All);
            coll.MetaData = new CylaTec.MetaData();
            coll.MetaData.Dictionary.Add("unit", "euro");
            coll.Items.Add(new TSInformation(Series("s1", 1), TSInformationType.Data));
            coll.Items.Add(new TSInformation(Series("s2", 2), TSInformationType.Data));
            XmlTSCollection xcoll = new XmlTSCollection();
            xcoll.Copy(coll);
            TSCollectionInformation rcoll = Read<XmlTSCollection>(Write(xcoll)).Create();
            Assert.Equal("coll", rcoll.Moniker.Name);
            Assert.Equal("src", rcoll.Moniker.Source);
            Assert.Equal("euro", rcoll.MetaData.Dictionary["unit"]);
            Assert.Equal(2, rcoll.Items.Count);
            Assert.Equal("s2", rcoll.Items[1].Moniker.Name);
            // The second item was built from seed 2, so regenerating that seed gives its expected
            // data.
            AssertSameData(MonthlySeries(2), rcoll.Items[1].Data);

            TSCollection tsc = TSFactory.Instance.CreateTSCollection(new TSMoniker(null, null, "ws coll"), null, new[] { Series("w1", 3) });
            TSWorkspace ws = new TSWorkspace();
            ws.Add(tsc);
            // This is the older workspace format, whose read result is inspected through its
            // public fields rather than rebuilt into a workspace.
            TSSXml.WS.Workspace xws = new TSSXml.WS.Workspace();
            xws.Copy(ws);
            string txt = Write(xws);
            // This checks the written text for the namespace marker of the core format.
            Assert.Contains("ec/cylatec.core", txt);
            TSSXml.WS.Workspace rws = Read<TSSXml.WS.Workspace>(txt);
            Assert.Equal("ws coll", rws.tsclist[0].name);
            Assert.Equal("w1", rws.tsclist[0].tslist[0].name);
            AssertSameData(MonthlySeries(3), rws.tsclist[0].tslist[0].tsdata.Create());
        }

        [Fact]
        public void ResultsOfAProcessedItemGoThroughAnXmlInformationSet()
        {
            SAItem item = new SAItem(X13Spec.CreateClone(X13Spec.N_RSA4), Series("r", 4));
            ISeasonalAdjustment rslts = item.Process();
            Assert.NotNull(rslts);
            InformationSet info = new InformationSet();
            // Fill writes the results into the set, including the "arima" subset read further
            // down. The SA series and a name are added so that string and TSData values are also
            // covered.
            rslts.Fill(info);
            info.SubSet("decomposition").Set<TSData>("sa", rslts.Series(SAComponentType.SA));
            info.Set<string>("name", "r");

            XmlInformationSet xml = new XmlInformationSet();
            xml.Copy(info);
            // The read set is compared by typed lookups: string, TSData, int, bool and Parameter.
            InformationSet read = Read<XmlInformationSet>(Write(xml)).Create();

            Assert.Equal("r", read.Get<string>("name").Value);
            AssertSameData(rslts.Series(SAComponentType.SA), read.GetSubSet("decomposition").Get<TSData>("sa").Value);
            InformationSet arima = info.GetSubSet("arima"), rarima = read.GetSubSet("arima");
            Assert.Equal(arima.Get<int>("d").Value, rarima.Get<int>("d").Value);
            Assert.Equal(arima.Get<bool>("mean").Value, rarima.Get<bool>("mean").Value);
            // Estimated parameters come back with their values.
            Assert.Equal(arima.Get<Parameter>("bth(1)").Value.Value, rarima.Get<Parameter>("bth(1)").Value.Value, 10);
        }

        /// <summary>
        /// The test covers two items that cannot be matched to a specification: one names a method
        /// that does not exist, and one has none at all.
        /// </summary>
        [Fact]
        public void ItemsWhoseDefaultMethodIsMissingOrNamesNoSpecificationAreReadWithoutOne()
        {
            SAProcessing processing = new SAProcessing();
            processing.Add(new SAItem(X13Spec.CreateClone(X13Spec.N_RSA1), Series("a", 1)));
            // an item saved without a domain specification has no defaultMethod at all
            processing.Add(new SAItem(null, Series("b", 2)));
            XmlSAProcessing xml = new XmlSAProcessing();
            xml.Copy(processing);
            // The first item's reference is replaced after Copy with a name that matches no
            // written specification.
            xml.items[0].defaultMethod = "nospec";

            SAProcessing read = Read<XmlSAProcessing>(Write(xml)).Create();
            Assert.Equal(2, read.Count);
            foreach (SAItem item in read.Items())
            {
                // Neither case throws. The item comes back without a specification, Process
                // returns null, and the status becomes NoSpec.
                Assert.Null(item.DomainSpecification);
                Assert.Null(item.Process());
                Assert.Equal(SAItemStatus.NoSpec, item.Status);
            }
            // The order is kept even for items without a specification.
            Assert.Equal("b", read.Items()[1].Moniker.Name);
        }

        [Fact]
        public void PriorFactorsOfAnUntransformedSpecificationRoundTrip()
        {
            X12Spec x12 = X12Spec.CreateClone(X12Spec.N_RSA2);
            // A fresh transform part holds only the prior factor, so equality depends on the prior
            // factor's name and operation being written.
            x12.Transform = new LOR.TransformSpec();
            x12.Transform.PermanentPriorFactor = new LOR.PriorFactorSpec("prior", OperationType.Product);
            Assert.True(x12.Equals((X12Spec)RoundTrip(x12)));
        }

        [Fact]
        public void ArimaCoefficientsReadBackUnderACommaCulture()
        {
            // The model has one regular AR and one seasonal MA coefficient, set to -0.25 and -0.6.
            CylaTec.SArima.SArimaSpecification spec = new CylaTec.SArima.SArimaSpecification(12);
            spec.P = 1;
            spec.BQ = 1;
            CylaTec.SArima.SArimaModel model = new CylaTec.SArima.SArimaModel(spec);
            model.SetPhi(1, -0.25);
            model.SetBTheta(1, -0.6);
            // The thread culture is saved so that finally can restore it for any later code on
            // this thread.
            System.Globalization.CultureInfo old = System.Threading.Thread.CurrentThread.CurrentCulture;
            TSSXml.Arima.XmlSArimaModel xml = new TSSXml.Arima.XmlSArimaModel();
            try
            {
                // This culture writes decimals with a comma. Copy runs under it, while Create runs
                // after it is restored, so culture-dependent number text would not read back as
                // -0.25.
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
                xml.Copy(model);
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = old;
            }
            // No XmlSerializer is used here; only Copy and Create are exercised, across the change
            // of culture.
            CylaTec.SArima.SArimaModel read = xml.Create();
            Assert.Equal(-0.25, read.Phi(1), 10);
            Assert.Equal(-0.6, read.BTheta(1), 10);
        }

        [Fact]
        public void X13DocumentKeepsTheMetaDataOfItsSeries()
        {
            CylaTec.MetaData md = new CylaTec.MetaData();
            md.Dictionary.Add("unit", "euro");
            CylaTec.SeasonalAdjustment.SAProcessing.X13Document doc = new CylaTec.SeasonalAdjustment.SAProcessing.X13Document("d");
            doc.Specification = X13Spec.CreateClone(X13Spec.N_RSA4);
            // Metadata is attached to the document's series, and the test checks that it comes
            // back after the full write and read of the document.
            doc.TS = TSFactory.Instance.CreateTS(new TSMoniker(null, null, "m"), md, MonthlySeries(5));
            TSSXml.X13.XmlDocument xml = new TSSXml.X13.XmlDocument();
            xml.Copy(doc);
            TS read = Read<TSSXml.X13.XmlDocument>(Write(xml)).Create().TS;
            Assert.Equal("euro", read.MetaData.Dictionary["unit"]);
        }
    }
}
