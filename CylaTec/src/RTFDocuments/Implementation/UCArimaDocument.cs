/*
 * Builds rich-text paragraphs for an overall ARIMA model and the component models of a seats
 * decomposition. The constructor stores the overall model, the dictionary of component models and
 * the fixed list of component names. Summary and Decomposition walk that name list in order and
 * look each name up in the dictionary. Each found component is emitted as a ShortModel or a full
 * Model paragraph. Write adds the full decomposition, with its title, to the given document.
 */
using System.Collections.Generic;

namespace CylaTec.RTFDocuments.Implementation
{
    using CylaTec.Arima;
    using TramoSeats = CylaTec.SeasonalAdjustment.TramoSeats;

    /// <summary>
    /// Base document that handles arima modelss.
    /// </summary>
    public class UCArimaDocument : AbstractDocument
    {
        IArimaModel m_model;
        string[] m_items;
        /// <summary>
        /// Component models keyed by name. Lookups use the names in m_items, so a name with no
        /// entry is skipped silently.
        /// </summary>
        IDictionary<string, ArimaModel> m_decomp;

        /// <summary>
        /// Construct with seats results.
        /// </summary>
        /// <remarks>
        /// Constructs the document from the models of the seats results.
        /// </remarks>
        /// <param name="seats">
        /// The seats results.
        /// </param>
        public UCArimaDocument(
            TramoSeats.SeatsResults seats)
        {
            m_model = seats.SArima;
            m_decomp = seats.Models;
            // Output order follows this array, not the order in which the dictionary enumerates.
            m_items = TramoSeats.SeatsResults.CMPS;
            SetDoubleFmt(true);
        }

        protected override void Write(Document doc)
        {
            doc.Add(Decomposition(true));
        }

        public Paragraph Summary(bool title)
        {
            Paragraph p = new Paragraph();
            // Without an overall model, only the "No decomposition" title is written, even if
            // component models exist. With title false the paragraph comes back empty.
            if (m_model == null)
            {
                if (title)
                {
                    p.Add(new Title("No decomposition")).NewLine();
                }
            }
            else
            {
                if (title)
                {
                    p.Add(new Title("Decomposition")).NewLine();
                }

                if (m_items != null)
                {
                    for (int i = 0; i < m_items.Length; i++)
                    {
                        ArimaModel model;
                        // m_decomp must be non-null whenever m_model and m_items are set;
                        // otherwise TryGetValue throws a NullReferenceException.
                        if (m_decomp.TryGetValue(m_items[i], out model))
                        {
                            p.Add(ShortModel(m_items[i], model));
                        }
                    }
                }
            }
            return p;
        }
        
        /// <summary>
        /// Produces the decomposition part of a document.
        /// </summary>
        /// <param name="title">
        /// Use the title of new section.
        /// </param>
        public Paragraph Decomposition(bool title)
        {
            Paragraph p = new Paragraph();
            if (m_model == null)
            {
                if (title)
                {
                    p.Add(new Title("No decomposition")).NewLine();
                }
            }
            else
            {
                if (title)
                {
                    p.Add(new Title("Decomposition")).NewLine();
                }
                // The overall model comes first under the fixed heading "Model", followed by each
                // component that is found.
                p.Add(Model("Model", m_model));

                if (m_items != null)
                {
                    for (int i = 0; i < m_items.Length; i++)
                    {
                        ArimaModel model;
                        if (m_decomp.TryGetValue(m_items[i], out model))
                        {
                            p.Add(Model(m_items[i], model));
                        }
                    }
                }
            }
            return p;
        }


        /// <summary>
        /// Outputs an arima model.
        /// </summary>
        /// <param name="name">
        /// Name of the model.
        /// </param>
        /// <param name="model">
        /// Model to be written.
        /// </param>
        public Paragraph Model(
            string name,
            IArimaModel model)
        {
            Paragraph p = new Paragraph();
            // A null model yields an empty paragraph, so callers can add the result without
            // checking it.
            if (model == null)
            {
                return p;
            }

            // A null name omits only the subtitle; the model lines are still written.
            if (name != null)
            {
                p.Add(new SubTitle(name));
            }
            p.Font(1).FontSize(8);
            p.Add("Non-stationary AR: ").Add(model.NonStationaryAR).NewLine();
            p.Add("Stationary AR: ").Add(model.StationaryAR).NewLine();
            p.Add("MA: ").Add(model.MA).NewLine();
            p.Add("Innovation variance: ").Add(model.InnovationVariance.ToString(S_FMT))
                .NewLine();
            return p;
        }

        public Paragraph ShortModel(string name, IArimaModel model)
        {
            Paragraph p = new Paragraph();
            if (model == null)
            {
                return p;
            }

            // Only the name is drawn in colour 4; colour 0 is set again before the variance text
            // is added.
            p.FontSize(8).ForeColor(4).Add(name).ForeColor(0);
            p.Add(". Innovation variance = ")
                .Add(model.InnovationVariance.ToString(S_FMT));
            return p;
        }
    }
}
