/*
 * Shows an X13 document's results in three panes: a read-only rich text summary on top, and a time
 * series chart beside a seasonal-irregular view below it, split by a movable splitter. Setting
 * Document unhooks the old document's Changed event, hooks the new one and redraws. Each later
 * relevant change clears all panes and redraws them. Pane sizes are kept as fractions of the
 * control's size, updated when a splitter moves and reapplied on resize.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CylaTec.RTFDocuments;
using PrileRix;
using CylaTec.RTFDocuments.Implementation;
using CylaTec.SeasonalAdjustment;
using CylaTec.SeasonalAdjustment.SAProcessing;
using CylaTec.TimeSeries.SimpleTS.Series;
using CylaTec.TimeSeries.SimpleTS.Data;

namespace TSSAdvancedUI {
  using NPrileRix;

  public class X13Summary : UserControl {
    private X13Document m_document;
    private System.ComponentModel.IContainer components;
    private SIView siView;
    private Nevron.UI.WinForm.Controls.NSplitter nSplitter2;
    private TSChart tsChart;
    private Nevron.UI.WinForm.Controls.NSplitter nSplitter1;
    private System.Windows.Forms.RichTextBox richTB;
    /// <summary>
    /// m_s1 is the summary's share of the control height and m_s2 the chart's share of its width;
    /// at a height of 336, 0.65 gives a summary 218 pixels tall.
    /// </summary>
    private double m_s1 = 0.65;
    private double m_s2 = 0.5;

    public X13Summary() {
      InitializeComponent();
    }

    /// <summary>
    /// Document that is currently displayed.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public X13Document Document {
      get {
        return m_document;
      }
      set {
        // This must run before the field is overwritten, so the handler is detached from the old
        // document and not the new one.
        RemoveDocument();
        m_document = value;
        SetDocument();
        DisplayResult();
      }
    }

    // Handle the removal of a document.
    private void RemoveDocument() {
      if (m_document != null) {
        m_document.Changed -= new TSDocumentChanged(Changed);
        Clear();
      }
    }

    // Handle the setting of a new document.
    private void SetDocument() {
      if (m_document != null) {
        m_document.Changed += new TSDocumentChanged(Changed);
      }
    }

    // Handle a document change.
    private void Changed(ITSDocument doc, TSDocumentEvent ev, object spec) {
      // Events raised by any other document, or carrying None, leave the panes untouched.
      if (doc == m_document && ev != TSDocumentEvent.None) {
        Clear();
        DisplayResult();
      }
    }

    /// <summary>
    /// Clear everything.
    /// </summary>
    private void Clear() {
      tsChart.TSCollection.Clear();
      richTB.Text = "";
      siView.Reset();
    }

    // Handles a "DataChanged" event.
    private void DataChanged() {
      Clear();
      DisplayResult();
    }

    /// <summary>
    /// Display the result.
    /// </summary>
    private void DisplayResult() {
      // With no document or no results the panes keep whatever Clear left in them.
      if (m_document == null || m_document.Results == null) {
        return;
      }

      CylaTec.RTFDocuments.Implementation.X13Summary summary =
        new CylaTec.RTFDocuments.Implementation.X13Summary((TSMoniker)null, m_document.Specification,
                         m_document.Results, m_document.Diagnostics);

      // Display the summary.
      System.IO.StringWriter sw = new System.IO.StringWriter();
      summary.Document.Write(sw);
      richTB.Rtf = sw.ToString();

      // Display the main results.
      TS[] tss = new TS[] { m_document.TS, m_document.FinalSeries[1] };

      // Append adds to the chart's existing collection, which is why the redisplay paths call
      // Clear first.
      tsChart.TSCollection.Append(tss);

      TSData irreg = m_document.Results.Series(SAComponentType.I);
      TSData sf = m_document.Results.Series(SAComponentType.S);
      // Display the seasonal-irregular results.
      siView.SetSIData(sf, irreg);
    }

    // Handle the change of the control because of a resize.
    private void X13Summary_Resize(object sender, EventArgs e) {
      int h = Size.Height,
          w = Size.Width;

      // BoundsSpecified limits each call to one dimension; docking sizes the rest, and the SI view
      // fills what remains.
      richTB.SetBounds(0, 0, 0, (int)((double)h * m_s1), BoundsSpecified.Height);
      tsChart.SetBounds(0, 0, (int)((double)w * m_s2), 0, BoundsSpecified.Width);
    }

    // Event handler for splitter movements: splitter2.
    private void nSplitter2_SplitterMoved(object sender, SplitterEventArgs e) {
      double w = Size.Width;
      // A splitter at X 238 on a 496-wide control stores about 0.48.
      m_s2 = (double)nSplitter2.Location.X / w;
    }

    // Event handler for splitter movements: splitter 1.
    private void nSplitter1_SplitterMoved(object sender, SplitterEventArgs e) {
      double h = Size.Height;
      m_s1 = (double)nSplitter1.Location.Y / h;
    }

    /// <summary>
    /// Dispose of the user control.
    /// </summary>
    /// <param name="disposing"></param>
    protected override void Dispose(bool disposing) {
      if (disposing) {
        // Detaching here stops the document's Changed event from reaching a disposed control.
        RemoveDocument();
        if (components != null) {
          components.Dispose();
        }
      }

      base.Dispose(disposing);
    }

    private void InitializeComponent() {
      this.nSplitter2 = new Nevron.UI.WinForm.Controls.NSplitter();
      this.tsChart = new TSChart();
      this.nSplitter1 = new Nevron.UI.WinForm.Controls.NSplitter();
      this.richTB = new System.Windows.Forms.RichTextBox();
      this.siView = new SIView();
      this.SuspendLayout();
      //
      // nSplitter2
      //
      this.nSplitter2.Location = new System.Drawing.Point(238, 249);
      this.nSplitter2.MinimumSize = new System.Drawing.Size(5, 34);
      this.nSplitter2.Name = "nSplitter2";
      this.nSplitter2.Size = new System.Drawing.Size(5, 87);
      this.nSplitter2.TabIndex = 10;
      this.nSplitter2.TabStop = false;
      this.nSplitter2.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.nSplitter2_SplitterMoved);
      //
      // tsChart
      //
      this.tsChart.AllowDrop = true;
      this.tsChart.ColorScheme = new System.Drawing.Color[] {
        System.Drawing.Color.Black,
        System.Drawing.Color.Blue,
        System.Drawing.Color.Red,
        System.Drawing.Color.Green,
        System.Drawing.Color.Gray,
        System.Drawing.Color.LightBlue,
        System.Drawing.Color.Orange,
        System.Drawing.Color.LightGreen};
      this.tsChart.Dock = System.Windows.Forms.DockStyle.Left;
      this.tsChart.Location = new System.Drawing.Point(0, 249);
      this.tsChart.Name = "tsChart";
      this.tsChart.ShowLegend = false;
      this.tsChart.Size = new System.Drawing.Size(238, 87);
      this.tsChart.TabIndex = 9;
      this.tsChart.ToolWindowLayout = false;
      this.tsChart.TSToolTip = TSToolTipType.None;
      this.tsChart.UpdateMode = TSUpdateMode.Replace;
      //
      // nSplitter1
      //
      this.nSplitter1.Dock = System.Windows.Forms.DockStyle.Top;
      this.nSplitter1.Location = new System.Drawing.Point(0, 244);
      this.nSplitter1.MinimumSize = new System.Drawing.Size(34, 5);
      this.nSplitter1.Name = "nSplitter1";
      this.nSplitter1.Size = new System.Drawing.Size(496, 5);
      this.nSplitter1.TabIndex = 7;
      this.nSplitter1.TabStop = false;
      this.nSplitter1.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.nSplitter1_SplitterMoved);
      //
      // richTB
      //
      this.richTB.BackColor = System.Drawing.Color.White;
      this.richTB.Dock = System.Windows.Forms.DockStyle.Top;
      this.richTB.Location = new System.Drawing.Point(0, 0);
      this.richTB.Name = "richTB";
      this.richTB.ReadOnly = true;
      this.richTB.Size = new System.Drawing.Size(496, 244);
      this.richTB.TabIndex = 6;
      this.richTB.Text = "";
      //
      // siView
      //
      this.siView.Dock = System.Windows.Forms.DockStyle.Fill;
      this.siView.Location = new System.Drawing.Point(243, 249);
      this.siView.Name = "siView";
      this.siView.Size = new System.Drawing.Size(253, 87);
      this.siView.TabIndex = 8;
      this.siView.UseToolLayout = true;
      //
      // X13Summary
      //
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.siView);
      this.Controls.Add(this.nSplitter2);
      this.Controls.Add(this.tsChart);
      this.Controls.Add(this.nSplitter1);
      this.Controls.Add(this.richTB);
      this.Name = "X13Summary";
      this.Size = new System.Drawing.Size(496, 336);
      this.Resize += new System.EventHandler(this.X13Summary_Resize);
      this.ResumeLayout(false);
    }
  }
}
