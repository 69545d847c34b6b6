/*
 * Moves time series between the clipboard or drag-and-drop and either a collection view or a
 * single-series view. Each outgoing transfer wraps the series in a TSCollectionDataObject, and
 * each paste rebuilds a collection through TSCollectionFormatters.Instance and applies it to the
 * target. When there is nothing to copy or the pasted data does not fit the target, the methods
 * return false and do nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace PrileRix
{
    public class TSCollectionViewDataTransfer : ITSDataTransfer
    {
        private readonly ITSCollectionView m_cview;

        public TSCollectionViewDataTransfer(ITSCollectionView cview)
        {
            m_cview = cview;
        }

        public bool Copy(bool all)
        {
            // Selection returns null when all is false and nothing is selected, which ends the
            // copy with false.
            var selection = Selection(all);
            if (selection == null) return false;

            var dobj = new CylaTec.Fmt.TSCollectionDataObject(selection);
            System.Windows.Forms.Clipboard.SetDataObject(dobj);
            return true;
        }

        public bool DoDragDrop(bool all)
        {
            var selection = Selection(all);
            if (selection == null) return false;

            CylaTec.Fmt.TSCollectionDataObject.DoDragDrop(m_cview.Frame, selection);
            return true;
        }

        public bool Paste(System.Windows.Forms.IDataObject dobj)
        {
            // A null result means the data object held nothing the formatters could read.
            var col = CylaTec.Fmt.TSCollectionFormatters.Instance.Create(dobj);
            if (col == null) return false;

            var mode = m_cview.UpdateMode;
            switch(mode)
            {
                case TSUpdateMode.Replace:
                    // The cast makes the call bind to the Replace overload that takes a sequence
                    // of series rather than a single one.
                    m_cview.TSCollection.Replace((IEnumerable<CylaTec.TimeSeries.SimpleTS.Series.TS>)col);
                    return true;
                case TSUpdateMode.Single:
                    // Single mode accepts a paste of exactly one series; none, or two or more,
                    // leave the view unchanged and return false.
                    if (col.Count == 1)
                    {
                        m_cview.TSCollection.Replace(col[0]);
                        return true;
                    }
                    return false;
                case TSUpdateMode.Append:
                    m_cview.TSCollection.Append(col);
                    return true;
            }

            // Any other update mode pastes nothing.
            return false;
        }

        private CylaTec.TimeSeries.SimpleTS.Series.TSCollection Selection(bool all)
        {
            CylaTec.TimeSeries.SimpleTS.Series.TSCollection ret = null;
            if (all) 
            {
               // The view's own collection is passed on as is, not copied.
               ret = m_cview.TSCollection;
            }
            else
            {
                var sel = m_cview.Selection;
                if (sel != null && sel.Count > 0)
                {
                    // A fresh collection holds only the selected series, so the data object
                    // carries just those.
                    ret = CylaTec.TimeSeries.SimpleTS.Series.TSFactory.Instance.CreateTSCollection();
                    ret.Append(sel);
                }
            }
            return ret;
        }
    }

    public class TSViewDataTransfer : ITSDataTransfer
    {
        private readonly ITSView m_sview;

        public TSViewDataTransfer(ITSView sview)
        {
            m_sview = sview;
        }

        /// <summary>
        /// The all flag has no effect here, because the view holds at most one series and that
        /// series is copied when present.
        /// </summary>
        public bool Copy(bool all)
        {
            if (m_sview.TS == null) return false;

            var dobj = new CylaTec.Fmt.TSCollectionDataObject(m_sview.TS);
            System.Windows.Forms.Clipboard.SetDataObject(dobj);
            return true;
        }

        public bool DoDragDrop(bool all)
        {
            if (m_sview.TS == null) return false;

            CylaTec.Fmt.TSCollectionDataObject.DoDragDrop(m_sview.Frame, m_sview.TS);
            return true;
        }

        public bool Paste(System.Windows.Forms.IDataObject dobj)
        {
            var col = CylaTec.Fmt.TSCollectionFormatters.Instance.Create(dobj);
            // A single-series view takes a paste only when it yields exactly one series.
            if (col == null || col.Count != 1) return false;

            m_sview.TS = col[0];
            return true;
        }
    }
}
