namespace Demetra
{
    partial class FormAbout
    {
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
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormAbout));
            this.nButtonOK = new Nevron.UI.WinForm.Controls.NButton();
            this.nGroupBox1 = new Nevron.UI.WinForm.Controls.NGroupBox();
            this.nListViewAss = new Nevron.UI.WinForm.Controls.NListView();
            this.columnHeader3 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader4 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader5 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.nGroupBox2 = new Nevron.UI.WinForm.Controls.NGroupBox();
            this.nRichTextLabelVersion = new Nevron.UI.WinForm.Controls.NRichTextLabel();
            this.nRichTextLabel1 = new Nevron.UI.WinForm.Controls.NRichTextLabel();
            this.nRichTextLabel2 = new Nevron.UI.WinForm.Controls.NRichTextLabel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.nGroupBox1.SuspendLayout();
            this.nGroupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nRichTextLabelVersion)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nRichTextLabel1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nRichTextLabel2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // nButtonOK
            // 
            this.nButtonOK.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.nButtonOK.Location = new System.Drawing.Point(311, 456);
            this.nButtonOK.Name = "nButtonOK";
            this.nButtonOK.Size = new System.Drawing.Size(75, 23);
            this.nButtonOK.TabIndex = 0;
            this.nButtonOK.Text = "OK";
            this.nButtonOK.UseVisualStyleBackColor = false;
            // 
            // nGroupBox1
            // 
            this.nGroupBox1.Controls.Add(this.nListViewAss);
            this.nGroupBox1.Location = new System.Drawing.Point(12, 172);
            this.nGroupBox1.Name = "nGroupBox1";
            this.nGroupBox1.Size = new System.Drawing.Size(377, 243);
            this.nGroupBox1.TabIndex = 1;
            this.nGroupBox1.TabStop = false;
            this.nGroupBox1.Text = "Assemblies";
            // 
            // nListViewAss
            // 
            this.nListViewAss.AlternateRowColorBackColor = System.Drawing.Color.Empty;
            this.nListViewAss.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(245)))), ((int)(((byte)(245)))), ((int)(((byte)(245)))));
            this.nListViewAss.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader3,
            this.columnHeader4,
            this.columnHeader5});
            this.nListViewAss.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nListViewAss.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.nListViewAss.Location = new System.Drawing.Point(3, 16);
            this.nListViewAss.Name = "nListViewAss";
            this.nListViewAss.Size = new System.Drawing.Size(371, 224);
            this.nListViewAss.TabIndex = 0;
            this.nListViewAss.UseCompatibleStateImageBehavior = false;
            this.nListViewAss.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Name";
            this.columnHeader3.Width = 91;
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "Version";
            // 
            // columnHeader5
            // 
            this.columnHeader5.Text = "Location";
            this.columnHeader5.Width = 209;
            // 
            // nGroupBox2
            // 
            this.nGroupBox2.Controls.Add(this.nRichTextLabelVersion);
            this.nGroupBox2.Location = new System.Drawing.Point(15, 106);
            this.nGroupBox2.Name = "nGroupBox2";
            this.nGroupBox2.Size = new System.Drawing.Size(371, 60);
            this.nGroupBox2.TabIndex = 2;
            this.nGroupBox2.TabStop = false;
            this.nGroupBox2.Text = "Version Information";
            // 
            // nRichTextLabelVersion
            // 
            this.nRichTextLabelVersion.Location = new System.Drawing.Point(6, 19);
            this.nRichTextLabelVersion.Name = "nRichTextLabelVersion";
            this.nRichTextLabelVersion.Size = new System.Drawing.Size(362, 23);
            this.nRichTextLabelVersion.TabIndex = 0;
            // 
            // nRichTextLabel1
            // 
            this.nRichTextLabel1.Font = new System.Drawing.Font("Times New Roman", 30F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.nRichTextLabel1.ForeColor = System.Drawing.Color.Red;
            this.nRichTextLabel1.Item.ContentAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.nRichTextLabel1.Item.ItemStyle = Nevron.UI.ItemStyle.Truncated;
            this.nRichTextLabel1.Item.Style.FontInfo = new Nevron.UI.NThemeFontInfo("Cooper Black", 25F, Nevron.GraphicsCore.FontStyleEx.Regular);
            this.nRichTextLabel1.Item.Style.FrameStyle = new Nevron.UI.NStandard3DFrameStyle(Nevron.UI.BorderStyle3D.ThinEmbedded, System.Drawing.SystemColors.ControlLight, System.Drawing.SystemColors.ControlLightLight, System.Drawing.Color.FromArgb(((int)(((byte)(242)))), ((int)(((byte)(13)))), ((int)(((byte)(76))))), System.Drawing.SystemColors.ControlDarkDark);
            this.nRichTextLabel1.Item.Style.TextFillStyle = new Nevron.GraphicsCore.NGradientFillStyle(Nevron.GraphicsCore.GradientStyle.Horizontal, Nevron.GraphicsCore.GradientVariant.Variant1, new Nevron.GraphicsCore.NArgbColor(((byte)(255)), ((byte)(255)), ((byte)(0)), ((byte)(0))), new Nevron.GraphicsCore.NArgbColor(((byte)(255)), ((byte)(204)), ((byte)(236)), ((byte)(255))));
            this.nRichTextLabel1.Location = new System.Drawing.Point(18, 12);
            this.nRichTextLabel1.Name = "nRichTextLabel1";
            this.nRichTextLabel1.ShadowInfo.Color = System.Drawing.Color.FromArgb(((int)(((byte)(152)))), ((int)(((byte)(192)))), ((int)(((byte)(207)))));
            this.nRichTextLabel1.ShadowInfo.OffsetX = 20;
            this.nRichTextLabel1.ShadowInfo.OffsetY = 20;
            this.nRichTextLabel1.Size = new System.Drawing.Size(371, 88);
            this.nRichTextLabel1.TabIndex = 3;
            this.nRichTextLabel1.Text = "Demetra+";
            // 
            // nRichTextLabel2
            // 
            this.nRichTextLabel2.Location = new System.Drawing.Point(15, 421);
            this.nRichTextLabel2.Name = "nRichTextLabel2";
            this.nRichTextLabel2.Size = new System.Drawing.Size(70, 23);
            this.nRichTextLabel2.TabIndex = 4;
            this.nRichTextLabel2.Text = "Copyright : ";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.InitialImage = ((System.Drawing.Image)(resources.GetObject("pictureBox1.InitialImage")));
            this.pictureBox1.Location = new System.Drawing.Point(15, 447);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(374, 80);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 5;
            this.pictureBox1.TabStop = false;
            // 
            // FormAbout
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.nButtonOK;
            this.ClientSize = new System.Drawing.Size(401, 529);
            this.Controls.Add(this.nRichTextLabel2);
            this.Controls.Add(this.nRichTextLabel1);
            this.Controls.Add(this.nGroupBox2);
            this.Controls.Add(this.nGroupBox1);
            this.Controls.Add(this.nButtonOK);
            this.Controls.Add(this.pictureBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormAbout";
            this.Text = "About";
            this.nGroupBox1.ResumeLayout(false);
            this.nGroupBox2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.nRichTextLabelVersion)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nRichTextLabel1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nRichTextLabel2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
