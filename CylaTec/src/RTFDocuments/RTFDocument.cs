/*
 * Text-output contracts: an item writes itself to a TextWriter, and a fragment collects items and
 * text with formatting switches. Every fragment method returns an ITextFragment, so calls can be
 * chained.
 */
using System.IO;

namespace CylaTec.RTFDocuments
{
    public interface ITextItem
    {
        void Write(TextWriter writer);
    }

    public interface ITextFragment : ITextItem
    {
        ITextFragment Add(ITextItem item);
        ITextFragment Add(string txt);
        ITextFragment Add(object txt);
        ITextFragment NewLine();
        ITextFragment NewLine(int n);
        ITextFragment Bold(bool b);
        ITextFragment Italic(bool b);
        ITextFragment Underline(bool b);
        ITextFragment ResetFormatting();
        ITextFragment Font(int ifamily);
        ITextFragment FontSize(double points);
        ITextFragment ForeColor(int icolor);
        ITextFragment BackColor(int icolor);
    }
}
