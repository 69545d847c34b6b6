/*
 * Writes a piece of plain text to an RTF stream with its control characters escaped.
 */
using System.IO;

namespace CylaTec.RTFDocuments
{
	/// <summary>
	/// Summary description for TextItem.
	/// </summary>
	public class TextItem : ITextItem
	{
		public TextItem(string text)
		{
			m_text = text;
		}

		public TextItem(object obj)
		{
			m_text = obj.ToString();
		}

		public void Write(TextWriter writer)
		{
			if (m_text != null)
				writer.Write(m_text.Replace("\\", "\\\\").Replace("{", "\\{").Replace("}", "\\}"));
		}
		private string m_text;
	}
}
