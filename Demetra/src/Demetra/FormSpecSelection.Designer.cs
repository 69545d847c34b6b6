using Nevron.UI.WinForm.Controls;
namespace Demetra
{
    partial class FormSpecSelection : NForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private SpecSelectionControl specSelectionControl1;
        private NButton nButtonOK;
        private NButton nButtonCancel;
        private CylaTec.SeasonalAdjustment.ISASpecification m_Specification;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSpecSelection));
            this.nButtonOK = new NButton();
            this.nButtonCancel = new NButton();
            this.specSelectionControl1 = new Demetra.SpecSelectionControl();
            this.SuspendLayout();
            // 
            // nButtonOK
            // 
            this.nButtonOK.Location = new System.Drawing.Point(487, 318);
            this.nButtonOK.Name = "nButtonOK";
            this.nButtonOK.Size = new System.Drawing.Size(75, 23);
            this.nButtonOK.TabIndex = 1;
            this.nButtonOK.Text = "OK";
            this.nButtonOK.UseVisualStyleBackColor = false;
            this.nButtonOK.Click += new System.EventHandler(this.nButtonOK_Click);
            // 
            // nButtonCancel
            // 
            this.nButtonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.nButtonCancel.Location = new System.Drawing.Point(381, 318);
            this.nButtonCancel.Name = "nButtonCancel";
            this.nButtonCancel.Size = new System.Drawing.Size(75, 23);
            this.nButtonCancel.TabIndex = 2;
            this.nButtonCancel.Text = "Cancel";
            this.nButtonCancel.UseVisualStyleBackColor = false;
            this.nButtonCancel.Click += new System.EventHandler(this.nButtonCancel_Click);
            // 
            // specSelectionControl1
            // 
            this.specSelectionControl1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.specSelectionControl1.Location = new System.Drawing.Point(12, 12);
            this.specSelectionControl1.Method = CylaTec.SeasonalAdjustment.SAProcessing.SAMethod.Undefined;
            this.specSelectionControl1.Name = "specSelectionControl1";
            this.specSelectionControl1.Size = new System.Drawing.Size(550, 300);
            this.specSelectionControl1.Specification = null;
            this.specSelectionControl1.TabIndex = 0;
            this.specSelectionControl1.Load += new System.EventHandler(this.specSelectionControl1_Load);
            // 
            // FormSpecSelection
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.nButtonCancel;
            this.ClientSize = new System.Drawing.Size(574, 350);
            this.Controls.Add(this.nButtonCancel);
            this.Controls.Add(this.nButtonOK);
            this.Controls.Add(this.specSelectionControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormSpecSelection";
            this.Sizable = false;
            this.Text = "Specification Selection";
            this.ToolWindow = true;
            this.ResumeLayout(false);

        }
        public FormSpecSelection()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }
        
        #endregion

        public void SetContext(CylaTec.TimeSeries.SimpleTS.Regression.TSContext context)
        {
            specSelectionControl1.SetContext(context);
        }
        public CylaTec.SeasonalAdjustment.ISASpecification Specification
        {
            get {return m_Specification;}
            set
            {
                m_Specification = value;
                specSelectionControl1.Specification = m_Specification;
            }
        }
        public CylaTec.SeasonalAdjustment.SAProcessing.SAMethod Method
        {
            get {return specSelectionControl1.Method;}
            set{specSelectionControl1.Method = value;}
        }

        private void nButtonCancel_Click(object sender, System.EventArgs e)
        {
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
            Close();
        }

        private void nButtonOK_Click(object sender, System.EventArgs e)
        {
            if (specSelectionControl1.Specification != null)
            {
                m_Specification = specSelectionControl1.Specification;
                DialogResult = System.Windows.Forms.DialogResult.OK;
                Close();
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("No specification selected", "Warning");
            }
        }

        private void specSelectionControl1_Load(object sender, System.EventArgs e)
        {
        }
    }
}
