/*
 * Right-aligned SourceGrid cell view that formats double values, preferring the grid's formatter
 * over its own.
 */
using System;
using DevAge.Drawing;
using SourceGrid.Cells.Views;

namespace TSGrid.Renderer
{
    public class CellRenderer : Cell
    {
        protected Func<double, string> _formatDelegate;

        protected CellRenderer()
        {
            TextAlignment = ContentAlignment.MiddleRight;
        }

        public Func<double, string> FormatDelegate
        {
            // With no delegate set, this falls back to Convert.ToString, which formats using the
            // current culture.
            get { return _formatDelegate ?? new Func<double, string>(Convert.ToString); }
            set { _formatDelegate = value; }
        }

        protected override void PrepareVisualElementText(SourceGrid.CellContext context)
        {
            base.PrepareVisualElementText(context);

            // Non-double values keep the text set by the base call.
            if (context.Value is double)
            {
                ElementText.Value = (((AbstractTSGrid)context.Grid).FormatDelegate ?? FormatDelegate)((double)context.Value);
            }
        }

        /// <summary>
        /// Shared instance: setting its FormatDelegate affects every cell that uses it.
        /// </summary>
        public static readonly CellRenderer Classic = new CellRenderer();
    }
}
