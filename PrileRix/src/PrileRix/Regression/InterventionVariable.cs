/*
 * Exposes an intervention regression variable to a property grid. InterventionVariableProperties
 * wraps the variable as Core and shows its two filter parameters and its list of sequences. Each
 * sequence becomes an InterventionSequenceProperties, whose Start and End are edited as DateTime
 * values and kept in order. Edits to the list reach the variable only when a whole array is
 * assigned back to Sequences, which rebuilds the variable's sequences from it.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Drawing.Design;

namespace PrileRix.Regression
{
    public class InterventionSequenceProperties : CustomTSSTypeDescriptor
    {
        private CylaTec.TimeSeries.Day m_start;
        private CylaTec.TimeSeries.Day m_end;

        public InterventionSequenceProperties()
        {
            // A new sequence covers a single day, today.
            m_start = CylaTec.TimeSeries.Day.Today;
            m_end = CylaTec.TimeSeries.Day.Today;
            InitSpec();
        }

        public InterventionSequenceProperties(CylaTec.TimeSeries.SimpleTS.Regression.InterventionVariable.Sequence seq)
        {
            m_start = seq.Start;
            m_end = seq.End;
            InitSpec();
        }

        private void InitSpec()
        {
            // Puts Start above End in the grid.
            int position = 1;
            CustomTSSPropertyInformation p = Information("Start");
            p.Position = position++;

            p = Information("End");
            p.Position = position;

        }

        public CylaTec.TimeSeries.SimpleTS.Regression.InterventionVariable.Sequence ToSequence()
        {
            return new CylaTec.TimeSeries.SimpleTS.Regression.InterventionVariable.Sequence(new CylaTec.TimeSeries.Day(m_start), new CylaTec.TimeSeries.Day(m_end));
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(m_start).Append(" - ").Append(m_end);
            return sb.ToString();
        }

        [RefreshProperties(RefreshProperties.All)]
        public DateTime Start
        {
            get { return m_start.ToDateTime(); }
            set 
            { 
                m_start = new CylaTec.TimeSeries.Day(value);
                // Keeps start no later than end: moving Start past End drags End to the same day,
                // and RefreshProperties.All makes the grid redraw End.
                if (m_start > m_end)
                    m_end = m_start;
            }
        }

        [RefreshProperties(RefreshProperties.All)]
        public DateTime End
        {
            get { return m_end.ToDateTime(); }
            set 
            { 
                m_end = new CylaTec.TimeSeries.Day(value);
                // The mirror rule: an End before Start pulls Start back to that day.
                if (m_start > m_end)
                    m_start = m_end;
            }
        }

    }

    public class InterventionVariableProperties : ProxyTypeDescriptor<CylaTec.TimeSeries.SimpleTS.Regression.InterventionVariable>
    {
        public InterventionVariableProperties() : base(new CylaTec.TimeSeries.SimpleTS.Regression.InterventionVariable())
        {
            InitSpec();
        }

        public InterventionVariableProperties(CylaTec.TimeSeries.SimpleTS.Regression.InterventionVariable var) : base(var)
        {
            InitSpec();
        }

        /// <summary>
        /// Shows the wrapped variable's own text.
        /// </summary>
        public override string ToString()
        {
            return Core.ToString();
        }

        private void InitSpec()
        {
            // Grid order is Delta, DeltaS, then Sequences.
            int position = 1;

            CustomTSSPropertyInformation p = Information("Delta");
            p.Position = position++;
            
            p = Information("DeltaS");
            p.Position = position++;

            p = Information("Sequences");
            p.Position = position++;
        }

        [DisplayName("Delta"), Description("Parameter of the regular filter that can be applied on the sequences of ones"), DefaultValue(0)]
        public double Delta
        {
            get { return Core.Delta; }
            set { Core.Delta = value; }
        }

        [DisplayName("DeltaS"), Description("Parameter of the seasonal filter that can be applied on the sequences of ones"), DefaultValue(0)]
        public double DeltaS
        {
            get { return Core.DeltaS; }
            set { Core.DeltaS = value; }
        }

        [DisplayName("Sequences"), Description("Sequences of ones")]
        [Editor(typeof(CustomArrayEditor), typeof(UITypeEditor)), TypeConverter(typeof(CustomTSSArrayObjectConverter))]
        public InterventionSequenceProperties[] Sequences
        {
            get
            {
                // Builds fresh wrappers on every read, so changing an element of the returned
                // array does not touch Core; the edited array has to come back through the setter.
                int cnt = Core.Count;
                InterventionSequenceProperties[] ret = new InterventionSequenceProperties[cnt];
                for (int i = 0; i < cnt; i++)
                    ret[i] = new InterventionSequenceProperties(Core[i]);
                return ret;
            }
            set
            {
                // Clears first, so assigning null leaves the variable with no sequences.
                Core.Clear();
                if (value != null)
                {
                    for (int i = 0; i < value.Length; i++)
                        Core.Add(new CylaTec.TimeSeries.Day(value[i].Start), new CylaTec.TimeSeries.Day(value[i].End));
                }
            }
        }

    }

}
