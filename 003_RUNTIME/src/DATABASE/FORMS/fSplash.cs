/*
 * Login dialog that checks both fields are filled and stores the entered user in CConnection. It
 * then connects through CConnection and closes with OK only when the user is granted. Every other
 * outcome of the OK button leaves DialogResult at Retry, while Cancel exits the application. On
 * load it shows the current server and database in a link label, and clicking the link lets the
 * user change them.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data.SqlClient;
using RUNTIME.SECURITY;
using RUNTIME.CONTROLS;
using RUNTIME.DATABASE;

namespace RUNTIME.DATABASE.FORMS
{
	/// <summary>
	/// Form ini akan mengembalikan dialog result : OK = succsess ; Cancel = batal ; Retry = Autentikasi gagal.
	/// </summary>
    [Description("Form ini akan mengembalikan dialog result : OK = succsess ; Cancel = batal ; Retry = Autentikasi gagal.")]
    public class fSplash : Form
    {
        private System.Windows.Forms.Panel panelControl;
        private COMPONENT.CONTROLS.EVRETIAButton btnOK;
        private RUNTIME.CONTROLS.EVRETIATextbox evretiaTextboxUserName;
        private RUNTIME.CONTROLS.EVRETIALabel evretiaLabelUserName;
        private RUNTIME.CONTROLS.EVRETIALabel evretiaLabelPassword;
        private RUNTIME.CONTROLS.EVRETIAPassword evretiaPassword;
        private COMPONENT.CONTROLS.EVRETIAButton btnCancel;
        private System.Windows.Forms.PictureBox pictureBoxWallpaper;
        private Panel panelToolBar;
        private ToolBar toolBarSetting;
        private ImageList imageListSetting;
        private ToolBarButton toolBarButtonChangeServer;
        private ToolBarButton toolBarButtonChangeDatabase;
        private System.ComponentModel.IContainer components;
        private LinkLabel lnkDatabaseInfo;
        private PictureBox pictureBox1;
        protected System.Windows.Forms.ToolTip toolTipForm;

        public fSplash()
        {
            InitializeComponent();
            Text = "Login "+Application.ProductName;
        }

        protected override void Dispose(bool disposing)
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
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(fSplash));
            this.panelControl = new System.Windows.Forms.Panel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.btnOK = new COMPONENT.CONTROLS.EVRETIAButton();
            this.evretiaTextboxUserName = new RUNTIME.CONTROLS.EVRETIATextbox();
            this.evretiaLabelUserName = new RUNTIME.CONTROLS.EVRETIALabel();
            this.evretiaLabelPassword = new RUNTIME.CONTROLS.EVRETIALabel();
            this.evretiaPassword = new RUNTIME.CONTROLS.EVRETIAPassword();
            this.btnCancel = new COMPONENT.CONTROLS.EVRETIAButton();
            this.panelToolBar = new System.Windows.Forms.Panel();
            this.toolBarSetting = new System.Windows.Forms.ToolBar();
            this.toolBarButtonChangeServer = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonChangeDatabase = new System.Windows.Forms.ToolBarButton();
            this.imageListSetting = new System.Windows.Forms.ImageList(this.components);
            this.lnkDatabaseInfo = new System.Windows.Forms.LinkLabel();
            this.pictureBoxWallpaper = new System.Windows.Forms.PictureBox();
            this.toolTipForm = new System.Windows.Forms.ToolTip(this.components);
            this.panelControl.SuspendLayout();
            this.panelToolBar.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelControl
            // 
            this.panelControl.BackColor = System.Drawing.Color.Transparent;
            this.panelControl.Controls.Add(this.pictureBox1);
            this.panelControl.Controls.Add(this.btnOK);
            this.panelControl.Controls.Add(this.evretiaTextboxUserName);
            this.panelControl.Controls.Add(this.evretiaLabelUserName);
            this.panelControl.Controls.Add(this.evretiaLabelPassword);
            this.panelControl.Controls.Add(this.evretiaPassword);
            this.panelControl.Controls.Add(this.btnCancel);
            this.panelControl.Controls.Add(this.panelToolBar);
            this.panelControl.Controls.Add(this.lnkDatabaseInfo);
            this.panelControl.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelControl.Location = new System.Drawing.Point(0, 80);
            this.panelControl.Name = "panelControl";
            this.panelControl.Size = new System.Drawing.Size(434, 192);
            this.panelControl.TabIndex = 0;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Top;
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(434, 5);
            this.pictureBox1.TabIndex = 11;
            this.pictureBox1.TabStop = false;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnOK.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
            this.btnOK.ForeColor = System.Drawing.Color.Teal;
            this.btnOK.Location = new System.Drawing.Point(158, 109);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(95, 23);
            this.btnOK.TabIndex = 4;
            this.btnOK.Text = "&OK";
            this.toolTipForm.SetToolTip(this.btnOK, "OK");
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // evretiaTextboxUserName
            // 
            this.evretiaTextboxUserName.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.evretiaTextboxUserName.Font = new System.Drawing.Font("Tahoma", 8F);
            this.evretiaTextboxUserName.Location = new System.Drawing.Point(158, 61);
            this.evretiaTextboxUserName.Name = "evretiaTextboxUserName";
            this.evretiaTextboxUserName.SelectionLine = 0;
            this.evretiaTextboxUserName.Size = new System.Drawing.Size(192, 20);
            this.evretiaTextboxUserName.TabIndex = 1;
            this.evretiaTextboxUserName.Text = "";
            this.toolTipForm.SetToolTip(this.evretiaTextboxUserName, "User ID");
            this.evretiaTextboxUserName.TextChanged += new System.EventHandler(this.evretiaPassword_TextChanged);
            // 
            // evretiaLabelUserName
            // 
            this.evretiaLabelUserName.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.evretiaLabelUserName.BackColor = System.Drawing.Color.Transparent;
            this.evretiaLabelUserName.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.evretiaLabelUserName.ForeColor = System.Drawing.Color.Black;
            this.evretiaLabelUserName.Location = new System.Drawing.Point(97, 63);
            this.evretiaLabelUserName.Name = "evretiaLabelUserName";
            this.evretiaLabelUserName.Size = new System.Drawing.Size(55, 17);
            this.evretiaLabelUserName.TabIndex = 0;
            this.evretiaLabelUserName.Text = "&User ID :";
            // 
            // evretiaLabelPassword
            // 
            this.evretiaLabelPassword.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.evretiaLabelPassword.BackColor = System.Drawing.Color.Transparent;
            this.evretiaLabelPassword.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.evretiaLabelPassword.ForeColor = System.Drawing.Color.Black;
            this.evretiaLabelPassword.Location = new System.Drawing.Point(85, 87);
            this.evretiaLabelPassword.Name = "evretiaLabelPassword";
            this.evretiaLabelPassword.Size = new System.Drawing.Size(67, 17);
            this.evretiaLabelPassword.TabIndex = 2;
            this.evretiaLabelPassword.Text = "&Password :";
            // 
            // evretiaPassword
            // 
            this.evretiaPassword.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.evretiaPassword.Font = new System.Drawing.Font("Symbol", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(2)));
            this.evretiaPassword.Location = new System.Drawing.Point(158, 85);
            this.evretiaPassword.Name = "evretiaPassword";
            this.evretiaPassword.PasswordChar = '·';
            this.evretiaPassword.SelectionLine = 0;
            this.evretiaPassword.Size = new System.Drawing.Size(192, 21);
            this.evretiaPassword.TabIndex = 3;
            this.evretiaPassword.Text = "";
            this.toolTipForm.SetToolTip(this.evretiaPassword, "Password");
            this.evretiaPassword.TextChanged += new System.EventHandler(this.evretiaPassword_TextChanged);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
            this.btnCancel.ForeColor = System.Drawing.Color.Teal;
            this.btnCancel.Location = new System.Drawing.Point(254, 109);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(95, 23);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "&Cancel";
            this.toolTipForm.SetToolTip(this.btnCancel, "Cancel");
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // panelToolBar
            // 
            this.panelToolBar.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.panelToolBar.BackColor = System.Drawing.Color.Transparent;
            this.panelToolBar.Controls.Add(this.toolBarSetting);
            this.panelToolBar.Location = new System.Drawing.Point(158, 108);
            this.panelToolBar.Name = "panelToolBar";
            this.panelToolBar.Size = new System.Drawing.Size(154, 24);
            this.panelToolBar.TabIndex = 9;
            this.panelToolBar.Visible = false;
            // 
            // toolBarSetting
            // 
            this.toolBarSetting.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
            this.toolBarSetting.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.toolBarButtonChangeServer,
            this.toolBarButtonChangeDatabase});
            this.toolBarSetting.Divider = false;
            this.toolBarSetting.DropDownArrows = true;
            this.toolBarSetting.ImageList = this.imageListSetting;
            this.toolBarSetting.Location = new System.Drawing.Point(0, 0);
            this.toolBarSetting.Name = "toolBarSetting";
            this.toolBarSetting.ShowToolTips = true;
            this.toolBarSetting.Size = new System.Drawing.Size(154, 26);
            this.toolBarSetting.TabIndex = 0;
            this.toolBarSetting.TabStop = true;
            this.toolBarSetting.TextAlign = System.Windows.Forms.ToolBarTextAlign.Right;
            this.toolBarSetting.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBarSetting_ButtonClick);
            // 
            // toolBarButtonChangeServer
            // 
            this.toolBarButtonChangeServer.ImageIndex = 0;
            this.toolBarButtonChangeServer.Text = "Server";
            // 
            // toolBarButtonChangeDatabase
            // 
            this.toolBarButtonChangeDatabase.ImageIndex = 1;
            this.toolBarButtonChangeDatabase.Text = "Database";
            // 
            // imageListSetting
            // 
            this.imageListSetting.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageListSetting.ImageSize = new System.Drawing.Size(16, 16);
            this.imageListSetting.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListSetting.ImageStream")));
            this.imageListSetting.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // lnkDatabaseInfo
            // 
            this.lnkDatabaseInfo.AutoSize = true;
            this.lnkDatabaseInfo.BackColor = System.Drawing.Color.Transparent;
            this.lnkDatabaseInfo.Location = new System.Drawing.Point(7, 6);
            this.lnkDatabaseInfo.Name = "lnkDatabaseInfo";
            this.lnkDatabaseInfo.Size = new System.Drawing.Size(160, 17);
            this.lnkDatabaseInfo.TabIndex = 10;
            this.lnkDatabaseInfo.TabStop = true;
            this.lnkDatabaseInfo.Text = "Click here to assign database...";
            this.lnkDatabaseInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.toolTipForm.SetToolTip(this.lnkDatabaseInfo, "Current database connection...");
            this.lnkDatabaseInfo.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkDatabaseInfo_LinkClicked);
            // 
            // pictureBoxWallpaper
            // 
            this.pictureBoxWallpaper.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(224)), ((System.Byte)(224)), ((System.Byte)(224)));
            this.pictureBoxWallpaper.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pictureBoxWallpaper.BackgroundImage")));
            this.pictureBoxWallpaper.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBoxWallpaper.Location = new System.Drawing.Point(0, 0);
            this.pictureBoxWallpaper.Name = "pictureBoxWallpaper";
            this.pictureBoxWallpaper.Size = new System.Drawing.Size(434, 272);
            this.pictureBoxWallpaper.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBoxWallpaper.TabIndex = 12;
            this.pictureBoxWallpaper.TabStop = false;
            // 
            // toolTipForm
            // 
            this.toolTipForm.ShowAlways = true;
            // 
            // fSplash
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(434, 272);
            this.ControlBox = false;
            this.Controls.Add(this.panelControl);
            this.Controls.Add(this.pictureBoxWallpaper);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.Name = "fSplash";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Login";
            this.Load += new System.EventHandler(this.fSplash_Load);
            this.panelControl.ResumeLayout(false);
            this.panelToolBar.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

        /// <summary>
        /// Both toolbar buttons open the matching CConnection settings dialog. The toolbar's panel
        /// is created hidden, so these buttons show only if the panel is made visible.
        /// </summary>
        private void toolBarSetting_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
        {
            if(e.Button == toolBarButtonChangeDatabase)
                CConnection.ShowDatabaseInformations(true);
            else
                if (e.Button == toolBarButtonChangeServer)
                    CConnection.ShowServerInformations(true);
        }

        /// <summary>
        /// Both input boxes share this handler. Enter triggers OK only while the user ID and
        /// password are both non-empty, because AcceptButton is set to null first.
        /// </summary>
        private void evretiaPassword_TextChanged(object sender, EventArgs e)
        {
            AcceptButton = null;
            if((evretiaTextboxUserName.Text!="") && (evretiaPassword.Text!=""))
                AcceptButton = btnOK;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Ends the whole application, not just the dialog. The button's own DialogResult is
            // Cancel.
            Application.Exit();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Set first so every early return leaves Retry. On a form shown with ShowDialog, a
            // non-None DialogResult closes the form once this handler returns.
            DialogResult = DialogResult.Retry;
            if (evretiaTextboxUserName.Text == "")
            {
                CRuntime.MsgWarning(CMessages.MSG_USERNAME_EMPTY);
                evretiaTextboxUserName.Focus();
                return;
            }
            if (evretiaPassword.Text == "")
            {
                CRuntime.MsgWarning(CMessages.MSG_PASSWORD_EMPTY);
                evretiaPassword.Focus();
                return;
            }

            CConnection.UserLogin = new CUser(evretiaTextboxUserName.Text,evretiaPassword.Text);
            // If the connection fails, DialogResult stays Retry and no grant check is made.
            if (CConnection.Connect2Database())
            {
                if (!CConnection.UserLogin.IsGranted())
                {
                    CRuntime.MsgWarning(CMessages.MSG_LOGIN_NOT_GRANTED);
                    evretiaTextboxUserName.Focus();
                    return;
                }
                else
                {
                    DialogResult = DialogResult.OK;
                    Close();
                }
            }
        }

        #region-----Others Routine------

        private void lnkDatabaseInfo_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Redisplays the connection only when the user confirms the settings dialog with OK.
            if (CConnection.ShowDatabaseInformations(true,false) == DialogResult.OK)
                ShowConnectionInfo();
        }

        private void fSplash_Load(object sender, EventArgs e)
        {
            ShowConnectionInfo();
            // When CConnection enables it, both fields are filled with a fixed value. This also
            // runs the TextChanged handler, which makes OK the accept button.
            if (CConnection.AutoFillLogin)
            {
                evretiaTextboxUserName.Text = "admin";
                evretiaPassword.Text = "admin";
            }
        }

        private void ShowConnectionInfo()
        {
            // If both names are empty the format yields a single space and Trim leaves "". The
            // label then keeps its default text, e.g. "SRV" and "DB" give "Connecting to :
            // \\SRV\DB".
            string connectInfo = "{0} {1}";
            connectInfo = String.Format(connectInfo, CConnection.ServerName, CConnection.DatabaseName);
            if (connectInfo.Trim() != "")
            {
                connectInfo = @"Connecting to : \\{0}\{1}";
                lnkDatabaseInfo.Text = String.Format(connectInfo, CConnection.ServerName, CConnection.DatabaseName);
            }
        }
        #endregion
    }
}
