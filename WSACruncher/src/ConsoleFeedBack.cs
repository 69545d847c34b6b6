/*
 * Prints batch progress to the console: an action as one line, and an item as its name line
 * followed by its message line.
 */
using System;
using CylaTec.SeasonalAdjustment.SAProcessing;

namespace WSACruncher
{
    public class ConsoleFeedBack : ISABatchFeedBack
    {

        #region ISABatchFeedBack Members

        public void ShowAction(string action)
        {
            Console.WriteLine(action);
        }

        public void ShowItem(string item, string msg)
        {
            Console.WriteLine(item);
            Console.WriteLine(msg);
        }

        #endregion
    }
}
