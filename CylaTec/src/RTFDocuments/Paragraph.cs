using System.IO;

namespace CylaTec.RTFDocuments
{
    /// <summary>
    /// An RTF paragraph: its items are written in a group that starts with \pard and ends with
    /// \par, so the formatting set inside the paragraph ends with it.
    /// </summary>
    public class Paragraph : TextBlocks
    {
        public Paragraph()
            : base()
        {
        }

        public override void Write(TextWriter writer)
        {
            writer.Write(@"{\pard ");
            base.Write(writer);
            writer.Write(@"\par}");
            writer.WriteLine();
        }
    }
}
