/*
 * Chooses a cell's background each time the cell is prepared for drawing. Cells in the hovered row
 * or column get the hover colour, cells whose year in the grid is odd get the odd-year colour, and
 * all other cells get the default colour. When no theme is set or it is set to null,
 * DefaultFancyCellTheme.Instance supplies the colours.
 */
using System;
using SourceGrid;
using TSGrid.Renderer.Theme;
using DevAge.Drawing;

namespace TSGrid.Renderer {
    public class FancyCellRenderer : CellRenderer {
        public static readonly FancyCellRenderer DefaultRenderer = new FancyCellRenderer();

        protected IFancyCellTheme _theme;
        protected Position _hovered;

        public IFancyCellTheme Theme { get { return _theme ?? DefaultFancyCellTheme.Instance; } set { _theme = value; } }
        public Position Hovered { get { return _hovered; } set { _hovered = value; } }

        #region Constructors 
        public FancyCellRenderer() : base() { }
        public FancyCellRenderer(IFancyCellTheme theme) : this() {
            Theme = theme;
        }
        #endregion

        protected override void PrepareView(CellContext context) {
            base.PrepareView(context);
            if(context.Position == Hovered || context.Position.Column == Hovered.Column || context.Position.Row == Hovered.Row)
                Background = Theme.HoveredBackground;
            else if(isOddYear(context)) Background = Theme.OddYearBackground;
            else Background = Theme.DefaultBackground;
        }
        protected bool isOddYear(CellContext context) {
            TSGrid.AbstractTSGrid grid = (TSGrid.AbstractTSGrid)context.Grid;
            // IEEERemainder rounds the quotient to the nearest even integer. For 5, 2.5 rounds to
            // 2 and the remainder is 1. For 7, 3.5 rounds to 4 and the remainder is -1. For any
            // even number the remainder is 0, so any nonzero result means odd.
            return (Math.IEEERemainder(grid.GetYear(context), 2) != 0);

        }
    }
}
