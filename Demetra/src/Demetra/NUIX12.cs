/*
 * Wraps one X12 seasonal adjustment document in a document window and supplies its commands: lock
 * toggle, refresh of a frozen series, copy of results or specification, paste, and add to
 * workspace. One specification dialog and its command are static, so every window shares them.
 * Activate points that dialog at the document of the window activated last, and the dialog's edits
 * are written back to that document. Close detaches the window from the dialog before handing it
 * to the workspace to close.
 */
using System.Linq;
using System.Windows.Forms;
using Nevron.UI.WinForm.Controls;
using TSSAdvancedUI;
using CylaTec.SeasonalAdjustment.SAProcessing;
using CylaTec.Fmt;
using X12 = CylaTec.SeasonalAdjustment.X12;

namespace Demetra
{
	/// <summary>
	/// Document window for one X12 document, the counterpart of NUITramoSeats: lock, copy, paste
	/// and add-to-workspace commands, and one shared specification dialog pointed at the document
	/// activated last.
	/// </summary>
	internal class NUIX12 : NUIDocument, IActiveDocument, ISADocument
	{
		private X12Document m_x12Doc;
		/// <summary>
		/// Shared by all windows; null while the dialog is not open, because its FormClosed handler
		/// resets it.
		/// </summary>
		private static PrileRix.X12.X12SpecDlg g_dlg;
		/// <summary>
		/// The document the shared dialog edits; Activate sets it, and Close clears it when it
		/// belongs to the closing window.
		/// </summary>
		private static X12Document g_active;
		private static NCommand g_spec;

		NCommand m_lock, m_add, m_refresh, m_copy, m_copyspec, m_copyres, m_paste;

		private NUIX12(string txt, int idx, Control ctrl)
			: base(txt, idx, ctrl)
		{
			m_lock = new NCommand();
			m_lock.Properties.Text = "&Lock";
			m_lock.Click += delegate(object sender, CommandEventArgs e) { m_x12Doc.IsLocked = !m_x12Doc.IsLocked; };
			m_add = new NCommand();
			m_add.Properties.BeginGroup = true;
			m_add.Properties.Text = "&Add to workspace";
			m_add.Click += delegate(object sender, CommandEventArgs e) { AddToWorkspace(); };
			m_refresh = new NCommand();
			m_refresh.Properties.Text = "&Refresh";
			m_refresh.Click += delegate(object sender, CommandEventArgs e)
			{
				// Unfreeze gives a fresh series, or null when it cannot; the lock is lifted only
				// for the assignment and then restored, so the document ends in the same lock
				// state.
				CylaTec.TimeSeries.SimpleTS.Series.TS s = m_x12Doc.TS.Unfreeze();
				if (s != null)
				{
					bool locked = m_x12Doc.IsLocked;
					if (locked)
						m_x12Doc.IsLocked = false;
					m_x12Doc.TS = s;
					if (locked)
						m_x12Doc.IsLocked = true;
				}
				else
					MessageBox.Show("Unabled to refresh the document");
			};
			m_copy = new NCommand();
			m_copy.Properties.Text = "&Copy";
			m_copy.Properties.BeginGroup = true;
			m_copyspec = new NCommand();
			m_copyspec.Properties.Text = "&Current spec";
			m_copyspec.Click += delegate(object sender, CommandEventArgs e)
			{
				Clipboard.SetDataObject(new SASpecificationDataObject(m_x12Doc.Specification));
			};
			m_copyres = new NCommand();
			m_copyres.Properties.Text = "&Results";
			m_copyres.Click += delegate(object sender, CommandEventArgs e)
			{
				if (m_x12Doc.Results != null)
					Clipboard.SetDataObject(new TSCollectionDataObject(m_x12Doc.FinalSeries));
			};
			// Copy has no click handler of its own; it serves as a submenu holding the results and
			// specification entries.
			m_copy.Commands.AddRange(new NCommand[] { m_copyres, m_copyspec });
			m_paste = new NCommand();
			m_paste.Properties.Text = "&Paste";
			m_paste.Click += delegate(object sender, CommandEventArgs e) { Paste(); };
		}

		static NUIX12()
		{
			// Created once for the type and returned by every window's GetCommands, so a click
			// acts on g_active rather than on the window whose menu shows it.
			g_spec = new NCommand();
			g_spec.Properties.Text = "Specification";
			g_spec.Click += delegate(object sender, CommandEventArgs e) { showSpec(); };
		}

		private void Paste()
		{
			IDataObject clip = Clipboard.GetDataObject();
			// The clipboard is read first as a specification and only then as a series, so data
			// that decodes as both sets the specification.
			X12.Specification s = SASpecificationDataObject.Decode(clip) as X12.Specification;
			if (s != null)
				m_x12Doc.Specification = s;
			else
			{
				CylaTec.TimeSeries.SimpleTS.Series.TS ts = TSCollectionFormatters.Instance.CreateTS(clip);
				if (ts != null)
					m_x12Doc.TS = ts;
				else
					MessageBox.Show("Unabled to paste data");
			}
		}

