/*
 * Converts between an unobserved-components ARIMA model and its XML form, which holds an optional
 * sum model and an array of component models. Create rebuilds the model from the stored elements,
 * and Copy fills those elements from an existing model so it can be serialized.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using TSSXml.X12;

using ARIMA = CylaTec.Arima;
using UC = CylaTec.UCArima;
using TS = CylaTec.TimeSeries.SimpleTS;

namespace TSSXml.Arima
{
    [XmlRootAttribute("ucarimaModel", Namespace = ARIMA.Constants.XML_NS)]
    [XmlType("ucarimaModelType", Namespace = ARIMA.Constants.XML_NS)]
    public class XmlUCArimaModel : IXmlConverter<UC.UCModel>
    {
        const string NAME = "ucarimaModelType";
        const string RNAME = "ucarimaModel";
        [XmlElement]
        public XmlArimaModel sum;
        [XmlElement(Type = typeof(XmlArimaModel), ElementName = "cmp")]
        public XmlArimaModel[] cmps = null;

        public UC.UCModel Create()
        {
            // Without a cmps element no model is built at all, even when a sum element is present.
            if (cmps == null) return null;
            List<ARIMA.ArimaModel> cfs = new List<ARIMA.ArimaModel>();
            for (int i = 0; i < cmps.Length; i++)
            {
                ARIMA.ArimaModel cf = cmps[i].Create();
                // Components whose Create returns null are dropped, so the resulting model can
                // have fewer components than cmps has entries.
                if (cf != null) cfs.Add(cf);
            }
            ARIMA.ArimaModel s = null;
            if (sum != null)
            {
                s = sum.Create();
            }
            return new UC.UCModel(s, cfs);
        }

        public void Copy(UC.UCModel t)
        {
            List<XmlArimaModel> cmpsl = new List<XmlArimaModel>();
            for (int i = 0; i < t.ComponentsCount; i++)
            {
                XmlArimaModel m = new XmlArimaModel();
                m.Copy(t.Component(i));
                cmpsl.Add(m);
            }
            cmps = cmpsl.ToArray();
            ARIMA.IArimaModel im = t.Sum();
            if (im != null)
            {
                sum = new XmlArimaModel();
                // The sum is only available through the IArimaModel interface, so it is passed to
                // a new concrete ArimaModel before being copied.
                sum.Copy(new ARIMA.ArimaModel(im));
            }
        }
    }
}
