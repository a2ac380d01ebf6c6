/*
 * Base window with a top banner panel holding a title label and a content panel below it, both
 * inside a panel that fills the form. The title label copies the form's Text when the form loads
 * and on every text change. Because KeyPreview is on, the form sees key presses before its
 * controls, and Escape closes it. ShowBanner, ShowPanelContent and AllowResize toggle panel
 * visibility and the border style, and ShowBanner also raises OnShowBannerChange.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using System.Runtime.CompilerServices;

using RUNTIME;
using RUNTIME.CONTROLS;

using C1.Win.C1Input;

namespace RUNTIME.INHERITANCE {
	/// <summary>
	/// Summary description for WGFStandartForm.
	/// </summary>
	public class WGFStandartForm : System.Windows.Forms.Form {
		public WGFStandartForm() {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Applies the starting flags once InitializeComponent has created the panels, since
			// these assignments and the property setters both dereference panelTop and
			// panelContent.
			this.panelTop.Visible = this._showBanner;
			this.panelContent.Visible = this._showPanelContent;
		}

		#region Procedure Event
		/// <summary>
		/// Handlers get the flag by reference, so one that changes it rewrites _showBanner.
		/// However, panelTop.Visible has already been set from the earlier value by then.
		/// </summary>
		public delegate void ProcedureBoolHandler(ref bool value);
		ProcedureBoolHandler _onShowBannerChange;
		/// <summary>
		/// Dijalankan jika Property ShowBanner berubah (Protected Internal)
		/// </summary>
		[Category("Additional"), Description("Dijalankan jika Property ShowBanner berubah (Protected Internal)")]
		public event ProcedureBoolHandler OnShowBannerChange {
			// Synchronized makes add and remove take a lock, so concurrent subscriptions cannot
			// lose a handler.
			[MethodImpl(MethodImplOptions.Synchronized)]            
			add {_onShowBannerChange+=value;}
			[MethodImpl(MethodImplOptions.Synchronized)]            
			remove {_onShowBannerChange-=value;}
		}
		#endregion

		#region Fields
		private bool _showBanner = true;
		private bool _showPanelContent = true;
		private bool _allowResize = true;


		/// <summary>
		/// Protected so derived forms, such as the popup, can resize and reposition these panels in
		/// their own InitializeComponent.
		/// </summary>
		protected System.Windows.Forms.Panel panelForm;
		protected System.Windows.Forms.Panel panelTop;
		protected System.Windows.Forms.Panel panelContent;
		private System.Windows.Forms.Label labelTitle;
		protected System.Windows.Forms.ToolTip toolTipForm;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		#endregion
	
		#region Additional Properties

		/// <summary>
		/// Untuk memunculkan / menghilangkan panel banner.
		/// </summary>
		[Description("Untuk memunculkan / menghilangkan panel banner."), Category("Additional"), DefaultValue(true)] 
		public bool ShowBanner {
			get { return _showBanner; }
			set { 
				_showBanner = value; 
				this.panelTop.Visible = this._showBanner;
				if(_onShowBannerChange!=null) _onShowBannerChange(ref this._showBanner);
				this.Invalidate();
			}
		}
		/// <summary>
		/// Untuk memunculkan / menghilangkan panel content.
		/// </summary>
		[Description("Untuk memunculkan / menghilangkan panel content."), Category("Additional"), DefaultValue(true)] 
		public bool ShowPanelContent {
			get { return _showPanelContent; }
			set {
				_showPanelContent = value;
				this.panelContent.Visible = this._showPanelContent;
				this.Invalidate();
			}
		}

		/// <summary>
		/// Mengijinkan Resize dan Maximize.
		/// </summary>
		[Category("Additional"), Description("Mengijinkan Resize dan Maximize."), DefaultValue(true)]  
		public bool AllowResize {
			get { return _allowResize; }
			set {
				_allowResize  = value;
				// Turning resizing off also removes the maximize button. For example, false gives
				// FixedSingle with MaximizeBox false, while true restores Sizable.
				this.MaximizeBox = _allowResize;
				if(_allowResize) this.FormBorderStyle = FormBorderStyle.Sizable;
				else this.FormBorderStyle = FormBorderStyle.FixedSingle;
				this.Invalidate();
			}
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
			this.components = new System.ComponentModel.Container();
			this.panelForm = new System.Windows.Forms.Panel();
			this.panelContent = new System.Windows.Forms.Panel();
			this.panelTop = new System.Windows.Forms.Panel();
			this.labelTitle = new System.Windows.Forms.Label();
			this.toolTipForm = new System.Windows.Forms.ToolTip(this.components);
			this.panelForm.SuspendLayout();
			this.panelTop.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelForm
			// 
			this.panelForm.Controls.Add(this.panelContent);
			this.panelForm.Controls.Add(this.panelTop);
			this.panelForm.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelForm.Location = new System.Drawing.Point(0, 0);
			this.panelForm.Name = "panelForm";
			this.panelForm.Size = new System.Drawing.Size(788, 483);
			this.panelForm.TabIndex = 7;
			// 
			// panelContent
			// 
			this.panelContent.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelContent.Location = new System.Drawing.Point(0, 64);
			this.panelContent.Name = "panelContent";
			this.panelContent.Size = new System.Drawing.Size(788, 419);
			this.panelContent.TabIndex = 1;
			// 
			// panelTop
			// 
			this.panelTop.BackColor = System.Drawing.Color.Transparent;
			this.panelTop.Controls.Add(this.labelTitle);
			this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelTop.Location = new System.Drawing.Point(0, 0);
			this.panelTop.Name = "panelTop";
			this.panelTop.Size = new System.Drawing.Size(788, 64);
			this.panelTop.TabIndex = 0;
			// 
			// labelTitle
			// 
			this.labelTitle.AutoSize = true;
			this.labelTitle.BackColor = System.Drawing.Color.Transparent;
			this.labelTitle.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelTitle.Location = new System.Drawing.Point(8, 8);
			this.labelTitle.Name = "labelTitle";
			this.labelTitle.Size = new System.Drawing.Size(99, 26);
			this.labelTitle.TabIndex = 0;
			this.labelTitle.Text = "FormTitle";
			// 
			// toolTipForm
			// 
			this.toolTipForm.ShowAlways = true;
			// 
			// WGFStandartForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.ClientSize = new System.Drawing.Size(788, 483);
			this.Controls.Add(this.panelForm);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.KeyPreview = true;
			this.Name = "WGFStandartForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "FormTitle";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.WGFStandartForm_KeyDown);
			this.Load += new System.EventHandler(this.WGFStandartForm_Load);
			this.TextChanged += new System.EventHandler(this.WGFStandartForm_TextChanged);
			this.panelForm.ResumeLayout(false);
			this.panelTop.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region Events
		private void WGFStandartForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e) {
			switch(e.KeyCode) {
				// Marking the key handled before closing stops the focused control from also
				// acting on Escape.
				case Keys.Escape:
					e.Handled = true;
					this.Close();
					break;
			}
		}
		private void WGFStandartForm_Load(object sender, System.EventArgs e) { this.labelTitle.Text = this.Text; }
		private void WGFStandartForm_TextChanged(object sender, System.EventArgs e) { this.labelTitle.Text = this.Text; }   
		#endregion
	}
}
