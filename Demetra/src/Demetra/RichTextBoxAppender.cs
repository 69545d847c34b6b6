using log4net.Appender;
using System.Windows.Forms;
using log4net.Layout;
using log4net.Core;
using System.Drawing;

namespace Demetra
{
    /// <summary>
    /// A log4net appender that sends the logging events to a text box
    /// </summary>
    public class RichTextBoxAppender : ControlAppender<RichTextBox>
    {
        public RichTextBoxAppender(RichTextBox richTextBox): base(richTextBox)
        {
        }

        protected override void UpdateControl(LoggingEvent loggingEvent)
        {
            // keep the messages under a certain length
            if (control.TextLength > 10000)
            {
                // The length is checked before appending, so the text can pass 10000 characters by
                // up to one message before it is cleared. Clearing also removes all earlier
                // colouring.
                control.Clear();
                // SelectionColor applies to the text appended next, so it must be set before each
                // AppendText.
                control.SelectionColor = Color.Gray;
                control.AppendText("(earlier messages cleared because of log length)\n\n");
            }

            // write the message
            control.SelectionColor = getColor(loggingEvent.Level);
            // The colour set above covers only this appended text, so each entry keeps its own
            // level's colour.
            control.AppendText(RenderLoggingEvent(loggingEvent));
        }       
    }
}
