namespace CylaTec.RTFDocuments
{
    /// <summary>
    /// A decorator writes RTF control words (formatting, line breaks) rather than text. It is an
    /// ITextItem, so it can be stored with the text items of a block.
    /// </summary>
    public interface ITextDecorator : ITextItem
    {
    }
}
