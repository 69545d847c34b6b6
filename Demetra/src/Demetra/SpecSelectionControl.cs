/*
 * Lets the user pick a seasonal adjustment specification for the TramoSeats or X12 method, either
 * a named one from the active workspace chosen in a combo box or a new one edited in an embedded
 * editor panel. Setting Method fills the combo from the workspace and places the matching editor
 * in panelSpec. Setting Specification should follow Method, because SetDefault searches the list
 * built for the current method. Reading Specification works out the result from the radio buttons
 * each time, and radio toggles and combo selections raise SpecChanged.
 */
#region Using directives
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Nevron.UI.WinForm.Controls;

using TSProviders;

using CylaTec;
using CylaTec.SeasonalAdjustment;
using CylaTec.SeasonalAdjustment.SAProcessing;
using CylaTec.SeasonalAdjustment.TramoSeats;
using CylaTec.SeasonalAdjustment.X12;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Regression;
using PrileRix.TramoSeats;
using PrileRix.X12;
using TramoSeats = CylaTec.SeasonalAdjustment.TramoSeats;
using X12 = CylaTec.SeasonalAdjustment.X12;
#endregion

namespace Demetra
{
	public partial class SpecSelectionControl : UserControl
	{
		#region Private Fields
		private SAMethod m_Method;
		/// <summary>
		/// Overwritten on every read of Specification; a value given to the setter only steers
		/// SetDefault.
		/// </summary>
		private ISASpecification m_Specification;
		/// <summary>
		/// Both editors are created once and kept; InitSpecControl decides which one sits in
		/// panelSpec.
		/// </summary>
		private TramoSeatsSpecUI m_TramoSeatsSpecUI = new TramoSeatsSpecUI();
		private X12SpecUI m_X12SpecUI = new X12SpecUI();
		private TSContext m_context;
		#endregion

		/// <summary>
		/// Both editors get the context, not just the one shown, so a later change of Method needs
		/// no new call.
		/// </summary>
		public void SetContext(TSContext context)
		{
			m_TramoSeatsSpecUI.SetContext(context);
			m_X12SpecUI.SetContext(context);
		}
		#region Constructors
		public SpecSelectionControl()
		{
			InitializeComponent();
			m_TramoSeatsSpecUI.Initialize(null, null);
			m_X12SpecUI.Initialize(null, null);
			// Fill docking makes the editors follow panelSpec, whose size the Resize handler sets.
			m_TramoSeatsSpecUI.Dock = DockStyle.Fill;
			m_X12SpecUI.Dock = DockStyle.Fill;
		}

		#endregion

		#region SpecChanged
		public delegate void SpecChanging();
		public event SpecChanging SpecChanged;
		#endregion

		#region private components' events

		private void nRadioButtonNewSpec_CheckedChanged(object sender, EventArgs e)
		{
			RadioCHeckedChanged();
		}

		private void nRadioButtonExistingSpec_CheckedChanged(object sender, EventArgs e)
		{
			RadioCHeckedChanged();
		}

		/// <summary>
		/// Choosing an existing spec disables both editors and enables the list; choosing new does
		/// the reverse. SpecChanged is raised in both cases.
		/// </summary>
		private void RadioCHeckedChanged()
		{
			if (nRadioButtonExistingSpec.Checked)
			{
				this.m_TramoSeatsSpecUI.Enabled = false;
				this.m_X12SpecUI.Enabled = false;
				this.specList.Enabled = true;
				// Setting SelectedIndex raises SelectedIndexChanged, so SetSpecification loads the
				// first spec into the editor before SpecChanged fires below.
				if (this.specList.SelectedIndex < 0 && specList.Items.Count > 0) specList.SelectedIndex = 0;
			}
			else
			{
				this.m_TramoSeatsSpecUI.Enabled = true;
				this.m_X12SpecUI.Enabled = true;
				this.specList.Enabled = false;
			}
			if(SpecChanged != null)
				SpecChanged();
		}

		private void nComboBoxSpecList_SelectedIndexChanged(object sender, EventArgs e)
		{
			SetSpecification();
		}
		#endregion

		#region Private Function
		/// <summary>
		/// Finds the workspace spec whose name equals the combo text and loads it into the current
		/// method's editor, so the disabled editor shows the chosen spec.
		/// </summary>
		private void SetSpecification()
		{
			
			if (Method == SAMethod.TramoSeats)
			{
                TramoSeats.Specification tspec = WorkspaceFactory.ActiveWorkspace.TramoSeatsSpecifications
                    .Where(s => s.Name == this.specList.Text).Select(s => s.Element).First();
                m_TramoSeatsSpecUI.Initialize(tspec, null);

			}
			else if (Method == SAMethod.X12)
			{
                X12.Specification xspec = WorkspaceFactory.ActiveWorkspace.X12Specifications
                    .Where(s => s.Name == this.specList.Text).Select(s => s.Element).First();
                m_X12SpecUI.Initialize(xspec, null);
			}
			if(SpecChanged != null)
				SpecChanged();
		}
		#endregion

