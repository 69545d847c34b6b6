using System;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Calendars;

namespace CylaTec.TimeSeries.SimpleTS.Regression
{
    /// <summary>
    /// This class defines the context for evaluating TSRegVariables. It 
    /// provides access to the underlying variables and calendars that help in 
    /// evaluating definitions.
    /// </summary>
    public class TSContext
    {
        /// <summary>
        /// Variables available for evaluation
        /// </summary>
        public readonly TSVariableManager Variables;

        /// <summary>
        /// Calendars available for evaluation
        /// </summary>
        public readonly CalendarManager Calendars;

        /// <summary>
        /// The ActiveContext is the primary context for evaluation of definitions.
        /// </summary>
        public static TSContext ActiveContext;

        /// <summary>
        /// The active frequency of the model used for evaluation.
        /// </summary>
        public int ActiveFrequency = 12;

        /// <summary>
        /// Construct a default context that uses the default constructors
        /// for its <see cref="Variables"/> and <see cref="Calendars"/> member
        /// variables.
        /// </summary>
        public TSContext()
        {
            Variables = new TSVariableManager();
            Calendars = new CalendarManager();
        }

        /// <summary>
        /// Construct a TSContext that uses the given arguments for its
        /// <see cref="Variables"/> and <see cref="Calendars"/> member variables.
        /// </summary>
        /// <param name="var">Variables for the context</param>
        /// <param name="cal">Calendars for the context</param>
        public TSContext(TSVariableManager var, CalendarManager cal)
        {
            Variables = var;
            Calendars = cal;
        }

        /// <summary>
        /// This class is used to switch the TSContext Activecontext
        /// back to its original value when a using block on an 
        /// instance of this class (usually where it is declared as readonly)
        /// is exited. In other words, this class is usually used as follows: 
        /// <code>
        /// readonly: TSContext.Current context = new TSContext.Current( ... )
        /// using( context ) { ... }
        /// </code>
        /// </summary>
        public class Current : IDisposable
        {
            private TSContext old;

            /// <summary>
            /// Construct the Current instance.
            /// </summary>
            /// <param name="context">Context to set as the current context</param>
            public Current(TSContext context)
            {
                // The previous context is saved so Dispose can restore it, which lets these blocks
                // nest.
                old = TSContext.ActiveContext;
                TSContext.ActiveContext = context;
            }

            /// <summary>
            /// This implementation of Dispose resets the Activecontext to its original
            /// state.
            /// </summary>
            public void Dispose()
            {
                // Restores the context that was active at construction, even if another context
                // was set in between.
                TSContext.ActiveContext = old;
            }
        }
    }
}
