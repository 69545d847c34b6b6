/*
 * Shows dropped time series and switches between a one-series layout and a many-series layout.
 * DisplayMode and the inherited Orientation together pick one of four builders and a matching
 * selection mode. UpdateMode decides whether a drop replaces the collection, appends to it, or is
 * refused. When adaptive behaviour is on, the drop handler changes DisplayMode to fit the dropped
 * series. Each change triggers a redraw.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using TSGrid.Multi;
using TSGrid.Single;
using CylaTec.Fmt;
using CylaTec.TimeSeries.SimpleTS.Series;
using PrileRix;

namespace TSGrid.Adaptive
{
	internal class AdaptiveTSGrid : AbstractTSGrid
	{
		//members
		private bool _adapOn;
		private DisplayMode _disp;
		private TSUpdateMode _updMode;

		//properties
		public bool AdaptiveBehaviourEnabled
		{
			get { return (_adapOn); }
			set { _adapOn = value; }
		}
		public DisplayMode DisplayMode
		{
			get { return (_disp); }
			set
			{
				_disp = value;
				this.redraw();
				this.setSelectionMode();
			}
		}
		public TSUpdateMode UpdateMode
		{
			get { return (_updMode); }
			set
			{
				_updMode = value;
				this.redraw();
			}
		}

		//ctor
		public AdaptiveTSGrid()
			: base()
		{
			// Each of these setters redraws; DisplayMode also resets the selection mode.
			this.AdaptiveBehaviourEnabled = true;
			this.DisplayMode = DisplayMode.MultiTS;
			this.UpdateMode = TSUpdateMode.Append;

			this.AllowDrop = true;
			this.DragDrop += new DragEventHandler(AdaptiveTSGrid_DragDrop);
			this.DragEnter += new DragEventHandler(AdaptiveTSGrid_DragEnter);
		}

		private void AdaptiveTSGrid_DragEnter(object sender, DragEventArgs e)
		{
			// Refuses drags that started from this grid and every drag while UpdateMode is None.
			if (DragDropOwner == this || this.UpdateMode == TSUpdateMode.None)
			{
				e.Effect = DragDropEffects.None;
				return;
			}

			string[] formats = e.Data.GetFormats();

			// Accepts the drop as a copy as soon as any offered format has a registered collection
			// formatter.
			foreach (string f in formats)
			{
				if (TSCollectionFormatters.Instance.HasFormat(f))
				{
					e.Effect = DragDropEffects.Copy;
					return;
				}
			}

			e.Effect = DragDropEffects.None;
		}

		private void AdaptiveTSGrid_DragDrop(object sender, DragEventArgs e)
		{
			if (DragDropOwner == this || this.UpdateMode == TSUpdateMode.None)
			{
				return;
			}

			TSCollection tsc = TSCollectionFormatters.Instance.Create(e.Data);

			// One dropped series selects SingleTS, more than one selects MultiTS. Each assignment
			// redraws with the collection as it was before the drop.
			if (this.AdaptiveBehaviourEnabled && (this.UpdateMode != TSUpdateMode.Replace))
			{
				if (tsc.Count == 1)
					this.DisplayMode = DisplayMode.SingleTS;
				else
					this.DisplayMode = DisplayMode.MultiTS;
			}

			if (this.UpdateMode == TSUpdateMode.Replace)
			{
				// Replace keeps only the first dropped series. For example, three dropped series
				// become one after RemoveRange(1, 2).
				if (tsc.Count > 1)
					tsc.RemoveRange(1, tsc.Count - 1);
				this.TSCollection.Clear();
				this.TSCollection.Append(tsc);
			}
			else if (this.UpdateMode == TSUpdateMode.Append && this.TSCollection != null)
			{
				// Append always ends in MultiTS when adaptive, so a single appended series briefly
				// switches to SingleTS and then back.
				if (this.AdaptiveBehaviourEnabled)
					this.DisplayMode = DisplayMode.MultiTS;

				this.TSCollection.Append(tsc);
			}
			else
			{
				// Reached for any other UpdateMode value: all dropped series replace the current
				// ones.
				this.TSCollection.Clear();
				this.TSCollection.Append(tsc);
			}
		}

		//selection
		protected override ITSGridBuilder getBuilder()
		{
			// Multi builders give each series its own column (Normal) or row (Reversed); Single
			// builders lay out one series.
			if (this.DisplayMode == DisplayMode.MultiTS)
			{
				if (this.Orientation == TSTableOrientation.Normal)
					return TSGrid.Multi.NormalBuilder.Instance;
				else
					return TSGrid.Multi.ReversedBuilder.Instance;
			}
			else
			{
				if (this.Orientation == TSTableOrientation.Normal)
					return TSGrid.Single.NormalBuilder.Instance;
				else
					return TSGrid.Single.ReversedBuilder.Instance;
			}
		}

		protected override void setSelectionMode()
		{
			// In MultiTS each series fills a whole column or row, so selection covers whole
			// columns or rows; SingleTS selects individual cells.
			if (DisplayMode == DisplayMode.MultiTS)
			{
				if (Orientation == TSTableOrientation.Normal)
					this.SelectionMode = SourceGrid.GridSelectionMode.Column;
				else
					this.SelectionMode = SourceGrid.GridSelectionMode.Row;
			}
			else
			{
				this.SelectionMode = SourceGrid.GridSelectionMode.Cell;
			}
		}

		public override void Select(IList<TS> series)
		{
			if (this.DisplayMode == Adaptive.DisplayMode.SingleTS)
				return;

			// Clears the current selection first, so the series passed in become the whole
			// selection.
			this.Selection.ResetSelection(false);

			List<int> indexes = new List<int>();
			foreach (TS ts in series)
			{
				indexes.Add(this.TSCollection.Elements().IndexOf(ts));
			}

			foreach (int idx in indexes)
			{
				if (this.Orientation == TSTableOrientation.Normal)
				{
					// Index 0 is the fixed header, so the series at collection index 2 sits in
					// column 3 (or row 3 when reversed).
					this.Selection.SelectColumn(idx + 1, true);
				}
				else
				{
					this.Selection.SelectRow(idx + 1, true);
				}
			}
		}

		public override IList<TS> SelectedTS
		{
			get
			{
				IList<TS> result = new List<TS>();
				if (this.DisplayMode == Adaptive.DisplayMode.MultiTS)
				{
					if (this.Orientation == TSTableOrientation.Normal)
					{
						foreach (int idx in this.Selection.GetSelectionRegion().GetColumnsIndex())
						{
							// Skips the header at index 0 and shifts back by one to get the
							// collection index.
							if (idx > 0)
								result.Add(this.TSCollection[idx - 1]);
						}
					}
					else
					{
						foreach (int idx in this.Selection.GetSelectionRegion().GetRowsIndex())
						{
							if (idx > 0)
								result.Add(this.TSCollection[idx - 1]);
						}
					}
				}
				else
				{
					// In SingleTS the result is always the first series of the collection.
					result.Add(this.TSCollection[0]);
				}

				return result;
			}
		}

		//redrawing
		public void RedrawAll()
		{
			this.redraw();
		}
	}
}
