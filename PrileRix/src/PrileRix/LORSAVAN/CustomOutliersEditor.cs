/*
 * Edits a list of outlier definitions in a dialog, with a list box of their texts beside a
 * property grid. The list field is the shared state: FillList rebuilds the list box from it in
 * order, so list index and list-box index stay equal. The grid gets a fresh OutlierProperties
 * wrapped around the selected definition, so grid edits change that definition in place, and only
 * its list-box text is refreshed afterwards. Add and Remove change the list and then rebuild and
 * reselect.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Regression;

namespace PrileRix.LORSAVAN
{
  /// <summary>
  /// Dialog editing a list of outliers when no series domain is known: each outlier is a type, a
  /// year and a period of a series of the given frequency. Outliers holds the list; it is filled
  /// before the dialog is shown and read after OK.
  /// </summary>
  public class CustomOutliersEditor : Form
  {
    /// <summary>
    /// Frequency of the periods given to newly added outliers.
    /// </summary>
    private readonly int m_freq;
    private readonly List<OutlierDefinition> m_outliers = new List<OutlierDefinition>();
    private ListBox m_list;
    private PropertyGrid m_grid;
    private Button m_add, m_remove, m_ok, m_cancel;

    public CustomOutliersEditor(int freq)
    {
      m_freq = freq;
      InitializeComponent();
    }

    public List<OutlierDefinition> Outliers
    {
      get { return m_outliers; }
    }

    /// <summary>
    /// Adds an additive outlier in the first period of the current year.
    /// </summary>
    private OutlierDefinition AddOutlier()
    {
      // The new entry is selected by FillList, so the grid shows it at once for editing.
      OutlierDefinition od = new OutlierDefinition(new TSPeriod(m_freq, DateTime.Today.Year, 0), OutlierType.AO);
      m_outliers.Add(od);
      FillList(m_outliers.Count - 1);
      return od;
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      // Shows the first entry of a list filled before the dialog opens; -1 for an empty list
      // leaves the grid empty.
      FillList(m_outliers.Count > 0 ? 0 : -1);
    }

    private void InitializeComponent()
    {
      m_list = new ListBox();
      m_grid = new PropertyGrid();
      m_add = new Button();
      m_remove = new Button();
      m_ok = new Button();
      m_cancel = new Button();
      SuspendLayout();

      m_list.Location = new Point(8, 8);
      m_list.Size = new Size(160, 220);
      m_list.IntegralHeight = false;
      m_list.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
      m_list.SelectedIndexChanged += new EventHandler(m_list_SelectedIndexChanged);

      m_grid.Location = new Point(176, 8);
      m_grid.Size = new Size(240, 252);
      m_grid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      m_grid.ToolbarVisible = false;
      m_grid.HelpVisible = false;
      m_grid.PropertySort = PropertySort.NoSort;
      m_grid.PropertyValueChanged += new PropertyValueChangedEventHandler(m_grid_PropertyValueChanged);

      m_add.Text = "&Add";
      m_add.Location = new Point(8, 236);
      m_add.Size = new Size(76, 24);
      m_add.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
      m_add.Click += new EventHandler(m_add_Click);

      m_remove.Text = "&Remove";
      m_remove.Location = new Point(92, 236);
      m_remove.Size = new Size(76, 24);
      m_remove.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
      m_remove.Click += new EventHandler(m_remove_Click);

      m_ok.Text = "OK";
      m_ok.DialogResult = DialogResult.OK;
      m_ok.Location = new Point(260, 270);
      m_ok.Size = new Size(75, 24);
      m_ok.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

      m_cancel.Text = "Cancel";
      m_cancel.DialogResult = DialogResult.Cancel;
      m_cancel.Location = new Point(341, 270);
      m_cancel.Size = new Size(75, 24);
      m_cancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

      AcceptButton = m_ok;
      CancelButton = m_cancel;
      ClientSize = new Size(424, 302);
      Controls.Add(m_list);
      Controls.Add(m_grid);
      Controls.Add(m_add);
      Controls.Add(m_remove);
      Controls.Add(m_ok);
      Controls.Add(m_cancel);
      MinimizeBox = false;
      MaximizeBox = false;
      ShowInTaskbar = false;
      StartPosition = FormStartPosition.CenterParent;
      Text = "Outliers";
      ResumeLayout(false);
    }

    private void FillList(int selection)
    {
      m_list.BeginUpdate();
      m_list.Items.Clear();
      foreach (OutlierDefinition od in m_outliers)
        m_list.Items.Add(od.ToString());
      m_list.EndUpdate();
      m_list.SelectedIndex = selection;
      // The grid is set directly as well, rather than through the selection event alone, so a
      // selection of -1 also clears it.
      m_grid.SelectedObject = selection >= 0 ? new OutlierProperties(m_outliers[selection]) : null;
    }

    private void m_list_SelectedIndexChanged(object sender, EventArgs e)
    {
      int sel = m_list.SelectedIndex;
      m_grid.SelectedObject = sel >= 0 ? new OutlierProperties(m_outliers[sel]) : null;
    }

    private void m_grid_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
    {
      int sel = m_list.SelectedIndex;
      if (sel >= 0)
        m_list.Items[sel] = m_outliers[sel].ToString();
    }

    private void m_add_Click(object sender, EventArgs e)
    {
      AddOutlier();
    }

    private void m_remove_Click(object sender, EventArgs e)
    {
      int sel = m_list.SelectedIndex;
      if (sel < 0)
        return;
      m_outliers.RemoveAt(sel);
      // Selects the entry now at the removed index, or the new last one: with 3 entries, removing
      // index 2 selects min(2, 1) = 1; removing the only entry gives min(0, -1) = -1 and an empty
      // grid.
      FillList(Math.Min(sel, m_outliers.Count - 1));
    }
  }

  /// <summary>
  /// Dialog picking outliers on the periods of a series domain (see <see cref="OutliersPicker"/>):
  /// a click on a period sets or clears an outlier of the active type (context menu).
  /// </summary>
  public class CustomOutliersEditor2 : Form
  {
    /// <summary>
    /// The picker holds the domain and the outliers; Outliers reads them straight from it.
    /// </summary>
    private OutliersPicker m_picker;
    private Button m_ok, m_cancel;

    public CustomOutliersEditor2()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Outliers outside the domain are dropped.
    /// </summary>
    public void Set(TSDomain domain, OutlierDefinition[] outliers)
    {
      // Must be called before the dialog is shown, since the picker has nothing to display until
      // then.
      m_picker.Set(domain, outliers);
    }

    public IList<OutlierDefinition> Outliers
    {
      get { return m_picker.Outliers; }
    }

    private void InitializeComponent()
    {
      m_picker = new OutliersPicker();
      m_ok = new Button();
      m_cancel = new Button();
      SuspendLayout();

      m_picker.Location = new Point(8, 8);
      m_picker.Size = new Size(480, 300);
      m_picker.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

      m_ok.Text = "OK";
      m_ok.DialogResult = DialogResult.OK;
      m_ok.Location = new Point(332, 318);
      m_ok.Size = new Size(75, 24);
      m_ok.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

      m_cancel.Text = "Cancel";
      m_cancel.DialogResult = DialogResult.Cancel;
      m_cancel.Location = new Point(413, 318);
      m_cancel.Size = new Size(75, 24);
      m_cancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

      AcceptButton = m_ok;
      CancelButton = m_cancel;
      ClientSize = new Size(496, 350);
      Controls.Add(m_picker);
      Controls.Add(m_ok);
      Controls.Add(m_cancel);
      MinimizeBox = false;
      MaximizeBox = false;
      ShowInTaskbar = false;
      StartPosition = FormStartPosition.CenterParent;
      Text = "Outliers (right click: type)";
      ResumeLayout(false);
    }
  }
}
