/*
 * Starts the seasonal-adjustment web service on a loopback port and exercises its POST and GET
 * operations with real HTTP requests. Each request is an InformationSet holding a synthetic
 * 96-point monthly series and a method name, copied into an XmlInformationSet and XML-serialized.
 * Answers are parsed as data-contract XML and read back through Items and Data. Decomposition
 * checks rebuild the input from the seasonally adjusted and seasonal parts: multiplicatively for
 * log models, additively otherwise. GET tests write a series to a temporary folder, point a
 * provider singleton at it, and compare the answer with an in-process adjustment.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Xml.Linq;
using System.Xml.Serialization;
using CylaTec.Information;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Series;
using DemetraWEB;
using TSSXml;
using Xunit;

namespace Tests.Web
{
    /// <summary>
    /// Each test hosts the service as Program does (providers registered, WebServiceHost with a
    /// WebHttpBinding endpoint), on a free localhost port, and sends real HTTP requests.
    /// </summary>
    public class WebServiceTests
    {
        /// <summary>
        /// Data-contract namespace used for every element lookup in service answers; Items and Data
        /// find nothing in elements outside it.
        /// </summary>
        static readonly XNamespace DC = "http://schemas.datacontract.org/2004/07/TSSXml";

        sealed class Service : IDisposable
        {
            readonly WebServiceHost m_host;
            public readonly string Uri;

            public Service()
            {
                // Registers the providers on the factory singleton so GET paths starting with
                // "xml" or "excel" can be resolved; this runs again for every Service a test
                // builds.
                TSFactory.Instance.Add(CylaTec.Xml.XmlProvider.Instance);
                TSFactory.Instance.Add(TSProviders.Excel.ExcelProvider.Instance);
                // Binding to port 0 makes the system pick a free port, which is read back and
                // released so the service host can bind it.
                TcpListener l = new TcpListener(IPAddress.Loopback, 0);
                l.Start();
                int port = ((IPEndPoint)l.LocalEndpoint).Port;
                l.Stop();
                // The trailing slash lets Post and Get append an operation or path directly, e.g.
                // "TramoSeats" or "xml/rsa5/gdp".
                Uri = "http://localhost:" + port + "/Demetra/";
                m_host = new WebServiceHost(typeof(SAService), new Uri(Uri));
                // An empty relative address puts the endpoint at the base address itself.
                m_host.AddServiceEndpoint(typeof(ISAService), new WebHttpBinding(), "");
                m_host.Open();
            }

            public XElement Post(string operation, byte[] body)
            {
                using (WebClient client = new WebClient())
                {
                    // Mono's host takes a Stream body only as text/plain or application/octet-stream.
                    client.Headers[HttpRequestHeader.ContentType] = "text/plain";
                    // UploadData sends a POST; a non-success status throws and fails the test,
                    // otherwise the UTF-8 answer is parsed as XML.
                    return XElement.Parse(Encoding.UTF8.GetString(client.UploadData(Uri + operation, body)));
                }
            }

            public XElement Get(string path)
            {
                using (WebClient client = new WebClient())
                    return XElement.Parse(client.DownloadString(Uri + path));
            }

            public void Dispose()
            {
                m_host.Close();
            }
        }

        static double[] MonthlyValues()
        {
            // Eight years of monthly values: trend 100 + 0.5i, a sine of period 12 and amplitude
            // 10, plus (7i mod 5) in 0..4. For i = 3: 100 + 1.5 + 10 + 1 = 112.5. Every value
            // stays at or above 90, so all are positive.
            double[] x = new double[96];
            for (int i = 0; i < x.Length; ++i)
                x[i] = 100 + 0.5 * i + 10 * Math.Sin(2 * Math.PI * i / 12) + (i * 7 % 5);
            return x;
        }

        static byte[] Request(string method, bool withSeries = true)
        {
            InformationSet info = new InformationSet();
            if (withSeries)
                info.Set<TSData>("series", new TSData(new TSPeriod(12, 2000, 0), MonthlyValues()));
            // A null method leaves "method" unset, so the service must choose its default, as the
            // last test checks.
            if (method != null)
                info.Set<string>("method", method);
            XmlInformationSet xml = new XmlInformationSet();
            xml.Copy(info);
            MemoryStream body = new MemoryStream();
            new XmlSerializer(typeof(XmlInformationSet)).Serialize(body, xml);
            return body.ToArray();
        }

        /// <summary>The named items of a data-contract XmlInformationSet, by name.</summary>
        static Dictionary<string, XElement> Items(XElement set)
        {
            // Maps each item's name to its information element; a duplicate name makes
            // ToDictionary throw.
            return set.Elements(DC + "item").Elements(DC + "XmlInformation")
                .ToDictionary(x => (string)x.Element(DC + "name"), x => x.Element(DC + "information"));
        }

        static double[] Data(XElement tsdata)
        {
            // The data element is one string of space-separated numbers in invariant culture,
            // split and parsed back into doubles.
            return ((string)tsdata.Element(DC + "data")).Split(' ').Select(s => double.Parse(s, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
        }

        static void AssertDecomposition(XElement answer, bool log)
        {
            // The "decomposition" item is itself an information set, hence Items applied twice.
            var dec = Items(Items(answer)["decomposition"]);
            double[] y = MonthlyValues(), sa = Data(dec["sa"]), s = Data(dec["seasonal"]);
            Assert.Equal(y.Length, sa.Length);
            for (int i = 0; i < y.Length; ++i)
                Assert.Equal(y[i], log ? sa[i] * s[i] : sa[i] + s[i], 6);
            Assert.Equal(y.Length, Data(dec["trend"]).Length);
            Assert.Equal(y.Length, Data(dec["irregular"]).Length);
        }

        [Fact]
        public void PostTramoSeatsAnswersTheFinalDecompositionAndTheModel()
        {
            using (Service service = new Service())
            {
                // The method is given in lower case here and in upper case in the other POST
                // tests.
                XElement answer = service.Post("TramoSeats", Request("rsa5"));
                var items = Items(answer);
                Assert.Equal("true", (string)items["log"]);
                Assert.Contains("arima", items.Keys);
                AssertDecomposition(answer, true);
            }
        }

        [Fact]
        public void PostX12AnswersTheFinalDecomposition()
        {
            using (Service service = new Service())
                AssertDecomposition(service.Post("X12", Request("X11")), true);
        }

        [Fact]
        public void PostTramoAnswersThePreprocessingOnly()
        {
            using (Service service = new Service())
            {
                var items = Items(service.Post("Tramo", Request("RSA5")));
                Assert.Contains("arima", items.Keys);
                Assert.Contains("likelihood", items.Keys);
                Assert.DoesNotContain("decomposition", items.Keys);
            }
        }

        [Fact]
        public void PostTerrorAnswersTheStandardisedErrorOfTheLastPoint()
        {
            // The preset and its Estimate are captured before the request so the asserts after the
            // service closes can show they were left as they were.
            var preset = CylaTec.SeasonalAdjustment.TramoSeats.Specification.RSA5;
            var estimate = preset.Estimate;
            using (Service service = new Service())
            {
                var items = Items(service.Post("Terror", Request("RSA5")));
                double terror = double.Parse((string)items["terror"], System.Globalization.CultureInfo.InvariantCulture);
                Assert.False(double.IsNaN(terror) || double.IsInfinity(terror));
                // The standardised error must be a finite, non-zero number.
                Assert.NotEqual(0, terror);
            }
            // the request sets estimation and forecasts on its own copy, not on the shared preset
            Assert.Null(preset.Forecast);
            Assert.Same(estimate, preset.Estimate);
        }

        /// <summary>The SA series of the core for the test series and RSA5, as the GET operations compute it.</summary>
        static double[] ExpectedSA()
        {
            TSData y = new TSData(new TSPeriod(12, 2000, 0), MonthlyValues());
            // Runs the same adjustment in-process, passing null as the second argument, to get the
            // reference seasonally adjusted series.
            var sa = new CylaTec.SeasonalAdjustment.TramoSeats.Monitor().Process(y, null, CylaTec.SeasonalAdjustment.TramoSeats.Specification.Create("RSA5"));
            return sa.Series(CylaTec.SeasonalAdjustment.SAComponentType.CSA).Values.InternalStorage();
        }

        [Fact]
        public void GetXmlAdjustsASeriesFileAndXmlDataAnswersIt()
        {
            // A GUID-named folder keeps parallel or repeated runs from sharing files; finally
            // deletes it even when an assert fails.
            string dir = Path.Combine(Path.GetTempPath(), "tssweb-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                XmlTS xts = new XmlTS();
                xts.Copy(new TSInformation(new TSMoniker(null, null, "gdp"), TSInformationType.All) { Data = new TSData(new TSPeriod(12, 2000, 0), MonthlyValues()) });
                using (StreamWriter w = new StreamWriter(Path.Combine(dir, "gdp.xml")))
                    new XmlSerializer(typeof(XmlTS)).Serialize(w, xts);
                using (Service service = new Service())
                {
                    // Set after the host opens but before the GET; the provider is a singleton, so
                    // the running service sees the new folder. It is not restored afterwards.
                    CylaTec.Xml.XmlProvider.Instance.SubFolder = dir;
                    // XmlData answers the stored series unchanged, while xml/rsa5/gdp answers its
                    // seasonally adjusted values.
                    XElement data = service.Get("XmlData?s=gdp");
                    Assert.Equal(MonthlyValues(), Data(data), new DoubleComparer());
                    Assert.Equal(2000, (int)data.Element(DC + "firstYear"));
                    Assert.Equal(ExpectedSA(), Data(service.Get("xml/rsa5/gdp")), new DoubleComparer());
                }
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void GetExcelAdjustsASeriesOfAWorkbookInTheProvidersFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "tssweb-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // Kept so finally can put the singleton's configuration back for later tests.
            var saved = TSProviders.Excel.ExcelProvider.Instance.Configuration;
            try
            {
                NPOI.XSSF.UserModel.XSSFWorkbook wb = new NPOI.XSSF.UserModel.XSSFWorkbook();
                NPOI.SS.UserModel.ICellStyle date = wb.CreateCellStyle();
                date.DataFormat = wb.CreateDataFormat().GetFormat("yyyy-mm-dd");
                NPOI.SS.UserModel.ISheet sheet = wb.CreateSheet("Data");
                // Cell B1 names the series column "A"; dates go in column A from row 2 on, which
                // the path excel/RSA5/w.xlsx/Data/A addresses as workbook, sheet, series.
                sheet.CreateRow(0).CreateCell(1).SetCellValue("A");
                double[] y = MonthlyValues();
                for (int i = 0; i < y.Length; i++)
                {
                    NPOI.SS.UserModel.IRow row = sheet.CreateRow(i + 1);
                    // Row i holds the first day of month i: i = 13 gives 1 February 2001.
                    row.CreateCell(0).SetCellValue(new DateTime(2000 + i / 12, i % 12 + 1, 1));
                    row.GetCell(0).CellStyle = date;
                    row.CreateCell(1).SetCellValue(y[i]);
                }
                using (FileStream fs = File.Create(Path.Combine(dir, "w.xlsx")))
                    wb.Write(fs);
                TSProviders.Excel.ExcelProvider.Instance.Configuration = new TSProviders.Excel.ExcelProviderConfiguration { Paths = new[] { dir } };
                using (Service service = new Service())
                    Assert.Equal(ExpectedSA(), Data(service.Get("excel/RSA5/w.xlsx/Data/A")), new DoubleComparer());
            }
            finally
            {
                TSProviders.Excel.ExcelProvider.Instance.Configuration = saved;
                Directory.Delete(dir, true);
            }
        }

        sealed class DoubleComparer : IEqualityComparer<double>
        {
            /// <summary>
            /// Relative tolerance with a floor: |a| = 200 allows 2e-7, while |a| ≤ 1 allows 1e-9.
            /// </summary>
            public bool Equals(double a, double b) { return Math.Abs(a - b) <= 1e-9 * Math.Max(1, Math.Abs(a)); }
            /// <summary>
            /// A constant hash puts every value in one bucket, leaving the decision to Equals.
            /// </summary>
            public int GetHashCode(double a) { return 0; }
        }

        [Fact]
        public void PostWithoutSeriesGivesTheEmptyAnswerAndWithoutMethodTheDefault()
        {
            using (Service service = new Service())
            {
                XElement answer = service.Post("TramoSeats", Request("RSA5", false));
                // Without a series, the answer is an element marked xsi:nil="true" with no
                // children.
                Assert.Equal("true", (string)answer.Attribute(XNamespace.Get("http://www.w3.org/2001/XMLSchema-instance") + "nil"));
                Assert.Empty(answer.Elements());
                // Without a method, the default gives an additive decomposition, so log is false
                // here.
                AssertDecomposition(service.Post("TramoSeats", Request(null)), false);
            }
        }
    }
}
