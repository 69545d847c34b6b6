using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Web;
using TSSXml;

namespace DemetraWEB
{
    public class SAService : ISAService
    {
        private static XmlReader CreateSafeReader(Stream input)
        {
            var settings = new XmlReaderSettings();
            settings.DtdProcessing = DtdProcessing.Prohibit;
            settings.XmlResolver = null;
            return XmlReader.Create(input, settings);
        }

        #region ISAService Members

        public TSSXml.XmlTSData Excel(string rsa, string workbook, string worksheet, string series)
        {
            var moniker = TSProviders.Excel.ExcelProvider.Instance.CreateMoniker(workbook, worksheet, series);
            var ts = CylaTec.TimeSeries.SimpleTS.Series.TSFactory.Instance.CreateTS(moniker, CylaTec.TimeSeries.SimpleTS.Series.TSInformationType.Data);
            if (ts == null || ts.TSData == null)
                return null;
            var spec = CylaTec.SeasonalAdjustment.TramoSeats.Specification.Create(rsa.ToUpperInvariant());
            if (spec == null)
                return null;
           
            var monitor = new CylaTec.SeasonalAdjustment.TramoSeats.Monitor();
            var sa = monitor.Process(ts.TSData, null, spec);
            if (sa == null)
                return null;

                var ser = sa.Series(CylaTec.SeasonalAdjustment.SAComponentType.CSA);
                if (ser == null)
                return null;
            TSSXml.XmlTSData tss = new TSSXml.XmlTSData();
            tss.Copy(ser);
            return tss;
           
        }

        #endregion
        #region ISAService Members

        public TSSXml.XmlTSData Xml(string rsa, string id)
        {
            var moniker = new CylaTec.TimeSeries.SimpleTS.Series.TSMoniker(CylaTec.Xml.XmlProvider.G_SOURCE, id, null);
            var ts = CylaTec.TimeSeries.SimpleTS.Series.TSFactory.Instance.CreateTS(moniker, CylaTec.TimeSeries.SimpleTS.Series.TSInformationType.Data);
            if (ts == null || ts.TSData == null)
                return null;
            var spec = CylaTec.SeasonalAdjustment.TramoSeats.Specification.Create(rsa.ToUpperInvariant());
            if (spec == null)
                return null;

            var monitor = new CylaTec.SeasonalAdjustment.TramoSeats.Monitor();
            var sa = monitor.Process(ts.TSData, null, spec);
            if (sa == null)
                return null;

            var ser = sa.Series(CylaTec.SeasonalAdjustment.SAComponentType.CSA);
            if (ser == null)
                return null;
            TSSXml.XmlTSData tss = new TSSXml.XmlTSData();
            tss.Copy(ser);
            return tss;

        }

        #endregion
        #region ISAService Members

        public TSSXml.XmlInformationSet TramoSeats(System.IO.Stream input)
        {
            try
            {
                XmlSerializer sr = new XmlSerializer(typeof(TSSXml.XmlInformationSet));
                var xpr = sr.Deserialize(CreateSafeReader(input)) as TSSXml.XmlInformationSet;
                if (xpr == null)
                    return null;

                var inset = xpr.Create();
                var data = inset.Get<CylaTec.TimeSeries.SimpleTS.Data.TSData>("series").Value;
                var spec = inset.Get<string>("method")?.Value;
                if (spec != null)
                    spec = spec.ToUpperInvariant();
                else
                    spec = "TS[RSA0]";

                var monitor = new CylaTec.SeasonalAdjustment.TramoSeats.Monitor();
                var tsSpec = new CylaTec.SeasonalAdjustment.TramoSeats.Specification(CylaTec.SeasonalAdjustment.TramoSeats.Specification.Create(spec));
                tsSpec.Estimate = new CylaTec.SeasonalAdjustment.TramoSeats.EstimateSpec();
                tsSpec.Estimate.Tol = 1e-7;
                var sa = monitor.Process(data, null, tsSpec);
                if (sa == null)
                    return null;

                var ser = sa.Series(CylaTec.SeasonalAdjustment.SAComponentType.CSA);
                var trend = sa.Series(CylaTec.SeasonalAdjustment.SAComponentType.CT);
                var seasonal = sa.Series(CylaTec.SeasonalAdjustment.SAComponentType.CS);
                var irregular = sa.Series(CylaTec.SeasonalAdjustment.SAComponentType.CI);
                if (ser == null)
                    return null;

                var output = new CylaTec.Information.InformationSet();
                CylaTec.SeasonalAdjustment.SAProcessing.RegArimaDetails.Fill(sa.PreProcessing, output);
                var decomp = output.SubSet("decomposition");
                decomp.Set<CylaTec.TimeSeries.SimpleTS.Data.TSData>("trend", trend);
                decomp.Set<CylaTec.TimeSeries.SimpleTS.Data.TSData>("sa", ser);
                decomp.Set<CylaTec.TimeSeries.SimpleTS.Data.TSData>("seasonal", seasonal);
                decomp.Set<CylaTec.TimeSeries.SimpleTS.Data.TSData>("irregular", irregular);

                TSSXml.XmlInformationSet xsa = new XmlInformationSet();
                xsa.Copy(output);
                return xsa;
            }
            catch
            {
                return null;
            }
        }

