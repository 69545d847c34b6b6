/*
 * Holds the default seasonal-adjustment settings for datasets and lets them be edited in stages.
 * Initialize loads the library-wide TramoSeats and X12 defaults and the committed method into
 * working fields, the public editable properties read and write only those working fields, and
 * Commit writes them back. The string properties m_TramoSeats and m_X12 carry the static library
 * defaults through XML serialization, while the editable properties are marked XmlIgnore. Reading
 * TramoSeats or X12 records which one was read, so GetSpecification returns the matching working
 * specification.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using System.Drawing.Design;
using System.ComponentModel;
using CylaTec.SeasonalAdjustment;
using CylaTec.SeasonalAdjustment.SAProcessing;
using CylaTec.SeasonalAdjustment.TramoSeats;
using System.Xml;
using System.Windows.Forms;


namespace Demetra
{
    #region dummy Demetra

    /// <summary>
    /// default specifications used by the datasets
    /// </summary>
    [Serializable()]
    public class DefaultSpecifications
    {
        /// <summary>
        /// Committed method, persisted through m_SAMethod; it changes only in Commit or through
        /// that property.
        /// </summary>
        private SAMethod m_SaMethod;
        /// <summary>
        /// Staged method behind SaMethod; Initialize overwrites it from m_SaMethod and Commit
        /// copies it back.
        /// </summary>
        private CylaTec.SeasonalAdjustment.SAProcessing.SAMethod m_NewSaMethod;
        /// <summary>
        /// Set as a side effect of the TramoSeats and X12 getters and read by GetSpecification to
        /// pick a specification.
        /// </summary>
        internal CylaTec.SeasonalAdjustment.SAProcessing.SAMethod m_SaMethodforeditor;
        /// <summary>
        /// Working specifications taken from the static defaults in Initialize and written back to
        /// them in Commit.
        /// </summary>
        private Specification m_NewTramoSeatsSpec;
        private CylaTec.SeasonalAdjustment.X12.Specification m_NewX12Spec;

        #region serialization properties

        /// <summary>
        /// Xml serialization of the default TramoSeats specification
        /// </summary>
        [Browsable(false)]
        public string m_TramoSeats
        {
            get
            {
                // With no library default there is nothing to serialize, so the XML string is
                // null.
                if (Specification.Default == null)
                {
                    return null;
                }
                TSSXml.TramoSeats.XmlSpec tramoseatsXmlSpec = new TSSXml.TramoSeats.XmlSpec();

                // Copies the current static default into the serializable XML form before writing
                // it out.
                tramoseatsXmlSpec.Copy(Specification.Default);

                System.Xml.Serialization.XmlSerializer xmls = new System.Xml.Serialization.XmlSerializer(tramoseatsXmlSpec.GetType());
                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                xmls.Serialize(ms, tramoseatsXmlSpec);
                ms.Flush();
                ms.Close();
                // ToArray still returns the written bytes after the stream is closed.
                byte[] abResult = ms.ToArray();
                string strResult;
                // The XML bytes are decoded as ASCII, so any non-ASCII byte comes back as '?'.
                System.Text.ASCIIEncoding aenc = new System.Text.ASCIIEncoding();
                strResult = aenc.GetString(abResult);
                return strResult;
            }
            set
            {
                System.Text.ASCIIEncoding aenc = new System.Text.ASCIIEncoding();
                // The setter reverses the getter by turning the string back into ASCII bytes; a
                // null value makes GetBytes throw.
                System.IO.MemoryStream ms = new System.IO.MemoryStream(aenc.GetBytes(value));

                System.Xml.Serialization.XmlSerializer xmls = new System.Xml.Serialization.XmlSerializer(typeof(TSSXml.TramoSeats.XmlSpec));
                TSSXml.TramoSeats.XmlSpec tramoseatsXmlSpec = (TSSXml.TramoSeats.XmlSpec)xmls.Deserialize(ms);

                if (tramoseatsXmlSpec != null)
                {
                    Specification spec = new Specification();
                    tramoseatsXmlSpec.CopyTo(spec);
                    Specification specTest;
                    // When IsSystem returns true, its out instance replaces the freshly built
                    // specification, so Default ends up holding that instance.
                    if (Specification.IsSystem(spec, out specTest))
                    {
                        spec = specTest;
                    }
                    // Writes the static default directly and bypasses the working fields, which
                    // keep their old values until Initialize runs again.
                    Specification.Default = spec;

                }
            }


        }

        /// <summary>
        /// Xml serialization of the default X12 specification
        /// </summary>
        [Browsable(false)]
        public string m_X12
        {
            get
            {
                // X12 follows the same null rule as the TramoSeats string.
                if (CylaTec.SeasonalAdjustment.X12.Specification.Default == null)
                {
                    return null;
                }
                TSSXml.X12.XmlSpec x12Xml = new TSSXml.X12.XmlSpec();

                // Copies the static X12 default into its XML form before serialization.
                x12Xml.Copy(CylaTec.SeasonalAdjustment.X12.Specification.Default);

                System.Xml.Serialization.XmlSerializer xmls = new System.Xml.Serialization.XmlSerializer(x12Xml.GetType());
                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                xmls.Serialize(ms, x12Xml);
                ms.Flush();
                ms.Close();
                byte[] abResult = ms.ToArray();
                string strResult;
                System.Text.ASCIIEncoding aenc = new System.Text.ASCIIEncoding();
                strResult = aenc.GetString(abResult);
                return strResult;
            }
            set
            {
                System.Text.ASCIIEncoding aenc = new System.Text.ASCIIEncoding();
                System.IO.MemoryStream ms = new System.IO.MemoryStream(aenc.GetBytes(value));

                System.Xml.Serialization.XmlSerializer xmls = new System.Xml.Serialization.XmlSerializer(typeof(TSSXml.X12.XmlSpec));
                TSSXml.X12.XmlSpec x12Xml = (TSSXml.X12.XmlSpec)xmls.Deserialize(ms);

                if (x12Xml != null)
                {
                    CylaTec.SeasonalAdjustment.X12.Specification spec = new CylaTec.SeasonalAdjustment.X12.Specification();
                    x12Xml.CopyTo(spec);
                    CylaTec.SeasonalAdjustment.X12.Specification specTest;
                    // As with TramoSeats, the instance returned by IsSystem is used when there is
                    // a match.
                    if (CylaTec.SeasonalAdjustment.X12.Specification.IsSystem(spec, out specTest))
                    {
                        spec = specTest;
                    }
                    CylaTec.SeasonalAdjustment.X12.Specification.Default = spec;
                }
            }
        }
        #endregion

        /// <summary>
        /// stores the Default SA Method
        /// </summary>
        [Browsable(false)]
        public SAMethod m_SAMethod
        {
            // This is the serialized committed method, not the staged value shown by SaMethod.
            get { return m_SaMethod; }
            set { m_SaMethod = value; }
        }

        /// <summary>
        /// Gets the specification according to the selected SA Method
        /// </summary>
        /// <returns>the specification</returns>
        internal ISASpecification GetSpecification()
        {
            // The result depends on whichever of TramoSeats or X12 was read last; any other
            // recorded method gives null.
            if (m_SaMethodforeditor == SAMethod.TramoSeats)
            {
                return m_NewTramoSeatsSpec;
            }
            else if (m_SaMethodforeditor == SAMethod.X12)
            {
                return m_NewX12Spec;
            }
            return null;
        }

        /// <summary>
        /// Constructor: initializes the specifications
        /// </summary>
        public DefaultSpecifications()
        {
            //create new default specifications
            Initialize();
        }

        internal void Initialize()
        {
            // Calling this drops any unsaved edits, because each working field is overwritten from
            // the static defaults or the committed method.
            m_NewTramoSeatsSpec = Specification.Default;
            m_NewX12Spec = CylaTec.SeasonalAdjustment.X12.Specification.Default;
            m_NewSaMethod = m_SaMethod;
        }


        internal void Commit()
        {
            // Publishes both working specifications as the static defaults, so every later reader
            // of Specification.Default sees them.
            Specification.Default = m_NewTramoSeatsSpec;
            CylaTec.SeasonalAdjustment.X12.Specification.Default = m_NewX12Spec;
            m_SaMethod = m_NewSaMethod;
        }


        /// <summary>
        /// Gets and sets the default tramoseats specification
        /// </summary>
        [Editor(typeof(UISpecificationEditor), typeof(UITypeEditor))]
        [XmlIgnore()]
        [Category("Specifications")]
        [Description("default TramoSeats specification")]
        public Specification TramoSeats
        {
            get
            {
                // Records TramoSeats as the method whose specification GetSpecification should
                // return.
                m_SaMethodforeditor = SAMethod.TramoSeats;
                return m_NewTramoSeatsSpec;
            }
            set { m_NewTramoSeatsSpec = value; }
        }
        /// <summary>
        /// Gets and sets the default X12 specification
        /// </summary>
        [Category("Specifications")]
        [XmlIgnore()]
        [Description("Default X12 specification")]
        [Editor(typeof(UISpecificationEditor), typeof(UITypeEditor))]
        public CylaTec.SeasonalAdjustment.X12.Specification X12
        {
            get
            {
                // Records X12 in the same way, so the last of these two getters to be read decides
                // GetSpecification's result.
                m_SaMethodforeditor = SAMethod.X12;
                return m_NewX12Spec;
            }
            set { m_NewX12Spec = value; }
        }

        /// <summary>
        /// Gets and sets the default sa Method
        /// </summary>
        [XmlIgnore()]
        [Description("Default SA Method")]
        [Category("SA Method")]
        public SAMethod SaMethod
        {
            // Returns the staged method, which differs from m_SAMethod until Commit runs.
            get { return m_NewSaMethod; }
            set
            {
                m_NewSaMethod = value;
            }
        }

    }
    #endregion
}
