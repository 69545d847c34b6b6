/*
 * Mouse controller that highlights the row and column under the pointer in an AbstractTSGrid whose
 * cells are drawn by FancyCellRenderer. On enter it stores the hovered position in the cell's
 * renderer, and on leave it resets that position to (-1, -1). In both cases it invalidates the
 * visible cells of the hovered row and column, so that they repaint with or without the hover
 * background. Cells with any other view are ignored.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SourceGrid;
using SourceGrid.Cells;
using SourceGrid.Cells.Controllers;

namespace TSGrid.Controller {
    public class TSGridCellController : ControllerBase {
        public override void OnMouseEnter(CellContext sender, EventArgs e) {
            base.OnMouseEnter(sender, e);
            if(sender.Cell.View is TSGrid.Renderer.FancyCellRenderer) {
                TSGrid.Renderer.FancyCellRenderer view = (TSGrid.Renderer.FancyCellRenderer)sender.Cell.View;
                view.Hovered = sender.Position;

                // The grid must be an AbstractTSGrid, because the cast throws otherwise.
                TSGrid.AbstractTSGrid grid = (TSGrid.AbstractTSGrid)sender.Grid;
                System.Drawing.Rectangle rect = grid.DisplayRectangle;

                // Only the rows and columns inside the display rectangle are invalidated, so
                // off-screen cells are not repainted.
                List<int> columns = grid.GetVisibleColumns(rect,true);
                List<int> rows = grid.GetVisibleRows(rect,true);

                foreach(int row in rows) {
                    CellContext cc = new CellContext(grid, new Position(row, sender.Position.Column));
                    cc.Invalidate();
                }
                foreach(int col in columns) {
                    CellContext cc = new CellContext(grid, new Position(sender.Position.Row, col));
                    cc.Invalidate();
                }
            }
        }
        public override void OnMouseLeave(CellContext sender, EventArgs e) {
            base.OnMouseLeave(sender, e);
            if(sender.Cell.View is TSGrid.Renderer.FancyCellRenderer) {
                TSGrid.Renderer.FancyCellRenderer view = (TSGrid.Renderer.FancyCellRenderer)sender.Cell.View;
                // A position of (-1, -1) matches no row or column index, so PrepareView stops
                // choosing the hover background for every cell.
                view.Hovered = new Position(-1, -1);

                TSGrid.AbstractTSGrid grid = (TSGrid.AbstractTSGrid)sender.Grid;
                System.Drawing.Rectangle rect = grid.DisplayRectangle;

                List<int> columns = grid.GetVisibleColumns(rect,true);
                List<int> rows = grid.GetVisibleRows(rect,true);

                foreach(int row in rows) {
                    CellContext cc = new CellContext(grid, new Position(row, sender.Position.Column));
                    cc.Invalidate();
                }
                foreach(int col in columns) {
                    CellContext cc = new CellContext(grid, new Position(sender.Position.Row, col));
                    cc.Invalidate();
                }
            }
        }

        /// <summary>
        /// There is a single shared instance, and the private constructor keeps other code from
        /// creating more.
        /// </summary>
        public static readonly TSGridCellController Instance = new TSGridCellController();
        private TSGridCellController() : base() { }
    }
}
