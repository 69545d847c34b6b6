// Stand-in for the commercial Nevron UI controls (namespace Nevron.UI.WinForm.Controls): each control
// derives from its WinForms counterpart and adds the few properties the callers set (kept as values).
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Nevron.GraphicsCore;
using Nevron.UI;

namespace Nevron.UI.WinForm.Controls
{
	public enum ColorScheme { Blend, Blue }
	public enum PaletteInheritance { None }
	public enum PredefinedFrame { Default, OfficeXP }
	public enum ProgressBarStyle { Blocks, Continuous }
	public enum TabAlign { Top, Bottom, Left, Right }

	public class NPalette
	{
		public ColorScheme BaseScheme { get; set; }
		public Color ControlLight { get; set; }
	}

	public class NTooltipInfo
	{
		public string CaptionText { get; set; }
	}

	public class NButtonProperties
	{
		public NTooltipInfo TooltipInfo { get; } = new NTooltipInfo();
		public int BorderOffset { get; set; }
	}

	public class NButton : Button
	{
		public NButtonProperties ButtonProperties { get; } = new NButtonProperties();
	}

	public class NCheckBox : CheckBox
	{
		public NButtonProperties ButtonProperties { get; } = new NButtonProperties();
	}

	public class NRadioButton : RadioButton
	{
		public NButtonProperties ButtonProperties { get; } = new NButtonProperties();
	}

	public class NListProperties
	{
		public bool ColumnOnLeft { get; set; }
	}

	/// <summary>The items of an NComboBox, each an NListBoxItem (a string is added as one).</summary>
	public class NListBoxItemCollection
	{
		readonly ComboBox.ObjectCollection m_items;
		internal NListBoxItemCollection(ComboBox.ObjectCollection items) { m_items = items; }
		public int Count { get { return m_items.Count; } }
		public NListBoxItem this[int index] { get { return (NListBoxItem)m_items[index]; } }
		public int Add(NListBoxItem item) { return m_items.Add(item); }
		public int Add(string text) { return m_items.Add(new NListBoxItem(text)); }
		public void AddRange(object[] items) { foreach (var o in items) { if (o is NListBoxItem) Add((NListBoxItem)o); else Add(Convert.ToString(o)); } }
		public void Clear() { m_items.Clear(); }
	}

	public class NComboBox : ComboBox
	{
		public NComboBox() { Items = new NListBoxItemCollection(base.Items); }
		public new NListBoxItemCollection Items { get; private set; }
		public NListProperties ListProperties { get; } = new NListProperties();
		public NTooltipInfo TooltipInfo { get; } = new NTooltipInfo();
		public bool Editable
		{
			get { return DropDownStyle != ComboBoxStyle.DropDownList; }
			set { DropDownStyle = value ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList; }
		}
	}

	/// <summary>An item of a list or combo box, shown by its Text.</summary>
	public class NListBoxItem
	{
		public NListBoxItem() { }
		public NListBoxItem(string text) { Text = text; }
		public NListBoxItem(Image image, int imageIndex, bool check, int level, Size size) { }
		public string Text { get; set; }
		public object Tag { get; set; }
		public override string ToString() { return Text; }
	}

	public class NListBox : ListBox { }
	public class NTextBox : TextBox { }
	public class NRichTextBox : RichTextBox { }
	public class NNumericUpDown : NumericUpDown { }
	public class NGroupBox : GroupBox { }
	public class NSplitter : Splitter { }
	public class NStatusBar : StatusBar { }
	public class NStatusBarPanel : StatusBarPanel { }

	public class NListView : ListView
	{
		public bool ItemCustomDraw { get; set; }
		public Color AlternateRowColorBackColor { get; set; }
		public bool AlternateRows { get; set; }
	}

	public class NTreeView : TreeView
	{
		public bool CustomDraw { get; set; }
	}

	public class NTabPage : TabPage { }

	public class NTabControl : TabControl
	{
		public bool Selectable { get; set; }
		public BorderStyle BorderStyle { get; set; }
		public new Padding Padding { get; set; }
		/// <summary>The focused control inside the tab control, or null.</summary>
		public Control ActiveControl
		{
			get
			{
				Control c = this;
				for (Control next; (next = c.Controls.Cast<Control>().FirstOrDefault(x => x.ContainsFocus)) != null; ) c = next;
				return c == this ? null : c;
			}
		}
		public TabAlign TabAlign
		{
			get { return (TabAlign)Alignment; }
			set { Alignment = (TabAlignment)value; }
		}
	}

	public class NBorder
	{
		public BorderStyle3D Style { get; set; }
	}

	public class NUIPanel : Panel
	{
		public NBorder Border { get; } = new NBorder();
	}

	public class NItemStyle
	{
		public TextRenderMode TextRenderMode { get; set; }
		public NThemeFontInfo FontInfo { get; set; }
		public NStandard3DFrameStyle FrameStyle { get; set; }
		public NFillStyle TextFillStyle { get; set; }
	}

	public class NCaptionItem
	{
		public NItemStyle Style { get; } = new NItemStyle();
		public string Text { get; set; }
	}

	/// <summary>The bands are shown as tabs.</summary>
	public class NNavigationPane : TabControl
	{
		public NNavigationPane() { Alignment = TabAlignment.Bottom; }
		public NCaptionItem CaptionItem { get; } = new NCaptionItem();
		public int ButtonsPreferredHeight { get; set; }
	}

	public class NNavigationPaneBand : TabPage
	{
		public Image Image { get; set; }
		public Image SmallImage { get; set; }
	}

