/*
 * Tests the seasonal-adjustment specification dialogs, the period picker, the clipboard
 * formatters, the calendar editors and a series comparer. Each dialog test is an xUnit test that
 * runs on its own STA thread through OnSta. It fills a dialog with a clone of a predefined RSA5
 * specification, shows it and reaches its controls through the recursive Grid and Find searches.
 * Values are read and written through the PropertyDescriptors the grid uses, and the results are
 * checked on the dialog's Specification. The clipboard test fills the shared
 * TSCollectionFormatters.Instance registry and clears it again afterwards, while the other tests
 * use only local objects.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using CylaTec;
using CylaTec.Fmt;
using CylaTec.SeasonalAdjustment;
using CylaTec.TimeSeries;
using CylaTec.TimeSeries.SimpleTS.Calendars;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Series;
using PrileRix;
using PrileRix.Calendars;
using Xunit;
using TSSpec = CylaTec.SeasonalAdjustment.TramoSeats.Specification;
using X12Spec = CylaTec.SeasonalAdjustment.X12.Specification;
using X13Spec = CylaTec.SeasonalAdjustment.X13.Specification;

namespace Tests.UI
{
    public class PrileRixTests
    {
        /// <summary>
        /// Runs the body on its own STA thread (WinForms), rethrowing what it throws.
        /// </summary>
        static void OnSta(Action body)
        {
            // The body runs on another thread, so its exception cannot reach xUnit directly; it is
            // stored here and rethrown after Join with the original as the inner exception.
            Exception error = null;
            Thread t = new Thread(() =>
            {
                try { body(); }
                catch (Exception e) { error = e; }
            });
            // The apartment state must be set before Start; WinForms controls and the clipboard
            // DataObject used in these tests need an STA thread.
            t.SetApartmentState(ApartmentState.STA);
            t.Start();
            // Join blocks until the body has finished, so error is read only after the worker has
            // stopped writing it.
            t.Join();
            if (error != null)
                throw new Exception("UI thread failed", error);
        }

        /// <summary>
        /// This is a depth-first search for a PropertyGrid. A grid passed in directly is returned
        /// even if hidden, but a grid found under a child is returned only when visible, so grids
        /// on hidden pages are skipped. It returns null when no grid is found.
        /// </summary>
        static PropertyGrid Grid(Control c)
        {
            if (c is PropertyGrid)
                return (PropertyGrid)c;
            foreach (Control child in c.Controls)
            {
                PropertyGrid g = Grid(child);
                if (g != null && g.Visible)
                    return g;
            }
            return null;
        }

        /// <summary>
        /// This is a depth-first search in Controls order that returns the first control matching
        /// both the type and the Name, or null. Callers dereference the result at once, so a
        /// missing control fails the test through OnSta.
        /// </summary>
        static T Find<T>(Control c, string name) where T : Control
        {
            if (c is T && c.Name == name)
                return (T)c;
            foreach (Control child in c.Controls)
            {
                T r = Find<T>(child, name);
                if (r != null)
                    return r;
            }
            return null;
        }

        /// <summary>
        /// The property the grid shows for the dialog's current page, as the grid reads it.
        /// </summary>
        static PropertyDescriptor Property(Form dlg, string name)
        {
            // Pending window messages are processed first, so a page change caused by a new tree
            // selection, Set or IsReadOnly is applied before SelectedObject is read.
            Application.DoEvents();
            object page = Grid(dlg).SelectedObject;
            Assert.NotNull(page);
            // Only browsable properties are asked for, matching the rows the grid shows. The name
            // indexer gives null for an absent property, which the next assert catches.
            PropertyDescriptor p = TypeDescriptor.GetProperties(page, new Attribute[] { BrowsableAttribute.Yes })[name];
            Assert.NotNull(p);
            return p;
        }

        /// <summary>
        /// Unlike Property, this does not pump messages; it is called right after Property, so it
        /// returns the same page the descriptor came from.
        /// </summary>
        static object Page(Form dlg)
        {
            return Grid(dlg).SelectedObject;
        }

        [Fact]
        public void TramoSeatsSpecDlg_EditsTransformationOfPredefinedSpec()
        {
            OnSta(() =>
            {
                using (var dlg = new PrileRix.TramoSeats.TramoSeatsSpecDlg(null))
                {
                    dlg.Set(TSSpec.CreateClone(TSSpec.N_RSA5));
                    dlg.Show();
                    PropertyDescriptor fn = Property(dlg, "Transformation");
                    Assert.False(fn.IsReadOnly);
                    // Fct is only editable with the automatic log/level choice (RSA5 uses it).
                    Assert.Equal(TransformationFunction.Auto, dlg.Specification.Transform.Function);
                    Assert.False(Property(dlg, "Fct").IsReadOnly);

                    // The value is written through the descriptor, as the grid would write it,
                    // using the dialog's own FUNCTION enum; the next line checks that it reaches
                    // the specification as TransformationFunction.Log.
                    fn.SetValue(Page(dlg), PrileRix.TramoSeats.TransformSpecProperties.FUNCTION.Log);
                    Assert.Equal(TransformationFunction.Log, dlg.Specification.Transform.Function);
                    // Set is called again with the edited specification before Fct is checked, so
                    // the page reflects the Log function that makes Fct read-only.
                    dlg.Set(dlg.Specification);
                    Assert.True(Property(dlg, "Fct").IsReadOnly);

                    // Read-only mode is switched on after the dialog is shown. Descriptors fetched
                    // before this point are not reused, because Property fetches them again.
                    dlg.IsReadOnly = true;
                    Assert.True(Property(dlg, "Transformation").IsReadOnly);
                    Assert.True(Property(dlg, "Fct").IsReadOnly);
                    dlg.Close();
                }
            });
        }

        [Fact]
        public void TramoSeatsSpecDlg_ReadOnlyPagesRefuseEdits()
        {
            OnSta(() =>
            {
                using (var dlg = new PrileRix.TramoSeats.TramoSeatsSpecDlg(null))
                {
                    // Here read-only mode is set before Set and Show, which is the reverse of the
                    // order in the previous test.
                    dlg.IsReadOnly = true;
                    dlg.Set(TSSpec.CreateClone(TSSpec.N_RSA5));
                    dlg.Show();
                    TreeView tree = Find<TreeView>(dlg, "treeView");
                    // Every page of the dialog: all shown rows are read-only.
                    foreach (TreeNode node in Flatten(tree.Nodes))
                    {
                        // Selecting a node switches the grid page. Nodes whose page has no
                        // selected object are skipped.
                        tree.SelectedNode = node;
                        Application.DoEvents();
                        object page = Page(dlg);
                        if (page == null)
                            continue;
                        foreach (PropertyDescriptor p in TypeDescriptor.GetProperties(page))
                            Assert.True(p.IsReadOnly, node.Name + "." + p.Name);
                    }
                    dlg.Close();
                }
            });
        }

        /// <summary>
        /// Nodes are yielded lazily in pre-order, each parent before its children, so nodes at any
        /// depth of the tree are visited.
        /// </summary>
        static IEnumerable<TreeNode> Flatten(TreeNodeCollection nodes)
        {
            foreach (TreeNode n in nodes)
            {
                yield return n;
                foreach (TreeNode c in Flatten(n.Nodes))
                    yield return c;
            }
        }

        [Fact]
        public void X12SpecDlg_EditsTransformation()
        {
            OnSta(() =>
            {
                using (var dlg = new PrileRix.X12.X12SpecDlg(null))
                {
                    dlg.Set(X12Spec.CreateClone(X12Spec.N_RSA5));
                    dlg.Show();
                    TreeView tree = Find<TreeView>(dlg, "treeView");
                    // First throws if no node is named trNode, which fails the test.
                    tree.SelectedNode = Flatten(tree.Nodes).First(n => n.Name == "trNode");
                    PropertyDescriptor fn = Property(dlg, "Transformation");
                    Assert.False(fn.IsReadOnly);
                    fn.SetValue(Page(dlg), PrileRix.LORSAVAN.TransformSpecProperties.FUNCTION.None);
                    X12Spec spec = dlg.Specification;
                    // Levels is the default transformation, which the specification leaves out.
                    Assert.Null(spec.Transform);
                    // With preprocessing, the transformation decides the X11 mode, which is locked.
                    Assert.Equal(DecompositionMode.Multiplicative, spec.X11.Mode);
                    // The mode lives on another page, so sNode is selected first; Property then
                    // pumps messages so that page is shown before Mode is read.
                    tree.SelectedNode = Flatten(tree.Nodes).First(n => n.Name == "sNode");
                    Assert.True(Property(dlg, "Mode").IsReadOnly);

                    dlg.IsReadOnly = true;
                    tree.SelectedNode = Flatten(tree.Nodes).First(n => n.Name == "trNode");
                    Assert.True(Property(dlg, "Transformation").IsReadOnly);
                    dlg.Close();
                }
            });
        }

        [Fact]
        public void X13SpecDlg_EditsTransformation()
        {
            OnSta(() =>
            {
                using (var dlg = new PrileRix.X13.X13SpecDlg(null))
                {
                    dlg.Set(X13Spec.CreateClone(X13Spec.N_RSA5));
                    dlg.Show();
                    PropertyDescriptor fn = Property(dlg, "Transformation");
                    Assert.False(fn.IsReadOnly);
                    fn.SetValue(Page(dlg), PrileRix.LORSAVAN.TransformSpecProperties.FUNCTION.Log);
                    Assert.Equal(TransformationFunction.Log, dlg.Specification.Transform.Function);
                    // Adjust (length of period) is only open under Log.
                    Assert.False(Property(dlg, "Adjust").IsReadOnly);

                    dlg.IsReadOnly = true;
                    Assert.True(Property(dlg, "Transformation").IsReadOnly);
                    dlg.Close();
                }
            });
        }

        [Fact]
        public void SASpecDlg_PredefinedIsReadOnlyUntilNew()
        {
            OnSta(() =>
            {
                using (var dlg = new SASpecDlg())
                {
                    dlg.Set(TSSpec.CreateClone(TSSpec.N_RSA5));
                    dlg.Show();
                    // A predefined specification is shown read-only.
                    Assert.True(Property(dlg, "Transformation").IsReadOnly);
                    // A predefined specification is reported by its name: the string form of the
                    // result equals N_RSA5.
                    Assert.Equal(TSSpec.N_RSA5, dlg.Specification.ToString());

                    // "New" opens it for editing; the edit comes back through Specification.
                    Find<RadioButton>(dlg, "newRB").Checked = true;
                    PropertyDescriptor fn = Property(dlg, "Transformation");
                    Assert.False(fn.IsReadOnly);
                    fn.SetValue(Page(dlg), PrileRix.TramoSeats.TransformSpecProperties.FUNCTION.Log);
                    // The dialog returns its specification as a general type, so it is cast back
                    // to the TRAMO-SEATS specification to read Transform.
                    var spec = (TSSpec)dlg.Specification;
                    Assert.Equal(TransformationFunction.Log, spec.Transform.Function);
                    dlg.Close();
                }
            });
        }

        [Fact]
        public void PeriodSelectionDlg_SortedGridKeepsTicksOnTheirPeriods()
        {
            OnSta(() =>
            {
                // The array is handed to the dialog and checked after the dialog is disposed, so
                // only what OK writes back into it is tested. With 4 periods the rows are Q1 to
                // Q4.
                bool[] sel = new bool[4];
                using (var dlg = new PeriodSelectionDlg())
                {
                    dlg.Set(4, sel);
                    dlg.Show();
                    DataGridView grid = Find<DataGridView>(dlg, "selGrid");
                    // After a descending sort the first row is Q4. Ticking row 0 must mark index
                    // 3, not index 0, so the expected result is {false, false, false, true}.
                    grid.Sort(grid.Columns[0], ListSortDirection.Descending);
                    Assert.Equal("Q4", grid[0, 0].Value);
                    grid[1, 0].Value = true;
                    // The tick is stored in sel only by the OK click. The using block then
                    // disposes the dialog before the assertion.
                    Find<Button>(dlg, "okBn").PerformClick();
                }
                Assert.Equal(new[] { false, false, false, true }, sel);
            });
        }

        [Fact]
        public void X12SpecDlg_SpecWithoutTransformationDropsThePreviousOne()
        {
            OnSta(() =>
            {
                using (var dlg = new PrileRix.X12.X12SpecDlg(null))
                {
                    dlg.Set(X12Spec.CreateClone(X12Spec.N_RSA5));
                    dlg.Show();
                    Assert.NotNull(dlg.Specification.Transform);
                    // A second clone has its transformation removed. Setting it must clear the
                    // transformation held from the first Set rather than keep it.
                    X12Spec levels = X12Spec.CreateClone(X12Spec.N_RSA5);
                    levels.Transform = null;
                    dlg.Set(levels);
                    Assert.Null(dlg.Specification.Transform);
                    dlg.Close();
                }
            });
        }

        [Fact]
        public void X13SpecProperties_WithDomainKeepsBasicOfSpec()
        {
            X13Spec spec = X13Spec.CreateClone(X13Spec.N_RSA5);
            spec.Basic.UsePreprocessing = false;
            // The domain is monthly (frequency 12) with 120 periods, i.e. ten years.
            var props = new PrileRix.X13.SpecProperties(spec, new TSDomain(new TSPeriod(12, 2000, 0), 120));
            // Without preprocessing, X11 takes any decomposition mode.
            props.X11Spec.Mode = DecompositionMode.Additive;
            // The edit is made on the nested X11Spec object and must appear in the specification
            // that props builds.
            Assert.Equal(DecompositionMode.Additive, props.Specification.X11.Mode);
        }

        [Fact]
        public void TramoSeatsCalendarSpecProperties_ReadOnlyKeepsDetailsReadOnly()
        {
            var spec = new CylaTec.SeasonalAdjustment.TramoSeats.CalendarSpec { EasterOption = CylaTec.SeasonalAdjustment.TramoSeats.TramoChoice.Yes };
            // Each properties object is built with true as its second argument, and its detail
            // property is read through TypeDescriptor, as the grid would read it.
            var easter = new PrileRix.TramoSeats.EasterSpecProperties(spec, true);
            Assert.True(TypeDescriptor.GetProperties(easter)["Duration"].IsReadOnly);
            var user = new PrileRix.TramoSeats.UserTradingDaysSpecProperties(spec, true);
            Assert.True(TypeDescriptor.GetProperties(user)["UserVariables"].IsReadOnly);
            // The same check applies to the LORSAVAN variant, which is built on a RegressionSpec
            // instead of a CalendarSpec.
            var x12 = new PrileRix.LORSAVAN.UserTradingDaysSpecProperties(new CylaTec.SeasonalAdjustment.LORSAVAN.RegressionSpec(), true);
            Assert.True(TypeDescriptor.GetProperties(x12)["UserVariables"].IsReadOnly);
        }

        /// <summary>
        /// Two monthly series (ten years and five years) with a fixed seed.
        /// </summary>
        static TSCollection TwoSeries()
        {
            // The fixed seed keeps the data the same on every run. Values are rounded to 4
            // decimals so text formats reproduce them within the 6-digit check. For example, at i
            // = 3 the value is 100 + 0.9 + 8·sin(π/2) = 108.9, plus noise in [0, 1).
            Random rnd = new Random(11);
            double[] a = new double[120], b = new double[60];
            for (int i = 0; i < a.Length; ++i)
                a[i] = Math.Round(100 + 0.3 * i + 8 * Math.Sin(2 * Math.PI * i / 12) + rnd.NextDouble(), 4);
            for (int i = 0; i < b.Length; ++i)
                b[i] = Math.Round(50 + 5 * Math.Cos(2 * Math.PI * i / 12) + rnd.NextDouble(), 4);
            TSCollection c = TSFactory.Instance.CreateTSCollection();
            // The first series starts in 2000 at position 0 with 120 values; the second starts in
            // 2003 at position 6 with 60 values. The different starts and lengths test that each
            // series keeps its own domain.
            c.Add(TSFactory.Instance.CreateTS(new TSMoniker(null, null, "alpha"), null, new TSData(new TSPeriod(12, 2000, 0), a)));
            c.Add(TSFactory.Instance.CreateTS(new TSMoniker(null, null, "beta"), null, new TSData(new TSPeriod(12, 2003, 6), b)));
            return c;
        }

        /// <summary>
        /// The check compares the count, each start, each length and each value to 6 decimal
        /// places, pairing series by index. Names are not compared here.
        /// </summary>
        static void AssertSameSeries(TSCollection expected, TSCollectionInformation read)
        {
            Assert.NotNull(read);
            Assert.Equal(2, read.Items.Count);
            for (int k = 0; k < 2; ++k)
            {
                TSData e = expected[k].TSData, r = read.Items[k].Data;
                Assert.NotNull(r);
                Assert.Equal(e.Domain.Start, r.Domain.Start);
                Assert.Equal(e.Length, r.Length);
                for (int i = 0; i < e.Length; ++i)
                    Assert.Equal(e[i], r[i], 6);
            }
        }

        [Fact]
        public void Formatters_RoundTripTwoSeriesThroughDataObjects()
        {
            OnSta(() =>
            {
                TSCollectionFormatters fmts = TSCollectionFormatters.Instance;
                fmts.Clear();
                fmts.Add(new TSCollectionXmlFormatter());
                fmts.Add(new TSCollectionExcelFormatter());
                fmts.Add(new TSCollectionTxtFormatter());
                try
                {
                    TSCollection c = TwoSeries();
                    var dobj = new TSCollectionDataObject(c);
                    Assert.Equal(new[] { TSSFormats.XmlFmt, TSSFormats.ExcelFmt, DataFormats.Text }, dobj.GetFormats());

                    // Each format written by the clipboard object and read back alone.
                    foreach (ITSCollectionFormatter f in new ITSCollectionFormatter[] {
                        new TSCollectionTxtFormatter(), new TSCollectionXmlFormatter(), new TSCollectionExcelFormatter() })
                    {
                        object payload = dobj.GetData(f.Format);
                        Assert.NotNull(payload);
                        // Each payload is placed alone in a fresh DataObject, so the formatter can
                        // only succeed by reading its own format.
                        DataObject single = new DataObject();
                        single.SetData(f.Format, payload);
                        TSCollectionInformation read = f.Read(single);
                        AssertSameSeries(c, read);
                        // Names are compared for the text and XML formats only; the spreadsheet
                        // read-back is checked for data alone.
                        if (!(f is TSCollectionExcelFormatter))
                            Assert.Equal(new[] { "alpha", "beta" }, read.Items.Select(i => i.Moniker.Name).ToArray());
                    }

                    // Paste: the registry decodes the data object (first format that reads).
                    AssertSameSeries(c, fmts.Decode(dobj));
                    // Create turns the data object into a TSCollection. Comparing the last period
                    // of the second series checks that its shorter, later domain survived.
                    TSCollection pasted = fmts.Create(dobj);
                    Assert.Equal(2, pasted.Count);
                    Assert.Equal(c[1].TSData.Domain.LastPeriod, pasted[1].TSData.Domain.LastPeriod);
                }
                finally
                {
                    fmts.Clear();
                }
            });
        }

        [Fact]
        public void Formatters_SpreadsheetHorizontalLayoutAndEmptyCollection()
        {
            TSCollection c = TwoSeries();
            TSCollectionInformation info = TSCollectionFormatters.Convert(c, true);
            // Series on rows, periods stamped with their last day.
            var xls = new TSCollectionExcelFormatter();
            // A horizontal layout with end-of-period stamps is written. It is read back by a new
            // formatter with default settings, so the reader must recognise that layout from the
            // data itself.
            xls.Context.IsVertical = false;
            xls.Context.BeginPeriod = false;
            DataObject d = new DataObject();
            d.SetData(TSSFormats.ExcelFmt, xls.Write(info));
            AssertSameSeries(c, new TSCollectionExcelFormatter().Read(d));

            // Nothing to copy: text gives an empty string, the spreadsheet format nothing.
            Assert.Equal("", new TSCollectionTxtFormatter().Write(new TSCollectionInformation()));
            // The spreadsheet writer returns null, not an empty document, when the collection has
            // no series.
            Assert.Null(xls.Write(new TSCollectionInformation()));
        }

        [Fact]
        public void Formatters_EmptyTableGivesWellFormedSpreadsheet()
        {
            // No models: an empty table, copied in the spreadsheet format, still reads as XML.
            var data = new ArimaDataObject(new List<CylaTec.Arima.IArimaModel>(), null);
            var doc = new System.Xml.XmlDocument();
            // The payload is a MemoryStream whose bytes are copied before parsing;
            // XmlDocument.Load throws on malformed XML, which would fail the test.
            doc.Load(new MemoryStream(((MemoryStream)data.GetData(TSSFormats.ExcelFmt)).ToArray()));
            Assert.Equal("Workbook", doc.DocumentElement.Name);
        }

        [Fact]
        public void Formatters_MatrixWithoutXAndShorterSeriesGivesNoText()
        {
            MatrixInformation info = new MatrixInformation();
            // There is no X and the two Y columns have lengths 2 and 1; the text format is
            // expected to produce an empty string in that case.
            info.Y = new List<double[]> { new double[] { 1, 2 }, new double[] { 3 } };
            Assert.Equal("", new MatrixDataObject(info, DataObjectConfiguration.Default).GetData(DataFormats.Text));
        }

        [Fact]
        public void Calendars_EditNationalCalendar()
        {
            OnSta(() =>
            {
                CalendarManager manager = new CalendarManager();
                NationalCalendar nc = new NationalCalendar();
                // The calendar holds one fixed day and one Easter-related day, so after the edits
                // exactly one Easter-related event must remain.
                nc.Add(new SpecialDayEvent(new FixedDay(24, Month.December)));
                nc.Add(new SpecialDayEvent(new EasterRelatedDay(1)));
                NationalCalendarProvider national = new NationalCalendarProvider(nc);
                manager.Set("Belgium", national);
                manager.Set("Chained", new ChainedCalendarProvider
                {
                    First = national, Second = manager[CalendarManager.DEF], Break = new CylaTec.TimeSeries.Day(2005, Month.January, 0)
                });

                CalendarManagerProperties props = new CalendarManagerProperties(manager);
                PropertyDescriptorCollection top = TypeDescriptor.GetProperties(props);
                // Only these three top-level properties are shown, and in exactly this order.
                Assert.Equal(new[] { "NationalCalendars", "CompositeCalendars", "ChainedCalendars" },
                    top.Cast<PropertyDescriptor>().Select(p => p.Name).ToArray());

                NationalCalendarProperties be = props.NationalCalendars.Single();
                // Another calendar depends on it, so its name is locked.
                be.UpdateProperties();
                Assert.True(TypeDescriptor.GetProperties(be)["Name"].IsReadOnly);

                // Christmas moves to the 26th, through the grid's view of the array element.
                FixedDayProperties xmas = be.FixedDays.Single();
                PropertyDescriptor day = TypeDescriptor.GetProperties(xmas)["Day"];
                // The properties count days from 1 while FixedDay.Day counts from 0. The 26 typed
                // here is read back below as Day 25, and the added May 1st comes back as Day 0.
                day.SetValue(xmas, 26);

                // A fixed day added with the array editor (May 1st).
                var editor = new CustomArrayEditor.ArrayEditorForm(typeof(FixedDayProperties), be, be.FixedDays);
                FixedDayProperties may = (FixedDayProperties)editor.AddItem();
                may.Month = Month.May;
                TypeDescriptor.GetProperties(be)["FixedDays"].SetValue(be, editor.ToArray());
                editor.Dispose();

                // A second national calendar from the editor of the manager's list.
                var cals = new CustomArrayEditor.ArrayEditorForm(typeof(NationalCalendarProperties), null, props.NationalCalendars);
                NationalCalendarProperties added = (NationalCalendarProperties)cals.AddItem();
                // The calendar added through the editor must not reuse the existing name Belgium.
                Assert.False(props.Definitions.Contains("Belgium") && added.Name == "Belgium");
                props.NationalCalendars = (NationalCalendarProperties[])cals.ToArray();
                cals.Dispose();

                CalendarManager result = new CalendarManager();
                // CopyTo fills a fresh manager, so the assertions see only what the properties
                // object rebuilds.
                props.CopyTo(result);
                Assert.Contains(added.Name, result.Names());
                var events = ((NationalCalendarProvider)result["Belgium"]).Events;
                // Sorting by month puts May first, so index 0 is the added day and index 1 is the
                // edited Christmas.
                var fixedDays = events.Select(e => e.Day).OfType<FixedDay>().OrderBy(d => d.Month).ToList();
                Assert.Equal(2, fixedDays.Count);
                Assert.Equal(Month.May, fixedDays[0].Month);
                Assert.Equal(0, fixedDays[0].Day);
                Assert.Equal(Month.December, fixedDays[1].Month);
                Assert.Equal(25, fixedDays[1].Day);
                Assert.Single(events.Select(e => e.Day).OfType<EasterRelatedDay>());
                // The chained calendar still refers to the (rebuilt) national one.
                Assert.Same(result["Belgium"], ((ChainedCalendarProvider)result["Chained"]).First);
            });
        }

        [Fact]
        public void Calendars_NameTypedBeforeListIsOpenedIsKept()
        {
            CalendarManager manager = new CalendarManager();
            manager.Set("Belgium", new NationalCalendarProvider(new NationalCalendar()));
            // The properties object is only constructed and then dropped; the drop-down list is
            // never opened before the converter is asked for the name.
            new CalendarManagerProperties(manager);
            // The name is typed in the grid without the drop-down list being opened first.
            Assert.Equal("Belgium", new CalendarListConverter().ConvertFromString("Belgium"));
        }

        [Fact]
        public void TSItemComparer_SortsSeriesWithoutDataAfterTheOthers()
        {
            TS monthly = TSFactory.Instance.CreateTS(new TSMoniker(null, null, "m"), null, new TSData(new TSPeriod(12, 2000, 0), new double[] { 1, 2 }));
            TS none = TSFactory.Instance.CreateTS(new TSMoniker(null, null, "n"), null, null);
            TS quarterly = TSFactory.Instance.CreateTS(new TSMoniker(null, null, "q"), null, new TSData(new TSPeriod(4, 2000, 0), new double[] { 1, 2 }));
            TS[] rows = { monthly, none, quarterly };
            // The comparer works on frequency, with true as its second argument. It must place
            // quarterly (4) before monthly (12) and the series with no data last.
            Array.Sort(rows, new NPrileRix.TSItemComparer(TSInfoType.Frequency, true).Compare);
            Assert.Equal(new[] { quarterly, monthly, none }, rows);
        }
    }
}
