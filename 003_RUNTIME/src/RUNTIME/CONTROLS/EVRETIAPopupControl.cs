/*
 * A popup form with no border or banner, built on WGFStandartForm, sized 194 by 237, with the
 * content panel filling it.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

using RUNTIME.INHERITANCE;

namespace RUNTIME.CONTROLS {
	/// <summary>
	/// Summary description for EVRETIAPopupControl.
	/// </summary>
	public class EVRETIAPopupControl : RUNTIME.INHERITANCE.WGFStandartForm {
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Control _controlParent;

		#region Constructors
		public EVRETIAPopupControl() { InitializeComponent(); }
		public EVRETIAPopupControl(Control controlParent, Point point) : this() {
			this._controlParent = controlParent;
			// The point passed in is read as screen coordinates and converted to the parent's
			// client coordinates. For example, screen (300,200) on a control whose client origin
			// sits at screen (100,50) gives (200,150).
			Point p = this._controlParent.PointToClient(point);
			this.Location = p;
		}			
		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if(disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			// 
			// panelForm
			// 
			this.panelForm.Name = "panelForm";
			this.panelForm.Size = new System.Drawing.Size(194, 237);
			// 
			// panelTop
			// 
			this.panelTop.Name = "panelTop";
			this.panelTop.Size = new System.Drawing.Size(194, 64);
			// 
			// panelContent
			// 
			this.panelContent.Location = new System.Drawing.Point(0, 0);
			this.panelContent.Name = "panelContent";
			this.panelContent.Size = new System.Drawing.Size(194, 237);
			// 
			// EVRETIAPopupControl
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.ClientSize = new System.Drawing.Size(194, 237);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.MinimumSize = new System.Drawing.Size(0, 0);
			this.Name = "EVRETIAPopupControl";
			this.ShowBanner = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.WindowsDefaultLocation;
			this.Text = "Popup";

		}
		#endregion
	}
}
