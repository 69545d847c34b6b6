namespace NPrileRix {
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Windows.Forms;

	using log4net;

	using CylaTec.TimeSeries.SimpleTS.Series;
	using PrileRix;

	/// <summary>
	/// Base class for controls displaying TSCollection containing <see cref="TS"/>s.
	/// Implements the <see cref="ITSCollectionView"/> interface.
	/// </summary>
	/// <remarks>
	/// Any control inheriting this class should connect itself to listen to changes
	/// in TSCollections.
	/// <para>This class inherit from <see cref="UserControl"/> and also implements <see cref="ITSCollectionView"/>. This class
	/// presets the handling of <see cref="TSCollection"/> in our universe. As soon as the collection changes, all views connect to
	/// this collection will change.</para>
	/// </remarks>
	[System.Drawing.ToolboxBitmap(typeof(System.ComponentModel.Component))]
	public class ATSCollectionView : ATSControl, ITSCollectionView {

		/// <summary>The LOGGER object.</summary>
		static readonly ILog LOGGER = LogManager.GetLogger(typeof(ATSCollectionView));
		/// <summary>Used while drag-and-drop feature.</summary>
		protected ATSCollectionView g_dragdropowner = null;
		protected readonly ITSDataTransfer dataTransfer;
		private System.ComponentModel.IContainer components;

		/// <inheritdoc />
		public ATSCollectionView()
		{
			// The factory raises these events for every collection and series, so each view
			// receives every change and filters in the handlers below. Dispose removes both
			// handlers; otherwise the factory keeps calling into this control after it is gone.
			TSFactory.Instance.TSChanged += new TSUpdate(Instance_TSChanged);
			TSFactory.Instance.TSCollectionChanged += new TSCollectionUpdate(Instance_TSCollectionChanged);
			dataTransfer = new TSCollectionViewDataTransfer(this);
		}

		private void Instance_TSCollectionChanged(TSCollection s, TSInformationType type, object source)
		{
			// Filtering on the owned collection happens inside TSCollectionChanged, after
			// SafeInvoke, not here.
			this.SafeInvoke(new Redraw(() => { this.TSCollectionChanged(s, type); }));
		}

		private void Instance_TSChanged(TS s, TSInformationType type, object source)
		{
			this.SafeInvoke(new Redraw(() => { this.TSChanged(s); }));
		}
		/// <summary>
		/// Indicate the collection has changed and then tell <see cref="RedrawAll"/> to redraw the control.
		/// </summary>
		/// <param name="s">The changed <see cref="TSCollection"/>.</param>
		/// <param name="type">The change types</param>
		/// <remarks>
		/// This method will fire the corresponding <see cref="TSEvent"/>.
		/// </remarks>
		protected void TSCollectionChanged(TSCollection s, TSInformationType type)
		{
			// Changes to any other collection are ignored, so a view only redraws for the
			// collection it shows.
			if (this.m_collection != s)
				return;

			try
			{
				// The redraw comes before the event, so listeners see the updated control. An
				// exception from either is logged and not rethrown into the factory's
				// notification.
				this.RedrawAll();

				// Data and MetaData changes map to Content, Definition (structure) changes map to
				// Definition. Any other type still redraws but fires no event.
				switch(type)
				{
					case TSInformationType.Data:
					case TSInformationType.MetaData:
						this.FireChanged(TSEvent.Content);
						break;
					case TSInformationType.Definition:
						this.FireChanged(TSEvent.Definition);
						break;
				}
			}
			catch (Exception e)
			{
				LOGGER.Error("When Redrawing All", e);
			}
		}
		/// <summary>
		/// Indicate the TS has changed and then tell <see cref="RedrawTS"/> to redraw it.
		/// </summary>
		/// <param name="ts">The changed <see cref="TS"/>.</param>
		protected void TSChanged(TS ts)
		{
			// m_collection starts as a new collection and the setter replaces null with a new one,
			// so this check does not need a null test.
			if (!m_collection.Contains(ts))
				return;

			try
			{
				// If a subclass does not override RedrawTS, the base exception is caught below,
				// and no Content event is fired.
				this.RedrawTS(ts);
				this.FireChanged(TSEvent.Content);
			}
			catch (Exception e)
			{
				LOGGER.Error("When Redrawing", e);
			}
		}

		/// <summary>
		/// Select the given TSs in the control.
		/// </summary>
		/// <param name="tss">The TSs to select.</param>
		protected void Select(params TS[] tss)
		{
			this.Select(tss.ToList(), this);
		}

		/// <summary>
		/// Actual method performs repaint of a TS in the collection. 
		/// </summary>
		/// <param name="ts">The changed TS.</param>
		/// <remarks>
		/// <para>Implementors should implement this method in a way that will efficiently repaint the changed TS.
		/// Also the only caller of this method is the <see cref="TSChanged"/> event listener.</para>
		/// </remarks>
		protected virtual void RedrawTS( TS ts )
		{
			throw new NotImplementedException();
		}
		#region ITSCollectionView Members
		/// <inheritdoc />
		public virtual void Select(IList<TS> ts, object sender)
		{
			throw new NotImplementedException();
		}
		/// <inheritdoc />
		[System.ComponentModel.Category("PrileRix")]
		[System.ComponentModel.Browsable(false)]
		public virtual IList<TS> Selection
		{
			get
			{
				throw new NotImplementedException();
			}
		}
		

		/// <inheritdoc />
		[System.ComponentModel.Browsable(false)]
		[System.ComponentModel.Category("PrileRix")]
		public virtual TSCollection TSCollection
		{
			get { return this.m_collection; }
			set
			{
				// Assigning the current collection does nothing. Null becomes a fresh empty
				// collection, so the getter does not return null. Here the New event fires before
				// the redraw, the reverse of TSCollectionChanged.
				if(this.m_collection != value)
				{
					this.m_collection = value ?? TSFactory.Instance.CreateTSCollection();
					this.FireChanged(TSEvent.New);
					RedrawAll();
				}
			}
		}


		/// <inheritdoc />
		[System.ComponentModel.Category("PrileRix")]
		public virtual TSUpdateMode UpdateMode
		{
			get { return this.m_update; }
			set { m_update = value; }
		}

		#endregion

		#region Drag and Drop Handlers.

		/// <inheritdoc />
		public override bool AllowDrop
		{
			// The drop setting is kept on Presentation rather than on this control.
			get { return Presentation.AllowDrop; }
			set { Presentation.AllowDrop = value; }
		}

		/// <summary>
		/// Handler for drag enter event.
		/// </summary>
		protected void Presentation_DragEnter(object sender, DragEventArgs e)
		{
			// When this view is the drag source, dropping onto itself is refused, so its own
			// series are not pasted back into its collection.
			if (g_dragdropowner == this)
			{
				e.Effect = DragDropEffects.None;
				return;
			}
			e.Effect = AllowDrop ? DragDropEffects.Copy : DragDropEffects.None;
		}
		/// <summary>
		/// Handler for drag over event.
		/// </summary>
		protected void Presentation_DragOver(object sender, DragEventArgs e)
		{
			// DragOver is raised repeatedly while the pointer moves, so it repeats the DragEnter
			// check to keep the effect consistent.
			if (g_dragdropowner == this)
			{
				e.Effect = DragDropEffects.None;
				return;
			}
			e.Effect = AllowDrop ? DragDropEffects.Copy : DragDropEffects.None;
		}
		/// <summary>
		/// Drag drop a timeseries to the control <see cref="TSCollection"/>.
		/// </summary>
		/// <param name="sender">The event source.</param>
		/// <param name="e">The drag data.</param>
		protected void Presentation_DragDrop(object sender, DragEventArgs e)
		{
			// Same self-drop guard as DragEnter and DragOver, so a drop cannot reach Paste even if
			// the effect was not honoured.
			if (g_dragdropowner == this)
				return;
			try
			{
				dataTransfer.Paste(e.Data);
			}
			catch(Exception ex)
			{
				// A failed paste is logged as a warning and the drop is dropped; the collection is
				// left as Paste left it.
				LOGGER.Warn("Can't drop data", ex);
			}
		}

		#endregion

		/// <summary>
		/// Clean up all events in this control.
		/// </summary>
		/// <param name="disposing">Indicate whether user interactively request to dispose resources.</param>
		protected override void Dispose(bool disposing)
		{
			if( disposing )
			{
				// A new delegate removes the earlier subscription because delegates compare equal
				// by target and method.
				TSFactory.Instance.TSChanged -= new TSUpdate(Instance_TSChanged);
				TSFactory.Instance.TSCollectionChanged -= new TSCollectionUpdate(Instance_TSCollectionChanged);
			}
			if( disposing && (components != null) )
			{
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
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		}
		#endregion

		/// <summary>Holds the <see cref="TSCollection"/> instance which this view connected to. All data represented in this view is contained in this object.</summary>
		protected TSCollection m_collection = TSFactory.Instance.CreateTSCollection();
		/// <summary>Holds the <see cref="TSUpdateMode"/> of this view. See comments of <see cref="UpdateMode"/> for details.</summary>
		protected TSUpdateMode m_update = TSUpdateMode.Append;
	}

}
