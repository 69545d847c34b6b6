/*
 * Renders an error as a document: the message as a title in colour 4, then any details in a second
 * paragraph.
 */
namespace CylaTec.RTFDocuments.Implementation
{
    public class ErrorMessage : AbstractDocument
    {
        string m_msg;
        string m_details;

        public ErrorMessage(string msg, string details)
        {
            m_msg = msg;
            m_details = details;
        }

        protected override void Write(Document doc)
        {
            Paragraph p = new Paragraph();
            // The colour is reset to 0 after the title, so later text in the paragraph is not
            // tinted.
            p.ForeColor(4).Add(new Title(m_msg)).ForeColor(0);
            doc.Add(p);

            if (m_details != null)
            {
                Paragraph p2 = new Paragraph();
                p2.Add(m_details);
                doc.Add(p2);
            }
        }
    }
}