		/// <summary>
		/// Uses name when given, else the document's own name; sized as the TRAMO-SEATS windows.
		/// </summary>
		public static NUIX12 Create(string name, X12Document x12doc)
		{
			// The results panel starts with the results that the user settings list as disabled by
			// default.
			X12UI doc = new X12UI(Demetra.Properties.Settings.Default.DefaultDisabledResults.m_DefaultDisabledResultsX12.ToList());
			doc.Document = x12doc;
			doc.Dock = DockStyle.Fill;
			NUIX12 ui = new NUIX12(name ?? x12doc.Name, -1, doc);
			// Placed at the next position given by the main form, 800 by 500 pixels.
			ui.PrefferedBounds = new System.Drawing.Rectangle(Form1.Current().NextPoint(), new System.Drawing.Size(800, 500));
			ui.m_x12Doc = x12doc;
			return ui;
		}

		/// <summary>
		/// Asks for a specification and opens a new document with it; null when cancelled.
		/// </summary>
		public static NUIX12 New()
		{
			FormSpecSelection dlg = new FormSpecSelection();
			dlg.Method = SAMethod.X12;
			// The selection dialog starts from the default X12 specification when one is set.
			if (X12.Specification.Default != null)
				dlg.Specification = X12.Specification.Default;
			dlg.SetContext(Demetra.WorkspaceFactory.ActiveWorkspace.Context);
			if (dlg.ShowDialog() != DialogResult.OK)
				return null;
			X12Document doc = new X12Document();
			doc.Specification = (X12.Specification)dlg.Specification;
			doc.Name = WorkspaceFactory.ActiveWorkspace.X12Documents.GetNextName();
			return Create(doc.Name, doc);
		}

		public X12Document Document
		{
			get { return m_x12Doc; }
		}

		CylaTec.TimeSeries.SimpleTS.Series.ITSDocument ISADocument.Document
		{
			get { return m_x12Doc; }
		}

		public void AddToWorkspace()
		{
			// Adds a workspace item that points back to this window, announces it to the
			// workspace, then locks the document.
			WKSX12Doc wsi = new WKSX12Doc(WorkspaceFactory.ActiveWorkspace, m_x12Doc, m_x12Doc.Name);
			wsi.Document = this;
			string newname;
			WorkspaceFactory.ActiveWorkspace.X12Documents.Add(wsi, out newname);
			WorkspaceFactory.ActiveWorkspace.Notify(wsi, WKSElementEvent.New);
			m_x12Doc.IsLocked = true;
		}

		public void Close()
		{
			// Only the active document owns the shared dialog, so closing any other window leaves
			// the dialog open.
			if (g_active == m_x12Doc)
			{
				if (g_dlg != null)
					g_dlg.Close();
				g_active = null;
			}
			m_x12Doc = null;
			WorkspaceFactory.ActiveWorkspace.CloseDocument(this);
		}

		public void Activate()
		{
			// The dialog is reloaded only when the active document changes; if it is open, it then
			// shows this document and is raised.
			if (g_active != m_x12Doc)
			{
				g_active = m_x12Doc;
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

		private static void showSpec()
		{
			// Does nothing until some window has been activated.
			if (g_active == null)
				return;
			if (g_dlg == null)
			{
				// Created with no specification and owned by the main window; the Set call below
				// loads the active document into it.
				g_dlg = new PrileRix.X12.X12SpecDlg(null);
				g_dlg.Show(NUIManager.MainWindow);
				g_dlg.Changed += delegate(X12.Specification nspec)
				{
					if (g_active != null)
						g_active.Specification = nspec;
				};
				g_dlg.FormClosed += delegate(object o, FormClosedEventArgs ef) { g_dlg = null; };
			}
			// The series domain is passed only when the document has data.
			if (g_active.TS != null && g_active.TS.TSData != null)
				g_dlg.Set(g_active.Specification, g_active.TS.TSData.Domain);
			else
				g_dlg.Set(g_active.Specification);
			g_dlg.Text = "Specifications - " + g_active.Name;
		}

		public NCommand[] GetCommands()
		{
			m_lock.Checked = m_x12Doc.IsLocked;
			// Add is disabled once this window is in the workspace list; Refresh is enabled only
			// for a frozen series.
			if (WorkspaceFactory.ActiveWorkspace.X12Documents.Contains(this))
				m_add.Enabled = false;
			m_refresh.Enabled = m_x12Doc.TS != null && m_x12Doc.TS.IsFrozen;
			return new NCommand[] { g_spec, m_copy, m_paste, m_lock, m_add, m_refresh };
		}
	}
}
