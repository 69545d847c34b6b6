/*
 * Declares the WCF REST contract for the service. Three GET operations take their arguments from
 * the URI and return one series as XML. Four POST operations take the raw XML request body and
 * return an information set. Every operation is serialized with XmlSerializer rather than the data
 * contract serializer.
 */
using System;
using System.IO;
using System.Xml;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Xml.Serialization;
using TSSXml;

namespace DemetraWEB
{
    [ServiceContract]
    public interface ISAService
    {

        /// <summary>
        /// With no UriTemplate, WebGet maps the call to the operation name and reads s from the
        /// query string, as XmlData?s=value.
        /// </summary>
        [WebGet]
        [OperationContract]
        [XmlSerializerFormat]
        TSSXml.XmlTSData XmlData(string s);

        /// <summary>
        /// Each braced segment of the template binds by name to the parameter of the same name, so
        /// all four arrive as strings.
        /// </summary>
        [OperationContract]
        [XmlSerializerFormat]
        [WebGet(UriTemplate="excel/{rsa}/{workbook}/{worksheet}/{series}")]
        TSSXml.XmlTSData Excel(string rsa, string workbook, string worksheet, string series);

        [WebGet(UriTemplate = "xml/{rsa}/{id}")]
        [XmlSerializerFormat]
        [OperationContract]
        TSSXml.XmlTSData Xml(string rsa, string id);

        /// <summary>
        /// A Bare body style with a Stream parameter hands the raw request body to the
        /// implementation, which deserializes it itself. WebInvoke with no method given answers
        /// POST.
        /// </summary>
        [OperationContract]
        [WebInvoke(RequestFormat = WebMessageFormat.Xml, ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare)]
        [XmlSerializerFormat]
        TSSXml.XmlInformationSet X12(System.IO.Stream s);

        [OperationContract]
        [WebInvoke(RequestFormat = WebMessageFormat.Xml, ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare)]
        [XmlSerializerFormat]
        TSSXml.XmlInformationSet TramoSeats(System.IO.Stream s);

        [OperationContract]
        [WebInvoke(RequestFormat = WebMessageFormat.Xml, ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare)]
        [XmlSerializerFormat]
        TSSXml.XmlInformationSet Tramo(System.IO.Stream s);

        [OperationContract]
        [WebInvoke(RequestFormat = WebMessageFormat.Xml, ResponseFormat = WebMessageFormat.Xml, BodyStyle = WebMessageBodyStyle.Bare)]
        [XmlSerializerFormat]
        TSSXml.XmlInformationSet Terror(System.IO.Stream s);
    }
}
