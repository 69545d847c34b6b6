/*
 * Holds the namespace URIs and prefixes used by the XML types, and builds XmlSerializerNamespaces
 * sets that bind prefixes when serializing. Every set here contains the core, arima and sa
 * bindings. The TramoSeats set adds trs, the X13 set adds x13, and AllNamespaces adds both.
 * CYLATEC, LORSAVAN and X12 are not bound in any set built here.
 */
using System.Xml.Serialization;

namespace TSSXml
{
    public class XmlConstants
    {
        /// <summary>
        /// Core namespace, paired with the prefix "tss" below; most types here are declared in it.
        /// </summary>
        public const string DRANOMEX = "ec/tss.core";
        public const string DRANOMEXPREFIX = "tss";
        public const string TSSARIMA = "ec/tss.arima";
        public const string TSSARIMAPREFIX = "arima";
        public const string CYLATEC = "ec/cylatec.core";
        public const string SA = "ec/tss.sa";
        public const string SAPREFIX = "sa";
        public const string LORSAVAN = "ec/tss.lorsavan";
        public const string USCBPREFIX = "lorsavan";
        public const string X12 = "ec/tss.x12";
        public const string X12PREFIX = "x12";
        public const string X13 = "ec/tss.x13";
        public const string X13PREFIX = "x13";
        public const string TRAMOSEATS = "ec/tss.tramoseats";
        public const string TRAMOSEATSPREFIX = "trs";

        /// <summary>
        /// Create the namespaces for TramoSeats.
        /// </summary>
        public static XmlSerializerNamespaces TramoSeatsNamespaces()
        {
            // Each call builds a new instance, so a caller can add bindings without affecting
            // other callers.
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            ns.Add(DRANOMEXPREFIX, DRANOMEX);
            ns.Add(TSSARIMAPREFIX, TSSARIMA);
            ns.Add(SAPREFIX, SA);
            ns.Add(TRAMOSEATSPREFIX, TRAMOSEATS);
            return ns;
        }

        public static XmlSerializerNamespaces X13Namespaces()
        {
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            ns.Add(DRANOMEXPREFIX, DRANOMEX);
            ns.Add(TSSARIMAPREFIX, TSSARIMA);
            ns.Add(SAPREFIX, SA);
            ns.Add(X13PREFIX, X13);
            return ns;
        }

        /// <summary>
        /// Union of the TramoSeats and X13 sets; it still has no binding for CYLATEC, the namespace
        /// of the workspace root.
        /// </summary>
        public static XmlSerializerNamespaces AllNamespaces()
        {
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            ns.Add(DRANOMEXPREFIX, DRANOMEX);
            ns.Add(TSSARIMAPREFIX, TSSARIMA);
            ns.Add(SAPREFIX, SA);
            ns.Add(TRAMOSEATSPREFIX, TRAMOSEATS);
            ns.Add(X13PREFIX, X13);
            return ns;
        }
        
        /// <summary>
        /// Create the base namespaces.
        /// </summary>
        public static XmlSerializerNamespaces BaseNamespaces()
        {
            // Common base shared by all the other sets.
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            ns.Add(DRANOMEXPREFIX, DRANOMEX);
            ns.Add(TSSARIMAPREFIX, TSSARIMA);
            ns.Add(SAPREFIX, SA);
            return ns;
        }
    }
}
