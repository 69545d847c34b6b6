using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Drawing;

namespace Demetra
{
    class SyntaxHighlighter
    {
        protected readonly Regex regex;

        protected readonly Font font;
        protected readonly Font matchFont;

        public SyntaxHighlighter(Regex regex)
        {
            this.regex = regex;

            this.font = SystemFonts.CaptionFont;
            this.matchFont = new Font(font, FontStyle.Bold);
        }

        public void Register(RichTextBox control)
        {
            control.TextChanged += TextChanged;
        }

        public void Unregister(RichTextBox control)
        {
            control.TextChanged -= TextChanged;
        }

        void TextChanged(object sender, EventArgs e)
        {
            TextChanged((RichTextBox)sender);
        }

        /// <summary>
        /// Only the lines touched by the caret or selection are restyled, from the newline before
        /// it to the newline after it, so typing in a long text does not redo every line.
        /// </summary>
        public void TextChanged(RichTextBox rtb)
        {
            // find the start of the lines
            int start = 0;
            if (rtb.SelectionStart > 0)
            {
                start = rtb.Text.LastIndexOf('\n', rtb.SelectionStart - 1);

                // start may be -1 now, but that is okay, because we want it to be 0 then anyway
                if (start < 0)
                    start = 0;
            }

            // With no newline after the caret the range runs to the end of the text.
            int end = rtb.Text.IndexOf('\n', rtb.SelectionStart);
            if (end < 0)
                end = rtb.Text.Length;

            // Match indexes are relative to this substring, so each one is shifted by start when
            // it is applied to the box.
            var str = rtb.Text.Substring(start, end - start);

            // backup state
            int oldSelectionStart = rtb.SelectionStart;
            int oldSelectionLength = rtb.SelectionLength;

            // set the style to default for the whole of the line
            rtb.SelectionStart = start;
            rtb.SelectionLength = end - start;
            rtb.SelectionColor = Color.Black;
            rtb.SelectionFont = font;

            // set the style to blue for the keywords
            foreach (Match match in regex.Matches(str))
            {
                rtb.SelectionStart = start + match.Index;
                rtb.SelectionLength = match.Length;
                rtb.SelectionColor = Color.Blue;
                rtb.SelectionFont = matchFont;
            }

            // restore state
            rtb.SelectionStart = oldSelectionStart;
            rtb.SelectionLength = oldSelectionLength;
        }
    }
}
