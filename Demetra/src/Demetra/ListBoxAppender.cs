using System.Windows.Forms;
using log4net.Core;
using System;
using System.Drawing;

namespace Demetra
{
    /// <summary>
    /// A log4net appender that sends the logging events to a list boz control. The list box needs to be owner drawn.
    /// </summary>
    public class ListBoxAppender : ControlAppender<ListBox>
    {
        /// <summary>
        /// Creates the appender and fills in our own colors and icons that will be used when drawing out list items
        /// </summary>
        /// <param name="control"><see cref="System.Windows.Forms.ListBox"/> to write to</param>
        public ListBoxAppender(ListBox control) : base(control)
        {
            // OwnerDrawVariable makes the list box raise MeasureItem for each item and leaves all
            // drawing to DrawItem.
            this.control.DrawMode = DrawMode.OwnerDrawVariable;
            this.control.DrawItem += new DrawItemEventHandler(control_DrawItem);
            this.control.MeasureItem += delegate(object sender, MeasureItemEventArgs e)
            {
                // This must match itemHeight in control_DrawItem. For example, with a font height
                // of 13 and a 32-pixel icon, the height is max(28, 32) + 20 = 52.
                e.ItemHeight = Math.Max(control.Font.Height * 2 + 2, SystemIcons.Information.Height) + 20;
            };
        }

        private void control_DrawItem(object sender, DrawItemEventArgs e)
        {
            // The index is -1 when there is no item to draw, for example when the list is empty.
            if (e.Index == -1) return;
            // Every item must be a LoggingEvent, which UpdateControl guarantees. Any other item
            // added to this list would make this cast throw.
            LoggingEvent wle = (LoggingEvent)control.Items[e.Index];


            // set out icon based on the log level
            Icon icon = wle.Level.Equals(Level.Info) ? SystemIcons.Information :
                        wle.Level.Equals(Level.Warn) ? SystemIcons.Warning :
                        wle.Level.Equals(Level.Fatal) ? SystemIcons.Error : SystemIcons.Information;

            // The string fonts, brushes and colors
            Font headerFont = new Font(e.Font, FontStyle.Bold);
            // Selected rows use the system highlight text colour so the text stays readable on the
            // highlight background.
            Brush headerBrush = ((e.State & DrawItemState.Selected) == DrawItemState.Selected) ?
                                SystemBrushes.HighlightText : Brushes.Black;

            // The detail text takes the level colour from getColor. Levels other than Info, Warn
            // and Fatal fall back to the Information icon.
            Font detailFont = e.Font;
            Brush detailBrush = ((e.State & DrawItemState.Selected) == DrawItemState.Selected) ?
                               SystemBrushes.HighlightText : new SolidBrush(getColor(wle.Level));

            // Stuff we need to know how to draw the string
            int textSpacing = 2;
            int itemMargin = 10;
            // This repeats the MeasureItem formula: margin 10 * 2 = 20 and spacing 2. Changing one
            // without the other misaligns items.
            int itemHeight = Math.Max(headerFont.Height + detailFont.Height + textSpacing, icon.Height) + itemMargin * 2;

            e.DrawBackground();

            // sets the bounds in which the string will be drawn to
            Rectangle bounds = new Rectangle(e.Bounds.X + itemMargin, e.Bounds.Y + itemMargin,
                            e.Bounds.Width - itemMargin * 2, itemHeight - itemMargin * 2);

            // defines the formtat in which the string will be drawn
            StringFormat formatter = new StringFormat();
            // Long text is cut at a word boundary and ends with an ellipsis instead of spilling
            // into the next item.
            formatter.Trimming = StringTrimming.EllipsisWord;
            // The header is aligned to the bottom of the upper half, so it sits right above the
            // detail line.
            formatter.LineAlignment = StringAlignment.Far;

            // Stuff we need to know to draw the string header 
            Rectangle textBounds = new Rectangle(bounds.X, bounds.Y,
                        bounds.Width - icon.Width, bounds.Height / 2 - textSpacing);
            e.Graphics.DrawString(wle.LoggerName, headerFont, headerBrush, textBounds, formatter);
            // disposed here, on the window thread: left to the finalizer, Mono's font deletion races the drawing
            headerFont.Dispose();

            // string detail
            formatter.LineAlignment = StringAlignment.Near;

            // This moves the same-sized box into the lower half, past the spacing gap. The detail
            // text is then aligned to its top.
            textBounds.Offset(0, bounds.Height / 2 + textSpacing);
            e.Graphics.DrawString(wle.RenderedMessage, detailFont, detailBrush, textBounds, formatter);

            // Draw out icon
            e.Graphics.DrawIcon(icon, bounds.Right - icon.Width, bounds.Top);

            // This draws the focus rectangle last, so it lies over the text and icon.
            e.DrawFocusRectangle();
        }
        
        /// <summary>
        /// Write out the logging event
        /// </summary>
        protected override void UpdateControl(LoggingEvent loggingEvent)
        {
            control.Items.Add(loggingEvent);
        }
    }
}