        public TSSXml.XmlInformationSet X12(System.IO.Stream input)
        {
            try
            {
                XmlSerializer sr = new XmlSerializer(typeof(TSSXml.XmlInformationSet));
                var xpr = sr.Deserialize(CreateSafeReader(input)) as TSSXml.XmlInformationSet;
                if (xpr == null)
                    return null;

                var inset = xpr.Create();
                var data = inset.Get<CylaTec.TimeSeries.SimpleTS.Data.TSData>("series").Value;
                var spec = inset.Get<string>("method")?.Value;
                if (spec != null)
                {
                    spec = spec.ToUpperInvariant();
                    // insure lower case for the last character in parameter
                    if (spec[spec.Length - 1] == 'C')
                        spec = spec.Substring(0, spec.Length - 1) + "c";
                }
                else
                    spec = "X11";

                var monitor = new CylaTec.SeasonalAdjustment.X12.Monitor();
                var tsSpec = new CylaTec.SeasonalAdjustment.X12.Specification(CylaTec.SeasonalAdjustment.X12.Specification.Create(spec));
                tsSpec.Estimate = new CylaTec.SeasonalAdjustment.LORSAVAN.EstimateSpec();
                tsSpec.Estimate.Tol = 1e-7;

                var sa = monitor.Process(data, null, tsSpec);
                if (sa == null)
                    return null;

                var ser = sa.Series(CylaTec.SeasonalAdjustment.SAComponentType.CSA);
                var trend = sa.Series(CylaTec.SeasonalAdjustment.SAComponentType.CT);
                var seasonal = sa.Series(CylaTec.SeasonalAdjustment.SAComponentType.CS);
                var irregular = sa.Series(CylaTec.SeasonalAdjustment.SAComponentType.CI);

                var output = new CylaTec.Information.InformationSet();
                if (ser != null)
                {
                    CylaTec.SeasonalAdjustment.SAProcessing.RegArimaDetails.Fill(sa.PreProcessing, output);
                    var decomp = output.SubSet("decomposition");
                    decomp.Set<CylaTec.TimeSeries.SimpleTS.Data.TSData>("trend", trend);
                    decomp.Set<CylaTec.TimeSeries.SimpleTS.Data.TSData>("sa", ser);
                    decomp.Set<CylaTec.TimeSeries.SimpleTS.Data.TSData>("seasonal", seasonal);
                    decomp.Set<CylaTec.TimeSeries.SimpleTS.Data.TSData>("irregular", irregular);
                }
                if (sa.PreProcessing != null)
                    CylaTec.SeasonalAdjustment.SAProcessing.RegArimaDetails.Fill(sa.PreProcessing, output);
                TSSXml.XmlInformationSet xsa = new XmlInformationSet();
                xsa.Copy(output);
                return xsa;
            }
            catch
            {
                return null;
            }
        }

        public TSSXml.XmlTSData XmlData(string s)
        {
            var moniker = new CylaTec.TimeSeries.SimpleTS.Series.TSMoniker(CylaTec.Xml.XmlProvider.G_SOURCE, s, s);
            var ts = CylaTec.TimeSeries.SimpleTS.Series.TSFactory.Instance.CreateTS(moniker, CylaTec.TimeSeries.SimpleTS.Series.TSInformationType.Data);
            if (ts != null && ts.TSData != null)
            {
                TSSXml.XmlTSData tss = new TSSXml.XmlTSData();
                tss.Copy(ts.TSData);
                return tss;
            }
            return null;
        }

