using System;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace db2Text {
	/// <summary>
	/// Informasi program : nama produk, versi, copyright dan website.
	/// </summary>
	public class FAbout : RUNTIME.INHERITANCE.Form2 {
		private System.Windows.Forms.Label lblProductName;
		private System.Windows.Forms.Label lblVersion;
		private System.Windows.Forms.Label lblCopyRight;
		private System.Windows.Forms.LinkLabel lnkWebsite;
		private System.Windows.Forms.Button btnOK;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public FAbout() {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// These assignments must come after InitializeComponent, which creates the labels and
			// gives them placeholder text that would otherwise stay.
			this.lblProductName.Text = Application.ProductName;
			this.lblVersion.Text = "Version " + Application.ProductVersion;
			this.lblCopyRight.Text = FAbout.Copyright;
			this.lnkWebsite.Text = FAbout.Website;
		}

		public static string Copyright {
			get {
				object[] attributes = typeof(FAbout).Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
				// Gives "" when the assembly carries no AssemblyCopyrightAttribute.
				return (attributes.Length == 0 ? "" : ((AssemblyCopyrightAttribute)attributes[0]).Copyright);
			}
		}

		public static string Website {
			get { return "www.vendor.example"; }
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
			this.lblProductName = new System.Windows.Forms.Label();
			this.lblVersion = new System.Windows.Forms.Label();
			this.lblCopyRight = new System.Windows.Forms.Label();
			this.lnkWebsite = new System.Windows.Forms.LinkLabel();
			this.btnOK = new System.Windows.Forms.Button();
			this.panelForm.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelForm
			// 
			this.panelForm.Controls.Add(this.btnOK);
			this.panelForm.Controls.Add(this.lnkWebsite);
			this.panelForm.Controls.Add(this.lblCopyRight);
			this.panelForm.Controls.Add(this.lblVersion);
			this.panelForm.Controls.Add(this.lblProductName);
			this.panelForm.Name = "panelForm";
			this.panelForm.Size = new System.Drawing.Size(300, 150);
			// 
			// lblProductName
			// 
			this.lblProductName.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
			this.lblProductName.Location = new System.Drawing.Point(10, 12);
			this.lblProductName.Name = "lblProductName";
			this.lblProductName.Size = new System.Drawing.Size(280, 24);
			this.lblProductName.TabIndex = 0;
			this.lblProductName.Text = "Product Name";
			this.lblProductName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// lblVersion
			// 
			this.lblVersion.Location = new System.Drawing.Point(10, 40);
			this.lblVersion.Name = "lblVersion";
			this.lblVersion.Size = new System.Drawing.Size(280, 16);
			this.lblVersion.TabIndex = 1;
			this.lblVersion.Text = "version";
			this.lblVersion.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// lblCopyRight
			// 
			this.lblCopyRight.Location = new System.Drawing.Point(10, 64);
			this.lblCopyRight.Name = "lblCopyRight";
			this.lblCopyRight.Size = new System.Drawing.Size(280, 16);
			this.lblCopyRight.TabIndex = 2;
			this.lblCopyRight.Text = "Copyright";
			this.lblCopyRight.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// lnkWebsite
			// 
			this.lnkWebsite.AutoSize = true;
			this.lnkWebsite.Location = new System.Drawing.Point(100, 84);
			this.lnkWebsite.Name = "lnkWebsite";
			this.lnkWebsite.Size = new System.Drawing.Size(100, 16);
			this.lnkWebsite.TabIndex = 3;
			this.lnkWebsite.TabStop = true;
			this.lnkWebsite.Text = "website";
			this.lnkWebsite.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkWebsite_LinkClicked);
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnOK.Location = new System.Drawing.Point(110, 115);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(80, 25);
			this.btnOK.TabIndex = 4;
			this.btnOK.Text = "OK";
			// 
			// FAbout
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnOK;
			this.ClientSize = new System.Drawing.Size(300, 150);
			this.MinimizeBox = false;
			this.Name = "FAbout";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "About";
			this.panelForm.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void lnkWebsite_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e) {
			try {
				Process.Start("http://" + FAbout.Website);
			}
			catch(Exception ex) {
				Console.Write(ex);
			}
		}
	}
}
