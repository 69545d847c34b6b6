/*
 * Runs a whole batch. It opens the batch information and starts one output instance for each
 * enabled and available output factory. It then walks the bundles, processing each item, passing
 * its results to the started outputs and flushing the bundle afterwards. Outputs are ended after
 * the last bundle. They are disposed and the batch is closed in every case, even when an exception
 * escapes.
 */
using System;
using System.Collections.Generic;

namespace CylaTec.SeasonalAdjustment.SAProcessing
{
    /// <summary>
    /// Processes a batch bundle by bundle: every item is processed (through the SAManager) and
    /// its results are sent to every enabled output factory registered on the SAManager.
    /// </summary>
    public class SABatchProcessor
    {
        private readonly SABatchInformation m_info;
        private readonly ISABatchFeedBack m_feedback;

        public SABatchProcessor(SABatchInformation info, ISABatchFeedBack feedback)
        {
            m_info = info;
            m_feedback = feedback;
        }

        /// <summary>
        /// Returns false when the batch can't be opened.
        /// </summary>
        public bool Process()
        {
            if (!m_info.Open())
                return false;
            // Outputs are collected inside the try, so those already started are disposed even if
            // a later factory or the processing throws.
            List<ISAOutputInstance> outputs = new List<ISAOutputInstance>();
            try
            {
                foreach (ISAOutputFactory factory in SAManager.Instance.Output)
                {
                    if (!factory.IsEnabled || !factory.IsAvailable)
                        continue;
                    // Each output is built from its own factory's current properties. A null or
                    // unavailable instance is dropped without being started.
                    ISAOutputInstance output = factory.Create(factory.Properties);
                    if (output != null && output.IsAvailable)
                    {
                        output.Start(m_info.Moniker);
                        outputs.Add(output);
                    }
                }

                IEnumerator<ISABundle> bundles = m_info.Start();
                int nbundle = 0;
                while (bundles.MoveNext())
                {
                    ISABundle bundle = bundles.Current;
                    ShowAction("Processing bundle " + (++nbundle));
                    foreach (SAItem item in bundle.Items)
                    {
                        string name = item.Series != null ? item.Series.Moniker.Name : null;
                        ISeasonalAdjustment rslts;
                        try
                        {
                            // A failing item is reported with the exception message and skipped;
                            // the batch goes on with the next item.
                            rslts = item.Process();
                        }
                        catch (Exception err)
                        {
                            ShowItem(name, err.Message);
                            continue;
                        }
                        ShowItem(name, item.Status.ToString());
                        // Items that give no results are still reported with their status but
                        // reach no output.
                        if (rslts == null)
                            continue;
                        foreach (ISAOutputInstance output in outputs)
                            output.Process(item.Series, item.EstimationSpecification, rslts);
                    }
                    // Flushing drops the bundle's results from the manager's cache, so outputs
                    // must have used them before this point.
                    bundle.Flush();
                }
                // End is reached only when every bundle has completed; an escaping exception skips
                // it but not Dispose.
                foreach (ISAOutputInstance output in outputs)
                    output.End(m_info.Moniker);
            }
            finally
            {
                foreach (ISAOutputInstance output in outputs)
                    output.Dispose();
                m_info.Close();
            }
            // True means that the batch ran, not that every item succeeded.
            return true;
        }

        private void ShowAction(string action)
        {
            // Feedback is optional; without it, progress messages are discarded.
            if (m_feedback != null)
                m_feedback.ShowAction(action);
        }

        private void ShowItem(string item, string msg)
        {
            if (m_feedback != null)
                m_feedback.ShowItem(item, msg);
        }
    }
}
