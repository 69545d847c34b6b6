using System;

namespace CylaTec.Utilities
{
    /// <summary>
    /// This class is a simple utility which implements a string tokenizer using White
    /// spaces or a charater as a delimiter. This is an alternative of StringTokenizer
    /// class in Java.
    /// </summary>
    public class Tokenizer
    {
        private string m_str;
        private int m_cur = 0;
        private char m_delimiter;
        private bool m_ws;

        /// <summary>
        /// Constructs an instance using white spaces as delimiters.
        /// </summary>
        /// <param name="s"></param>
        public Tokenizer(string s) 
        {
            m_str = s;
            m_ws = true;
        }

        /// <summary>
        /// Constructs an instance using a character as delimiter.
        /// </summary>
        /// <param name="s"></param>
        /// <param name="delimiter"></param>
        public Tokenizer(string s, char delimiter)
        {
            m_str = s;
            m_ws = false;
            m_delimiter = delimiter;
        }

        /// <summary>
        /// Tests if the string has one more token.
        /// </summary>
        /// <returns><i>true</i> if the string has one more token, otherwise <i>false</i>.</returns>
        public bool HasNextToken()
        {
            // Skips every delimiter that comes first, so consecutive delimiters never produce
            // empty tokens. It must be called before NextToken.
            if (m_ws) 
                while (m_cur < m_str.Length && char.IsWhiteSpace(m_str[m_cur]))
                    m_cur++; 
            else
                while (m_cur < m_str.Length && m_str[m_cur] == m_delimiter)
	                m_cur++; 
            // The cursor has already been moved past the delimiters, which is why NextToken starts
            // on a token character.
            return m_cur < m_str.Length;
        }

        /// <summary>
        /// Gets the next token.
        /// </summary>
        /// <returns>The next token.</returns>
        public string NextToken()
        {
            // Without a prior HasNextToken call, an empty string is returned when the cursor sits
            // on a delimiter.
            int start = m_cur;
            if (m_ws)
            {
                while (m_cur < m_str.Length && !char.IsWhiteSpace(m_str[m_cur]))
                    m_cur++;
            }
            else {
                while (m_cur < m_str.Length && m_str[m_cur] != m_delimiter)
                    m_cur++;
            }
	        // The cursor stops on the delimiter. The next HasNextToken call skips it.
	        return m_str.Substring(start, m_cur - start);
        }
    }
}
