/*
 * Holds the settings of a calendar view for property display (frequency, start year, length in
 * years and day type) and turns them into a time-series domain. The constructor sets the display
 * order of the four properties. Domain is rebuilt from the current fields on each read, so later
 * edits show up in it.
 */
using System.ComponentModel;
using System.Drawing.Design;
using PrileRix;

namespace TSSAdvancedUI
{
    class CalendarViewProperties : CustomTSSTypeDescriptor 
    {
        int m_freq = 1;
        int m_start = 1980;
        int m_length = 28;
        CylaTec.TimeSeries.SimpleTS.Calendars.DayOfWeekType m_type = CylaTec.TimeSeries.SimpleTS.Calendars.DayOfWeekType.TradingDays;
        public enum FREQ { Year = 1, HalfYear = 2, QuadriMonth = 3, Quarter = 4, BiMonth = 6, Month = 12 }
        public CalendarViewProperties()
        {
            InitProperties();
        }
        [Browsable(false)]
        public CylaTec.TimeSeries.SimpleTS.Data.TSDomain Domain
        {
            // The period count is periods per year times years: Quarter (4) over the default 28
            // years gives 112 periods beginning at m_start.
            get { return new CylaTec.TimeSeries.SimpleTS.Data.TSDomain( m_freq, m_start, 0, m_freq*m_length); }
        }

        private void InitProperties()
        {
            // Positions run from 1 to 4 in the order Frequency, Start, Length, DayType.
            int pos = 1;

            CustomTSSPropertyInformation p = Information("Frequency");
            p.Position = pos++;
            p = Information("Start");
            p.Position = pos++;
            p = Information("Length");
            p.Position = pos++;
            p = Information("DayType");
            p.Position = pos++;

        }

        #region Public properties

        [DisplayName("Frequency")]
        public FREQ Frequency
        {
            // The FREQ values equal the periods per year, so Month is stored as 12.
            get { return (FREQ)m_freq; }
            set { m_freq = (int)value; }
        }
      
        [DisplayName("Start")]
        public int Start 
        {
            get { return m_start; }
            set 
            {                
                if (value < 1600)
                {
                    System.Windows.Forms.MessageBox.Show("Should be greater then 1600");
                }
                else if (value + m_length > 3000)
                {
                    System.Windows.Forms.MessageBox.Show("Too long");
                }
                m_start = value;
            }
        }
        [DisplayName("Length (in years)")]
        public int Length
        {
            get { return m_length; }
            set 
            {
                // If start plus length exceeds 3000, the length is left unchanged. With start
                // 1980, lengths up to 1020 are accepted.
                if (m_start + value > 3000)
                {
                    System.Windows.Forms.MessageBox.Show("Too long");
                    return;
                }
                m_length = value;
            }
        }

        [DisplayName("Variables type")]
        public CylaTec.TimeSeries.SimpleTS.Calendars.DayOfWeekType DayType
        {
            get { return m_type; }
            set { m_type = value; }
        }
        #endregion
    }
}
