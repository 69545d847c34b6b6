namespace CylaTec.RTFDocuments
{
    /// <summary>
    /// A TextFragment is a contiguous piece of text.
    /// </summary>
    public class TextFragment : TextBlocks, ITextFragment
    {
        /// <summary>
        /// Adds nothing to TextBlocks; it exists so a block can be passed where an ITextFragment is
        /// expected.
        /// </summary>
        public TextFragment()
            : base()
        {
        }
    }

}
