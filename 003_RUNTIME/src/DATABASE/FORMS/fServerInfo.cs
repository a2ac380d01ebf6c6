/*
 * Modal dialog that collects server name, user name and password, with each property reading or
 * writing its control's text directly. Connect validates that all three fields are filled before
 * returning OK, and Cancel returns Cancel through CancelButton. It works like the database dialog
 * without the database choice.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using RUNTIME.CONTROLS;

namespace RUNTIME.DATABASE.FORMS
{
	/// <summary>
	/// Dialog Server Information : Nama Server, User Name dan Password.
	/// </summary>
	[Description("Form ini akan mengembalikan dialog result : OK = Connect ; Cancel = batal.")]
	public class fServerInfo : System.Windows.Forms.Form
	{
		private RUNTIME.CONTROLS.EVRETIALabel evretiaLabelServerName;
		private RUNTIME.CONTROLS.EVRETIATextbox evretiaTextboxServerName;
		private RUNTIME.CONTROLS.EVRETIALabel evretiaLabelUserName;
		private RUNTIME.CONTROLS.EVRETIATextbox evretiaTextboxUserName;
		private RUNTIME.CONTROLS.EVRETIALabel evretiaLabelPassword;
		private RUNTIME.CONTROLS.EVRETIAPassword evretiaPassword;
		private COMPONENT.CONTROLS.EVRETIAButton btnOK;
		private COMPONENT.CONTROLS.EVRETIAButton btnCancel;
		private System.ComponentModel.Container components = null;

		public fServerInfo()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Nama server.
		/// </summary>
		public string ServerName
		{
			get{ return evretiaTextboxServerName.Text; }
			set{ evretiaTextboxServerName.Text = value; }
		}

		/// <summary>
		/// User name untuk masuk ke server.
		/// </summary>
		public string UserName
		{
			get{ return evretiaTextboxUserName.Text; }
			set{ evretiaTextboxUserName.Text = value; }
		}

		/// <summary>
		/// Password untuk masuk ke server.
		/// </summary>
		public string Password
		{
			get{ return evretiaPassword.Text; }
			set{ evretiaPassword.Text = value; }
		}

		protected override void Dispose( bool disposing )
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.evretiaLabelServerName = new RUNTIME.CONTROLS.EVRETIALabel();
			this.evretiaTextboxServerName = new RUNTIME.CONTROLS.EVRETIATextbox();
			this.evretiaLabelUserName = new RUNTIME.CONTROLS.EVRETIALabel();
			this.evretiaTextboxUserName = new RUNTIME.CONTROLS.EVRETIATextbox();
			this.evretiaLabelPassword = new RUNTIME.CONTROLS.EVRETIALabel();
			this.evretiaPassword = new RUNTIME.CONTROLS.EVRETIAPassword();
			this.btnOK = new COMPONENT.CONTROLS.EVRETIAButton();
			this.btnCancel = new COMPONENT.CONTROLS.EVRETIAButton();
			this.SuspendLayout();
			// 
			// evretiaLabelServerName
			// 
			this.evretiaLabelServerName.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.evretiaLabelServerName.Location = new System.Drawing.Point(12, 15);
			this.evretiaLabelServerName.Name = "evretiaLabelServerName";
			this.evretiaLabelServerName.TabIndex = 0;
			this.evretiaLabelServerName.Text = "&Server :";
			// 
			// evretiaTextboxServerName
			// 
			this.evretiaTextboxServerName.Location = new System.Drawing.Point(110, 12);
			this.evretiaTextboxServerName.Name = "evretiaTextboxServerName";
			this.evretiaTextboxServerName.SelectionLine = 0;
			this.evretiaTextboxServerName.Size = new System.Drawing.Size(192, 20);
			this.evretiaTextboxServerName.TabIndex = 1;
			this.evretiaTextboxServerName.Text = "";
			// 
			// evretiaLabelUserName
			// 
			this.evretiaLabelUserName.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.evretiaLabelUserName.Location = new System.Drawing.Point(12, 39);
			this.evretiaLabelUserName.Name = "evretiaLabelUserName";
			this.evretiaLabelUserName.TabIndex = 2;
			this.evretiaLabelUserName.Text = "&User Name :";
			// 
			// evretiaTextboxUserName
			// 
			this.evretiaTextboxUserName.Location = new System.Drawing.Point(110, 36);
			this.evretiaTextboxUserName.Name = "evretiaTextboxUserName";
			this.evretiaTextboxUserName.SelectionLine = 0;
			this.evretiaTextboxUserName.Size = new System.Drawing.Size(192, 20);
			this.evretiaTextboxUserName.TabIndex = 3;
			this.evretiaTextboxUserName.Text = "";
			// 
			// evretiaLabelPassword
			// 
			this.evretiaLabelPassword.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.evretiaLabelPassword.Location = new System.Drawing.Point(12, 63);
			this.evretiaLabelPassword.Name = "evretiaLabelPassword";
			this.evretiaLabelPassword.TabIndex = 4;
			this.evretiaLabelPassword.Text = "&Password :";
			// 
			// evretiaPassword
			// 
			this.evretiaPassword.Location = new System.Drawing.Point(110, 60);
			this.evretiaPassword.Name = "evretiaPassword";
			this.evretiaPassword.SelectionLine = 0;
			this.evretiaPassword.Size = new System.Drawing.Size(192, 21);
			this.evretiaPassword.TabIndex = 5;
			this.evretiaPassword.Text = "";
			// 
			// btnOK
			// 
			this.btnOK.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.btnOK.ForeColor = System.Drawing.Color.Teal;
			this.btnOK.Location = new System.Drawing.Point(110, 92);
			this.btnOK.Name = "btnOK";
			this.btnOK.TabIndex = 6;
			this.btnOK.Text = "&Connect";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.btnCancel.ForeColor = System.Drawing.Color.Teal;
			this.btnCancel.Location = new System.Drawing.Point(207, 92);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 7;
			this.btnCancel.Text = "&Cancel";
			// 
			// fServerInfo
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(314, 127);
			this.Controls.Add(this.evretiaLabelServerName);
			this.Controls.Add(this.evretiaTextboxServerName);
			this.Controls.Add(this.evretiaLabelUserName);
			this.Controls.Add(this.evretiaTextboxUserName);
			this.Controls.Add(this.evretiaLabelPassword);
			this.Controls.Add(this.evretiaPassword);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "fServerInfo";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Server Information";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Validates in tab order. The first empty field gets a warning and focus, and the dialog
		/// stays open since DialogResult is left unset; an empty password is also refused.
		/// </summary>
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			if (evretiaTextboxServerName.Text == "")
			{
				CRuntime.MsgWarning(CMessages.MSG_SERVER_NAME_EMPTY);
				evretiaTextboxServerName.Focus();
				return;
			}
			if (evretiaTextboxUserName.Text == "")
			{
				CRuntime.MsgWarning(CMessages.MSG_SERVER_USERNAME_EMPTY);
				evretiaTextboxUserName.Focus();
				return;
			}
			if (evretiaPassword.Text == "")
			{
				CRuntime.MsgWarning(CMessages.MSG_SERVER_PASSWORD_EMPTY);
				evretiaPassword.Focus();
				return;
			}
			// Closes the modal dialog with OK, so the caller reads the three properties only after
			// all of them were checked as non-empty.
			DialogResult = DialogResult.OK;
		}
	}
}
