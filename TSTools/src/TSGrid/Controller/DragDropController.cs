/*
 * Starts a drag-and-drop of time series when the left button goes down on a grid cell, unless the
 * pointer is on a cell border used for resizing. The grid orientation decides whether the cell's
 * column or its row is used. That position picks one series to select and drag, or the whole
 * collection when it is the label position 0. The constructor is private, so the single shared
 * Instance is used.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using log4net;

namespace TSGrid.Controller
{
    using CylaTec.Fmt;
    using PrileRix;
    using DevAge.Drawing;

    public class DragDropController : SourceGrid.Cells.Controllers.ControllerBase
    {
        private DragDropController() : base() { }

       
        public override void OnMouseDown(SourceGrid.CellContext sender, MouseEventArgs e)
        {
            AbstractTSGrid grid = (AbstractTSGrid)sender.Grid;
            if( e.Button == MouseButtons.Left )
            {

                bool isDrag = true;

                //Check that the mouse is not on the Column/Row resizing cursor :
                RectangleBorder theSelectionBorder = new RectangleBorder(
                    new BorderLine(Color.Black, 4),
                    new BorderLine(Color.Black, 4)
                );

                Rectangle area = sender.Grid.PositionToRectangle(sender.Position);
                if (!area.IsEmpty)
                {
                    Point ptMouse = new Point(e.X, e.Y);
                    //Area of the mouse on the border : top,left,right,bottom or none
                    RectanglePartType borderPart = RectanglePartType.None;
                    float distance;
                    borderPart = theSelectionBorder.GetPointPartType(area, ptMouse, out distance);
                    // A press on any of the four border parts, within the 4-pixel lines built
                    // above, cancels the drag and leaves the press to the grid's resizing.
                    if ((borderPart == RectanglePartType.LeftBorder) || 
                        (borderPart == RectanglePartType.TopBorder) ||
                        (borderPart == RectanglePartType.BottomBorder) ||  
                        (borderPart == RectanglePartType.RightBorder) )
                    {
                        isDrag = false;
                    }
                }

                if (isDrag)
                {
                    int thePos = 0;
                    if( grid.Orientation == TSTableOrientation.LeftRight)
                    {
                        thePos = sender.Position.Column;
                    }
                    else
                    {
                        thePos = sender.Position.Row;
                    }


                    // Position 1 maps to TSCollection[0]. For example, column 3 in LeftRight
                    // orientation selects and drags the third series.
                    if (thePos != 0 )
                    {
                        //thePos = 0 is the labels row/pos
                        grid.Select(new List < CylaTec.TimeSeries.SimpleTS.Series.TS > () {grid.TSCollection[thePos - 1] } );
                    }
                    
                    // The static owner is set only around the DoDragDrop call and reset to null
                    // afterwards, so code running during the drag can tell which grid started it.
                    AbstractTSGrid.DragDropOwner = grid;


                    if (thePos > 0)
                    {
                        TSCollectionDataObject.DoDragDrop(grid, grid.TSCollection[thePos - 1]);
                    }
                    else
                    {
                        TSCollectionDataObject.DoDragDrop(grid, grid.TSCollection);
                    }

                   
                    grid.ReleaseMouse(e);

                    AbstractTSGrid.DragDropOwner = null;
                    

                }
            }
        }

        public static readonly DragDropController Instance = new DragDropController();
    }
}
