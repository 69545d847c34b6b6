/*
 * Fluent builder for formatted text: each call adds text or a formatting change and returns a
 * fragment, so calls can be chained.
 */
using System;


namespace CylaTec.RTFDocuments
{
    public interface ITextFragment
    {
        ITextFragment Add(Object obj);
        ITextFragment Add(string txt);

        ITextFragment Add(ITextItem item);

        ITextFragment NewLine(int n);

        ITextFragment NewLine();

        ITextFragment Bold(bool b);

        ITextFragment Italic(bool b);

        ITextFragment Underline(bool b);

        ITextFragment ResetFormatting();

        /// <summary>
        /// Takes a font index such as AbstractDocument.FARIAL rather than a name; the colour
        /// methods below likewise take indexes.
        /// </summary>
        ITextFragment Font(int ifont);

        ITextFragment FontSize(double points);

        ITextFragment ForeColor(int icolor);

        ITextFragment BackColor(int icolor);

    }
}
