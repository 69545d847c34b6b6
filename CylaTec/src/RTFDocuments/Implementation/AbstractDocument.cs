/*
 * Base class for reports built as RTF documents. Reading the Document property creates a new
 * Document, registers the colour and font tables through InitDoc and then lets the subclass fill
 * it through Write, so every read rebuilds the whole report. The C* and F* constants are the
 * indexes that text fragments use to pick colours and fonts. Header, Title, SubTitle and
 * MakeHeader provide the shared heading styles.
 */
using System;
using System.IO;

namespace CylaTec.RTFDocuments.Implementation
{
    public abstract class AbstractDocument
    {
        /// <summary>
        /// Colour indexes. InitDoc adds red first, matching CRED = 1, and ends with white at 6; no
        /// colour is added for CBLACK = 0.
        /// </summary>
        public const int CBLACK = 0;
        public const int CRED = 1;
        public const int CORANGE = 2;
        public const int CGREEN = 3;
        public const int CBLUE = 4;
        public const int CGRAY = 5;
        public const int CWHITE = 6;

        /// <summary>
        /// Colour indexes by name; the values are the C* constants, in the order of the document
        /// colour table built by InitDoc.
        /// </summary>
        public static class Colors
        {
            public const int BLACK = CBLACK;
            public const int RED = CRED;
            public const int ORANGE = CORANGE;
            public const int GREEN = CGREEN;
            public const int BLUE = CBLUE;
            public const int GRAY = CGRAY;
            public const int WHITE = CWHITE;
        }

        /// <summary>
        /// Font indexes in the order InitDoc adds the fonts: Arial at 1, Courier New at 2.
        /// </summary>
        public const int FARIAL = 1;
        public const int FCOURIERNEW = 2;

        /// <summary>
        /// Arial, 10 pt, bold and italic, followed by a line break.
        /// </summary>
        public Paragraph Header(String name)
        {
            Paragraph par = new Paragraph();
            par.Font(FARIAL).FontSize(10.0).Bold(true).Italic(true);
            par.Add(name).NewLine();
            return par;
        }

        /// <summary>
        /// Numeric format strings that SetDoubleFmt fills for subclasses.
        /// </summary>
        protected String VAL_FMT;
        protected String T_FMT;
        protected String S_FMT;
        protected string L_FMT;

        /// <summary>
        /// The braces in Write make the title an RTF group, so its font, size, bold and underline
        /// settings end with it.
        /// </summary>
        public class Title : TextBlocks
        {
            public Title(String title)
            {
                Font(FARIAL).FontSize(9.0).Bold(true).Underline(true);
                Add(title).NewLine(1);
            }

            public override void Write(TextWriter writer)
            {
                writer.Write('{');
                base.Write(writer);
                writer.Write('}');
            }
        }



        /// <summary>
        /// Like Title but without underline, and it ends with NewLine() rather than NewLine(1); it
        /// is also wrapped in an RTF group.
        /// </summary>
        public class SubTitle : TextBlocks
        {
            public SubTitle(String title)
            {
                Font(FARIAL).FontSize(9.0).Bold(true);
                Add(title).NewLine();
            }

            public override void Write(TextWriter writer)
            {
                writer.Write('{');
                base.Write(writer);
                writer.Write('}');
            }
        }

        protected abstract void Write(Document doc);

        public Document Document
        {
            get
            {
                Document doc = new Document();
                InitDoc(doc);
                Write(doc);
                return doc;
            }
        }

        private void InitDoc(Document doc)
        {
            doc.AddColor(255, 0, 0);
            doc.AddColor(255, 165, 0);
            doc.AddColor(0, 200, 0);
            doc.AddColor(0, 0, 128);
            doc.AddColor(96, 96, 96);
            doc.AddColor(255, 255, 255);
            doc.AddFont("Arial");
            doc.AddFont("Courier New");
        }

        /// <summary>
        /// F4 and F2 print fixed-point numbers with 4 and 2 decimals. With mul false, values use
        /// G6, the general format with up to 6 significant digits.
        /// </summary>
        protected void SetDoubleFmt(bool mul)
        {

            S_FMT = "F4";
            T_FMT = "F2";
            L_FMT = "F4";
            if (mul)
                VAL_FMT = "F4";
            else
                VAL_FMT = "G6";
        }

        /// <summary>
        /// The title is gray italic; switching back to non-italic black afterwards makes text
        /// appended later to this fragment appear in normal style.
        /// </summary>
        protected ITextItem MakeHeader(String title)
        {
            TextFragment ret = new TextFragment();
            ret.Italic(true).ForeColor(CGRAY).
            Add(title).Italic(false).ForeColor(CBLACK);
            return ret;
        }
    }
}
