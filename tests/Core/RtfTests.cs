using System.IO;
using CylaTec.RTFDocuments;
using CylaTec.RTFDocuments.Implementation;
using Xunit;

namespace Tests.Core
{
    public class RtfTests
    {
        static void AssertBalanced(string rtf)
        {
            int depth = 0;
            for (int i = 0; i < rtf.Length; ++i)
            {
                // A backslash takes the next character with it. That way \{, \} and \\ never count
                // as braces.
                if (rtf[i] == '\\')
                {
                    ++i; // escaped character or start of a control word
                    continue;
                }
                if (rtf[i] == '{')
                    ++depth;
                else if (rtf[i] == '}')
                {
                    --depth;
                    Assert.True(depth >= 0, "closing brace without opening one");
                    // Once the outermost group closes, only whitespace may follow.
                    if (depth == 0)
                        Assert.True(rtf.Substring(i + 1).Trim().Length == 0, "text after the document group");
                }
            }
            Assert.Equal(0, depth);
        }

        [Fact]
        public void ErrorMessageDocumentWritesParagraphsAsWellFormedRtf()
        {
            StringWriter sw = new StringWriter();
            new ErrorMessage("Processing failed", "no data").Document.Write(sw);
            string rtf = sw.ToString();

            Assert.StartsWith(@"{\rtf1", rtf);
            AssertBalanced(rtf);
            // colour table: auto entry, then red first (CRED = 1), navy blue fourth (CBLUE = 4)
            Assert.Contains(@"{\colortbl ;\red255\green0\blue0;", rtf);
            Assert.Contains(@"\red0\green0\blue128;", rtf);
            // title paragraph: blue, Arial (first font, \f0), 9pt, bold, underlined
            Assert.Contains(@"{\pard \cf4 {\f0 \fs18 \b \ul Processing failed\line }\cf0 \par}", rtf);
            // details paragraph
            Assert.Contains(@"{\pard no data\par}", rtf);
        }

        [Fact]
        public void ErrorMessageWritesBackslashesAndBracesOfItsTextAsText()
        {
            StringWriter sw = new StringWriter();
            new ErrorMessage(@"Could not find file 'C:\data\{x}.txt'", null).Document.Write(sw);
            string rtf = sw.ToString();

            AssertBalanced(rtf);
            // Each backslash is doubled and each brace is escaped.
            Assert.Contains(@"Could not find file 'C:\\data\\\{x\}.txt'", rtf);
        }
    }
}
