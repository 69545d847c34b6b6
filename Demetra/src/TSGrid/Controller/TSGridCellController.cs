/*
 * A shared mouse controller that adds hover highlighting to cells drawn by FancyCellRenderer. On
 * entering such a cell, it sets the renderer's Hovered position to that cell and invalidates every
 * visible cell in the same column and row so they repaint. On leaving, it resets Hovered to (-1,
 * -1) and invalidates the same cross of cells. Cells using other renderers get only the base
 * behavior. The grid is cast to AbstractTSGrid, so on any other grid type the hover handlers throw
 * InvalidCastException.
 */
using SourceGrid.Cells.Controllers;
using SourceGrid;
using System;
using System.Collections.Generic;
using System.Drawing;
using TSGrid.Renderer;

namespace TSGrid.Controller
{
    /// <summary>
    /// Controls the interaction between a cell and the mouse<br/>
    /// It supports the hover notification.
    /// </summary>
    public class TSGridCellController : ControllerBase
    {
        /// <summary>
        /// Singleton, cannot be instantiated from outside.
        /// </summary>
        private TSGridCellController() { }

        /// <summary>
        /// The single shared instance. The constructor is private, so no other instances can exist.
        /// </summary>
        public static readonly TSGridCellController Instance = new TSGridCellController();

        public override void OnMouseEnter(CellContext sender, EventArgs e)
        {
            base.OnMouseEnter(sender, e);

            if (sender.Cell.View is FancyCellRenderer)
            {
                FancyCellRenderer cell = (FancyCellRenderer)sender.Cell.View;
                // Records the entered cell so the renderer can paint the hover state when the
                // invalidated cells are redrawn.
                cell.Hovered = sender.Position;
                AbstractTSGrid grid = (AbstractTSGrid)sender.Grid;
                Rectangle area = grid.DisplayRectangle;
                // Only visible rows and columns within the display rectangle are collected, so
                // repainting is limited to cells currently on screen.
                List<int> cols = grid.GetVisibleColumns(area, true);
                List<int> rows = grid.GetVisibleRows(area, true);
                foreach (int row in rows)
                {
                    // Repaints each visible cell in the hovered column. The loop below does the
                    // same for the hovered row.
                    new CellContext(grid, new Position(row, sender.Position.Column)).Invalidate();
                }
                foreach (int col in cols)
                {
                    new CellContext(grid, new Position(sender.Position.Row, col)).Invalidate();
                }
            }
        }

        /// <summary>
        /// When the mouse leaves the specified cell.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override void OnMouseLeave(CellContext sender, EventArgs e)
        {
            base.OnMouseLeave(sender, e);

            if (sender.Cell.View is FancyCellRenderer)
            {
                FancyCellRenderer cell = (FancyCellRenderer)sender.Cell.View;
                // (-1, -1) matches no cell position, so no cell is treated as hovered after the
                // next repaint.
                cell.Hovered = new Position(-1, -1);
                AbstractTSGrid grid = (AbstractTSGrid)sender.Grid;
                Rectangle area = grid.DisplayRectangle;
                // The same visible cross as on entering is invalidated, so the previous highlight
                // is painted away.
                List<int> cols = grid.GetVisibleColumns(area, true);
                List<int> rows = grid.GetVisibleRows(area, true);
                foreach (int row in rows)
                {
                    new CellContext(grid, new Position(row, sender.Position.Column)).Invalidate();
                }
                foreach (int col in cols)
                {
                    new CellContext(grid, new Position(sender.Position.Row, col)).Invalidate();
                }
            }
        }
    }
}
