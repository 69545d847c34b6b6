/*
 * Wraps a TramoSeats document in a UI document window and supplies its menu commands. Each
 * instance builds its own commands for locking, adding to the workspace, refreshing a frozen
 * series, and copying or pasting through the clipboard. GetCommands syncs their checked and
 * enabled state with the document before returning them. One specification dialog and one
 * "Specification" menu are static and shared by all instances: Activate records which document is
 * current in g_active, showSpec fills the dialog from that document, and edits made in the dialog
 * are written back to it. Create wraps an existing document, while New first asks the user for a
 * specification.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Nevron.UI.WinForm.Controls;
using System.Windows.Forms;
using TSSAdvancedUI;
using CylaTec.SeasonalAdjustment.SAProcessing;
using CylaTec.SeasonalAdjustment.TramoSeats;
using CylaTec.Fmt;
using TramoSeats = CylaTec.SeasonalAdjustment.TramoSeats;

namespace Demetra
{
	internal class NUITramoSeats : NUIDocument, IActiveDocument, ISADocument
	{
		private TramoSeatsDocument m_trsDoc;
		/// <summary>
		/// Single specification dialog shared by every instance; it is null while closed and is
		/// recreated on demand by showSpec.
		/// </summary>
		private static PrileRix.TramoSeats.TramoSeatsSpecDlg g_dlg;
		/// <summary>
		/// Document the shared dialog currently edits; it is set by Activate and cleared by Close
		/// when that document goes away.
		/// </summary>
		private static TramoSeatsDocument g_active;
		/// <summary>
		/// Chooses what showSpec displays: false shows the document's current spec, true shows a
		/// spec rebuilt from its results.
		/// </summary>
		private static bool g_rsltSpec = false;

		private NUITramoSeats(string txt, int idx, Control ctrl)
			: base(txt, idx, ctrl)
		{
			m_lock = new NCommand();
			m_lock.Properties.Text = "&Lock";
			m_lock.Click += delegate(object sender, Nevron.UI.WinForm.Controls.CommandEventArgs e) { m_trsDoc.IsLocked = !m_trsDoc.IsLocked; };
			m_add = new NCommand();
			m_add.Properties.BeginGroup = true;
			m_add.Properties.Text = "&Add to workspace";
			m_add.Click += new CommandEventHandler(AddToWorkspace);
			// add refresh command for freezed document
			m_refresh = new NCommand();
			m_refresh.Properties.Text = "&Refresh";
			// Asks the series for an unfrozen copy; a locked document is unlocked only around the
			// assignment and then locked again, so refreshing does not change its lock state.
			m_refresh.Click+=delegate(object sender, CommandEventArgs e)
			{
				CylaTec.TimeSeries.SimpleTS.Series.TS s = m_trsDoc.TS.Unfreeze();
				if (s != null)
				{
					bool locked = m_trsDoc.IsLocked;
					if (locked)
						m_trsDoc.IsLocked = false;
					m_trsDoc.TS = s;
					if (locked)
						m_trsDoc.IsLocked = true;
				}
				else
					MessageBox.Show("Unabled to refresh the document");
			};
			// Copy command
			m_copy = new NCommand();
			m_copy.Properties.Text = "&Copy";
			m_copy.Properties.BeginGroup = true;
			m_copyall = new NCommand();
			m_copyall.Properties.Text = "&Processing";
			m_copyall.Click += delegate(object sender, CommandEventArgs e) { CopyProcessing(); };
			m_copycspec = new NCommand();
			m_copycspec.Properties.BeginGroup = true;
			m_copycspec.Properties.Text = "&Current spec";
			m_copycspec.Click += delegate(object sender, CommandEventArgs e) { CopyCSpec(); };
			m_copyrspec = new NCommand();
			m_copyrspec.Properties.Text = "Result &spec";
			m_copyrspec.Click += delegate(object sender, CommandEventArgs e) { CopyRSpec(); };
			m_copyres = new NCommand();
			m_copyres.Properties.Text = "&Results";
			m_copyres.Click += delegate(object sender, CommandEventArgs e) { CopyResults(); };
			// Paste command
			m_paste = new NCommand();
			m_paste.Properties.Text = "&Paste";
			m_paste.Click += delegate(object sender, CommandEventArgs e) { Paste(); };
			// Copy is a submenu; its four sub-commands are attached here, while Copy itself has no
			// click handler.
			m_copy.Commands.AddRange(new NCommand[] { m_copyres, m_copyall, m_copycspec, m_copyrspec });
		}

		NCommand m_lock;
		NCommand m_add;
		NCommand m_refresh;
		NCommand m_copy, m_copyall, m_copycspec, m_copyrspec, m_copyres, m_paste;

		/// <summary>
		/// Tries clipboard formats in order: a processing holding exactly one TramoSeats item,
		/// which sets series, spec and freshly computed results together; then a bare
		/// specification; then a time series. A message is shown only when all three fail.
		/// </summary>
		private void Paste()
		{
			IDataObject clip = Clipboard.GetDataObject();
			CylaTec.SeasonalAdjustment.SAProcessing.SAProcessing p = SAProcessingDataObject.Decode(clip);
			if (p != null && p.Count == 1 && p[0].EstimationSpecification is TramoSeats.Specification)
				m_trsDoc.Set(p[0].Series, (TramoSeats.Specification)p[0].EstimationSpecification, p[0].Process() as CylaTec.SeasonalAdjustment.TramoSeats.TramoSeatsResults);
			else
			{
				TramoSeats.Specification s = SASpecificationDataObject.Decode(clip) as TramoSeats.Specification;
				if (s != null)
					m_trsDoc.Specification = s;
				else
				{
					CylaTec.TimeSeries.SimpleTS.Series.TS ts = TSCollectionFormatters.Instance.CreateTS(clip);
					if (ts != null)
						m_trsDoc.TS = ts;
					else
						MessageBox.Show("Unabled to paste data");
				}
			}
		}

		/// <summary>
		/// Copies only the final series, and does nothing until results exist.
		/// </summary>
		private void CopyResults()
		{
			if (m_trsDoc.Results == null)
				return;
			TSCollectionDataObject tsdo = new TSCollectionDataObject(m_trsDoc.FinalSeries);
			Clipboard.SetDataObject(tsdo);
		}

		private void CopyCSpec()
		{
			SASpecificationDataObject sdo = new SASpecificationDataObject(m_trsDoc.Specification);
			Clipboard.SetDataObject(sdo);
		}
		
		/// <summary>
		/// Builds the spec implied by the results by updating the current spec with the RegArima
		/// model from preprocessing; this needs results, so it does nothing without them.
		/// </summary>
		private void CopyRSpec()
		{
			if (m_trsDoc.Results == null)
				return;
			TramoSeats.Specification spec = m_trsDoc.Specification;
			Monitor monitor = new Monitor();
			TramoSeats.Specification rslt = monitor.Update(spec, m_trsDoc.Results.PreProcessing.RegArima);
			SASpecificationDataObject sdo = new SASpecificationDataObject(rslt);
			Clipboard.SetDataObject(sdo);
		}

		/// <summary>
		/// Packs the current spec and series into a one-item processing so that Paste can restore
		/// both; it does nothing when there is no series.
		/// </summary>
		private void CopyProcessing()
		{
			if (m_trsDoc.TS == null)
				return;
			CylaTec.SeasonalAdjustment.SAProcessing.SAProcessing sap = new CylaTec.SeasonalAdjustment.SAProcessing.SAProcessing();
			sap.AddRange(m_trsDoc.Specification, new CylaTec.TimeSeries.SimpleTS.Series.TS[] { m_trsDoc.TS });
			SAProcessingDataObject sapdo = new SAProcessingDataObject(sap);
			Clipboard.SetDataObject(sapdo);
		}

		/// <summary>
		/// The window title falls back to the document's own name when name is null; the window
		/// opens 800 by 500 at the main form's next cascade point.
		/// </summary>
		public static NUITramoSeats Create(string name, TramoSeatsDocument trsdoc)
		{
			TramoSeatsUI doc = new TramoSeatsUI(Demetra.Properties.Settings.Default.DefaultDisabledResults.m_DefaultDisabledResultsTramo.ToList());
			doc.Document = trsdoc;
			doc.Dock = DockStyle.Fill;
			NUITramoSeats ui = new NUITramoSeats(name ?? trsdoc.Name, -1, doc);
			ui.PrefferedBounds = new System.Drawing.Rectangle(Form1.Current().NextPoint(), new System.Drawing.Size(800, 500));
			ui.m_trsDoc = trsdoc;
			return ui;
		}

		/// <summary>
		/// Returns null if the user cancels. The dialog starts from the default TramoSeats spec
		/// when one exists, and the new document takes the workspace's next free TramoSeats name.
		/// </summary>
		public static NUITramoSeats New()
		{
			FormSpecSelection dlg = new FormSpecSelection();
			dlg.Method=SAMethod.TramoSeats;
			if (TramoSeats.Specification.Default != null)
				dlg.Specification = TramoSeats.Specification.Default;
			dlg.SetContext(Demetra.WorkspaceFactory.ActiveWorkspace.Context);
			if (dlg.ShowDialog() == DialogResult.OK)
			{
				TramoSeatsDocument doc = new TramoSeatsDocument();
				doc.Specification = (TramoSeats.Specification)dlg.Specification;
				doc.Name = WorkspaceFactory.ActiveWorkspace.TramoSeatsDocuments.GetNextName();
				TramoSeatsUI tui = new TramoSeatsUI(Demetra.Properties.Settings.Default.DefaultDisabledResults.m_DefaultDisabledResultsTramo.ToList());
				tui.Document = doc;
				tui.Dock = DockStyle.Fill;
				NUITramoSeats ui = new NUITramoSeats(doc.Name, -1, tui);
				ui.PrefferedBounds = new System.Drawing.Rectangle(Form1.Current().NextPoint(), new System.Drawing.Size(800, 500));
				ui.m_trsDoc = doc;

				return ui;
			}
			return null;
		}

		public TramoSeatsDocument Document
		{
			get { return m_trsDoc; }
		}

		/// <summary>
		/// If this document owns the shared dialog, the dialog is closed and g_active cleared
		/// before the reference is dropped, so the dialog cannot keep editing a closed document.
		/// </summary>
		public void Close()
		{
			if (g_active == m_trsDoc)
			{
				if (g_dlg != null)
					g_dlg.Close();
				g_active = null;
			}
			m_trsDoc = null;
			Workspace ws = WorkspaceFactory.ActiveWorkspace;
			ws.CloseDocument(this);
		}

		/// <summary>
		/// Retargets the shared dialog only when the active document actually changes; it refreshes
		/// the dialog when it is open but never opens it.
		/// </summary>
		public void Activate()
		{
			if (g_active != m_trsDoc)
			{
				g_active = m_trsDoc;
				if (g_dlg != null)
				{
					showSpec();
					g_dlg.BringToFront();
				}				
			}
		}

		public void UpdateCommands()
		{
		}

		/// <summary>
		/// Builds the shared "Specification" menu once per type; its two items differ only in the
		/// mode they set before calling showSpec.
		/// </summary>
		static NUITramoSeats()
		{
			g_spec = new NCommand();
			g_spec.Properties.Text = "Current specification";
			g_spec.Click += delegate(object sender, CommandEventArgs e)
			{
				g_rsltSpec = false;
				showSpec();
			};
			g_rspec = new NCommand();
			g_rspec.Properties.Text = "Specification from result";
			g_rspec.Click += delegate(object sender, CommandEventArgs e)
			{
				g_rsltSpec = true;
				showSpec();
			};
			g_allspecs = new NCommand();
			g_allspecs.Properties.Text = "Specification";
			g_allspecs.Commands.Add(g_spec);
			g_allspecs.Commands.Add(g_rspec);
		}

		/// <summary>
		/// Registers the document in the active workspace, notifies listeners that it is new, and
		/// then locks it.
		/// </summary>
		public void AddToWorkspace()
		{
			WKSTramoSeatsDoc wsi = new WKSTramoSeatsDoc(WorkspaceFactory.ActiveWorkspace, m_trsDoc, m_trsDoc.Name);
			wsi.Document = this;

			string newname;
			WorkspaceFactory.ActiveWorkspace.TramoSeatsDocuments.Add(wsi, out newname);
			WorkspaceFactory.ActiveWorkspace.Notify(wsi, WKSElementEvent.New);
			m_trsDoc.IsLocked = true;
		}

		private void AddToWorkspace(object sender, CommandEventArgs e)
		{
			AddToWorkspace();
		}

		private static void showRSpec(object sender, CommandEventArgs e)
		{
			g_rsltSpec = true;
			showSpec();
		}

		private static void showSpec(object sender, CommandEventArgs e)
		{
			g_rsltSpec = false;
			showSpec();
		}

		private static NCommand g_allspecs, g_spec, g_rspec;

		/// <summary>
		/// Creates the dialog lazily, owned by the main window. Its Changed handler writes the
		/// edited spec to g_active and, in result mode, also locks that document. FormClosed resets
		/// g_dlg so the next call builds a fresh dialog.
		/// </summary>
		private static void showSpec()
		{
			if (g_dlg == null)
			{
				g_dlg = new PrileRix.TramoSeats.TramoSeatsSpecDlg(null);
				g_dlg.Show(Nevron.UI.WinForm.Controls.NUIManager.MainWindow);
				g_dlg.Changed += delegate(TramoSeats.Specification nspec)
				{
					if (g_active != null)
						g_active.Specification = nspec;
					if (g_rsltSpec)
						g_active.IsLocked = true;
				};
				g_dlg.FormClosed += delegate(System.Object o, FormClosedEventArgs ef)
				{
					g_dlg = null;
				};
			}
			// Result mode applies only when results exist; otherwise the current spec is shown
			// even if g_rsltSpec is true.
			if (g_rsltSpec && g_active.Results != null)
			{
				TramoSeats.Specification csp = g_active.Specification;
				TramoSeats.Monitor mon = new TramoSeats.Monitor();
				TramoSeats.Specification spec = mon.Update(csp, g_active.Results.PreProcessing.RegArima);
				// The results-derived spec is turned into a new spec with the Fixed estimation
				// policy before it is shown.
				spec = mon.NewSpecification(csp, spec, null,
					CylaTec.SeasonalAdjustment.EstimationPolicyType.Fixed);
				g_dlg.Set(spec, g_active.TS.TSData.Domain);
				g_dlg.Text = "Results Spec - " + g_active.Name;
			}
			else
			{
				// The series domain is passed along only when the series and its data are present;
				// otherwise the dialog gets the spec alone.
				if (g_active.TS != null && g_active.TS.TSData != null)
					g_dlg.Set(g_active.Specification, g_active.TS.TSData.Domain);
				else
					g_dlg.Set(g_active.Specification);
				g_dlg.Text = "Specifications - " + g_active.Name;
			}
		}

		CylaTec.TimeSeries.SimpleTS.Series.ITSDocument ISADocument.Document
		{
			get { return m_trsDoc; }
		}

		/// <summary>
		/// Refreshes command state on each call. Lock is checked to mirror IsLocked, Add is
		/// disabled once the window is in the workspace list, Refresh is enabled only for a frozen
		/// series, and the shared result-spec item is enabled only when results exist.
		/// </summary>
		public NCommand [] GetCommands()
		{
			m_lock.Checked = m_trsDoc.IsLocked;
			if (WorkspaceFactory.ActiveWorkspace.TramoSeatsDocuments.Contains(this))
				m_add.Enabled = false;
			if (m_trsDoc.TS != null && m_trsDoc.TS.IsFrozen)
				m_refresh.Enabled = true;
			else
				m_refresh.Enabled = false;
			if (m_trsDoc.Results == null)
				g_rspec.Enabled = false;
			else
				g_rspec.Enabled = true;
			return new NCommand[] { g_allspecs, m_copy, m_paste, m_lock, m_add, m_refresh };
		}
	}
}
