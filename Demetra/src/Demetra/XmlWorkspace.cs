/*
 * Converts a workspace to and from an XML-serializable form that records only a name and a file
 * for each stored item. The internal constructor reads a Workspace and fills one array per item
 * category, plus the calendars, the variables and the default spec. Create reverses this. It
 * builds a new Workspace and attaches the variables and calendars first. It then calls LoadContext
 * and adds the specs, documents and processings in that order. Finally it looks up the default
 * spec by its name. File contents are not read here; only the name/file pairs travel through XML.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using CylaTec.SeasonalAdjustment;
using SAProcessing = CylaTec.SeasonalAdjustment.SAProcessing;

namespace Demetra
{
    [XmlRoot("demetraWorkspace", Namespace = "ec/tss.demetra")]
    [XmlType("demetraWorkspaceType", Namespace = "ec/tss.demetra")]
    public class XmlWorkspace
    {
        private const string NAME = "demetraWorkspaceType";
        private const string RNAME = "demetraWorkspace";

        /// <summary>
        /// With no name given, the array element takes the field name, and each entry is written as
        /// a "tramoseatsSpec" child. A null array produces no element at all.
        /// </summary>
        [XmlArray()]
        [XmlArrayItem("tramoseatsSpec")]
        public XmlWKSElement[] tramoseatsSpecs;

        [XmlArray()]
        [XmlArrayItem("x12Spec")]
        public XmlWKSElement[] x12Specs;

        [XmlArray()]
        [XmlArrayItem("tramoseatsDoc")]
        public XmlWKSElement[] tramoseatsDocs;

        [XmlArray()]
        [XmlArrayItem("x12Doc")]
        public XmlWKSElement[] x12Docs;

        [XmlArray()]
        [XmlArrayItem("processing")]
        public XmlWKSElement[] saProcessing;

        [XmlElement()]
        public XmlWKSElement calendars;

        [XmlElement]
        public XmlWKSElement variables;

        /// <summary>
        /// Holds only the spec's name. Create resolves it by searching among the loaded specs of
        /// the kind given by defaultMethod.
        /// </summary>
        [XmlAttribute]
        public string defaultSpec;

        /// <summary>
        /// Tells Create which specification list to search for defaultSpec. It is only consulted
        /// when defaultSpec is not null.
        /// </summary>
        [XmlAttribute]
        public SAProcessing.SAMethod defaultMethod;

        /// <summary>
        /// Parameterless constructor needed by XmlSerializer to create the object when
        /// deserializing.
        /// </summary>
        public XmlWorkspace()
        {
        }

        internal XmlWorkspace(Workspace ws)
        {
            // One list is reused for every category. It is copied to the field's array and then
            // cleared, so entries never leak into the next category. An empty category leaves its
            // field null, and that element is omitted from the XML.
            List<XmlWKSElement> l = new List<XmlWKSElement>();
            foreach (var v in ws.TramoSeatsSpecifications)
            {
                // System specifications are skipped, so only user specs are written and later
                // restored.
                if (!v.IsSystem)
                {
                    var xe = new XmlWKSElement();
                    xe.name = v.Name;
                    xe.file = v.FileName;
                    l.Add(xe);
                }
            }
            if (l.Count != 0)
            {
                tramoseatsSpecs = l.ToArray();
                l.Clear();
            }
            foreach (var v in ws.X12Specifications)
            {
                if (!v.IsSystem)
                {
                    var xe = new XmlWKSElement();
                    xe.name = v.Name;
                    xe.file = v.FileName;
                    l.Add(xe);
                }
            }
            if (l.Count != 0)
            {
                x12Specs = l.ToArray();
                l.Clear();
            }

            // Documents and processings are not filtered; every entry is written.
            foreach (var v in ws.TramoSeatsDocuments)
            {
                var xe = new XmlWKSElement();
                xe.name = v.Name;
                xe.file = v.FileName;
                l.Add(xe);
            }
            if (l.Count != 0)
            {
                tramoseatsDocs = l.ToArray();
                l.Clear();
            }
            foreach (var v in ws.X12Documents)
            {
                var xe = new XmlWKSElement();
                xe.name = v.Name;
                xe.file = v.FileName;
                l.Add(xe);
            }
            if (l.Count != 0)
            {
                x12Docs = l.ToArray();
                l.Clear();
            }
            foreach (var v in ws.Processings)
            {
                var xe = new XmlWKSElement();
                xe.name = v.Name;
                xe.file = v.FileName;
                l.Add(xe);
            }
            if (l.Count != 0)
            {
                saProcessing = l.ToArray();
                l.Clear();
            }
            // The test checks Calendars, but the name and file come from WKSCalendar.
            if (ws.Calendars != null && !ws.Calendars.IsEmpty)
            {
                calendars = new XmlWKSElement();
                calendars.name = ws.WKSCalendar.Name;
                calendars.file = ws.WKSCalendar.FileName;
            }
            if (ws.Variables != null && ws.Variables.Count > 0)
            {
                variables = new XmlWKSElement();
                variables.name = ws.WKSVariables.Name;
                variables.file = ws.WKSVariables.FileName;
            }

            // If the default spec is neither a TramoSeats nor an X12 spec, defaultMethod keeps its
            // default enum value while defaultSpec is still written.
            if (ws.DefaultSpec != null)
            {
                defaultSpec = ws.DefaultSpec.Name;
                if (ws.DefaultSpec is WKSTramoSeatsSpec)
                    defaultMethod = SAProcessing.SAMethod.TramoSeats;
                else if (ws.DefaultSpec is WKSX12Spec)
                    defaultMethod = SAProcessing.SAMethod.X12;
            }
        }

        internal Workspace Create(string file)
        {
            // For example, "C:\data\ws.xml" gives the name "ws". Removing "ws.xml" from the full
            // path gives the path "C:\data\".
            string name = System.IO.Path.GetFileNameWithoutExtension(file);
            string path = System.IO.Path.GetFullPath(file).Replace(System.IO.Path.GetFileName(file), "");
            Workspace ws = new Workspace(name);
            ws.Filename = file;
            ws.Path = path;

            // A variables element with no name is ignored, so the workspace gets no WKSVariables.
            if (variables != null && variables.name != null)
            {
                var vars = new WKSVariables(ws);
                vars.Name = variables.name;
                vars.FileName = variables.file;
                ws.WKSVariables = vars;
            }
            if (calendars != null && calendars.name != null)
            {
                var cals = new WKSCalendar(ws);
                cals.Name = calendars.name;
                cals.FileName = calendars.file;
                ws.WKSCalendar = cals;
            }
            // Runs after variables and calendars are attached and before any spec, document or
            // processing is added.
            ws.LoadContext();
            if (tramoseatsSpecs != null)
            {
                for (int i = 0; i < tramoseatsSpecs.Length; ++i)
                {
                    WKSTramoSeatsSpec o = new WKSTramoSeatsSpec(ws);
                    o.Name = tramoseatsSpecs[i].name;
                    o.FileName = tramoseatsSpecs[i].file;
                    // The error text that Add returns is not inspected, and loading moves on to
                    // the next entry.
                    string ErrorDescription;
                    ws.TramoSeatsSpecifications.Add(o, out ErrorDescription);
                }
            }
            if (x12Specs != null)
            {
                for (int i = 0; i < x12Specs.Length; ++i)
                {
                    WKSX12Spec o = new WKSX12Spec(ws);
                    o.Name = x12Specs[i].name;
                    o.FileName = x12Specs[i].file;
                    string ErrorDescription;
                    ws.X12Specifications.Add(o, out ErrorDescription);
                }
            }
            if (tramoseatsDocs != null)
            {
                for (int i = 0; i < tramoseatsDocs.Length; ++i)
                {
                    WKSTramoSeatsDoc o = new WKSTramoSeatsDoc(ws);
                    o.Name = tramoseatsDocs[i].name;
                    o.FileName = tramoseatsDocs[i].file;
                    string ErrorDescription;
                    ws.TramoSeatsDocuments.Add(o, out ErrorDescription);
                }
            }
            if (x12Docs != null)
            {
                for (int i = 0; i < x12Docs.Length; ++i)
                {
                    WKSX12Doc o = new WKSX12Doc(ws);
                    o.Name = x12Docs[i].name;
                    o.FileName = x12Docs[i].file;
                    string ErrorDescription;
                    ws.X12Documents.Add(o, out ErrorDescription);
                }
            }
            if (saProcessing != null)
            {
                for (int i = 0; i < saProcessing.Length; ++i)
                {
                    WKSProcessing o = new WKSProcessing(ws);
                    o.Name = saProcessing[i].name;
                    o.FileName = saProcessing[i].file;
                    string ErrorDescription;
                    ws.Processings.Add(o, out ErrorDescription);
                }
            }

            // If Search finds no spec with that name, the workspace is left without a default
            // spec.
            if (defaultSpec!= null)
            {
                if (defaultMethod == SAProcessing.SAMethod.TramoSeats)
                {
                    var spec = ws.TramoSeatsSpecifications.Search(defaultSpec);
                    if (spec != null)
                        ws.SetDefaultSpec<CylaTec.SeasonalAdjustment.TramoSeats.Specification>(spec);
                }
                else if (defaultMethod == SAProcessing.SAMethod.X12)
                {
                    var spec = ws.X12Specifications.Search(defaultSpec);
                    if (spec != null)
                        ws.SetDefaultSpec<CylaTec.SeasonalAdjustment.X12.Specification>(spec);
                }
            }

            return ws;
        }
    }
}
