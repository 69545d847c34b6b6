namespace Demetra {
	partial class LogControl {

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.logRichTextBox = new Nevron.UI.WinForm.Controls.NRichTextBox();
            this.clearButton = new Nevron.UI.WinForm.Controls.NButton();
            this.levelComboBox = new Nevron.UI.WinForm.Controls.NComboBox();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.nameComboBox = new Nevron.UI.WinForm.Controls.NComboBox();
            this.patternButton = new Nevron.UI.WinForm.Controls.NButton();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // logRichTextBox
            // 
            this.logRichTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.logRichTextBox.Location = new System.Drawing.Point(0, 28);
            this.logRichTextBox.MaxLength = 64000;
            this.logRichTextBox.Name = "logRichTextBox";
            this.logRichTextBox.ReadOnly = true;
            this.logRichTextBox.Size = new System.Drawing.Size(486, 239);
            this.logRichTextBox.TabIndex = 0;
            this.logRichTextBox.TextChanged += new System.EventHandler(this.logRichTextBox_TextChanged);
            // 
            // clearButton
            // 
            this.clearButton.AutoSize = true;
            this.clearButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.clearButton.ButtonProperties.TooltipInfo.CaptionText = "Clear";
            this.clearButton.Enabled = false;
            this.clearButton.Image = global::Demetra.Properties.Resources.cross;
            this.clearButton.Location = new System.Drawing.Point(3, 3);
            this.clearButton.Name = "clearButton";
            this.clearButton.Size = new System.Drawing.Size(22, 22);
            this.clearButton.TabIndex = 1;
            this.clearButton.Click += new System.EventHandler(this.clearButton_Click);
            // 
            // levelComboBox
            // 
            this.levelComboBox.ListProperties.ColumnOnLeft = false;
            this.levelComboBox.Location = new System.Drawing.Point(31, 3);
            this.levelComboBox.Name = "levelComboBox";
            this.levelComboBox.Size = new System.Drawing.Size(100, 22);
            this.levelComboBox.TabIndex = 2;
            this.levelComboBox.Text = "nComboBox1";
            this.levelComboBox.TooltipInfo.CaptionText = "Level Filter";
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel1.Controls.Add(this.clearButton);
            this.flowLayoutPanel1.Controls.Add(this.levelComboBox);
            this.flowLayoutPanel1.Controls.Add(this.nameComboBox);
            this.flowLayoutPanel1.Controls.Add(this.patternButton);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(486, 28);
            this.flowLayoutPanel1.TabIndex = 3;
            // 
            // nameComboBox
            // 
            this.nameComboBox.Editable = true;
            this.nameComboBox.Items.AddRange(new object[] {
            new Nevron.UI.WinForm.Controls.NListBoxItem(null, -1, false, 0, new System.Drawing.Size(0, 0))});
            this.nameComboBox.ListProperties.ColumnOnLeft = false;
            this.nameComboBox.Location = new System.Drawing.Point(137, 3);
            this.nameComboBox.Name = "nameComboBox";
            this.nameComboBox.Size = new System.Drawing.Size(225, 22);
            this.nameComboBox.TabIndex = 5;
            this.nameComboBox.TooltipInfo.CaptionText = "Name Filter";
            this.nameComboBox.TextChanged += new System.EventHandler(this.nameComboBox_TextChanged);
            this.nameComboBox.SelectedIndexChanged += new System.EventHandler(this.nameComboBox_SelectedIndexChanged);
            // 
            // patternButton
            // 
            this.patternButton.AutoSize = true;
            this.patternButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.patternButton.ButtonProperties.TooltipInfo.CaptionText = "Conversion Pattern";
            this.patternButton.Image = global::Demetra.Properties.Resources.page_white_code;
            this.patternButton.Location = new System.Drawing.Point(368, 3);
            this.patternButton.Name = "patternButton";
            this.patternButton.Size = new System.Drawing.Size(22, 22);
            this.patternButton.TabIndex = 4;
            this.patternButton.Click += new System.EventHandler(this.patternButton_Click);
            // 
            // LogControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.logRichTextBox);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Name = "LogControl";
            this.Size = new System.Drawing.Size(486, 267);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#endregion

        private Nevron.UI.WinForm.Controls.NRichTextBox logRichTextBox;
        private Nevron.UI.WinForm.Controls.NButton clearButton;
        private Nevron.UI.WinForm.Controls.NComboBox levelComboBox;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private Nevron.UI.WinForm.Controls.NButton patternButton;
        private Nevron.UI.WinForm.Controls.NComboBox nameComboBox;
    }
}
