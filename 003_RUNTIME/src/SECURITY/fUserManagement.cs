/*
 * A dialog that lists the user names in the [Users] table and adds users, changes passwords or
 * deletes users with parameterized SQL. Selecting a name copies it into the user box and clears
 * the password box. Each button checks its input with IsValidInput, then hands its statement to
 * Execute, which binds the typed name and the encrypted password, runs it and reloads the list on
 * success. Database errors are shown in a message instead of being thrown.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using RUNTIME.CONTROLS;
using RUNTIME.DATABASE;

namespace RUNTIME.SECURITY
{
	/// <summary>
	/// Dialog manajemen pemakai pada tabel [Users] : tambah user, ubah password dan hapus user.
	/// </summary>
	public class fUserManagement : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ListBox lstUser;
		private RUNTIME.CONTROLS.EVRETIALabel evretiaLabelUserName;
		private RUNTIME.CONTROLS.EVRETIATextbox evretiaTextboxUserName;
		private RUNTIME.CONTROLS.EVRETIALabel evretiaLabelPassword;
		private RUNTIME.CONTROLS.EVRETIAPassword evretiaPassword;
		private COMPONENT.CONTROLS.EVRETIAButton btnAdd;
		private COMPONENT.CONTROLS.EVRETIAButton btnChangePassword;
		private COMPONENT.CONTROLS.EVRETIAButton btnDelete;
		private COMPONENT.CONTROLS.EVRETIAButton btnClose;
		private System.ComponentModel.Container components = null;

		public fUserManagement()
		{
			InitializeComponent();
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
			this.lstUser = new System.Windows.Forms.ListBox();
			this.evretiaLabelUserName = new RUNTIME.CONTROLS.EVRETIALabel();
			this.evretiaTextboxUserName = new RUNTIME.CONTROLS.EVRETIATextbox();
			this.evretiaLabelPassword = new RUNTIME.CONTROLS.EVRETIALabel();
			this.evretiaPassword = new RUNTIME.CONTROLS.EVRETIAPassword();
			this.btnAdd = new COMPONENT.CONTROLS.EVRETIAButton();
			this.btnChangePassword = new COMPONENT.CONTROLS.EVRETIAButton();
			this.btnDelete = new COMPONENT.CONTROLS.EVRETIAButton();
			this.btnClose = new COMPONENT.CONTROLS.EVRETIAButton();
			this.SuspendLayout();
			// 
			// lstUser
			// 
			this.lstUser.Font = new System.Drawing.Font("Tahoma", 8F);
			this.lstUser.Location = new System.Drawing.Point(12, 12);
			this.lstUser.Name = "lstUser";
			this.lstUser.Size = new System.Drawing.Size(150, 160);
			this.lstUser.TabIndex = 0;
			this.lstUser.SelectedIndexChanged += new System.EventHandler(this.lstUser_SelectedIndexChanged);
			// 
			// evretiaLabelUserName
			// 
			this.evretiaLabelUserName.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.evretiaLabelUserName.Location = new System.Drawing.Point(175, 12);
			this.evretiaLabelUserName.Name = "evretiaLabelUserName";
			this.evretiaLabelUserName.TabIndex = 1;
			this.evretiaLabelUserName.Text = "&User ID :";
			// 
			// evretiaTextboxUserName
			// 
			this.evretiaTextboxUserName.Location = new System.Drawing.Point(175, 30);
			this.evretiaTextboxUserName.Name = "evretiaTextboxUserName";
			this.evretiaTextboxUserName.SelectionLine = 0;
			this.evretiaTextboxUserName.Size = new System.Drawing.Size(192, 20);
			this.evretiaTextboxUserName.TabIndex = 2;
			this.evretiaTextboxUserName.Text = "";
			// 
			// evretiaLabelPassword
			// 
			this.evretiaLabelPassword.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.evretiaLabelPassword.Location = new System.Drawing.Point(175, 60);
			this.evretiaLabelPassword.Name = "evretiaLabelPassword";
			this.evretiaLabelPassword.TabIndex = 3;
			this.evretiaLabelPassword.Text = "&Password :";
			// 
			// evretiaPassword
			// 
			this.evretiaPassword.Location = new System.Drawing.Point(175, 78);
			this.evretiaPassword.Name = "evretiaPassword";
			this.evretiaPassword.SelectionLine = 0;
			this.evretiaPassword.Size = new System.Drawing.Size(192, 21);
			this.evretiaPassword.TabIndex = 4;
			this.evretiaPassword.Text = "";
			// 
			// btnAdd
			// 
			this.btnAdd.Location = new System.Drawing.Point(12, 184);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.TabIndex = 5;
			this.btnAdd.Text = "&Tambah";
			this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
			// 
			// btnChangePassword
			// 
			this.btnChangePassword.Location = new System.Drawing.Point(109, 184);
			this.btnChangePassword.Name = "btnChangePassword";
			this.btnChangePassword.TabIndex = 6;
			this.btnChangePassword.Text = "&Ubah Password";
			this.btnChangePassword.Click += new System.EventHandler(this.btnChangePassword_Click);
			// 
			// btnDelete
			// 
			this.btnDelete.Location = new System.Drawing.Point(206, 184);
			this.btnDelete.Name = "btnDelete";
			this.btnDelete.TabIndex = 7;
			this.btnDelete.Text = "&Hapus";
			this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
			// 
			// btnClose
			// 
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnClose.Location = new System.Drawing.Point(303, 184);
			this.btnClose.Name = "btnClose";
			this.btnClose.TabIndex = 8;
			this.btnClose.Text = "&Tutup";
			// 
			// fUserManagement
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.CancelButton = this.btnClose;
			this.ClientSize = new System.Drawing.Size(410, 219);
			this.Controls.Add(this.lstUser);
			this.Controls.Add(this.evretiaLabelUserName);
			this.Controls.Add(this.evretiaTextboxUserName);
			this.Controls.Add(this.evretiaLabelPassword);
			this.Controls.Add(this.evretiaPassword);
			this.Controls.Add(this.btnAdd);
			this.Controls.Add(this.btnChangePassword);
			this.Controls.Add(this.btnDelete);
			this.Controls.Add(this.btnClose);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "fUserManagement";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Manajemen Pemakai";
			this.Load += new System.EventHandler(this.fUserManagement_Load);
			this.ResumeLayout(false);

		}
		#endregion

		private void fUserManagement_Load(object sender, System.EventArgs e)
		{
			LoadUsers();
		}

		private void lstUser_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// SelectedIndex is -1 when nothing is selected, for example after LoadUsers clears the
			// list.
			if (lstUser.SelectedIndex < 0) return;
			evretiaTextboxUserName.Text	= lstUser.SelectedItem + "";
			evretiaPassword.Text		= "";
		}

		private void btnAdd_Click(object sender, System.EventArgs e)
		{
			if (!IsValidInput(true)) return;
			// A duplicate user name is refused only if the database rejects the insert; that error
			// then reaches MsgError in Execute.
			Execute("INSERT INTO [Users] ([UserName], [Password], [IsOnline]) VALUES (@UserName, @Password, 0)");
		}

		private void btnChangePassword_Click(object sender, System.EventArgs e)
		{
			if (!IsValidInput(true)) return;
			// An unknown user name updates no rows and is still treated as success.
			Execute("UPDATE [Users] SET [Password] = @Password WHERE [UserName] = @UserName");
		}

		private void btnDelete_Click(object sender, System.EventArgs e)
		{
			// Deleting needs only a user name, so the password box may be empty here.
			if (!IsValidInput(false)) return;
			if (CRuntime.MsgConfirm(CMessages.GetMessageDeleteConfirmation(evretiaTextboxUserName.Text)) != DialogResult.Yes) return;
			// Execute binds @Password for this statement too; the DELETE does not use it.
			Execute("DELETE FROM [Users] WHERE [UserName] = @UserName");
		}

		#region-----Others Routine------
		private bool IsValidInput(bool WithPassword)
		{
			if (evretiaTextboxUserName.Text == "")
			{
				CRuntime.MsgWarning(CMessages.MSG_USERNAME_EMPTY);
				evretiaTextboxUserName.Focus();
				return false;
			}
			if (WithPassword && evretiaPassword.Text == "")
			{
				CRuntime.MsgWarning(CMessages.MSG_PASSWORD_EMPTY);
				evretiaPassword.Focus();
				return false;
			}
			return true;
		}

		/// <summary>
		/// Menjalankan SQL pada tabel [Users] dengan parameter @UserName dan @Password (ter-enkripsi), lalu memuat ulang daftar user.
		/// </summary>
		private void Execute(string SQL)
		{
			try
			{
				// Both parameters are passed for every statement; Encrypt turns an empty password
				// into "".
				CConnection.ExecuteWithParameter(SQL,
					new SqlParameter("@UserName", evretiaTextboxUserName.Text),
					new SqlParameter("@Password", CSecurity.Encrypt(evretiaPassword.Text)));
				// The password box is cleared only after success, so after an error the typed
				// password stays for a retry.
				evretiaPassword.Text	= "";
				LoadUsers();
			}
			catch (Exception ex)
			{
				CRuntime.MsgError(ex);
			}
		}

		private void LoadUsers()
		{
			try
			{
				// The list is cleared before the query, so after a database error it stays empty.
				lstUser.Items.Clear();
				DataSet lDataSet	= CConnection.ExecuteWithParameter("SELECT [UserName] FROM [Users] ORDER BY [UserName]");
				if (CRuntime.IsValidDataSet(lDataSet))
					foreach (DataRow lRow in lDataSet.Tables[0].Rows)
						lstUser.Items.Add(lRow[0] + "");
			}
			catch (Exception ex)
			{
				CRuntime.MsgError(ex);
			}
		}
		#endregion
	}
}
