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
            // The timer is stopped before the callback runs, so a callback that throws or pumps
            // messages (a modal dialog) is not run again by later ticks.
            if (m_timer != null)
            {
                m_timer.Stop();
                m_timer.Tick -= m_ev;
                m_timer = null;
            }
            m_fn();
        }
    }
}
