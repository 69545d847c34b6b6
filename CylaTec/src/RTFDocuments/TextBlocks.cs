/*
 * Holds an ordered list of text items and formatting markers. Every builder call appends one item
 * and returns this, and Write emits the items in the same order, so a formatting change applies to
 * whatever is added after it. Because TextBlocks is itself an ITextItem, one block can be nested
 * inside another.
 */
using System.IO;
using System.Collections.Generic;

namespace CylaTec.RTFDocuments
{
    public class TextBlocks : ITextFragment, ITextItem
    {
        protected List<ITextItem> m_items = new List<ITextItem>();

        public virtual void Write(TextWriter writer)
        {
            foreach (ITextItem item in m_items)
                item.Write(writer);
        }

        /// <summary>
        /// Null objects and strings are skipped without adding anything; other objects are added
        /// through ToString.
        /// </summary>
        public ITextFragment Add(object obj)
        {
            if (obj == null)
                return this;
            return Add(new TextItem(obj.ToString()));
        }

        public ITextFragment Add(string txt)
        {
            if (txt == null)
                return this;
            return Add(new TextItem(txt));
        }

        /// <summary>
        /// A null item is ignored and the chain continues.
        /// </summary>
        public ITextFragment Add(ITextItem item)
        {
            if (item != null)
                m_items.Add(item);

            return this;
        }

        public ITextFragment NewLine(int n)
        {
            m_items.Add((new NewLine(n)));
            return this;
        }

        public ITextFragment NewLine()
        {
            m_items.Add((new NewLine()));
            return this;
        }

        /// <summary>
        /// Formatting is stored as an item at this point in the list, not as state of the block.
        /// </summary>
        public ITextFragment Bold(bool b)
        {
            m_items.Add(new Bold(b));
            return this;
        }

        public ITextFragment Italic(bool b)
        {
            m_items.Add((new Italic(b)));
            return this;
        }

        public ITextFragment Underline(bool b)
        {
            m_items.Add(new Underline(b));
            return this;
        }

        public ITextFragment ResetFormatting()
        {
            m_items.Add(new DefaultFormatting());
            return this;
        }

        public ITextFragment Font(int ifont)
        {
            m_items.Add(new FontFamily(ifont));
            return this;
        }

        public ITextFragment FontSize(double points)
        {
            m_items.Add(new FontSize(points));;
            return this;
        }

        public ITextFragment ForeColor(int icolor)
        {
            m_items.Add(new ForeColor(icolor));
            return this;
        }

        public ITextFragment BackColor(int icolor)
        {
            m_items.Add(new BackColor(icolor));
            return this;
        }
    }
}
