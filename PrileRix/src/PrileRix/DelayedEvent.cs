using System;
using System.Windows.Forms;

namespace PrileRix
{
    /// <summary>
    /// Runs a callback once after a delay on the UI thread via a WinForms Timer.
    /// </summary>
    public class DelayedEvent
    {
        private Timer m_timer;
        private Function m_fn;
        private EventHandler m_ev;
        public delegate void Function();

        public DelayedEvent(Function fn, int delay)
        {
            m_timer = new Timer();
            // Starting before setting Interval still works, because changing Interval on a running
            // timer restarts the countdown.
            m_timer.Start();
            m_timer.Interval = delay;
            
            m_fn = fn;
            m_ev = new EventHandler(timer_Tick);
            m_timer.Tick += m_ev;
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            // The callback runs before the timer is stopped; m_timer set to null makes later ticks
            // skip cleanup and prevents a second teardown.
            m_fn();
            if (m_timer != null)
            {
                m_timer.Stop();
                m_timer.Tick -= m_ev;
                m_timer = null;
            }
        }
    }
}
