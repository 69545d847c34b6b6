/*
 * Picks each cell's background from a theme: cells in the hovered cell's row or column get the
 * hover color, and the rest alternate by year parity. Hovered is set by the caller.
 */
using System;
using TSGrid.Renderer.Theme;

namespace TSGrid.Renderer
{
    public class FancyCellRenderer : CellRenderer
    {
        protected IFancyCellTheme _theme;

        protected SourceGrid.Position _hovered;

        public IFancyCellTheme Theme
        {
            get
            {
                // A null theme, including one set explicitly, falls back to the default so cells
                // always have colors.
                return _theme ?? DefaultFancyCellTheme.Instance;
            }
            set
            {
                _theme = value;
            }
        }

        public SourceGrid.Position Hovered
        {
            get { return _hovered; }
            set { _hovered = value; }
        }

        public static readonly FancyCellRenderer DefaultRenderer = new FancyCellRenderer();

        public FancyCellRenderer()
        {
        }

        public FancyCellRenderer(IFancyCellTheme theme)
            : this()
        {
            this.Theme = theme;
        }

        protected override void PrepareView(SourceGrid.CellContext context)
        {
            base.PrepareView(context);
            // Any cell sharing a row or column with Hovered matches, so the whole cross through
            // the hovered cell is highlighted.
            if (context.Position == this.Hovered
                || context.Position.Column == this.Hovered.Column
                || context.Position.Row == this.Hovered.Row)
            {
                this.Background = this.Theme.HoveredBackground;
            }
            else
            {
                if (this.isOddYear(context))
                {
                    this.Background = this.Theme.OddYearBackground;
                }
                else
                {
                    this.Background = this.Theme.DefaultBackground;
                }

            }
        }

        protected bool isOddYear(SourceGrid.CellContext context)
        {
            AbstractTSGrid grid = (AbstractTSGrid)context.Grid;

            // IEEERemainder(7, 2) is -1, which is non-zero, so 7 counts as odd; 8 gives 0 and
            // counts as even. The cast throws if the grid isn't an AbstractTSGrid.
            return !Math.IEEERemainder(grid.GetYear(context), 2).Equals(0);
        }
    }
}
