/*
 * Shows a data set as autocorrelations and partial autocorrelations stacked in a left panel,
 * beside a distribution view that fills the rest. SetData feeds all three views, and Reset clears
 * them. The splitter handlers store splitter positions as fractions, which the Resize handler
 * reapplies so the layout keeps its proportions.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace TSSAdvancedUI
{
	public class ResDistribution : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel panel1;
		private LORVOTRA.DistributionView distributionView;
		private Nevron.UI.WinForm.Controls.NSplitter nSplitter2;
		private LORVOTRA.ACView acView;
		private Nevron.UI.WinForm.Controls.NSplitter nSplitter1;
		private LORVOTRA.ACView pacView;

		public ResDistribution()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

		}

		public void SetData ( string name, int freq, CylaTec.Data.IDataSet data )
		{
			// The lag count is three times the frequency, with a floor of six: freq 12 gives 36,
			// and freq 1 or 0 gives 6. The lengths change even when data is null.
			acView.Length     = Math.Max ( 6, 3*freq );
			pacView.Length     = Math.Max ( 6, 3*freq );

			if ( data != null )
			{				
				// One correlation object feeds both views; they differ only by the Kind set in the
				// designer code.
				CylaTec.Stats.AutoCorrelations ac = new CylaTec.Stats.AutoCorrelations ( data );

				acView.SetData ( ac );
				pacView.SetData ( ac );

				distributionView.Distribution = new CylaTec.DStats.Normal ( );
				distributionView.SetData ( data );
			}
		}

		/// <summary>
		/// Width fraction of the left panel and height fraction of the top view, both starting at
		/// one half.
		/// </summary>
		double m_s1 = .5, m_s2 = .5;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Clears the three views but keeps their lengths and the splitter fractions.
		/// </summary>
		public void Reset()
		{
			acView.Reset();
			pacView.Reset();
			distributionView.Reset();
		}

		private void nSplitter2_SplitterMoved(object sender, System.Windows.Forms.SplitterEventArgs e)
		{

            // The double local makes the division fractional: a splitter at Y 159 in a 315-high
            // control gives about 0.505.
            double height   = this.Size.Height;

            m_s2 = nSplitter2.Location.Y / height;

		}

        private void nSplitter1_SplitterMoved(object sender, System.Windows.Forms.SplitterEventArgs e)
        {

            double width   = this.Size.Width;

            m_s1 = nSplitter1.Location.X / width;

        }

        private void ResDistribution_Resize(object sender, System.EventArgs e)
        {

            double height, width;
            Size asize = this.Size;
            
			height = asize.Height;
            width = this.Size.Width;

            // Only one dimension is changed on each control. At width 448 and m_s1 0.5, the panel
            // gets 224 pixels, and the Fill-docked partial view takes what the top view leaves.
            panel1.SetBounds ( 0, 0, (int)(width*m_s1), 0, BoundsSpecified.Width );
            acView.SetBounds ( 0, 0, 0, (int)(height*m_s2), BoundsSpecified.Height );

       }

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.panel1 = new System.Windows.Forms.Panel();
			this.distributionView = new LORVOTRA.DistributionView();
			this.acView = new LORVOTRA.ACView();
			this.nSplitter1 = new Nevron.UI.WinForm.Controls.NSplitter();
			this.nSplitter2 = new Nevron.UI.WinForm.Controls.NSplitter();
			this.pacView = new LORVOTRA.ACView();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.pacView);
			this.panel1.Controls.Add(this.nSplitter2);
			this.panel1.Controls.Add(this.acView);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Left;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(235, 315);
			this.panel1.TabIndex = 0;
			// 
			// distributionView
			// 
			this.distributionView.AdjustDistribution = true;
			this.distributionView.Distribution = null;
			this.distributionView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.distributionView.HCount = 0;
			this.distributionView.LBound = 0D;
			this.distributionView.Location = new System.Drawing.Point(240, 0);
			this.distributionView.Name = "distributionView";
			this.distributionView.RBound = 0D;
			this.distributionView.Size = new System.Drawing.Size(208, 315);
			this.distributionView.TabIndex = 1;
			// 
			// acView
			// 
			this.acView.BackColor = System.Drawing.SystemColors.Window;
			this.acView.Dock = System.Windows.Forms.DockStyle.Top;
			this.acView.Kind = LORVOTRA.ACView.ACKind.Normal;
			this.acView.Length = 36;
			this.acView.Location = new System.Drawing.Point(0, 0);
			this.acView.MeanCorrection = false;
			this.acView.Name = "acView";
			this.acView.Size = new System.Drawing.Size(235, 159);
			this.acView.TabIndex = 1;
			// 
			// nSplitter1
			// 
			this.nSplitter1.Location = new System.Drawing.Point(235, 0);
			this.nSplitter1.MinimumSize = new System.Drawing.Size(5, 34);
			this.nSplitter1.Name = "nSplitter1";
			this.nSplitter1.Size = new System.Drawing.Size(5, 315);
			this.nSplitter1.TabIndex = 2;
			this.nSplitter1.TabStop = false;
			this.nSplitter1.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.nSplitter1_SplitterMoved);
			// 
			// nSplitter2
			// 
			this.nSplitter2.Dock = System.Windows.Forms.DockStyle.Top;
			this.nSplitter2.Location = new System.Drawing.Point(0, 159);
			this.nSplitter2.MinimumSize = new System.Drawing.Size(34, 5);
			this.nSplitter2.Name = "nSplitter2";
			this.nSplitter2.Size = new System.Drawing.Size(235, 5);
			this.nSplitter2.TabIndex = 2;
			this.nSplitter2.TabStop = false;
			this.nSplitter2.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.nSplitter2_SplitterMoved);
			// 
			// pacView
			// 
			this.pacView.BackColor = System.Drawing.SystemColors.Window;
			this.pacView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pacView.Kind = LORVOTRA.ACView.ACKind.Partial;
			this.pacView.Length = 36;
			this.pacView.Location = new System.Drawing.Point(0, 164);
			this.pacView.MeanCorrection = false;
			this.pacView.Name = "pacView";
			this.pacView.Size = new System.Drawing.Size(235, 151);
			this.pacView.TabIndex = 3;
			// 
			// ResDistribution
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.distributionView);
			this.Controls.Add(this.nSplitter1);
			this.Controls.Add(this.panel1);
			this.Name = "ResDistribution";
			this.Size = new System.Drawing.Size(448, 315);
			this.Resize += new System.EventHandler(this.ResDistribution_Resize);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

	}
}
