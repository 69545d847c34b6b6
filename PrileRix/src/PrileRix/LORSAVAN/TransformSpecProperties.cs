/*
 * Shows a TransformSpec in a property grid. The Transformation, AICDiff and Adjust properties read
 * and write the wrapped spec (Core). Descriptors obtained from Information set the order of these
 * rows and whether each can be edited. The constructor first assigns positions and the base
 * read-only flags, then UpdateTransform recomputes which rows are editable for the current
 * function, and the Transformation setter repeats that update after each change. AICDiff can be
 * edited only in the automatic mode and Adjust only under Log.
 */
using System;
using System.ComponentModel;

using CylaTec;
using CylaTec.SeasonalAdjustment.LORSAVAN;
using CylaTec.TimeSeries.SimpleTS.Calendars;

namespace PrileRix.LORSAVAN
{
    #region TransformSpecProperties
    /// <summary>
    /// Transformation SpecProperties
    /// </summary>
    [DefaultProperty("Transformation")]
    public class TransformSpecProperties : ProxyTypeDescriptor<TransformSpec>
    {
        /// <summary>
        /// Fixed at construction; when true, UpdateTransform does nothing, so the locks set by
        /// InitTransform stay in place.
        /// </summary>
        private bool m_readonly;

        /// <summary>
        /// Contructor
        /// </summary>
        public TransformSpecProperties(TransformSpec spec, bool ro)
            : base(spec)
        {
            m_readonly = ro;
            // Order matters: InitTransform sets the baseline locks, and UpdateTransform must run
            // after it to override the AICDiff and Adjust locks for the current function.
            InitTransform();
            UpdateTransform();
        }

        #region Transformation Definition
        /// <summary>
        /// Functional form of the transformation
        /// </summary>
        public enum FUNCTION
        {
            /// <summary>
            /// None
            /// </summary>
            None = 0,

            /// <summary>
            /// Log
            /// </summary>
            Log = 1,

            /// <summary>
            /// Auto
            /// </summary>
            Auto = 2
        }
        #endregion

        /// <summary>
        /// Should always return ""
        /// </summary>
        public override string ToString()
        {
            // Returns an empty string whatever the state of the spec.
            return "";
        }

        #region IReadOnlyDescriptorObject
        /// <summary>
        /// Indicates whether the descriptor si readonly
        /// </summary>
        [Browsable(false)]
        public bool IsReadOnly { get { return m_readonly; } }
        #endregion

        #region Properties

        [Description("[function] Transformation of the analysed series")]
        [DefaultValue(FUNCTION.None)]
        [RefreshProperties(RefreshProperties.All)]
        public FUNCTION Transformation
        {
            get 
            {
                // Any function other than Auto or Log is shown as None.
                if (Core.Function == TransformationFunction.Auto)
                    return FUNCTION.Auto;
                if (Core.Function == TransformationFunction.Log)
                    return FUNCTION.Log;
                return FUNCTION.None;
            }
            set 
            {
                // Auto and None also reset Adjust to no preadjustment, so only Log keeps an
                // adjustment; e.g. switching from Log with a non-None Adjust to Auto leaves Adjust
                // at None.
                if (value == FUNCTION.Auto)
                {
                    Core.Function = TransformationFunction.Auto;
                    Core.Adjust = LengthOfPeriodType.None;
                }
                else if (value == FUNCTION.Log)
                {
                    Core.Function = TransformationFunction.Log;
                }
                else
                {
                    Core.Function = TransformationFunction.None;
                    Core.Adjust = LengthOfPeriodType.None;
                }

                // Recomputes the locks for the new function; RefreshProperties.All on this
                // property makes the grid query every row again.
                UpdateTransform();
            }
        }

        [Description("[aicdiff] Defines the difference in AICC needed to accept no transformation when the automatic transformation selection option is invoked.")]
        [DisplayName("AIC Difference")]
        [DefaultValue(-2d)]
        public double AICDiff
        {
            get { return Core.AICDiff;  }
            set { Core.AICDiff = value;  }
        }

        [Description("[adjust] Preadjustment of the series for length of period or leap year effects. The series is divided by the specified effect. Not available with the \"auto\" mode")]
        [DefaultValue(LengthOfPeriodType.None)]
        [DisplayName("Adjust")]
        [RefreshProperties(RefreshProperties.All)]
        public LengthOfPeriodType Adjust
        {
            get { return Core.Adjust; }
            // Writes directly: no other row depends on Adjust, so no locks are recomputed.
            set { Core.Adjust = value; }
        }



        #endregion

        #region Initialization
        private void InitTransform()
        {
            // Positions run from 1 in the order the descriptors are listed below.
            int pos = 1;

            CustomTSSPropertyInformation des = this.Information("Span");
            des.Position = pos++;
            des.IsReadOnly = m_readonly;

            des = Information("Transformation");
            des.Position = pos++;
            des.IsReadOnly = m_readonly;

            des = Information("AICDiff");
            des.Position = pos++;
            des.IsReadOnly = m_readonly ;

            des = Information("Adjust");
            des.Position = pos++;
            // Adjust starts locked under None; for an editable instance, UpdateTransform then
            // replaces this with its own rule.
            des.IsReadOnly = m_readonly || Core.Function == TransformationFunction.None;
        }
        #endregion

        private void UpdateTransform()
        {
            // Read-only instances keep the flags from InitTransform unchanged.
            if (m_readonly)
                return;

            // Owner may be null; when it is set, it is notified before the locks are recomputed.
            if (Owner != null)
                Owner.UpdateProperties();

            CustomTSSPropertyInformation des = Information("AICDiff");
            // e.g. Log leaves AICDiff locked and Adjust editable, Auto leaves AICDiff editable and
            // Adjust locked, and None locks both.
            if (Core.Function == TransformationFunction.Auto)
                des.IsReadOnly = false;
            else des.IsReadOnly = true;

             des = Information("Adjust");
            if (Core.Function != TransformationFunction.Log)
                des.IsReadOnly = true;
            else des.IsReadOnly = false;
        }
    }
    #endregion
}
