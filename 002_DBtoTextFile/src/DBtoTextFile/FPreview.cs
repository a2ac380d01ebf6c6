/*
 * A resizable window that shows a DataTable in a browse-mode grid filling the form; callers set
 * Caption and DataSource before showing it.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace db2Text {
	/// <summary>
	/// Menampilkan hasil query sebelum di-export.
	/// </summary>
	public class FPreview : RUNTIME.INHERITANCE.Form2 {
		private COMPONENT.CONTROLS.EVRETIAFlexGrid grdPreview;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public FPreview() {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		public string Caption {
			get { return this.Text; }
			// The getter returns the whole title with its prefix, so reading Caption and setting
			// it back adds "Preview : " a second time.
			set { this.Text = "Preview : " + value; }
		}

		public DataTable DataSource {
			get { return (DataTable)this.grdPreview.DataSource; }
			set {
				this.grdPreview.DataSource = value;
				// Called after the grid has the new table, so the reformatting works on the new
				// data.
				this.grdPreview.ReformatFlexgrid();
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.grdPreview = new COMPONENT.CONTROLS.EVRETIAFlexGrid();
			this.panelForm.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.grdPreview)).BeginInit();
			this.SuspendLayout();
			// 
			// panelForm
			// 
			this.panelForm.Controls.Add(this.grdPreview);
			this.panelForm.DockPadding.Top = 5;
			this.panelForm.Name = "panelForm";
			this.panelForm.Size = new System.Drawing.Size(640, 420);
			// 
			// grdPreview
			// 
			this.grdPreview.AutoSizeColumns = true;
			this.grdPreview.BehaviorMode = COMPONENT.CONTROLS.enmBehaviorMode.wgBrowse;
			this.grdPreview.Dock = System.Windows.Forms.DockStyle.Fill;
			this.grdPreview.Location = new System.Drawing.Point(5, 5);
			this.grdPreview.Name = "grdPreview";
			this.grdPreview.Size = new System.Drawing.Size(630, 410);
			this.grdPreview.TabIndex = 0;
			// 
			// FPreview
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(640, 420);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
			this.MaximizeBox = true;
			this.MinimizeBox = false;
			this.Name = "FPreview";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Preview";
			this.panelForm.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.grdPreview)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
