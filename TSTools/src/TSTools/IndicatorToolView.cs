/*
 * Builds the shared layout for indicator-based tools: an input chart above an indicator list, a
 * results chart, a Details tab for the report and a settings grid. Every Changed event of the
 * input chart or the list, and every grid edit, calls calc. calc runs the subclass's Process and,
 * when it returns false, clears the results chart and the report text.
 */
using System.Drawing;
using System.Windows.Forms;
using NPrileRix;
using PrileRix;

namespace TSTools
{
    /// <summary>
    /// Layout shared by the tools that work on the series of the upper left chart with the indicators of the
    /// list below it: the results on the right chart and, as text, on the Details tab; the settings in the
    /// grid beside them. A change of the series, the indicators or the settings runs Process again.
    /// </summary>
    public abstract class IndicatorToolView : UserControl
    {
        private SplitContainer splitContainer1;
        private TabControl tabControl1;
        private TabPage tabPage1;
        private TabPage tabPage2;
        private SplitContainer splitContainer2;
        private SplitContainer splitContainer3;
        protected TSChart tsInput;
        protected TSList tsRegs;
        protected TSChart tsResults;
        protected TextBoxBase rsltsTB;
        protected PropertyGrid algProperties;

        /// <summary>The details are shown in the text box given (plain or rich text), the results in the colours given.</summary>
        protected IndicatorToolView(TextBoxBase details, Color[] colors)
        {
            // rsltsTB must be set before InitializeComponent, which places it in the Details tab
            // and configures it; a TextBox also gets both scroll bars.
            rsltsTB = details;
            InitializeComponent(colors);
        }

        private void InitializeComponent(Color[] colors)
        {
            this.splitContainer1 = new SplitContainer();
            this.tabControl1 = new TabControl();
            this.tabPage1 = new TabPage();
            this.tabPage2 = new TabPage();
            this.splitContainer2 = new SplitContainer();
            this.splitContainer3 = new SplitContainer();
            this.tsInput = new TSChart();
            this.tsRegs = new TSList();
            this.tsResults = new TSChart();
            this.algProperties = new PropertyGrid();
            this.SuspendLayout();
            this.splitContainer1.Dock = DockStyle.Fill;
            this.splitContainer1.Size = new Size(612, 288);
            this.splitContainer1.SplitterDistance = 403;
            this.splitContainer1.Panel1.Controls.Add(this.tabControl1);
            this.splitContainer1.Panel2.Controls.Add(this.algProperties);
            this.tabControl1.Dock = DockStyle.Fill;
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabPage1.Text = "Main";
            this.tabPage1.Controls.Add(this.splitContainer2);
            this.tabPage2.Text = "Details";
            this.tabPage2.Controls.Add(this.rsltsTB);
            this.splitContainer2.Dock = DockStyle.Fill;
            this.splitContainer2.Size = new Size(389, 256);
            this.splitContainer2.SplitterDistance = 150;
            this.splitContainer2.Panel1.Controls.Add(this.splitContainer3);
            this.splitContainer2.Panel2.Controls.Add(this.tsResults);
            this.splitContainer3.Dock = DockStyle.Fill;
            this.splitContainer3.Orientation = Orientation.Horizontal;
            this.splitContainer3.Size = new Size(150, 256);
            this.splitContainer3.SplitterDistance = 94;
            this.splitContainer3.Panel1.Controls.Add(this.tsInput);
            this.splitContainer3.Panel2.Controls.Add(this.tsRegs);
            this.tsInput.AllowDrop = true;
            this.tsInput.Dock = DockStyle.Fill;
            this.tsInput.Name = "tsInput";
            this.tsInput.ToolWindowLayout = false;
            this.tsInput.TSToolTip = TSToolTipType.None;
            this.tsInput.UpdateMode = TSUpdateMode.Single;
            this.tsInput.Changed += new TSControlEvent(this.tsInput_Changed);
            this.tsRegs.AllowDrop = true;
            this.tsRegs.Dock = DockStyle.Fill;
            this.tsRegs.Information = new TSInfoType[] { TSInfoType.Name, TSInfoType.Start, TSInfoType.End };
            this.tsRegs.Interactive = true;
            this.tsRegs.MultiSelection = true;
            this.tsRegs.Name = "tsRegs";
            this.tsRegs.ShowHeader = true;
            this.tsRegs.ToolWindowLayout = false;
            this.tsRegs.TSToolTip = TSToolTipType.None;
            this.tsRegs.UpdateMode = TSUpdateMode.Replace;
            this.tsRegs.Changed += new TSControlEvent(this.tsRegs_Changed);
            this.tsResults.AllowDrop = true;
            this.tsResults.ColorScheme = colors;
            this.tsResults.Dock = DockStyle.Fill;
            this.tsResults.Name = "tsResults";
            this.tsResults.ToolWindowLayout = false;
            this.tsResults.TSToolTip = TSToolTipType.None;
            this.tsResults.UpdateMode = TSUpdateMode.Replace;
            this.rsltsTB.Dock = DockStyle.Fill;
            this.rsltsTB.Multiline = true;
            this.rsltsTB.ReadOnly = true;
            if (this.rsltsTB is TextBox)
                ((TextBox)this.rsltsTB).ScrollBars = ScrollBars.Both;
            this.rsltsTB.WordWrap = false;
            this.algProperties.Dock = DockStyle.Fill;
            this.algProperties.ToolbarVisible = false;
            this.algProperties.PropertyValueChanged += new PropertyValueChangedEventHandler(this.algProperties_PropertyValueChanged);
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Name = GetType().Name;
            this.Size = new Size(612, 288);
            this.ResumeLayout(false);
        }

        void tsInput_Changed(TSEvent ev, object sender)
        {
            calc();
        }

        void tsRegs_Changed(TSEvent ev, object sender)
        {
            calc();
        }

        void algProperties_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            calc();
        }

        protected void calc()
        {
            if (!Process())
                clear();
        }

        /// <summary>Computes the results from the series, the indicators and the settings; false when it can't.</summary>
        protected abstract bool Process();

        void clear()
        {
            tsResults.TSCollection.Clear();
            // Clearing Text also empties a RichTextBox's RTF content, so stale reports of either
            // kind disappear.
            rsltsTB.Text = "";
        }
    }
}
