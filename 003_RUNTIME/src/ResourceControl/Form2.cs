using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace RUNTIME.INHERITANCE
{
	/// <summary>
	/// Summary description for Form2.
	/// </summary>
	public class Form2 : System.Windows.Forms.Form
	{

		/// <summary>
		/// Derived forms place their controls here. It fills the fixed-size window with 5-pixel
		/// padding on the left, right and bottom.
		/// </summary>
		protected System.Windows.Forms.Panel panelForm;


		private System.ComponentModel.Container components = null;

		public Form2()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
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
			this.panelForm = new System.Windows.Forms.Panel();
			this.SuspendLayout();
			// 
			// panelForm
			// 
			this.panelForm.AutoScroll = true;
			this.panelForm.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelForm.DockPadding.Bottom = 5;
			this.panelForm.DockPadding.Left = 5;
			this.panelForm.DockPadding.Right = 5;
			this.panelForm.Location = new System.Drawing.Point(0, 0);
			this.panelForm.Name = "panelForm";
			this.panelForm.Size = new System.Drawing.Size(344, 262);
			this.panelForm.TabIndex = 1;
			// 
			// Form2
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(344, 262);
			this.Controls.Add(this.panelForm);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.Name = "Form2";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.ResumeLayout(false);
		}
		#endregion
	}
}
