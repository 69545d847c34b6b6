/*
 * Orders list view items ascending by the int stored in each item's Tag; the generic and
 * non-generic comparers give the same result.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;


namespace PrileRix
{
    internal class ItemSorter : IComparer<ListViewItem>, IComparer
    {
        public int Compare(ListViewItem x, ListViewItem y)
        {
            int xo = (int)x.Tag;
            int yo = (int)y.Tag;
            return xo.CompareTo(yo);
        }

        /// <summary>
        /// Both arguments must be ListViewItem instances with an int Tag, otherwise the cast or the
        /// unboxing throws.
        /// </summary>
        public int Compare(object x, object y)
        {
            var lx = x as ListViewItem;
            var ly = y as ListViewItem;
            int lxo = (int)lx.Tag;
            int lyo = (int)ly.Tag;
            return lxo.CompareTo(lyo);
        }
    }
}