        #endregion

        #region ISAService Members

        public TSSXml.XmlInformationSet Terror(System.IO.Stream input)
        {
            try
            {
                XmlSerializer sr = new XmlSerializer(typeof(TSSXml.XmlInformationSet));
                var xpr = sr.Deserialize(CreateSafeReader(input)) as TSSXml.XmlInformationSet;
                if (xpr == null)
                    return null;

                var inset = xpr.Create();
                var data0 = inset.Get<CylaTec.TimeSeries.SimpleTS.Data.TSData>("series").Value;
                var spec = inset.Get<string>("method")?.Value;
                if (spec != null)
                    spec = spec.ToUpperInvariant();
                else
                    spec = "TS[RSA0]";

                var data = data0.Drop(0, 1);

                var monitor = new CylaTec.SeasonalAdjustment.TramoSeats.Monitor();
                var tsSpec = new CylaTec.SeasonalAdjustment.TramoSeats.Specification(CylaTec.SeasonalAdjustment.TramoSeats.Specification.Create(spec));
                tsSpec.Estimate = new CylaTec.SeasonalAdjustment.TramoSeats.EstimateSpec();
                tsSpec.Estimate.Tol = 1e-7;
                tsSpec.Forecast = new CylaTec.SeasonalAdjustment.TramoSeats.ForecastSpec();
                tsSpec.Forecast.NPred = 1;
                var tramo = monitor.Preprocess(data, tsSpec);
                if (tramo == null)
                    return null;
                var ndata = data0.Drop(data.Length, 0);
                tramo.RegArima.Y.Builder.Transform(ndata, null);
                var arest = new CylaTec.TimeSeries.SimpleTS.Regression.DefaultRegArimaEstimation<CylaTec.SArima.SArimaModel>();
                arest.Estimate(tramo.RegArima, tramo.RegArima.StochasticComponent.Arima.ParametersCount, null);

                var forecast = arest.CalcForecast(1);
                var aterror = (ndata[0] - forecast.Forecast(0, true)) / forecast.ForecastStdev(0, true);
                var output = new CylaTec.Information.InformationSet();
                output.Set<double>("terror", aterror);

                TSSXml.XmlInformationSet xsa = new XmlInformationSet();
                xsa.Copy(output);
                return xsa;
            }
            catch
            {
                return null;
            }
        }

        public TSSXml.XmlInformationSet Tramo(System.IO.Stream input)
        {
            try
            {
                XmlSerializer sr = new XmlSerializer(typeof(TSSXml.XmlInformationSet));
                var xpr = sr.Deserialize(CreateSafeReader(input)) as TSSXml.XmlInformationSet;
                if (xpr == null)
                    return null;

                var inset = xpr.Create();
                var data = inset.Get<CylaTec.TimeSeries.SimpleTS.Data.TSData>("series").Value;
                var spec = inset.Get<string>("method")?.Value;
                if (spec != null)
                    spec = spec.ToUpperInvariant();
                else
                    spec = "TS[RSA0]";

                var monitor = new CylaTec.SeasonalAdjustment.TramoSeats.Monitor();
                var tsSpec = new CylaTec.SeasonalAdjustment.TramoSeats.Specification(CylaTec.SeasonalAdjustment.TramoSeats.Specification.Create(spec));
                tsSpec.Estimate = new CylaTec.SeasonalAdjustment.TramoSeats.EstimateSpec();
                tsSpec.Estimate.Tol = 1e-7;
                var tramo = monitor.Preprocess(data, tsSpec);
                if (tramo == null)
                    return null;
                var output = new CylaTec.Information.InformationSet();
                CylaTec.SeasonalAdjustment.SAProcessing.RegArimaDetails.Fill(tramo, output);

                TSSXml.XmlInformationSet xsa = new XmlInformationSet();
                xsa.Copy(output);
                return xsa;
            }
            catch
            {
                return null;
            }
        }

        #endregion
    }
}
