/*
 * Wraps an adaptive time-series grid in a user control so it can serve as a collection view: the
 * grid fills the control, and the display properties (orientation, chronology, render style,
 * display and update modes) are plain pass-throughs to it. The constructor builds the grid,
 * attaches a context menu whose items call the public Copy, Paste, Remove, Clear, Transpose,
 * ReverseChronology and Print methods, and then hands the view's collection to the grid, so from
 * then on the collection the view reads is the grid's. Selection changes in the grid are re-raised
 * to listeners as selection events. Redrawing always repaints the whole grid, and then asks series
 * whose data status is still undefined to query their data.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using NPrileRix;
using SourceGrid;
using SourceGrid.Exporter;
using TSGrid;
using TSGrid.Adaptive;
using TSGrid.Renderer;
using CylaTec;
using CylaTec.TimeSeries.SimpleTS.Series;
using PrileRix;

namespace TSGrid
{
	/// <summary>
	/// Summary description for TSGridView.
	/// </summary>
	/// 

	public class TSGridView : ATSCollectionView, ITSCollectionTable
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// The only child control; Grid and Presentation both return it, so every operation in this
		/// class acts on this one instance.
		/// </summary>
		private TSGrid.Adaptive.AdaptiveTSGrid _adaptiveTSGrid;
		/// <summary>
		/// Kept as a field so editMenu_Popup can enable or disable it each time the Edit submenu
		/// opens.
		/// </summary>
		private System.Windows.Forms.MenuItem _removeItem;
		private System.Windows.Forms.MenuItem _clearItem;

		//Hover color
		private Color _hoverColor;

		/// <summary>
		/// Builds the inner adaptive grid, then its context menu (init).
		/// </summary>
		public TSGridView()
		{
			InitializeComponent();
			// Must run after InitializeComponent: init reads Grid, which stays null until
			// InitializeComponent assigns _adaptiveTSGrid.
			init();
			// the grid shows the view's own collection, the one its change events are filtered on
			TSCollection = m_collection;
			// The lambda reads the TSDataFormatter property on every call, so the grid uses
			// whatever formatter the base class holds at that moment rather than one captured
			// here.
			Grid.FormatDelegate = d => TSDataFormatter.Format(d);
		}

		/// <summary>
		/// Only the designer container is disposed here; base.Dispose disposes child controls,
		/// which includes the inner grid added to Controls.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this._adaptiveTSGrid = new TSGrid.Adaptive.AdaptiveTSGrid();
			this.SuspendLayout();
			// 
			// _adaptiveTSGrid
			// 
			this._adaptiveTSGrid.AdaptiveBehaviourEnabled = true;
			this._adaptiveTSGrid.AllowDrop = true;
			this._adaptiveTSGrid.BackColor = System.Drawing.SystemColors.Window;
			this._adaptiveTSGrid.Chronology = TSGrid.Chronology.Ascending;
			this._adaptiveTSGrid.DisplayMode = TSGrid.Adaptive.DisplayMode.MultiTS;
			this._adaptiveTSGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this._adaptiveTSGrid.EnableSort = true;
			this._adaptiveTSGrid.Location = new System.Drawing.Point(0, 0);
			this._adaptiveTSGrid.Name = "_adaptiveTSGrid";
			this._adaptiveTSGrid.OptimizeMode = SourceGrid.CellOptimizeMode.ForRows;
			this._adaptiveTSGrid.Orientation = PrileRix.TSTableOrientation.Normal;
			this._adaptiveTSGrid.RenderStyle = TSGrid.Renderer.RenderingStyle.Dull;
			this._adaptiveTSGrid.SelectionMode = SourceGrid.GridSelectionMode.Row;
			this._adaptiveTSGrid.Size = new System.Drawing.Size(173, 155);
			this._adaptiveTSGrid.TabIndex = 0;
			this._adaptiveTSGrid.TabStop = true;
			this._adaptiveTSGrid.ToolTipText = "";
			this._adaptiveTSGrid.UpdateMode = PrileRix.TSUpdateMode.Append;
			// 
			// TSGridView
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._adaptiveTSGrid);
			this.Name = "TSGridView";
			this.Size = new System.Drawing.Size(173, 155);
			this.ResumeLayout(false);

		}

		private void init()
		{
			// Paired with ResumeLayout(false) at the end, so building the menus triggers no layout
			// passes.
			this.SuspendLayout();

			//Edit context menu
			ContextMenu editContext = new ContextMenu();

			MenuItem editMenu = new MenuItem("Edit");

			MenuItem copyItem = new MenuItem("Copy");
			copyItem.Click += new EventHandler(this.copyItem_Click);

			MenuItem copyAllItem = new MenuItem("Copy all");
			copyAllItem.Click += new EventHandler(this.copyAllItem_Click);

			_removeItem = new MenuItem("Remove");
			_removeItem.Click += new EventHandler(this.removeItem_Click);

			_clearItem = new MenuItem("Remove all");
			_clearItem.Click += new EventHandler(this.clearItem_Click);

			MenuItem pasteItem = new MenuItem("Paste");
			pasteItem.Click += new EventHandler(this.pasteItem_Click);
			
			editMenu.MenuItems.Add(copyItem);
			editMenu.MenuItems.Add(copyAllItem);

			// A MenuItem whose text is "-" is drawn by WinForms as a separator line.
			editMenu.MenuItems.Add(new MenuItem("-"));
			
			editMenu.MenuItems.Add(_removeItem);
			editMenu.MenuItems.Add(_clearItem);

			editMenu.MenuItems.Add(new MenuItem("-"));
			
			editMenu.MenuItems.Add(pasteItem);

			// Popup fires each time the Edit submenu opens, so Remove's enabled state follows the
			// display mode at that moment.
			editMenu.Popup += new EventHandler(this.editMenu_Popup);

			//Ajout de tout
			editContext.MenuItems.Add(editMenu);
			editContext.MenuItems.Add(new MenuItem("-"));

			MenuItem transposeItem = new MenuItem("Transpose");
			transposeItem.Click += new EventHandler(this.transposeItem_Click);
			MenuItem reverseItem = new MenuItem("Reverse chronology");
			reverseItem.Click += new EventHandler(this.reverseItem_Click);

			editContext.MenuItems.Add(transposeItem);
			editContext.MenuItems.Add(reverseItem);
			editContext.MenuItems.Add(new MenuItem("-"));
			
			MenuItem printItem = new MenuItem("Print");
			printItem.Click += new EventHandler(this.printItem_Click);
			editContext.MenuItems.Add(printItem);

			// The menu goes on the grid rather than on this control because the grid, docked to
			// fill, receives every right-click.
			this.Grid.ContextMenu = editContext;

			// Turns the grid's own selection events into the view's TSEvent.Selection notification
			// for listeners of the collection view.
			this.Grid.Selection.SelectionChanged += new RangeRegionChangedEventHandler(this.Selection_SelectionChanged);

			this.ResumeLayout(false);
		}

		private void Selection_SelectionChanged(object sender, SourceGrid.RangeRegionChangedEventArgs e)
		{
			FireChanged(TSEvent.Selection);
		}

		#region ContextMenu

		//ContextMenu

			#region Menu d'Edition

				#region Copy !
					private void copyItem_Click(object sender, System.EventArgs e)
					{
						this.Copy();
					}

					/// <summary>
					/// Copy
					/// </summary>
					public void Copy()
					{
						// The flag is the only difference between Copy and CopyAll (which passes
						// true); what it selects is decided inside dataTransfer.
						dataTransfer.Copy(false);
					}
				#endregion

				#region CopyAll !
					private void copyAllItem_Click(object sender, System.EventArgs e)
					{
						this.CopyAll();
					}

					/// <summary>
					/// Copy all
					/// </summary>
					public void CopyAll()
					{
						dataTransfer.Copy(true);
					}
				#endregion

				#region Paste !
					private void pasteItem_Click(object sender, System.EventArgs e)
					{
						this.Paste(); 
					}

					/// <summary>
					/// Paste
					/// </summary>
					public void Paste()
					{
						// Hands over whatever the clipboard holds at the moment of the call.
						dataTransfer.Paste(Clipboard.GetDataObject());
					}
				#endregion
				#region Edition Menu
					private void editMenu_Popup(object sender, System.EventArgs e)
					{
						// In SingleTS mode Remove would do nothing, since Remove only collects
						// indices in MultiTS mode.
						_removeItem.Enabled = (this.Grid.DisplayMode != DisplayMode.SingleTS);
					}
				#endregion

			#endregion

			#region Transpose
				private void transposeItem_Click(object sender, System.EventArgs e)
				{
					this.Transpose();
				}

				/// <summary>
				/// Transpose
				/// </summary>
				public void Transpose()
				{
					// Toggles between the two orientations; any value other than Normal becomes
					// Normal.
					if (this.Grid.Orientation == TSTableOrientation.Normal)
					{
						this.Grid.Orientation = TSTableOrientation.Reversed;
					}
					else
					{
						this.Grid.Orientation = TSTableOrientation.Normal;
					}
				}
			#endregion

			#region ReverseChronology
				private void reverseItem_Click(object sender, System.EventArgs e)
				{
					this.ReverseChronology();
				}

				/// <summary>
				/// ReverseChronology
				/// </summary>
				public void ReverseChronology()
				{
					if (this.Grid.Chronology == Chronology.Ascending)
					{
						this.Grid.Chronology = Chronology.Descending;
					}
					else
					{
						this.Grid.Chronology = Chronology.Ascending;
					}
				}

			#endregion
			#region printItem
				private void printItem_Click(object sender, System.EventArgs e)
				{
					this.Print();
				}

				/// <summary>
				/// Print
				/// </summary>
				public void Print()
				{
					GridPrintDocument doc = new GridPrintDocument(this.Grid);

					// Landscape whenever the timeline runs horizontally (any orientation other
					// than Normal), since the table is then usually wider than tall.
					doc.DefaultPageSettings.Landscape = !(this.Grid.Orientation == TSTableOrientation.Normal);

					PrintDialog printDialog = new PrintDialog();
					// The dialog starts with the same orientation so its default matches the
					// document.
					printDialog.PrinterSettings.DefaultPageSettings.Landscape = doc.DefaultPageSettings.Landscape ;
                    
					// Cancelling the dialog prints nothing; on OK the document takes the printer
					// chosen in the dialog.
					if (printDialog.ShowDialog() == DialogResult.OK)
					{
						doc.PrinterSettings = printDialog.PrinterSettings;
						doc.Print();
					}
				}
			#endregion

			#region RemoveItem
				private void removeItem_Click(object sender, System.EventArgs e)
				{
					this.Remove();
				}

		/// <summary>
		/// Returns <c>true</c> true si il une des series de la grille est selectionnee.
		/// </summary>
		public bool HasSelection
		{
			get
			{
				int[] selectedColumns = null;
				
				// In any mode other than MultiTS the array stays null, so the property returns
				// false.
				if(this.Grid.DisplayMode == DisplayMode.MultiTS)
				{
					// In Normal orientation series lie along columns; when reversed they lie along
					// rows, so the row indices are read instead.
					if (this.Grid.Orientation == TSTableOrientation.Normal)
					{
						selectedColumns = this.Grid.Selection.GetSelectionRegion().GetColumnsIndex();
					}
					else
					{
						selectedColumns = this.Grid.Selection.GetSelectionRegion().GetRowsIndex();
					}
				}

				// An empty selection region also counts as no selection.
				return (selectedColumns != null && selectedColumns.Length > 0);
			}
		}
		/// <summary>
		/// Supprime les series selectionnees
		/// </summary>
		public void Remove()
		{
			int[] selectedColumns = null;
				
			if(this.Grid.DisplayMode == DisplayMode.MultiTS)
			{
				if (this.Grid.Orientation == TSTableOrientation.Normal)
				{
					selectedColumns = this.Grid.Selection.GetSelectionRegion().GetColumnsIndex();
				}
				else
				{
					selectedColumns = this.Grid.Selection.GetSelectionRegion().GetRowsIndex();
				}
			}

			if (selectedColumns != null)
			{
				for (int i = selectedColumns.Length - 1; i >= 0; i--)	
				{
					// Index 0 is the header row or column, so it is skipped and grid index i maps
					// to collection position i-1. Example: selected columns {1, 3} remove position
					// 2 first, then position 0; going backwards through ascending indices means
					// each removal leaves the positions still to be removed unchanged.
					if (selectedColumns[i] > 0)
						TSCollection.RemoveAt(selectedColumns[i] - 1);
				}

			}
		}

			#endregion

			#region ClearItem
				private void clearItem_Click(object sender, System.EventArgs e)
				{
					this.Clear();
				}

				/// <summary>
				/// Efface toutes les donnees.
				/// </summary>
				public void Clear()
				{
                    TSCollection.Clear();
					// Redraws only when the grid still reports rows after the collection has been
					// emptied.
					if (this.Grid.RowsCount > 0)
					{
						this.RedrawAll();
					}
				}
			#endregion
        #endregion
        #endregion
        #region Overrided Methods and Properties
        #region TSCollection
        /// <summary>
        /// Collection a etre affichee
        /// </summary>
        public override TSCollection TSCollection
        {
            get
            {
                return Grid.TSCollection;
            }

            set
            {
                // Assignment runs right to left: the base property is set first, then the grid
                // gets the same value; the getter reads it back from the grid.
                Grid.TSCollection = base.TSCollection = value;
            }
        }
        #endregion
        #region RedrawTS
        protected override void RedrawTS(TS ts)
		{
			// The whole grid is repainted whichever series changed.
			this.Grid.RedrawAll();

			// Only a series whose data status is Undefined is asked for data; one already marked
			// otherwise is not queried again.
			if (ts.HasData == TSStatus.Undefined)
			{
                ts.Query(TSInformationType.Data);
			}
		}
		#endregion
		#region Selection

		/// <summary>
		/// Series selectionnees
		/// </summary>
		public override System.Collections.Generic.IList<TS> Selection
		{
			get
			{
                return this.Grid.SelectedTS;
			}
		}
		#endregion
		#region RedrawAll
		/// <summary>
		/// Reafficher toutes les donnees
		/// </summary>
		public override void RedrawAll()
		{
			this.Grid.RedrawAll();
            // this.TSCollection reads the grid's collection, the same one the setter stored in
            // both places.
            foreach (TS serie in this.TSCollection)
            {
				if (serie.HasData == TSStatus.Undefined)
				{
                    serie.Query(TSInformationType.Data);
				}
			}
		}
		#endregion

        
		public override Control Presentation
		{
			get
			{
				return this._adaptiveTSGrid;
			}
		}
		public override void Select(System.Collections.Generic.IList<TS> ts, object sender)
		{
			// The sender is not used; the grid selects the given series directly.
			this.Grid.Select(ts);
		}

        public override ITSDataFormatter TSDataFormatter
        {
            get
            {
                // Returns the base formatter unchanged; the grid reaches it through the
                // FormatDelegate set in the constructor.
                return base.TSDataFormatter;
            }
        }
		#endregion
		#region Public Properties
		#region Orientation
		/// <summary>
		/// Orientation de la timeserieGrid
		/// </summary>
		/// <remarks>
		/// Une grille verticale aura ses series affichees sur les colonnes 
		/// et une grille horizontale aura ses series affichees sur les lignes.
		/// </remarks>
		[Category("TSGridView")]
		[Description("Defines the orientation of the table: Normal means timeline is along vertical axis (in most cases, table height > table width), while Reversed means timeline is along horizontal axis (in most cases, table height < table width).")]
		[DefaultValue(TSTableOrientation.Normal)]
		public PrileRix.TSTableOrientation Orientation
		{
			// Each DefaultValue on these pass-through properties matches the value
			// InitializeComponent gives the grid, so the designer writes a value only when it
			// differs.
			set
			{
				Grid.Orientation = value;
			}
			get
			{
				return Grid.Orientation;
			}
		}
		#endregion
		#region RenderStyle
		/// <summary>
		/// Apparence des cells
		/// </summary>
		/// <remarks>
		/// Les series affichees peuvent avoir un niveau d'information different.
		/// La grille affichera alors le plus haut niveau d'information et grisera
		/// les cellules qui le necessite.
		///</remarks>
		[Category("TSGridView")]
		[Description("Defines if the grid should use a classical renderer or a fancier one.")]
		[DefaultValue(RenderingStyle.Dull)]
		public RenderingStyle RenderStyle
		{
			get
			{
				return Grid.RenderStyle;
			}
			set { Grid.RenderStyle = value; }
		}

		#endregion
		#region Chronology
		/// <summary>
		/// Chronologie des series
		/// </summary>
		[Category("TSGridView")]
		[Description("Defines if we should display the oldest periods first or not")]
		[DefaultValue(Chronology.Ascending)]
		public TSGrid.Chronology Chronology
		{
			set
			{
				this.Grid.Chronology = value;
			}
			get
			{
				return this.Grid.Chronology;
			}
		}

		#endregion
		#region AdaptiveBehaviourEnabled
		/// <summary>
		/// Definit si la grille va basculer en Single ou en MultiTS suivant ses donnees
		/// </summary>
		[Category("TSGridView")]
		[Description("Defines if the grid will change its display mode according to the data it has to display.")]
		[DefaultValue(true)]
		public bool AdaptiveBehaviourEnabled
		{
			set
			{
				Grid.AdaptiveBehaviourEnabled = value;
			}
			get
			{
				return Grid.AdaptiveBehaviourEnabled;
			}
		}
		#endregion
		/// <summary>
		/// Besides the layout, this mode decides whether HasSelection and Remove see any selection,
		/// since both act only in MultiTS.
		/// </summary>
		[Category("TSGridView")]
		[Description("Defines if the grid should display multiple TS or only one.")]
		[DefaultValue(DisplayMode.MultiTS)]
		public TSGrid.Adaptive.DisplayMode DisplayMode
		{
			set
			{
				this.Grid.DisplayMode = value;
			}
			get
			{
				return this.Grid.DisplayMode;
			}
		}

		#region BackUpdateMode

		[Category("TSGridView")]
		[Description("Defines how the grid will handle added data.")]
		[DefaultValue(TSUpdateMode.Append)]
		public override TSUpdateMode UpdateMode
		{
			get
			{
				return this.Grid.UpdateMode;
			}
			set
			{
				this.Grid.UpdateMode = value;
			}
		}

		#endregion
		#region Grid
		/// <summary>
		/// Controle d'affichage de grille graphique associe a la TSIGridView. 
		/// </summary>
		internal AdaptiveTSGrid Grid
		{
			// Internal, so other code in the assembly can reach the grid directly, bypassing the
			// view.
			get
			{
				return this._adaptiveTSGrid;
			} 
		}
		#endregion
		#region IWritable Members

		#region HoverColor
		/// <summary>
		/// Couleur de fonds des cellules a leurs etats par defaut
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public Color HoverColor
		{
			get
			{
				return _hoverColor;
			}

			set
			{
				_hoverColor = value;
			}
		}
		#endregion

		#endregion
		#endregion
	}
}
