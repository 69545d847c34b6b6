using System;
using System.IO;

namespace CylaTec.RTFDocuments
{
    #region class NewLine
    /// <summary>
    /// Class to write a new line in the RTF file.
    /// </summary>
    public class NewLine : ITextDecorator
    {
        #region Constructor
        /// <summary>
        /// Normal constructor.
        /// </summary>
        public NewLine()
        {
            m_nl = 1 ;
            return ;
        }
        /// <summary>
        /// Parametrized constructor.
        /// 
        /// </summary>
        /// <param name="nl">The number of nline to go down.</param>
        public NewLine(Int32 nl)
        {
            m_nl = nl ;
            return ;
        }
        #endregion

        #region ITextDecorator Members

        /// <summary>
        /// Write the newline command.
        /// </summary>
        /// <param name="writer">THe output stream writer.</param>
        public void Write(TextWriter writer)
        {
            // Emits m_nl RTF line breaks. Zero or a negative count writes nothing.
            for(int i = 0 ; i < m_nl ; i++)
            {
                // The trailing space ends the RTF control word, so the following text is not read
                // as part of it.
                writer.Write(@"\line ");
            }
            return ;
        }

        #endregion

    #region Memebers (private)
    /// <summary>
    /// The number of new lines.
    /// </summary>
    private Int32 m_nl;
    #endregion
    }
    #endregion

    #region class DefaultFormatting

    /// <summary>
    /// Implementation of the ITextDecorator that writes the sequence to set the character
    /// style to a default value.
    /// </summary>
    public class DefaultFormatting :ITextDecorator
    {
        #region Constructor
        /// <summary>
        /// Default constructor
        /// </summary>
        public DefaultFormatting()
        {
        }
        #endregion

        #region ITextDecorators implementation
        /// <summary>
        /// Write the default formatting sequence to the <c>writer</c>
        /// </summary>
        /// <param name="writer">The output stream writer.</param>
        public void Write(TextWriter writer)
        {
            // Resets character formatting to the RTF default. The trailing space ends the control
            // word.
            writer.Write(@"\plain ");
            return ;
        }
        #endregion
    }
    #endregion
}
