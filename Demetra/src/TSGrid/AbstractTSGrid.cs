/*
 * Displays a collection of time series in a SourceGrid grid. Each setter for the collection,
 * orientation, chronology or render style clears the grid and then rebuilds it through the builder
 * that the subclass returns from getBuilder. Subclasses also set the selection mode and map grid
 * selections to series and back. The static DragDropOwner is shared by every grid instance, so a
 * grid can tell when a drag started from itself.
 */
using SourceGrid.Cells.Controllers;
using TSGrid.Renderer;
using CylaTec.TimeSeries.SimpleTS.Series;
using PrileRix;

using System.Collections.Generic;

namespace TSGrid
{
	public abstract class AbstractTSGrid : SourceGrid.Grid
	{
		//members
		protected TSCollection _collection;
		protected TSTableOrientation _orientation;
		private Chronology _chron;
		protected RenderingStyle _renderStyle;
		/// <summary>
		/// Static, so every grid sees the same value; AdaptiveTSGrid refuses drops when it is the
		/// grid stored here.
		/// </summary>
		protected static AbstractTSGrid _dragDropOwner;
		protected CellRenderer _cellRenderer;

		//properties
		public TSCollection TSCollection
		{
			get
			{
				// Lazily creates an empty collection, so the getter never returns null; if the
				// setter is given null, the next read replaces it with a fresh empty collection.
				if (_collection == null)
				{
					_collection = TSFactory.Instance.CreateTSCollection();
				}
				return (_collection);
			}
			set
			{
				_collection = value;
				this.redraw();
			}
		}
		public TSTableOrientation Orientation
		{
			get { return (_orientation); }
			set
			{
				_orientation = value;
				this.redraw();
				// Called after redraw, so the selection mode matches the orientation that was just
				// built.
				this.setSelectionMode();
			}
		}
		public Chronology Chronology
		{
			get { return (_chron); }
			set
			{
				_chron = value;
				this.redraw();
			}
		}
		public TSGrid.Renderer.RenderingStyle RenderStyle
		{
			get { return (_renderStyle); }
			set
			{
				_renderStyle = value;
				this.redraw();
			}
		}
		public static AbstractTSGrid DragDropOwner
		{
			get { return _dragDropOwner; }
			set { _dragDropOwner = value; }
		}
		internal SourceGrid.Cells.Views.Header HeaderRenderer
		{
			get { return ClassicHeaderRenderer.Instance; }
		}
		/// <summary>Formats this grid's values (its view's TSDataFormatter); the shared cell renderers ask the grid they paint.</summary>
		internal System.Func<double, string> FormatDelegate { get; set; }
		internal CellRenderer CellRenderer
		{
			get
			{
				// A custom renderer is used only in Fancy style; any other style always gets
				// Classic and ignores _cellRenderer.
				if (this.RenderStyle == RenderingStyle.Fancy)
					return _cellRenderer ?? FancyCellRenderer.DefaultRenderer;
				else
					return CellRenderer.Classic;
			}
			set
			{
				_cellRenderer = value;
			}
		}

		protected abstract ITSGridBuilder getBuilder();

		//selection
		protected abstract void setSelectionMode();
		public abstract void Select(IList<TS> series);
		public abstract IList<TS> SelectedTS { get; }

		//ctor
		protected AbstractTSGrid()
			: base()
		{
			this.Controller.RemoveController(StandardBehavior.Default);
			this.Controller.RemoveController(MouseSelection.Default);
			this.Controller.RemoveController(SourceGrid.Cells.Controllers.CellEventDispatcher.Default);
			this.Controller.AddController(StandardBehavior.Default);
			this.Controller.AddController(MouseSelection.Default);
			this.Controller.AddController(SourceGrid.Cells.Controllers.CellEventDispatcher.Default);
			// These setters call redraw and the overridden setSelectionMode before the subclass
			// constructor body runs, so the subclass fields still hold their defaults at that
			// point.
			this.Orientation = TSTableOrientation.Normal;
			this.RenderStyle = RenderingStyle.Dull;
		}

		//overrides grid.Clear because it doesn't work properly
		public new void Clear()
		{
			// Drops all rows and columns and resets the fixed header counts to zero, so a builder
			// can insert a fresh layout starting at index 0.
			this.Columns.Clear();
			this.Rows.Clear();
			this.FixedColumns = 0;
			this.FixedRows = 0;
		}

		//taken from TSTableToGrid:
		//fixes a bug where a scrollbar that shows up while you're clicking it doesn't get released
		public void ReleaseMouse(System.Windows.Forms.MouseEventArgs e)
		{
			base.OnMouseUp(e);
		}

		//taken from TSTableToGrid:
		public int GetYear(SourceGrid.CellContext context)
		{
			// Builders store the period's year as an int in the Tag of the period header: column 0
			// in Normal orientation, row 0 otherwise. A null Tag gives 0.
			if (this.Orientation == TSTableOrientation.Normal)
			{
				return (int?)this[context.Position.Row, 0].Tag ?? 0;
			}
			else
			{
				return (int?)this[0, context.Position.Column].Tag ?? 0;
			}

		}

		protected virtual void redraw()
		{
			this.Clear();
			// The getter never returns null, so in practice only the count matters; an empty
			// collection leaves the grid cleared.
			if (this.TSCollection != null && this.TSCollection.Count > 0)
			{
				this.getBuilder().Create(this, this.TSCollection);
			}
		}
	}
}
