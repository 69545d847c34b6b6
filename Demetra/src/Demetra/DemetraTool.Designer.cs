using Nevron.UI.WinForm.Controls;
namespace Demetra
{
	partial class DemetraTool
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// DemetraTool
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size( 293, 120 );
			this.Font = new System.Drawing.Font( "Microsoft Sans Serif", 7.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.Margin = new System.Windows.Forms.Padding( 2, 3, 2, 3 );
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DemetraTool";
			this.ShowCaptionImage = false;
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Text = "DemetraTool";
			this.ToolWindow = true;
			this.ResumeLayout( false );

		}
		#endregion
	}
}