		#region public Specification
		public ISASpecification Specification
		{
			get
			{
				// Returns null when no radio is checked, when existing is checked but the combo
				// text is empty, or when Method is neither TramoSeats nor X12.
				m_Specification = null;
                if (Method == SAMethod.TramoSeats)
				{
					if (nRadioButtonExistingSpec.Checked && specList.Text.Length != 0)
					{
                        // The selected name is looked up again in the workspace rather than read
                        // from the item's Tag.
                        m_Specification = (TramoSeats.Specification)WorkspaceFactory.ActiveWorkspace.TramoSeatsSpecifications
                            .Where(s => s.Name == this.specList.Text).Select(s => s).First().Element;
					}
					else if (nRadioButtonNewSpec.Checked)
					{
						m_Specification = m_TramoSeatsSpecUI.Specification;
					}
				}
				else if (Method == SAMethod.X12)
				{
					if (nRadioButtonExistingSpec.Checked && specList.Text.Length != 0)
					{
                        m_Specification = (X12.Specification)WorkspaceFactory.ActiveWorkspace.X12Specifications
                            .Where(s => s.Name == this.specList.Text).Select(s => s).First().Element;
					}
					else if (nRadioButtonNewSpec.Checked)
					{
						m_Specification = m_X12SpecUI.Specification;
					}
				}
				return m_Specification;
			}
			set
			{
				m_Specification = value;
				SetDefault();
			}
		}
		#endregion

		#region public Method
		public CylaTec.SeasonalAdjustment.SAProcessing.SAMethod Method
		{
			get { return m_Method; }
			set 
			{
				m_Method = value;
				InitSpecControl();
			}
		}
		#endregion

		#region set Default
		/// <summary>
		/// Compares each list item's Tag with the stored spec. A match selects that item and checks
		/// the existing button. Otherwise the new button is checked and the value is loaded into
		/// the editor.
		/// </summary>
		private void SetDefault()
		{
			bool found = false;
			if (Method == SAMethod.TramoSeats)
			{
				for (int i = 0; i < specList.Items.Count; i++)
				{
					if ((TramoSeats.Specification)specList.Items[i].Tag == m_Specification)
					{
						specList.SelectedItem = specList.Items[i];
						found = true;
						nRadioButtonExistingSpec.Checked = true;
						break;
					}
				}
				if (!found)
				{
					nRadioButtonNewSpec.Checked = true;
					m_TramoSeatsSpecUI.Initialize((TramoSeats.Specification)m_Specification, null);
				}
			}
			else if (Method == SAMethod.X12)
			{
				for (int i = 0; i < specList.Items.Count; i++)
				{
					if ((X12.Specification)specList.Items[i].Tag == m_Specification)
					{
						specList.SelectedItem = specList.Items[i];
						found = true;
						nRadioButtonExistingSpec.Checked = true;
						break;
					}
				}
				if (!found)
				{
					nRadioButtonNewSpec.Checked = true;
					m_X12SpecUI.Initialize((X12.Specification)m_Specification, null);
				}
			}
		}
		#endregion

		#region private Function for initialization
		/// <summary>
		/// Clears the panel and the list first, so a change of method leaves no stale editor or
		/// items. Tag holds each spec object so SetDefault can match against it.
		/// </summary>
		private void InitSpecControl()
		{
			
			this.panelSpec.Controls.Clear();
			
			specList.Items.Clear();
			if (Method == SAMethod.TramoSeats)
			{
				this.panelSpec.Controls.Add(m_TramoSeatsSpecUI);

                foreach (WKSTramoSeatsSpec spec in WorkspaceFactory.ActiveWorkspace.TramoSeatsSpecifications)
				{
					NListBoxItem item = new NListBoxItem(spec.Name);
					item.Tag = spec.Element;
					specList.Items.Add(item);
				}
			}
			else if (Method == SAMethod.X12)
			{
				this.panelSpec.Controls.Add(m_X12SpecUI);
                
                foreach (WKSX12Spec spec in WorkspaceFactory.ActiveWorkspace.X12Specifications)
				{
					NListBoxItem item = new NListBoxItem(spec.Name);
					item.Tag = spec.Element;
					specList.Items.Add(item);
				}
			}
			// If either button was checked, unchecking it raises CheckedChanged, so
			// RadioCHeckedChanged runs and SpecChanged can fire here.
			nRadioButtonNewSpec.Checked = false;
			nRadioButtonExistingSpec.Checked = false;

		}
		#endregion

		/// <summary>
		/// Stretches the list and panel to the right edge, and the panel to the bottom, with a 5
		/// pixel margin. At 351x258 with the panel at (97, 48), width = 351-97-5 = 249 and height =
		/// 258-48-5 = 205. Values are clamped at 0.
		/// </summary>
		private void SpecSelectionControl_Resize(object sender, EventArgs e)
		{
			Point loc = panelSpec.Location;
			int width = Math.Max(0, this.Size.Width-loc.X - 5);
			// Only the width is applied; the zero height is ignored because of
			// BoundsSpecified.Width.
			this.specList.SetBounds(0, 0, width, 0, BoundsSpecified.Width);
			this.panelSpec.SetBounds(0, 0, width, Math.Max(0, this.Size.Height - loc.Y - 5), BoundsSpecified.Size);
		}

    }
}
