using System;
using System.ComponentModel;
using System.Windows.Forms;
using PrileRix;

namespace NPrileRix
{
	/// <summary>
	/// Base of the series views (<see cref="ATSView"/>, <see cref="ATSCollectionView"/>): a user
	/// control carrying the common <see cref="ITSControl"/> state (formatter, tooltip, layout) and
	/// the Changed event. Presentation is the control that shows the data; it is the control itself
	/// until a derived view overrides it.
	/// </summary>
	[ToolboxItem(false)]
	public class ATSControl : UserControl, ITSControl
	{
		protected ITSDataFormatter m_tsDataFormatter = DefaultTSDataFormatter.Instance;
		private bool m_toolWindowLayout;
		private TSToolTipType m_tsToolTip = TSToolTipType.None;
		private object m_properties;

		public ATSControl()
		{
		}

		/// <summary>
		/// Raised after the content, the definition or the selection of the view changed.
		/// </summary>
		public event TSControlEvent Changed;

		protected void FireChanged(TSEvent ev)
		{
			TSControlEvent changed = Changed;
			if (changed != null)
				changed(ev, this);
		}

		/// <summary>
		/// Runs the delegate on the control's thread (series events may come from other threads);
		/// a control whose handle is not created yet runs it directly.
		/// </summary>
		protected void SafeInvoke(Delegate d)
		{
			if (IsDisposed)
				return;
			if (InvokeRequired)
				BeginInvoke(d);
			else
				d.DynamicInvoke();
		}

		public virtual void RedrawAll()
		{
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual object Properties
		{
			get { return m_properties; }
			set { m_properties = value; }
		}

		[Browsable(false)]
		public virtual Control Frame
		{
			get { return this; }
		}

		[Browsable(false)]
		public virtual Control Presentation
		{
			get { return this; }
		}

		[Category("PrileRix")]
		[DefaultValue(false)]
		public virtual bool ToolWindowLayout
		{
			get { return m_toolWindowLayout; }
			set { m_toolWindowLayout = value; }
		}

		[Category("PrileRix")]
		[DefaultValue(TSToolTipType.None)]
		public virtual TSToolTipType TSToolTip
		{
			get { return m_tsToolTip; }
			set { m_tsToolTip = value; }
		}

		[Browsable(false)]
		public virtual ITSPrinter Printer
		{
			get { return null; }
		}

		[Browsable(false)]
		public virtual ITSHelper Helper
		{
			get { return null; }
		}

		/// <summary>
		/// Formats headers, periods and values; null restores the default formatter. Views use it at
		/// their next redraw.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual ITSDataFormatter TSDataFormatter
		{
			get { return m_tsDataFormatter; }
			set { m_tsDataFormatter = value ?? DefaultTSDataFormatter.Instance; }
		}
	}
}
