/*
 * A WinForms control that displays one time series held in its own collection and redraws it when
 * the shared factory reports changes. The constructor subscribes to the factory's series and
 * collection events, and Dispose unsubscribes. Each handler hands its work to SafeInvoke as a
 * Redraw delegate, skips changes that do not concern this control's collection, redraws, then
 * raises its own change event. Dropped data is pasted through TSViewDataTransfer.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CylaTec.TimeSeries.SimpleTS.Series;
using PrileRix;
using log4net;

namespace NPrileRix
{
	[ToolboxBitmap(typeof(Component))]
	public class ATSView : ATSControl, ITSView
	{
		private static readonly ILog LOGGER = LogManager.GetLogger(typeof(ATSView));

		private IContainer components;

		protected readonly TSCollection m_collection = TSFactory.Instance.CreateTSCollection();

		public ATSView()
		{
			TSFactory.Instance.TSChanged += Instance_TSChanged;
			TSFactory.Instance.TSCollectionChanged += Instance_TSCollectionChanged;
		}

		/// <summary>
		/// The factory is a shared instance, so its event delegates would keep this control
		/// reachable after disposal unless removed here.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				TSFactory.Instance.TSChanged -= Instance_TSChanged;
				TSFactory.Instance.TSCollectionChanged -= Instance_TSCollectionChanged;
			}
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new Container();
			this.AutoScaleMode = AutoScaleMode.Font;
		}

		private void Instance_TSCollectionChanged(TSCollection s, TSInformationType type, object source)
		{
			SafeInvoke(new Redraw(() => TSCollectionChanged(s, type)));
		}

		private void Instance_TSChanged(TS s, TSInformationType type, object source)
		{
			SafeInvoke(new Redraw(() => TSChanged(s)));
		}

		protected virtual void TSCollectionChanged(TSCollection s, TSInformationType type)
		{
			// Events for any other collection are ignored by reference identity.
			if (!ReferenceEquals(m_collection, s)) return;
			try
			{
				RedrawAll();
				// Data and All both map to a content event and Definition maps to a definition
				// event; any other type only redraws.
				switch (type)
				{
					case TSInformationType.Data:
					case TSInformationType.All:
						FireChanged(TSEvent.Content);
						break;
					case TSInformationType.Definition:
						FireChanged(TSEvent.Definition);
						break;
				}
			}
			catch (Exception e)
			{
				LOGGER.Error("When Redrawing All", e);
			}
		}
		protected virtual void TSChanged(TS ts)
		{
			// Only series that belong to this control's collection trigger a redraw.
			if (!m_collection.Contains(ts)) return;
			try
			{
				RedrawTS(ts);
				FireChanged(TSEvent.Content);
			}
			catch (Exception e)
			{
				LOGGER.Error("When Redrawing", e);
			}
		}

		public override void RedrawAll()
		{
			RedrawTS(TS);
		}

		protected virtual void RedrawTS(TS ts)
		{
			throw new NotImplementedException();
		}

		public virtual TS TS
		{
			// This yields null when the collection is empty and throws if it holds more than one
			// series.
			get { return m_collection.SingleOrDefault(); }
			set
			{
				// Assigning the series already shown changes nothing; null empties the collection.
				if (ReferenceEquals(m_collection.SingleOrDefault(), value)) return;
				if (ReferenceEquals(value, null))
				{
					m_collection.Clear();
				}
				else
				{
					m_collection.Replace(value);
				}
			}
		}

		public override bool AllowDrop
		{
			get
			{
				// The drop flag lives on Presentation, the inner control whose drag events the
				// handlers below use.
				return Presentation.AllowDrop;
			}
			set
			{
				Presentation.AllowDrop = value;
			}
		}

		protected void Presentation_DragEnter(object sender, DragEventArgs e)
		{
			e.Effect = AllowDrop ? DragDropEffects.Copy : DragDropEffects.None;
		}

		protected void Presentation_DragOver(object sender, DragEventArgs e)
		{
			e.Effect = AllowDrop ? DragDropEffects.Copy : DragDropEffects.None;
		}

		protected void Presentation_DragDrop(object sender, DragEventArgs e)
		{
			new TSViewDataTransfer(this).Paste(e.Data);
		}
	}
}
