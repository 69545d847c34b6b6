using System;
using System.IO;
using System.Xml.Serialization;
using CylaTec.SeasonalAdjustment.SAProcessing;
using CylaTec.TimeSeries;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Series;
using TSSComUtils;
using TSSXml.SA;
using Xunit;
using TRS = CylaTec.SeasonalAdjustment.TramoSeats;
using X12Spec = CylaTec.SeasonalAdjustment.X12.Specification;

namespace Tests.Api
{
    /// <summary>
    /// TSSComUtils reads a workspace made by hand in a temporary folder: the workspace file and
    /// its SAProcessing folder with one processing.
    /// </summary>
    public class WorkspaceTests : IDisposable
    {
        readonly string m_dir = Path.Combine(Path.GetTempPath(), "tssapi-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(m_dir))
                Directory.Delete(m_dir, true);
        }

        static TS Series(string name)
        {
            double[] d = new double[60];
            for (int i = 0; i < d.Length; ++i)
                d[i] = 100 + i + 10 * Math.Sin(2 * Math.PI * i / 12);
            return TSFactory.Instance.CreateTS(new TSMoniker(null, null, name), null, new TSData(12, 2001, 0, d));
        }

        [Fact]
        public void AWorkspaceGivesItsProcessingsAndTheirItemsWithTheirSpecifications()
        {
            Directory.CreateDirectory(Path.Combine(m_dir, "ws", "SAProcessing"));
            string wsfile = Path.Combine(m_dir, "ws.xml");
            File.WriteAllText(wsfile,
                "<demetraWorkspace xmlns=\"ec/tss.demetra\"><saProcessing>" +
                "<processing><name>sa1</name></processing><processing><name>missing</name></processing>" +
                "</saProcessing></demetraWorkspace>");
            SAProcessing processing = new SAProcessing();
            processing.Add(new SAItem(TRS.Specification.RSA5, Series("a")));
            processing.Add(new SAItem(X12Spec.Create(X12Spec.N_RSA5), Series("b")));
            XmlSAProcessing xml = new XmlSAProcessing();
            xml.Copy(processing);
            using (StreamWriter w = new StreamWriter(Path.Combine(m_dir, "ws", "SAProcessing", "sa1.xml")))
                new XmlSerializer(typeof(XmlSAProcessing)).Serialize(w, xml);

            IDemetraWorkspace ws = new DemetraWorkspace();
            Assert.False(ws.Load(Path.Combine(m_dir, "nothing.xml")));
            Assert.True(ws.Load(wsfile));
            Assert.Equal(2, ws.ProcessingCount);
            Assert.Null(ws.LoadProcessing(1));
            IDemetraSAProcessing p = ws.LoadProcessing(0);
            Assert.Equal("sa1", p.Moniker.Id);
            Assert.Equal(2, p.ItemsCount);
            Assert.Equal("a", p[0].Moniker.Name);
            TSSCom.TramoSeats.ISpecification ts = Assert.IsAssignableFrom<TSSCom.TramoSeats.ISpecification>(p[0].DomainSpecification);
            Assert.True(TRS.Specification.RSA5.Equals(TSSCom.TramoSeats.Specification.Create(ts)));
            Assert.IsAssignableFrom<TSSCom.X12.ISpecification>(p[1].DomainSpecification);
        }
    }
}
