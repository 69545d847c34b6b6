/*
 * Converts regression results to XML. XmlRegItem round-trips one estimated coefficient with its
 * standard error. XmlDeterministicComponent is built from a deterministic component and its
 * estimation. It groups calendar, moving-holiday, outlier and user variables into separate arrays
 * and reads each coefficient at the column position the selection reports.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using TSSXml;
using CylaTec.Information;
using CylaTec.TimeSeries.SimpleTS.Regression;
using CylaTec.TimeSeries.SimpleTS.Series;

namespace TSSXml.Regression
{
    [XmlType("regressionItemType", Namespace = "ec/tss.core")]
    public class XmlRegItem : IXmlConverter<RegItem>, IXmlInfoConverter<RegItem>
    {
        const string NAME = "regressionItemType";
        [XmlElement]
        public string description;
        [XmlElement]
        public double coefficient;
        [XmlElement]
        public double stderror;
        [XmlAttribute]
        public bool prespecified;

        /// <summary>
        /// The prespecified attribute is written only when true; on reading, its absence leaves it
        /// false.
        /// </summary>
        [XmlIgnore]
        public bool prespecifiedSpecified
        {
            get { return prespecified; }
            set { }
        }

        #region IXmlConverter<RegItem> Membres

        public RegItem Create()
        {
            return new RegItem(description, prespecified, coefficient, stderror);
        }

        #endregion

        #region IXmlInfoConverter<RegItem> Membres

        public void Copy(RegItem t)
        {
            description = t.Description;
            prespecified = t.Prespecified;
            coefficient = t.Coefficient;
            stderror = t.StdError;
        }

        #endregion
    }

    [XmlType("deterministicComponentType", Namespace = "ec/tss.core")]
    public class XmlDeterministicComponent
    {
        const string NAME = "deterministicComponentType";
        [XmlElement]
        public XmlRegItem[] calendar;
        [XmlElement]
        public XmlRegItem[] movingHoliday;
        /// <summary>
        /// Outliers go inside a wrapper element, with each child named ao, ls, so or tc after its
        /// runtime type.
        /// </summary>
        [XmlArrayItem("ao", typeof(XmlAO))]
        [XmlArrayItem("ls", typeof(XmlLS))]
        [XmlArrayItem("so", typeof(XmlSO))]
        [XmlArrayItem("tc", typeof(XmlTC))]
        [XmlArray()]
        public AbstractXmlOutlier[] prespecifiedOutliers;
        [XmlArrayItem("ao", typeof(XmlAO))]
        [XmlArrayItem("ls", typeof(XmlLS))]
        [XmlArrayItem("so", typeof(XmlSO))]
        [XmlArrayItem("tc", typeof(XmlTC))]
        [XmlArray()]
        public AbstractXmlOutlier[] identifiedOutliers;
        [XmlElement]
        public XmlRegItem[] userVariable;

        /// <summary>
        /// Appends one XmlRegItem per column of each selected variable. Returns false, adding
        /// nothing, for a null or empty selection. The prespecified flag stays false on these
        /// items.
        /// </summary>
        private bool AddRegressionItem<T>(RegressionItemSelection<T> sel, CylaTec.TimeSeries.SimpleTS.Regression.IRegressionModelEstimation estimation, List<XmlRegItem> items) where T : class, ITSVariable
        {
            if (sel == null || sel.ItemsCount == 0)
                return false;
            var coefficients = estimation.Coefficients;
            var se = estimation.StdErrors;
            foreach (var v in sel.Elements())
            {
                for (int i = 0; i < v.Item.Dim; ++i)
                {
                    XmlRegItem xreg = new XmlRegItem();
                    xreg.description = v.Item.Variable.ItemDescription(i);
                    // A variable of dimension Dim occupies Dim consecutive columns starting at
                    // Position, e.g. Position 3 and Dim 2 read coefficients[3] and
                    // coefficients[4].
                    xreg.coefficient = coefficients[v.Position + i];
                    xreg.stderror = se[v.Position + i];
                    items.Add(xreg);
                }
            }
            return true;
        }

        /// <summary>
        /// Returns null when there are no outliers, so the array is omitted. Otherwise it makes one
        /// entry per element, each reading the single coefficient at its Position and carrying it
        /// as a Fixed parameter with its standard error.
        /// </summary>
        private AbstractXmlOutlier[] Outliers(RegressionItemSelection<IOutlierVariable> o, CylaTec.TimeSeries.SimpleTS.Regression.IRegressionModelEstimation estimation)
        {
            if (o == null || o.ItemsCount == 0)
                return null;
            AbstractXmlOutlier[] xos = new AbstractXmlOutlier[o.ItemsCount];
            int j = 0;
            var coefficients = estimation.Coefficients;
            var se = estimation.StdErrors;


            foreach (var x in o.Elements())
            {
                Parameter p = new Parameter(coefficients[x.Position], ParameterType.Fixed);
                p.Stde = se[x.Position];
                xos[j++] = AbstractXmlOutlier.Create(x.Item.Variable, p);
            }

            return xos;
        }

        /// <summary>
        /// Any group with no variables leaves its field null, so its element is not written.
        /// </summary>
        public XmlDeterministicComponent(CylaTec.TimeSeries.SimpleTS.Regression.DeterministicComponent impl, CylaTec.TimeSeries.SimpleTS.Regression.IRegressionModelEstimation estimation)
        {
            var cal = impl.Select<ICalendarVariables>();
            List<XmlRegItem> l = new List<XmlRegItem>();
            if (AddRegressionItem<ICalendarVariables>(cal, estimation, l))
            {
                calendar = l.ToArray();
                // Clearing lets the same list collect the next group. When AddRegressionItem
                // returns false it has added nothing, so the list is already empty.
                l.Clear();
            }
            var mh = impl.Select<IMovingHoliday>();
            if (AddRegressionItem<IMovingHoliday>(mh, estimation, l))
            {
                movingHoliday = l.ToArray();
                l.Clear();
            }
            // The selection for true becomes prespecifiedOutliers, and the one for false becomes
            // identifiedOutliers.
            var o = impl.SelectOutlier(true);
            prespecifiedOutliers = Outliers(o, estimation);
            o = impl.SelectOutlier(false);
            identifiedOutliers = Outliers(o, estimation);

            var v = impl.Select<ITSRegVariable>();
            if (AddRegressionItem<ITSRegVariable>(v, estimation, l))
            {
                userVariable = l.ToArray();
                l.Clear();
            }

        }
    }
}
