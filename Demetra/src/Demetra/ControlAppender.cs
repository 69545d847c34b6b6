using log4net.Appender;
using log4net.Core;
using System.Windows.Forms;
using System.Drawing;

namespace Demetra
{
    /// <summary>
    /// A common ancestor to log4net appenders that know to output their entries (indirectly) to controls
    /// </summary>
    /// <typeparam name="T">The (inferred) type of the the control to be updated</typeparam>
    public abstract class ControlAppender<T>: AppenderSkeleton where T: Control
    {
        protected readonly T control;

        /// <summary>
        /// Called to update the control that this appender knows too
        /// </summary>
        /// <param name="loggingEvent">the event to append</param>
        protected abstract void UpdateControl(LoggingEvent loggingEvent);

        /// <summary>
        /// Create the appender and sets its layout to a SimpleLayout
        /// </summary>
        public ControlAppender(T control)
        {
            // RenderLoggingEvent needs a layout, so every subclass gets a SimpleLayout unless it
            // is replaced later.
            Layout = new log4net.Layout.SimpleLayout();
            this.control = control;
        }


        /// <summary>
        /// Every control update goes through here, so an exception from a subclass or its control
        /// drops only that one event and never reaches log4net. An event logged on another thread is
        /// shown on the control's own thread, without waiting for it (log4net holds its lock here, and
        /// the control's thread may be logging too).
        /// </summary>
        protected override void Append(LoggingEvent LoggingEvent)
        {
            try
            {
                if (control.InvokeRequired)
                {
                    LoggingEvent.Fix = FixFlags.Partial;
                    control.BeginInvoke(new System.Action(() => Append(LoggingEvent)));
                    return;
                }
                UpdateControl(LoggingEvent);
            }

            // if something goes wrong, just ignore the message
            catch
            {
            }
        }


        /// <summary>
        /// Sets different colors to different logging levels
        /// </summary>
        protected static Color getColor(Level level)
        {
            // The level is matched by its name. Any level whose name is not listed, including
            // custom levels, is drawn in black.
            switch (level.ToString())
            {
                case "INFO": return Color.Black;
                case "WARN": return Color.Blue;
                case "ERROR": return Color.Red;
                case "FATAL": return Color.DarkOrange;
                case "DEBUG": return Color.DarkGreen;
                default: return Color.Black;
            }
        }
    }
}
