namespace Demetra
{
    partial class Splash
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Splash));
            this.listBox1 = new System.Windows.Forms.ListBox();
            this.nProgressBar1 = new Nevron.UI.WinForm.Controls.NProgressBar();
            this.SuspendLayout();
            // 
            // listBox1
            // 
            this.listBox1.FormattingEnabled = true;
            this.listBox1.Location = new System.Drawing.Point(12, 52);
            this.listBox1.Name = "listBox1";
            this.listBox1.Size = new System.Drawing.Size(368, 212);
            this.listBox1.TabIndex = 0;
            // 
            // nProgressBar1
            // 
            this.nProgressBar1.Location = new System.Drawing.Point(12, 270);
            this.nProgressBar1.Name = "nProgressBar1";
            this.nProgressBar1.PaletteInheritance = Nevron.UI.WinForm.Controls.PaletteInheritance.None;
            this.nProgressBar1.Properties.ShowText = true;
            this.nProgressBar1.Properties.Step = 10;
            this.nProgressBar1.Properties.Style = Nevron.UI.WinForm.Controls.ProgressBarStyle.Continuous;
            this.nProgressBar1.Properties.Text = "LOADING";
            this.nProgressBar1.Size = new System.Drawing.Size(368, 24);
            this.nProgressBar1.TabIndex = 2;
            this.nProgressBar1.Text = "nProgressBar1";
            // 
            // Splash
            // 
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.ClientSize = new System.Drawing.Size(392, 398);
            this.Controls.Add(this.nProgressBar1);
            this.Controls.Add(this.listBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "Splash";
            this.Text = "Splash";
            this.ResumeLayout(false);
        }

        internal System.Windows.Forms.ListBox listBox1;
        internal Nevron.UI.WinForm.Controls.NProgressBar nProgressBar1;
    }
}
