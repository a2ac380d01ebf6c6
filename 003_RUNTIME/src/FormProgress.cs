/*
 * Defines an empty, fixed-size dialog form with no control box or minimize and maximize buttons,
 * centered on its parent, whose container is disposed along with it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace RUNTIME
{
	/// <summary>
	/// Summary description for FormProgress.
	/// </summary>
	public class FormProgress : System.Windows.Forms.Form
	{		
		private System.ComponentModel.Container components = null;
		
		public FormProgress()
		{
			InitializeComponent();			
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )			
				if(components != null)				
					components.Dispose();			
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{			
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(360, 64);
			this.ControlBox = false;
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormProgress";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;			
		}
	}
}