	public class NRichTextItem
	{
		public NItemStyle Style { get; } = new NItemStyle();
		public ContentAlignment ContentAlign { get; set; }
		public ItemStyle ItemStyle { get; set; }
	}

	public class NShadowInfo
	{
		public Color Color { get; set; }
		public int OffsetX { get; set; }
		public int OffsetY { get; set; }
	}

	public class NRichTextLabel : Label
	{
		public NRichTextLabel() { AutoSize = false; }
		public NRichTextItem Item { get; } = new NRichTextItem();
		public NShadowInfo ShadowInfo { get; } = new NShadowInfo();
	}

	/// <summary>Passes its settings to the progress bar it belongs to.</summary>
	public class NProgressBarProperties
	{
		readonly ProgressBar m_bar;
		internal NProgressBarProperties(ProgressBar bar) { m_bar = bar; }
		public bool ShowText { get; set; }
		public string Text { get; set; }
		public int Step { get { return m_bar.Step; } set { m_bar.Step = value; } }
		public int Value { get { return m_bar.Value; } set { m_bar.Value = value; } }
		public ProgressBarStyle Style
		{
			get { return m_bar.Style == System.Windows.Forms.ProgressBarStyle.Continuous ? ProgressBarStyle.Continuous : ProgressBarStyle.Blocks; }
			set { m_bar.Style = value == ProgressBarStyle.Continuous ? System.Windows.Forms.ProgressBarStyle.Continuous : System.Windows.Forms.ProgressBarStyle.Blocks; }
		}
	}

	public class NProgressBar : ProgressBar
	{
		public NProgressBar() { Properties = new NProgressBarProperties(this); }
		public NProgressBarProperties Properties { get; private set; }
		public PaletteInheritance PaletteInheritance { get; set; }
	}

	/// <summary>A form whose caption settings map to the WinForms border style, control box and icon.</summary>
	public class NForm : Form
	{
		bool m_sizable = true, m_toolWindow;
		public bool CloseButton { get { return ControlBox; } set { ControlBox = value; } }
		public bool ShowCaptionImage { get { return ShowIcon; } set { ShowIcon = value; } }
		public bool Sizable { get { return m_sizable; } set { m_sizable = value; SetBorder(); } }
		public bool ToolWindow { get { return m_toolWindow; } set { m_toolWindow = value; SetBorder(); } }
		public NSkin Skin { get; set; }
		void SetBorder()
		{
			FormBorderStyle = m_sizable ? (m_toolWindow ? FormBorderStyle.SizableToolWindow : FormBorderStyle.Sizable)
				: (m_toolWindow ? FormBorderStyle.FixedToolWindow : FormBorderStyle.FixedDialog);
		}
	}

	public class NFrameAppearance
	{
		public Font CaptionFont { get; set; } = SystemFonts.CaptionFont;
		public int CaptionHeight { get; set; } = 24;
	}

	public static class NUIManager
	{
		/// <summary>The application's first open form of the calling (UI) thread.</summary>
		public static Form MainWindow { get { return Application.OpenForms.Cast<Form>().FirstOrDefault(f => !f.IsDisposed && !f.InvokeRequired); } }
		public static ColorScheme DefaultColorScheme { get; set; }
		public static NFrameAppearance FrameAppearance { get; set; }
		public static NMenuOptions MenuOptions { get; } = new NMenuOptions();
		public static NFrameAppearance GetPredefinedFrame(PredefinedFrame frame) { return new NFrameAppearance(); }
	}

	public class NPlacementInfo
	{
		public PopupPlacement Mode { get; set; }
	}

	/// <summary>A borderless window showing HostedControl, closed when it loses the focus.</summary>
	public class NPopup : Component
	{
		Form m_form;
		public Control HostedControl { get; set; }
		public NSize Size { get; set; } = new NSize(200, 150);
		public PopupSizeStyle SizeStyle { get; set; }
		public NPopupAnimationInfo AnimationInfo { get; set; }
		public Point Location { get; set; }
		public NPlacementInfo PlacementInfo { get; } = new NPlacementInfo();
		public bool TopMost { get; set; }
		public NPadding Padding { get; set; }
		public Control PlacementTarget { get; set; }
		public event EventHandler Closed;

		public void Display()
		{
			if (m_form != null) m_form.Close();
			var f = new Form { FormBorderStyle = FormBorderStyle.SizableToolWindow, ShowInTaskbar = false, TopMost = TopMost, StartPosition = FormStartPosition.Manual };
			if (SizeStyle == PopupSizeStyle.HostedControlSize && HostedControl != null) f.ClientSize = HostedControl.Size;
			else f.ClientSize = new System.Drawing.Size(Size.Width, Size.Height);
			if (Padding != null) f.Padding = Padding;
			if (PlacementTarget != null) f.Location = PlacementTarget.PointToScreen(new Point(0, PlacementTarget.Height));
			else if (PlacementInfo.Mode == PopupPlacement.TopLeft) f.Location = Location;
			else { var wa = Screen.PrimaryScreen.WorkingArea; f.Location = new Point(wa.Left + (wa.Width - f.Width) / 2, wa.Top + (wa.Height - f.Height) / 2); }
			if (HostedControl != null) { HostedControl.Dock = DockStyle.Fill; f.Controls.Add(HostedControl); }
			f.Deactivate += (s, e) => f.Close();
			f.FormClosed += (s, e) =>
			{
				if (HostedControl != null) f.Controls.Remove(HostedControl);
				m_form = null;
				Closed?.Invoke(this, EventArgs.Empty);
			};
			m_form = f;
			f.Show();
		}
	}
}
