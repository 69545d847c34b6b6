using log4net.Appender;
using System.Windows.Forms;
using log4net.Layout;
using log4net.Core;

namespace Demetra
{
    /// <summary>
    /// A log4net appender that sends the logging events to a text box
    /// </summary>
    public class TextBoxAppender : ControlAppender<TextBox>
    {
        /// <param name="textbox">The text box to write to </param>

        public TextBoxAppender(TextBox textbox): base(textbox)
        {
        }

        protected override void UpdateControl(LoggingEvent loggingEvent)
        {
            // SimpleLayout renders the level, a dash and the message, and ends with a newline, so
            // each event starts on its own line.
            control.AppendText(RenderLoggingEvent(loggingEvent));
        }  
    }
}
