/*
 * Provides an inheritable MDI main window whose status bar shows the product name and version,
 * database connection, a live clock, company name and logged-in user, with menus for exiting, user
 * management, switching server or database and arranging child windows. The static InitApplication
 * is meant to run before the form is shown: it checks for another running instance, loads
 * connection settings, prompts with the static defaults when settings are empty, and loops on a
 * splash dialog plus an optional authentication callback. Load and UpdateConnectionStatus read the
 * static CConnection state. Closing lets the ApplicationExit event cancel, optionally confirms,
 * then logs out and exits.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using CrystalDecisions.Windows.Forms;

namespace RUNTIME.INHERITANCE
{
	/// <summary>
	/// Summary description for WGFStandartFormMain.
	/// </summary>
	public class WGFStandartFormMain : System.Windows.Forms.Form
	{
		protected System.Windows.Forms.StatusBar stbMain;
		private System.Windows.Forms.StatusBarPanel stbAppName;
		protected System.Windows.Forms.StatusBarPanel stbConnectionInfo;
		private System.Windows.Forms.StatusBarPanel stbDateTime;
		protected System.Windows.Forms.MenuItem mnuData;
		protected System.Windows.Forms.MenuItem itmKeluar;
		protected System.Windows.Forms.MenuItem itmHelp;
		protected System.Windows.Forms.MenuItem itmAbout;
		protected System.Windows.Forms.MainMenu mainMenu;
		private string _productNamenVersion;
		private System.Windows.Forms.Timer tmrMainDateTime;
		private System.Windows.Forms.StatusBarPanel stbVendorName;
		protected System.Windows.Forms.MenuItem menuItem5;
		protected System.Windows.Forms.MenuItem menuItem6;
		protected System.Windows.Forms.MenuItem menuItem7;
		protected System.Windows.Forms.MenuItem menuItem8;
		protected System.Windows.Forms.MenuItem menuItem9;
		private System.ComponentModel.IContainer components;
		protected System.Windows.Forms.MenuItem mnuPeralatan;
		protected System.Windows.Forms.MenuItem menuBantuan;
		private System.Windows.Forms.MenuItem menuItemCloseAllWindow;
		private System.Windows.Forms.MenuItem menuItem1;
		protected System.Windows.Forms.ToolTip toolTipForm;
		private System.Windows.Forms.StatusBarPanel stbUser;
		protected System.Windows.Forms.MenuItem menuItemChangeServer;
		protected System.Windows.Forms.MenuItem menuItemChangeDatabase;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menuItemTileHorizontal;
		private System.Windows.Forms.MenuItem menuItemTileVertical;
		private System.Windows.Forms.MenuItem menuItemCascade;
		protected System.Windows.Forms.MenuItem menuPengaturan;
		protected System.Windows.Forms.MenuItem menuItemUSerManagement;

		//Additional

		public delegate void ProcedureCancelHandler(ref bool cancel);

		/// <summary>
		/// Defaults to false, so no confirmation is asked unless a derived form or caller turns it
		/// on.
		/// </summary>
		private bool _confirmOnExit;
		/// <summary>
		/// These four static defaults are shared by every instance and must be set before
		/// InitApplication, which copies them into CConnection only when the loaded settings are
		/// empty.
		/// </summary>
		private static string _defaultServerName;
		private static string _defaultDatabaseName;
		private static string _defaultServerUserName;
		private static string _defaultServerPassword;

		[Category("Additional"), Description("Dijalankan ketika form Main di tutup.")]
		public event ProcedureCancelHandler ApplicationExit;
		[Description("Untuk menampilkan pesan konfirmasi penutupan aplikasi.Dijalankan setelah event ApplicationExit (cancel = false)")]
		[Category("Additional")]
		public bool ConfirmOnExit
		{
			get { return _confirmOnExit; }
			set { _confirmOnExit = value; }
		}

		[Category("Additional"), Description("Nama Server Standar yang muncul jika gagal koneksi.")]
		public static string DefaultServerName
		{
			get { return _defaultServerName; }
			set { _defaultServerName = value; }
		}
		[Category("Additional"), Description("Nama Database Standar yang muncul jika gagal koneksi.")]
		public static string DefaultDatabaseName
		{
			get { return _defaultDatabaseName; }
			set { _defaultDatabaseName = value; }
		}
		[Category("Additional"), Description("User Name Standar yang muncul jika gagal koneksi.")]
		public static string DefaultServerUserName
		{
			get { return _defaultServerUserName; }
			set { _defaultServerUserName = value; }
		}
		[Category("Additional"), Description("Password Standar yang muncul jika gagal koneksi.")]
		public static string DefaultServerPassword
		{
			get { return _defaultServerPassword; }
			set { _defaultServerPassword = value; }
		}

		//End of Additional
		public WGFStandartFormMain()
		{
			//
			// Required for Windows Form Designer support
			//
			Application.EnableVisualStyles();
			InitializeComponent();
			_productNamenVersion = System.Windows.Forms.Application.ProductName + " " +
											System.Windows.Forms.Application.ProductVersion;
			this.stbVendorName.Text = Application.CompanyName;
			this.stbAppName.Text = _productNamenVersion;
			this.itmAbout.Text = "Tentang \"" + System.Windows.Forms.Application.ProductName + "\"";
			this.Text = System.Windows.Forms.Application.ProductName;

		}


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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
		///  <summary>
		///  Required method for Designer support - do not modify
		///  the contents of this method with the code editor.
		///  </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.stbMain = new System.Windows.Forms.StatusBar();
			this.stbAppName = new System.Windows.Forms.StatusBarPanel();
			this.stbConnectionInfo = new System.Windows.Forms.StatusBarPanel();
			this.stbDateTime = new System.Windows.Forms.StatusBarPanel();
			this.stbVendorName = new System.Windows.Forms.StatusBarPanel();
			this.stbUser = new System.Windows.Forms.StatusBarPanel();
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.mnuData = new System.Windows.Forms.MenuItem();
			this.itmKeluar = new System.Windows.Forms.MenuItem();
			this.menuPengaturan = new System.Windows.Forms.MenuItem();
			this.menuItemUSerManagement = new System.Windows.Forms.MenuItem();
			this.mnuPeralatan = new System.Windows.Forms.MenuItem();
			this.menuItemChangeServer = new System.Windows.Forms.MenuItem();
			this.menuItemChangeDatabase = new System.Windows.Forms.MenuItem();
			this.menuItem5 = new System.Windows.Forms.MenuItem();
			this.menuItem6 = new System.Windows.Forms.MenuItem();
			this.menuItem7 = new System.Windows.Forms.MenuItem();
			this.menuItem8 = new System.Windows.Forms.MenuItem();
			this.menuItem9 = new System.Windows.Forms.MenuItem();
			this.menuBantuan = new System.Windows.Forms.MenuItem();
			this.itmHelp = new System.Windows.Forms.MenuItem();
			this.itmAbout = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItemCloseAllWindow = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.menuItemTileHorizontal = new System.Windows.Forms.MenuItem();
			this.menuItemTileVertical = new System.Windows.Forms.MenuItem();
			this.menuItemCascade = new System.Windows.Forms.MenuItem();
			this.tmrMainDateTime = new System.Windows.Forms.Timer(this.components);
			this.toolTipForm = new System.Windows.Forms.ToolTip(this.components);
			((System.ComponentModel.ISupportInitialize)(this.stbAppName)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.stbConnectionInfo)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.stbDateTime)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.stbVendorName)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.stbUser)).BeginInit();
			this.SuspendLayout();
			// 
			// stbMain
			// 
			this.stbMain.Location = new System.Drawing.Point(0, 403);
			this.stbMain.Name = "stbMain";
			this.stbMain.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
																						this.stbAppName,
																						this.stbConnectionInfo,
																						this.stbDateTime,
																						this.stbVendorName,
																						this.stbUser});
			this.stbMain.ShowPanels = true;
			this.stbMain.Size = new System.Drawing.Size(600, 22);
			this.stbMain.SizingGrip = false;
			this.stbMain.TabIndex = 3;
			// 
			// stbAppName
			// 
			this.stbAppName.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
			this.stbAppName.ToolTipText = "Application";
			this.stbAppName.Width = 81;
			// 
			// stbConnectionInfo
			// 
			this.stbConnectionInfo.Text = "\\\\Server Name\\Database Name";
			this.stbConnectionInfo.ToolTipText = "Database Connection";
			this.stbConnectionInfo.Width = 200;
			// 
			// stbDateTime
			// 
			this.stbDateTime.Alignment = System.Windows.Forms.HorizontalAlignment.Center;
			this.stbDateTime.Text = "DateTime";
			this.stbDateTime.ToolTipText = "Date and time";
			this.stbDateTime.Width = 200;
			// 
			// stbVendorName
			// 
			this.stbVendorName.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
			this.stbVendorName.ToolTipText = "Vendor Name";
			this.stbVendorName.Width = 81;
			// 
			// stbUser
			// 
			this.stbUser.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Contents;
			this.stbUser.Text = "User";
			this.stbUser.ToolTipText = "User Name";
			this.stbUser.Width = 38;
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.mnuData,
																					 this.menuPengaturan,
																					 this.mnuPeralatan,
																					 this.menuBantuan});
			this.mainMenu.RightToLeft = System.Windows.Forms.RightToLeft.No;
			// 
			// mnuData
			// 
			this.mnuData.Index = 0;
			this.mnuData.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					this.itmKeluar});
			this.mnuData.RadioCheck = true;
			this.mnuData.Text = "Data";
			// 
			// itmKeluar
			// 
			this.itmKeluar.DefaultItem = true;
			this.itmKeluar.Index = 0;
			this.itmKeluar.Shortcut = System.Windows.Forms.Shortcut.CtrlK;
			this.itmKeluar.Text = "&Keluar";
			this.itmKeluar.Click += new System.EventHandler(this.itmKeluar_Click);
			// 
			// menuPengaturan
			// 
			this.menuPengaturan.Index = 1;
			this.menuPengaturan.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							this.menuItemUSerManagement});
			this.menuPengaturan.Text = "Pengaturan";
			// 
			// menuItemUSerManagement
			// 
			this.menuItemUSerManagement.Index = 0;
			this.menuItemUSerManagement.Text = "Manajemen Pemakai";
			this.menuItemUSerManagement.Click += new System.EventHandler(this.menuItemUSerManagement_Click);
			// 
			// mnuPeralatan
			// 
			this.mnuPeralatan.Index = 2;
			this.mnuPeralatan.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.menuItemChangeServer,
																						 this.menuItemChangeDatabase,
																						 this.menuItem5,
																						 this.menuItem6,
																						 this.menuItem7,
																						 this.menuItem8,
																						 this.menuItem9});
			this.mnuPeralatan.Text = "Peralatan";
			// 
			// menuItemChangeServer
			// 
			this.menuItemChangeServer.Index = 0;
			this.menuItemChangeServer.Text = "Ubah Server";
			this.menuItemChangeServer.Click += new System.EventHandler(this.menuItemChangeServer_Click);
			// 
			// menuItemChangeDatabase
			// 
			this.menuItemChangeDatabase.Index = 1;
			this.menuItemChangeDatabase.Text = "Ubah Database";
			this.menuItemChangeDatabase.Click += new System.EventHandler(this.menuItemChangeDatabase_Click);
			// 
			// menuItem5
			// 
			this.menuItem5.Index = 2;
			this.menuItem5.Text = "-";
			// 
			// menuItem6
			// 
			this.menuItem6.DefaultItem = true;
			this.menuItem6.Index = 3;
			this.menuItem6.Text = "Compact / Shrink Database";
			// 
			// menuItem7
			// 
			this.menuItem7.Index = 4;
			this.menuItem7.Text = "Backup Database";
			// 
			// menuItem8
			// 
			this.menuItem8.Index = 5;
			this.menuItem8.Text = "Restore Database";
			// 
			// menuItem9
			// 
			this.menuItem9.Index = 6;
			this.menuItem9.Text = "Re-Indexing Database";
			// 
			// menuBantuan
			// 
			this.menuBantuan.Index = 3;
			this.menuBantuan.MdiList = true;
			this.menuBantuan.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						this.itmHelp,
																						this.itmAbout,
																						this.menuItem1,
																						this.menuItemCloseAllWindow,
																						this.menuItem2,
																						this.menuItemTileHorizontal,
																						this.menuItemTileVertical,
																						this.menuItemCascade});
			this.menuBantuan.Text = "Bantuan";
			this.menuBantuan.Select += new System.EventHandler(this.menuBantuan_Select);
			// 
			// itmHelp
			// 
			this.itmHelp.DefaultItem = true;
			this.itmHelp.Index = 0;
			this.itmHelp.Text = "Bantuan";
			// 
			// itmAbout
			// 
			this.itmAbout.Index = 1;
			this.itmAbout.Text = "Tentang";
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 2;
			this.menuItem1.Text = "-";
			// 
			// menuItemCloseAllWindow
			// 
			this.menuItemCloseAllWindow.Index = 3;
			this.menuItemCloseAllWindow.Shortcut = System.Windows.Forms.Shortcut.F12;
			this.menuItemCloseAllWindow.Text = "Tutup Semua Window";
			this.menuItemCloseAllWindow.Click += new System.EventHandler(this.menuItemCloseAllWindow_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 4;
			this.menuItem2.Text = "-";
			// 
			// menuItemTileHorizontal
			// 
			this.menuItemTileHorizontal.Index = 5;
			this.menuItemTileHorizontal.Text = "Tile Horizontal";
			this.menuItemTileHorizontal.Click += new System.EventHandler(this.menuItemTileHorizontal_Click);
			// 
			// menuItemTileVertical
			// 
			this.menuItemTileVertical.Index = 6;
			this.menuItemTileVertical.Text = "Tile Vertical";
			this.menuItemTileVertical.Click += new System.EventHandler(this.menuItemTileVertical_Click);
			// 
			// menuItemCascade
			// 
			this.menuItemCascade.Index = 7;
			this.menuItemCascade.Text = "Cascade";
			this.menuItemCascade.Click += new System.EventHandler(this.menuItemCascade_Click);
			// 
			// tmrMainDateTime
			// 
			this.tmrMainDateTime.Interval = 1000;
			this.tmrMainDateTime.Tick += new System.EventHandler(this.tmrMainDateTime_Tick);
			// 
			// toolTipForm
			// 
			this.toolTipForm.ShowAlways = true;
			// 
			// WGFStandartFormMain
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.BackColor = System.Drawing.Color.Gainsboro;
			this.ClientSize = new System.Drawing.Size(600, 425);
			this.Controls.Add(this.stbMain);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.IsMdiContainer = true;
			this.Menu = this.mainMenu;
			this.Name = "WGFStandartFormMain";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.Closing += new System.ComponentModel.CancelEventHandler(this.WGFStandartFormMain_Closing);
			this.Load += new System.EventHandler(this.WGFStandartFormMain_Load);
			((System.ComponentModel.ISupportInitialize)(this.stbAppName)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.stbConnectionInfo)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.stbDateTime)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.stbVendorName)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.stbUser)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		private void WGFStandartFormMain_Load(object sender, System.EventArgs e)
		{
			// The clock, user name and connection panel are filled only at run time; in the
			// designer they keep their placeholder text. Unlike the closing handler, nothing here
			// checks UserLogin for null, so a user must already be logged in when the form loads.
			if (!DesignMode)
			{
				// The panel is written once now so it is not blank until the timer's first tick
				// one second later.
				this.stbDateTime.Text = System.DateTime.Now.ToString(CRuntime.StringFormatNowStatusBar);
				this.tmrMainDateTime.Enabled = true;
				this.stbUser.Text = RUNTIME.DATABASE.CConnection.UserLogin.Name;

				UpdateConnectionStatus();
			}
			// Runs in design mode too, so the busy cursor is always released once loading
			// finishes.
			CRuntime.BusyCursorStop();
		}
		private void WGFStandartFormMain_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Subscribers to ApplicationExit run first and may set this to true; the confirmation
			// dialog is skipped once any of them has cancelled.
			bool Cancel = false;

			if (ApplicationExit != null) ApplicationExit(ref Cancel);
			if (_confirmOnExit && !Cancel)
			{
				String confirmMsg = String.Format(CMessages.MSG_MAIN_CLOSING, System.Windows.Forms.Application.ProductName);
				Cancel = (CRuntime.MsgConfirm(confirmMsg) == DialogResult.No);
			}
			// The form's close is cancelled exactly when a subscriber or the user said no.
			e.Cancel = Cancel;
			if (!Cancel)
			{
				if (RUNTIME.DATABASE.CConnection.UserLogin != null)
				{
					try
					{
						// A logout failure is shown but does not stop the exit.
						RUNTIME.DATABASE.CConnection.UserLogin.LogOut();
					}
					catch (Exception ex)
					{
						CRuntime.MsgError(ex);
					}
				}
				// Detaching the handler before Application.Exit keeps the confirmation and logout
				// from running a second time if Closing is raised again while the application
				// shuts down.
				this.Closing -= new System.ComponentModel.CancelEventHandler(this.WGFStandartFormMain_Closing);
				Application.Exit();
			}

		}

		private void tmrMainDateTime_Tick(object sender, System.EventArgs e)
		{
			// Runs every 1000 ms once Load enables the timer.
			this.stbDateTime.Text = System.DateTime.Now.ToString(CRuntime.StringFormatNowStatusBar);
		}

		private void menuItemUSerManagement_Click(object sender, System.EventArgs e)
		{
			try {
				RUNTIME.SECURITY.CSecurity.ShowUserManagement(this);
			}
			catch (Exception ex)
			{
				CRuntime.MsgError(ex);
			}
		}

		private void menuItemCloseAllWindow_Click(object sender, System.EventArgs e)
		{
			// Iterates the array that MdiChildren returns, so children closing during the loop do
			// not change what is being walked; a child that cancels its own close stays open.
			foreach (Form frm in MdiChildren) frm.Close();
		}

		private void menuBantuan_Select(object sender, System.EventArgs e)
		{
			// Re-evaluated each time the menu is selected, so the item is disabled whenever no
			// child window is open.
			menuItemCloseAllWindow.Enabled = MdiChildren.Length > 0;
		}

		private void itmKeluar_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void menuItemChangeServer_Click(object sender, System.EventArgs e)
		{
			try
			{
				RUNTIME.DATABASE.CConnection.ShowServerInformations(true);
				// The reconnect runs whatever the dialog returned, and a failure only warns,
				// naming the server and database that were attempted.
				if (!RUNTIME.DATABASE.CConnection.Connect2Database()) CRuntime.MsgWarning(CMessages.MSG_CANNOT_CONNECT_TO_DATABASE(RUNTIME.DATABASE.CConnection.ServerName, RUNTIME.DATABASE.CConnection.DatabaseName));
				// Refreshed even after a failed connect, so the panel shows the names now held in
				// CConnection.
				UpdateConnectionStatus();
			}
			catch (Exception ex)
			{
				CRuntime.MsgError(ex);
			}
		}

		private void menuItemChangeDatabase_Click(object sender, System.EventArgs e)
		{
			try {
				// Reconnects only when the dialog returns Cancel; for any other result no
				// reconnect is made here, but the status panel is still refreshed below.
				if (RUNTIME.DATABASE.CConnection.ShowDatabaseInformations(true, true) == DialogResult.Cancel)
					if (!RUNTIME.DATABASE.CConnection.Connect2Database()) CRuntime.MsgWarning(CMessages.MSG_CANNOT_CONNECT_TO_DATABASE(RUNTIME.DATABASE.CConnection.ServerName, RUNTIME.DATABASE.CConnection.DatabaseName));
				UpdateConnectionStatus();
			}
			catch (Exception ex)
			{
				CRuntime.MsgError(ex);
			}
		}

		private void menuItemTileHorizontal_Click(object sender, System.EventArgs e)
		{
			LayoutMdi(MdiLayout.TileHorizontal);
		}

		private void menuItemTileVertical_Click(object sender, System.EventArgs e)
		{
			LayoutMdi(MdiLayout.TileVertical);

		}

		private void menuItemCascade_Click(object sender, System.EventArgs e)
		{
			LayoutMdi(MdiLayout.Cascade);
		}

		/// <summary>
		/// Returns true only after the splash dialog has been accepted and the callback leaves
		/// cancel false; every cancel, duplicate instance or exception returns false.
		/// </summary>
		public static bool InitApplication(bool AllowMultipleInstance, ProcedureCancelHandler AdditionalAutentication)
		{
			try
			{
				DialogResult result = DialogResult.Cancel;
				System.Windows.Forms.Application.EnableVisualStyles();
				System.Windows.Forms.Application.DoEvents();

				// When multiple instances are not allowed, finding a previous one stops start-up
				// after an info message.
				if ((!AllowMultipleInstance) && CRuntime.PreviousInstance())
				{
					CRuntime.MsgInfo("Aplikasi yang sama sedang berjalan.");
					return false;
				}
				RUNTIME.DATABASE.CConnection.LoadDatabaseInformations();
				// The prompt appears only when server, user and password all compare equal to the
				// empty string; null values or any single filled value skip it.
				if (RUNTIME.DATABASE.CConnection.ServerName == "" &&
					RUNTIME.DATABASE.CConnection.UserName == "" &&
					RUNTIME.DATABASE.CConnection.Password == "")
				{
					RUNTIME.DATABASE.CConnection.ServerName = _defaultServerName;
					RUNTIME.DATABASE.CConnection.UserName = _defaultServerUserName;
					RUNTIME.DATABASE.CConnection.Password = _defaultServerPassword;
					result = RUNTIME.DATABASE.CConnection.ShowServerInformations(true);
					if (result == DialogResult.Cancel) return false;
				}

				// Settings are loaded again so the database check below sees whatever the load
				// yields after the server dialog.
				RUNTIME.DATABASE.CConnection.LoadDatabaseInformations();
				if (RUNTIME.DATABASE.CConnection.DatabaseName == "")
				{
					RUNTIME.DATABASE.CConnection.DatabaseName = _defaultDatabaseName;
					result = RUNTIME.DATABASE.CConnection.ShowDatabaseInformations(true);
					if (result == DialogResult.Cancel) return false;
				}

				RUNTIME.DATABASE.FORMS.fSplash frmSplash = new RUNTIME.DATABASE.FORMS.fSplash();
				bool Cancel = false;
				result = frmSplash.ShowDialog();
				if (result == DialogResult.Cancel) return false;
				// Retry from the splash re-shows it until it returns something else, and Cancel
				// ends start-up. If the callback then sets cancel, the result becomes Retry and
				// the whole loop repeats with the splash shown again. Cancel is not reset between
				// rounds, so the callback must set it back to false to finish.
				do
				{
					while (result == DialogResult.Retry)
					{
						if (result == DialogResult.OK) break;
						result = frmSplash.ShowDialog();
						if (result == DialogResult.Cancel) return false;
					}
					//Additional
					if (AdditionalAutentication != null) AdditionalAutentication(ref Cancel);
					result = (Cancel ? DialogResult.Retry : DialogResult.OK);
				} while (result == DialogResult.Retry);
				return true;
			}
			catch (Exception ex)
			{
				CRuntime.MsgError(ex);
				return false;
			}
		}

		private void UpdateConnectionStatus()
		{
			// With server "SRV" and database "DB" the panel reads "\\SRV\DB".
			this.stbConnectionInfo.Text = @"\\" + RUNTIME.DATABASE.CConnection.ServerName + @"\" + RUNTIME.DATABASE.CConnection.DatabaseName;
		}



	}
}
