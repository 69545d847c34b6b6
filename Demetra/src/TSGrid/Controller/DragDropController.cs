using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevAge.Drawing;
using SourceGrid.Cells.Controllers;
using CylaTec.Fmt;
using CylaTec.TimeSeries.SimpleTS.Series;
using PrileRix;

namespace TSGrid.Controller {
    /// <summary>
    /// Starts a drag of one series or of the whole collection when a grid cell is pressed.
    /// </summary>
    public class DragDropController : ControllerBase {
        /// <summary>
        /// Constructor
        /// </summary>
        private DragDropController() {
        }

        /// <summary>
        /// Overrides OnMouseDown to initiate mouse TS drag.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override void OnMouseDown(SourceGrid.CellContext sender, MouseEventArgs e) {
            AbstractTSGrid Grid = (AbstractTSGrid)sender.Grid;
            if (e.Button == MouseButtons.Left) {
                // avoid conflicts with resize controller
                bool Drag = true;
                // The 4-pixel border means a press within 4 pixels of a cell edge counts as a
                // resize grip and is not dragged.
                RectangleBorder Border = new RectangleBorder(new BorderLine(Color.Black, 4), new BorderLine(Color.Black, 4));
                Rectangle Arect = sender.Grid.PositionToRectangle(sender.Position);
                if (Arect.IsEmpty == false) {
                    Point pt = new Point(e.X, e.Y);
                    RectanglePartType PartType = Border.GetPointPartType(Arect, pt, out float border);
                    if (PartType == RectanglePartType.RightBorder || PartType == RectanglePartType.LeftBorder
                        || PartType == RectanglePartType.TopBorder || PartType == RectanglePartType.BottomBorder) {
                        Drag = false;
                    }
                }

                if (Drag == true) {
                    // get the column or row depending upon the grid orientation
                    int Index = 0;
                    // Column or row 0 is the header, so the series index is offset by one: index 3
                    // refers to TSCollection[2].
                    if (Grid.Orientation == TSTableOrientation.Normal) {
                        Index = sender.Position.Column;
                    } else {
                        Index = sender.Position.Row;
                    }

                    if (Index != 0)
                        // select the series being dragged
                        Grid.Select(new List<TS> { Grid.TSCollection[Index - 1] });

                    // set the drag drop owner to the grid
                    AbstractTSGrid.DragDropOwner = Grid;
                    // initiate drag drop
                    if (Index > 0) {
                        TSCollectionDataObject.DoDragDrop(Grid, Grid.TSCollection[Index - 1]);
                    } else {
                        // A press on the header cell drags the whole collection.
                        TSCollectionDataObject.DoDragDrop(Grid, Grid.TSCollection);
                    }
                    // release the mouse
                    Grid.ReleaseMouse(e);
                    // clear the drag drop owner
                    AbstractTSGrid.DragDropOwner = null;
                }
            }
        }

        // the target DragDrop controller
        public static readonly DragDropController Instance = new DragDropController();
    }
}
