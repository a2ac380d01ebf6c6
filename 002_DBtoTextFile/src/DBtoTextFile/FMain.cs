/*
 * Builds the main window of a tool that runs a saved SQL query against SQL Server or an ODBC
 * source and writes the result to a delimited or fixed-width text file, an Excel workbook, a
 * preview grid or a report. Saved queries and their settings live in CMain's tables. Choosing a
 * query loads its connection, filter and per-column settings into the controls, and those settings
 * are written back only by cmdSaveSetting_Click. The column grid drives every output.
 * GetCompleteQuery turns the grid's column orders and sort choices into a SELECT that wraps the
 * saved query. Export, preview and report then swap the filter condition held in btnFilter.Tag
 * into that SELECT's placeholder before running it.
 */
using System;
using System.Collections;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Windows.Forms;

using C1.Win.C1FlexGrid;

using db2Text.Class;
using COMPONENT;
using COMPONENT.CONTROLS;
using RUNTIME;
using RUNTIME.REPORT;
using RUNTIME.DATABASE;
using RUNTIME.Filter;

namespace db2Text {
	/// <summary>
	/// Summary description for FMain.
	/// </summary>
	public class FMain : RUNTIME.INHERITANCE.Form2 {
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ComboBox cmbQueryType;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem mnuExit;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox txtServerName;
		private System.Windows.Forms.TextBox txtDatabaseName;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox txtUserName;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox txtPassword;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Button cmdSaveSetting;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.CheckBox chkFirstRowAsHeader;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupBox2;
		private COMPONENT.CONTROLS.EVRETIAFlexGrid lstColumn;
		private System.Windows.Forms.ComboBox cmbDelimiter;
		private System.Windows.Forms.Button btnRefresh;
		private System.Windows.Forms.Button btnExport;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.ImageList imageList1;
		private RUNTIME.CONTROLS.EVRETIATextbox txtFilter;
		private System.Windows.Forms.Button btnFilter;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem mnuExportSetting;
		private System.Windows.Forms.MenuItem mnuImportSetting;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.LinkLabel lnkWebsite;
		private System.Windows.Forms.Label lblCopyRight;
		private System.Windows.Forms.MenuItem mnuNewQuery;
		private System.Windows.Forms.MenuItem mnuDeleteQuery;
		private System.Windows.Forms.MenuItem mnuEditQuery;
		private System.Windows.Forms.MenuItem mnuSplitterQuery;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem mnuAboutMe;
		private System.Windows.Forms.PictureBox picLogo;
		private System.Windows.Forms.MenuItem mnuSeparatorReport;
		private System.Windows.Forms.MenuItem mnuShowReport;
		private System.Windows.Forms.MenuItem mnuGenerateFieldDefinition;
		private System.Windows.Forms.Panel panelSQL;
		private RUNTIME.CONTROLS.EVRETIACheckBox chkUsingODBC;
		private System.Windows.Forms.TextBox txtDSN;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.MenuItem mnuRefresh;
		private System.Windows.Forms.MenuItem mnuSaveSetting;
		private System.Windows.Forms.MenuItem mnuExport;
		private System.Windows.Forms.Button btnPreview;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.MenuItem mnuPreview;
		private System.Windows.Forms.Panel panelDelimiter;
		private System.Windows.Forms.CheckBox chkFixedColumnWidth;
		private System.Windows.Forms.StatusBar statusBar1;
		private System.Windows.Forms.StatusBarPanel statusBarPanel1;
		private System.Windows.Forms.StatusBarPanel stbVersion;
		private System.Windows.Forms.LinkLabel lnkWebMain;
		private System.Windows.Forms.Panel panel4;

		/// <summary>
		/// Choices offered in the grid's Data Order column. ShowColumns also uses this list to
		/// accept a saved data_order value only when it is one of these entries.
		/// </summary>
		private ArrayList _order = new ArrayList();
		/// <summary>
		/// Column Order value of the cell as it was before the current edit, captured in
		/// lstColumn_BeforeEdit and read by ReorderValue. It is 0 when the cell was blank.
		/// </summary>
		private int _orderEdited = 0;
		/// <summary>
		/// row_id of the query loaded into the controls, or -1 when none is loaded. ClearControl
		/// resets it, and most handlers re-read it from cmbQueryType before use.
		/// </summary>
		private long _selectedRowID = -1;
		/// <summary>
		/// Maps the delimiter names shown in cmbDelimiter to the characters that are written
		/// between values.
		/// </summary>
		private Hashtable _delimiter = new Hashtable();
		/// <summary>
		/// Alias given to the wrapped saved query in GetCompleteQuery, in GetCompleteQueryForReport
		/// and in the filter definitions built by btnFilter_Click, so a filter condition refers to
		/// the same alias the export query uses.
		/// </summary>
		private string _tableAlias = "source";
		/// <summary>
		/// Placeholder left in the built SELECT where the filter's WHERE clause goes. Export,
		/// preview and report replace it with " where &lt;condition&gt;" or with nothing. Because
		/// it is an SQL comment, any copy left in place is harmless to the query text.
		/// </summary>
		private string _conditionTag = "/*condition*/";

		/// <summary>
		/// Column positions in lstColumn. The order must match the column array in BuildFlexgrid,
		/// because every cell access casts one of these values to an index.
		/// </summary>
		private enum GridColumnIndex {
			ColumnName = 0,
			DataType,
			ColumnOrder,
			DataOrder,
			ColumnWidth,
			Format
		};

		/// <summary>
		/// The lists have to be filled here, before Load runs, because BuildFlexgrid reads _order
		/// for the Data Order drop-down and AssignDelimiter reads _delimiter.
		/// </summary>
		public FMain() {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			_order.Add("Asc");
			_order.Add("Desc");
			_delimiter.Add("Tab", "\t");
			_delimiter.Add("Comma", ",");
			_delimiter.Add("Semicolon", ";");
			_delimiter.Add("Space", " ");
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			// Components are disposed only on an explicit Dispose, not when this runs from a
			// finalizer.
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
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FMain));
			this.panel1 = new System.Windows.Forms.Panel();
			this.chkUsingODBC = new RUNTIME.CONTROLS.EVRETIACheckBox();
			this.panelSQL = new System.Windows.Forms.Panel();
			this.txtDatabaseName = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.txtUserName = new System.Windows.Forms.TextBox();
			this.txtServerName = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.txtPassword = new System.Windows.Forms.TextBox();
			this.label5 = new System.Windows.Forms.Label();
			this.cmdSaveSetting = new System.Windows.Forms.Button();
			this.cmbQueryType = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.btnRefresh = new System.Windows.Forms.Button();
			this.btnExport = new System.Windows.Forms.Button();
			this.txtDSN = new System.Windows.Forms.TextBox();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.mnuNewQuery = new System.Windows.Forms.MenuItem();
			this.mnuDeleteQuery = new System.Windows.Forms.MenuItem();
			this.mnuEditQuery = new System.Windows.Forms.MenuItem();
			this.mnuSplitterQuery = new System.Windows.Forms.MenuItem();
			this.mnuGenerateFieldDefinition = new System.Windows.Forms.MenuItem();
			this.mnuPreview = new System.Windows.Forms.MenuItem();
			this.mnuShowReport = new System.Windows.Forms.MenuItem();
			this.mnuSeparatorReport = new System.Windows.Forms.MenuItem();
			this.mnuImportSetting = new System.Windows.Forms.MenuItem();
			this.mnuExportSetting = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.mnuRefresh = new System.Windows.Forms.MenuItem();
			this.mnuSaveSetting = new System.Windows.Forms.MenuItem();
			this.mnuExport = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.mnuExit = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.mnuAboutMe = new System.Windows.Forms.MenuItem();
			this.panel2 = new System.Windows.Forms.Panel();
			this.chkFixedColumnWidth = new System.Windows.Forms.CheckBox();
			this.panelDelimiter = new System.Windows.Forms.Panel();
			this.label6 = new System.Windows.Forms.Label();
			this.cmbDelimiter = new System.Windows.Forms.ComboBox();
			this.chkFirstRowAsHeader = new System.Windows.Forms.CheckBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.lstColumn = new COMPONENT.CONTROLS.EVRETIAFlexGrid();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.txtFilter = new RUNTIME.CONTROLS.EVRETIATextbox();
			this.btnFilter = new System.Windows.Forms.Button();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.btnPreview = new System.Windows.Forms.Button();
			this.picLogo = new System.Windows.Forms.PictureBox();
			this.panel3 = new System.Windows.Forms.Panel();
			this.lnkWebsite = new System.Windows.Forms.LinkLabel();
			this.lblCopyRight = new System.Windows.Forms.Label();
			this.panel4 = new System.Windows.Forms.Panel();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.statusBar1 = new System.Windows.Forms.StatusBar();
			this.statusBarPanel1 = new System.Windows.Forms.StatusBarPanel();
			this.stbVersion = new System.Windows.Forms.StatusBarPanel();
			this.lnkWebMain = new System.Windows.Forms.LinkLabel();
			this.panelForm.SuspendLayout();
			this.panel1.SuspendLayout();
			this.panelSQL.SuspendLayout();
			this.panel2.SuspendLayout();
			this.panelDelimiter.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.lstColumn)).BeginInit();
			this.groupBox3.SuspendLayout();
			this.panel3.SuspendLayout();
			this.panel4.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.stbVersion)).BeginInit();
			this.SuspendLayout();
			// 
			// panelForm
			// 
			this.panelForm.Controls.Add(this.groupBox1);
			this.panelForm.Controls.Add(this.panel3);
			this.panelForm.Controls.Add(this.groupBox3);
			this.panelForm.Controls.Add(this.lstColumn);
			this.panelForm.Controls.Add(this.groupBox2);
			this.panelForm.DockPadding.Bottom = 5;
			this.panelForm.DockPadding.Left = 5;
			this.panelForm.DockPadding.Right = 5;
			this.panelForm.Name = "panelForm";
			this.panelForm.Size = new System.Drawing.Size(599, 520);
			this.panelForm.TabIndex = 0;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.chkUsingODBC);
			this.panel1.Controls.Add(this.panelSQL);
			this.panel1.Controls.Add(this.cmdSaveSetting);
			this.panel1.Controls.Add(this.cmbQueryType);
			this.panel1.Controls.Add(this.label1);
			this.panel1.Controls.Add(this.btnRefresh);
			this.panel1.Controls.Add(this.btnExport);
			this.panel1.Controls.Add(this.txtDSN);
			this.panel1.Location = new System.Drawing.Point(5, 17);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(380, 153);
			this.panel1.TabIndex = 0;
			// 
			// chkUsingODBC
			// 
			this.chkUsingODBC.Location = new System.Drawing.Point(5, 34);
			this.chkUsingODBC.Name = "chkUsingODBC";
			this.chkUsingODBC.Size = new System.Drawing.Size(195, 15);
			this.chkUsingODBC.TabIndex = 2;
			this.chkUsingODBC.Text = "Use ODBC Connection, DSN Name :";
			this.chkUsingODBC.CheckedChanged += new System.EventHandler(this.chkUsingODBC_CheckedChanged);
			// 
			// panelSQL
			// 
			this.panelSQL.Controls.Add(this.txtDatabaseName);
			this.panelSQL.Controls.Add(this.label3);
			this.panelSQL.Controls.Add(this.txtUserName);
			this.panelSQL.Controls.Add(this.txtServerName);
			this.panelSQL.Controls.Add(this.label4);
			this.panelSQL.Controls.Add(this.label2);
			this.panelSQL.Controls.Add(this.txtPassword);
			this.panelSQL.Controls.Add(this.label5);
			this.panelSQL.Location = new System.Drawing.Point(5, 56);
			this.panelSQL.Name = "panelSQL";
			this.panelSQL.Size = new System.Drawing.Size(255, 97);
			this.panelSQL.TabIndex = 4;
			// 
			// txtDatabaseName
			// 
			this.txtDatabaseName.Location = new System.Drawing.Point(92, 25);
			this.txtDatabaseName.Name = "txtDatabaseName";
			this.txtDatabaseName.Size = new System.Drawing.Size(155, 20);
			this.txtDatabaseName.TabIndex = 3;
			this.txtDatabaseName.Text = "";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label3.Location = new System.Drawing.Point(0, 25);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(92, 16);
			this.label3.TabIndex = 2;
			this.label3.Text = "Database Name :";
			// 
			// txtUserName
			// 
			this.txtUserName.Location = new System.Drawing.Point(92, 50);
			this.txtUserName.Name = "txtUserName";
			this.txtUserName.Size = new System.Drawing.Size(155, 20);
			this.txtUserName.TabIndex = 5;
			this.txtUserName.Text = "";
			// 
			// txtServerName
			// 
			this.txtServerName.Location = new System.Drawing.Point(92, 0);
			this.txtServerName.Name = "txtServerName";
			this.txtServerName.Size = new System.Drawing.Size(155, 20);
			this.txtServerName.TabIndex = 1;
			this.txtServerName.Text = "";
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label4.Location = new System.Drawing.Point(0, 50);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(67, 16);
			this.label4.TabIndex = 4;
			this.label4.Text = "User Name :";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label2.Location = new System.Drawing.Point(0, 0);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(77, 16);
			this.label2.TabIndex = 0;
			this.label2.Text = "Server Name :";
			// 
			// txtPassword
			// 
			this.txtPassword.Location = new System.Drawing.Point(92, 75);
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.PasswordChar = '*';
			this.txtPassword.Size = new System.Drawing.Size(155, 20);
			this.txtPassword.TabIndex = 7;
			this.txtPassword.Text = "";
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label5.Location = new System.Drawing.Point(0, 75);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(60, 16);
			this.label5.TabIndex = 6;
			this.label5.Text = "Password :";
			// 
			// cmdSaveSetting
			// 
			this.cmdSaveSetting.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cmdSaveSetting.Location = new System.Drawing.Point(269, 92);
			this.cmdSaveSetting.Name = "cmdSaveSetting";
			this.cmdSaveSetting.Size = new System.Drawing.Size(108, 25);
			this.cmdSaveSetting.TabIndex = 6;
			this.cmdSaveSetting.Text = "Save Setting";
			this.toolTip1.SetToolTip(this.cmdSaveSetting, "Save Setting");
			this.cmdSaveSetting.Click += new System.EventHandler(this.cmdSaveSetting_Click);
			// 
			// cmbQueryType
			// 
			this.cmbQueryType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbQueryType.Location = new System.Drawing.Point(97, 5);
			this.cmbQueryType.Name = "cmbQueryType";
			this.cmbQueryType.Size = new System.Drawing.Size(280, 21);
			this.cmbQueryType.TabIndex = 1;
			this.cmbQueryType.SelectedIndexChanged += new System.EventHandler(this.cmbQueryType_SelectedIndexChanged);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label1.Location = new System.Drawing.Point(5, 7);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(69, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "Query Type :";
			// 
			// btnRefresh
			// 
			this.btnRefresh.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnRefresh.Location = new System.Drawing.Point(269, 56);
			this.btnRefresh.Name = "btnRefresh";
			this.btnRefresh.Size = new System.Drawing.Size(108, 25);
			this.btnRefresh.TabIndex = 5;
			this.btnRefresh.Text = "Refresh";
			this.toolTip1.SetToolTip(this.btnRefresh, "Refresh");
			this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
			// 
			// btnExport
			// 
			this.btnExport.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnExport.Location = new System.Drawing.Point(269, 128);
			this.btnExport.Name = "btnExport";
			this.btnExport.Size = new System.Drawing.Size(108, 25);
			this.btnExport.TabIndex = 7;
			this.btnExport.Text = "Export";
			this.toolTip1.SetToolTip(this.btnExport, "Export");
			this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
			// 
			// txtDSN
			// 
			this.txtDSN.Enabled = false;
			this.txtDSN.Location = new System.Drawing.Point(205, 31);
			this.txtDSN.Name = "txtDSN";
			this.txtDSN.Size = new System.Drawing.Size(170, 20);
			this.txtDSN.TabIndex = 3;
			this.txtDSN.Text = "";
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuItem1,
																					  this.menuItem3});
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 0;
			this.menuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.mnuNewQuery,
																					  this.mnuDeleteQuery,
																					  this.mnuEditQuery,
																					  this.mnuSplitterQuery,
																					  this.mnuGenerateFieldDefinition,
																					  this.mnuPreview,
																					  this.mnuShowReport,
																					  this.mnuSeparatorReport,
																					  this.mnuImportSetting,
																					  this.mnuExportSetting,
																					  this.menuItem4,
																					  this.mnuRefresh,
																					  this.mnuSaveSetting,
																					  this.mnuExport,
																					  this.menuItem2,
																					  this.mnuExit});
			this.menuItem1.Text = "File";
			// 
			// mnuNewQuery
			// 
			this.mnuNewQuery.Index = 0;
			this.mnuNewQuery.Text = "New Query";
			this.mnuNewQuery.Click += new System.EventHandler(this.mnuNewQuery_Click);
			// 
			// mnuDeleteQuery
			// 
			this.mnuDeleteQuery.Index = 1;
			this.mnuDeleteQuery.Text = "Delete Query";
			this.mnuDeleteQuery.Click += new System.EventHandler(this.mnuDeleteQuery_Click);
			// 
			// mnuEditQuery
			// 
			this.mnuEditQuery.Index = 2;
			this.mnuEditQuery.Text = "Edit Query";
			this.mnuEditQuery.Click += new System.EventHandler(this.mnuEditQuery_Click);
			// 
			// mnuSplitterQuery
			// 
			this.mnuSplitterQuery.Index = 3;
			this.mnuSplitterQuery.Text = "-";
			// 
			// mnuGenerateFieldDefinition
			// 
			this.mnuGenerateFieldDefinition.Index = 4;
			this.mnuGenerateFieldDefinition.Shortcut = System.Windows.Forms.Shortcut.CtrlD;
			this.mnuGenerateFieldDefinition.Text = "Generate Field Definition";
			this.mnuGenerateFieldDefinition.Click += new System.EventHandler(this.mnuGenerateFieldDefinition_Click);
			// 
			// mnuPreview
			// 
			this.mnuPreview.Index = 5;
			this.mnuPreview.Shortcut = System.Windows.Forms.Shortcut.CtrlShiftP;
			this.mnuPreview.Text = "Preview";
			this.mnuPreview.Click += new System.EventHandler(this.mnuPreview_Click);
			// 
			// mnuShowReport
			// 
			this.mnuShowReport.Index = 6;
			this.mnuShowReport.Shortcut = System.Windows.Forms.Shortcut.CtrlP;
			this.mnuShowReport.Text = "Print As Report";
			this.mnuShowReport.Click += new System.EventHandler(this.mnuShowReport_Click);
			// 
			// mnuSeparatorReport
			// 
			this.mnuSeparatorReport.Index = 7;
			this.mnuSeparatorReport.Text = "-";
			// 
			// mnuImportSetting
			// 
			this.mnuImportSetting.Index = 8;
			this.mnuImportSetting.Shortcut = System.Windows.Forms.Shortcut.CtrlIns;
			this.mnuImportSetting.Text = "Import Configuration\'s Setting";
			this.mnuImportSetting.Click += new System.EventHandler(this.mnuImportSetting_Click);
			// 
			// mnuExportSetting
			// 
			this.mnuExportSetting.Index = 9;
			this.mnuExportSetting.Shortcut = System.Windows.Forms.Shortcut.ShiftIns;
			this.mnuExportSetting.Text = "Export Configuration\'s Setting";
			this.mnuExportSetting.Click += new System.EventHandler(this.mnuExportSetting_Click);
			// 
			// menuItem4
			// 
			this.menuItem4.Index = 10;
			this.menuItem4.Text = "-";
			// 
			// mnuRefresh
			// 
			this.mnuRefresh.Index = 11;
			this.mnuRefresh.Shortcut = System.Windows.Forms.Shortcut.F5;
			this.mnuRefresh.Text = "Refresh";
			this.mnuRefresh.Click += new System.EventHandler(this.mnuRefresh_Click);
			// 
			// mnuSaveSetting
			// 
			this.mnuSaveSetting.Index = 12;
			this.mnuSaveSetting.Shortcut = System.Windows.Forms.Shortcut.CtrlS;
			this.mnuSaveSetting.Text = "Save Setting";
			this.mnuSaveSetting.Click += new System.EventHandler(this.mnuSaveSetting_Click);
			// 
			// mnuExport
			// 
			this.mnuExport.Index = 13;
			this.mnuExport.Shortcut = System.Windows.Forms.Shortcut.CtrlE;
			this.mnuExport.Text = "Export";
			this.mnuExport.Click += new System.EventHandler(this.mnuExport_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 14;
			this.menuItem2.Text = "-";
			// 
			// mnuExit
			// 
			this.mnuExit.Index = 15;
			this.mnuExit.Shortcut = System.Windows.Forms.Shortcut.AltF4;
			this.mnuExit.Text = "Exit";
			this.mnuExit.Click += new System.EventHandler(this.mnuExit_Click);
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 1;
			this.menuItem3.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.mnuAboutMe});
			this.menuItem3.Text = "About";
			// 
			// mnuAboutMe
			// 
			this.mnuAboutMe.Index = 0;
			this.mnuAboutMe.Text = "About Me";
			this.mnuAboutMe.Click += new System.EventHandler(this.mnuAboutMe_Click);
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.chkFixedColumnWidth);
			this.panel2.Controls.Add(this.panelDelimiter);
			this.panel2.Controls.Add(this.chkFirstRowAsHeader);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel2.Location = new System.Drawing.Point(3, 16);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(179, 155);
			this.panel2.TabIndex = 0;
			// 
			// chkFixedColumnWidth
			// 
			this.chkFixedColumnWidth.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkFixedColumnWidth.Location = new System.Drawing.Point(5, 5);
			this.chkFixedColumnWidth.Name = "chkFixedColumnWidth";
			this.chkFixedColumnWidth.Size = new System.Drawing.Size(160, 15);
			this.chkFixedColumnWidth.TabIndex = 0;
			this.chkFixedColumnWidth.Text = "Fixed column width";
			this.chkFixedColumnWidth.CheckedChanged += new System.EventHandler(this.chkFixedColumnWidth_CheckedChanged);
			// 
			// panelDelimiter
			// 
			this.panelDelimiter.Controls.Add(this.label6);
			this.panelDelimiter.Controls.Add(this.cmbDelimiter);
			this.panelDelimiter.Location = new System.Drawing.Point(5, 25);
			this.panelDelimiter.Name = "panelDelimiter";
			this.panelDelimiter.Size = new System.Drawing.Size(170, 50);
			this.panelDelimiter.TabIndex = 1;
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label6.Location = new System.Drawing.Point(0, 3);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(55, 16);
			this.label6.TabIndex = 0;
			this.label6.Text = "Delimiter :";
			// 
			// cmbDelimiter
			// 
			this.cmbDelimiter.Location = new System.Drawing.Point(0, 24);
			this.cmbDelimiter.Name = "cmbDelimiter";
			this.cmbDelimiter.Size = new System.Drawing.Size(170, 21);
			this.cmbDelimiter.TabIndex = 1;
			// 
			// chkFirstRowAsHeader
			// 
			this.chkFirstRowAsHeader.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkFirstRowAsHeader.Location = new System.Drawing.Point(5, 80);
			this.chkFirstRowAsHeader.Name = "chkFirstRowAsHeader";
			this.chkFirstRowAsHeader.Size = new System.Drawing.Size(160, 15);
			this.chkFirstRowAsHeader.TabIndex = 2;
			this.chkFirstRowAsHeader.Text = "Show header at the first row";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.panel2);
			this.groupBox1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.groupBox1.Location = new System.Drawing.Point(405, 11);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(185, 174);
			this.groupBox1.TabIndex = 1;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "General Parameters";
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.panel1);
			this.groupBox2.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.groupBox2.Location = new System.Drawing.Point(11, 11);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(389, 174);
			this.groupBox2.TabIndex = 0;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Connection\'s Setting";
			// 
			// lstColumn
			// 
			this.lstColumn.AllowDelete = true;
			this.lstColumn.AllowDragging = C1.Win.C1FlexGrid.AllowDraggingEnum.None;
			this.lstColumn.AutoClipboard = true;
			this.lstColumn.AutoSizeColumns = true;
			this.lstColumn.BackColor = System.Drawing.Color.White;
			this.lstColumn.BorderStyle = C1.Win.C1FlexGrid.Util.BaseControls.BorderStyleEnum.Light3D;
			this.lstColumn.ColumnInfo = "1,0,0,0,0,85,Columns:0{TextAlignFixed:CenterCenter;}\t";
			this.lstColumn.EditOptions = C1.Win.C1FlexGrid.EditFlags.None;
			this.lstColumn.ForeColor = System.Drawing.SystemColors.WindowText;
			this.lstColumn.Groups = null;
			this.lstColumn.KeyActionEnter = C1.Win.C1FlexGrid.KeyActionEnum.MoveAcross;
			this.lstColumn.Location = new System.Drawing.Point(11, 190);
			this.lstColumn.Name = "lstColumn";
			this.lstColumn.NumericFormat = "#,##0";
			this.lstColumn.Rows.Count = 2;
			this.lstColumn.SelectionMode = C1.Win.C1FlexGrid.SelectionModeEnum.Row;
			this.lstColumn.Size = new System.Drawing.Size(579, 260);
			this.lstColumn.Styles = new C1.Win.C1FlexGrid.CellStyleCollection("Normal{Font:Microsoft Sans Serif, 8.25pt;BackColor:White;}\tAlternate{BackC" +
				"olor:50, 0, 78, 152;}\tFixed{Font:Microsoft Sans Serif, 8.25pt, style=Bold;BackCo" +
				"lor:Control;ForeColor:DimGray;TextAlign:CenterCenter;WordWrap:True;Border:Flat,1" +
				",ControlDark,Both;}\tHighlight{BackColor:Khaki;ForeColor:Black;}\tFocus{BackColor" +
				":Khaki;ForeColor:Black;}\tSearch{Font:Microsoft Sans Serif, 8.25pt, style=Bold;Ba" +
				"ckColor:Khaki;ForeColor:SteelBlue;}\tFrozen{BackColor:Beige;}\tEmptyArea{Border:No" +
				"ne,1,Black,Both;}\tGrandTotal{BackColor:Black;ForeColor:White;}\tSubtotal0{BackCol" +
				"or:ControlDarkDark;ForeColor:White;}\tSubtotal1{BackColor:ControlDarkDark;ForeCol" +
				"or:White;}\tSubtotal2{BackColor:ControlDarkDark;ForeColor:White;}\tSubtotal3{BackC" +
				"olor:ControlDarkDark;ForeColor:White;}\tSubtotal4{BackColor:ControlDarkDark;ForeC" +
				"olor:White;}\tSubtotal5{BackColor:ControlDarkDark;ForeColor:White;}\t");
			this.lstColumn.TabIndex = 3;
			this.lstColumn.AfterEdit += new C1.Win.C1FlexGrid.RowColEventHandler(this.lstColumn_AfterEdit);
			this.lstColumn.BeforeEdit += new C1.Win.C1FlexGrid.RowColEventHandler(this.lstColumn_BeforeEdit);
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.txtFilter);
			this.groupBox3.Controls.Add(this.btnFilter);
			this.groupBox3.Controls.Add(this.btnPreview);
			this.groupBox3.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.groupBox3.Location = new System.Drawing.Point(11, 455);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(577, 60);
			this.groupBox3.TabIndex = 4;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "Filter...";
			// 
			// txtFilter
			// 
			this.txtFilter.Font = new System.Drawing.Font("Tahoma", 8F);
			this.txtFilter.Location = new System.Drawing.Point(46, 16);
			this.txtFilter.Multiline = true;
			this.txtFilter.Name = "txtFilter";
			this.txtFilter.ReadOnly = true;
			this.txtFilter.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtFilter.SelectionLine = 0;
			this.txtFilter.Size = new System.Drawing.Size(485, 38);
			this.txtFilter.TabIndex = 1;
			this.txtFilter.Text = "All";
			// 
			// btnFilter
			// 
			this.btnFilter.ImageIndex = 0;
			this.btnFilter.ImageList = this.imageList1;
			this.btnFilter.Location = new System.Drawing.Point(6, 16);
			this.btnFilter.Name = "btnFilter";
			this.btnFilter.Size = new System.Drawing.Size(40, 38);
			this.btnFilter.TabIndex = 0;
			this.btnFilter.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.toolTip1.SetToolTip(this.btnFilter, "Filter");
			this.btnFilter.Click += new System.EventHandler(this.btnFilter_Click);
			// 
			// imageList1
			// 
			this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageList1.ImageSize = new System.Drawing.Size(24, 24);
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// btnPreview
			// 
			this.btnPreview.ImageIndex = 1;
			this.btnPreview.ImageList = this.imageList1;
			this.btnPreview.Location = new System.Drawing.Point(531, 16);
			this.btnPreview.Name = "btnPreview";
			this.btnPreview.Size = new System.Drawing.Size(40, 38);
			this.btnPreview.TabIndex = 2;
			this.btnPreview.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.toolTip1.SetToolTip(this.btnPreview, "Preview");
			this.btnPreview.Click += new System.EventHandler(this.btnPreview_Click);
			// 
			// picLogo
			// 
			this.picLogo.Image = ((System.Drawing.Image)(resources.GetObject("picLogo.Image")));
			this.picLogo.Location = new System.Drawing.Point(32, 7);
			this.picLogo.Name = "picLogo";
			this.picLogo.Size = new System.Drawing.Size(120, 95);
			this.picLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.picLogo.TabIndex = 6;
			this.picLogo.TabStop = false;
			this.picLogo.Click += new System.EventHandler(this.picLogo_Click);
			// 
			// panel3
			// 
			this.panel3.Controls.Add(this.lnkWebsite);
			this.panel3.Controls.Add(this.lblCopyRight);
			this.panel3.Controls.Add(this.panel4);
			this.panel3.Location = new System.Drawing.Point(405, 26);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(185, 144);
			this.panel3.TabIndex = 7;
			// 
			// lnkWebsite
			// 
			this.lnkWebsite.Dock = System.Windows.Forms.DockStyle.Top;
			this.lnkWebsite.Location = new System.Drawing.Point(0, 126);
			this.lnkWebsite.Name = "lnkWebsite";
			this.lnkWebsite.Size = new System.Drawing.Size(185, 16);
			this.lnkWebsite.TabIndex = 8;
			this.lnkWebsite.TabStop = true;
			this.lnkWebsite.Text = "www.vendor.example";
			this.lnkWebsite.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.lnkWebsite.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkWebsite_LinkClicked);
			// 
			// lblCopyRight
			// 
			this.lblCopyRight.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblCopyRight.Location = new System.Drawing.Point(0, 110);
			this.lblCopyRight.Name = "lblCopyRight";
			this.lblCopyRight.Size = new System.Drawing.Size(185, 16);
			this.lblCopyRight.TabIndex = 7;
			this.lblCopyRight.Text = "Copyright©2008";
			this.lblCopyRight.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// panel4
			// 
			this.panel4.Controls.Add(this.picLogo);
			this.panel4.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel4.Location = new System.Drawing.Point(0, 0);
			this.panel4.Name = "panel4";
			this.panel4.Size = new System.Drawing.Size(185, 110);
			this.panel4.TabIndex = 9;
			// 
			// toolTip1
			// 
			this.toolTip1.AutomaticDelay = 0;
			this.toolTip1.AutoPopDelay = 5000;
			this.toolTip1.ShowAlways = true;
			// 
			// statusBar1
			// 
			this.statusBar1.Location = new System.Drawing.Point(0, 520);
			this.statusBar1.Name = "statusBar1";
			this.statusBar1.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
																						   this.statusBarPanel1,
																						   this.stbVersion});
			this.statusBar1.ShowPanels = true;
			this.statusBar1.Size = new System.Drawing.Size(599, 22);
			this.statusBar1.TabIndex = 9;
			this.statusBar1.Text = "statusBar1";
			// 
			// statusBarPanel1
			// 
			this.statusBarPanel1.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
			this.statusBarPanel1.Text = "Created By ";
			this.statusBarPanel1.Width = 458;
			// 
			// stbVersion
			// 
			this.stbVersion.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Contents;
			this.stbVersion.MinWidth = 125;
			this.stbVersion.Text = "version";
			this.stbVersion.Width = 125;
			// 
			// lnkWebMain
			// 
			this.lnkWebMain.AutoSize = true;
			this.lnkWebMain.BackColor = System.Drawing.Color.Transparent;
			this.lnkWebMain.Location = new System.Drawing.Point(58, 525);
			this.lnkWebMain.Name = "lnkWebMain";
			this.lnkWebMain.Size = new System.Drawing.Size(43, 16);
			this.lnkWebMain.TabIndex = 10;
			this.lnkWebMain.TabStop = true;
			this.lnkWebMain.Text = "website";
			this.lnkWebMain.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkWebsite_LinkClicked);
			// 
			// FMain
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(599, 542);
			this.Controls.Add(this.lnkWebMain);
			this.Controls.Add(this.statusBar1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.mainMenu1;
			this.Name = "FMain";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Export To Text File";
			this.Load += new System.EventHandler(this.FMain_Load);
			this.Controls.SetChildIndex(this.statusBar1, 0);
			this.Controls.SetChildIndex(this.lnkWebMain, 0);
			this.Controls.SetChildIndex(this.panelForm, 0);
			this.panelForm.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.panelSQL.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.panelDelimiter.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.lstColumn)).EndInit();
			this.groupBox3.ResumeLayout(false);
			this.panel3.ResumeLayout(false);
			this.panel4.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.stbVersion)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Copies the current configuration file to a .dat file the user picks. The default name
		/// follows the yyyyMMdd_HHmmss pattern of the current time. The copy overwrites an existing
		/// target, which the dialog has already confirmed.
		/// </summary>
		private void mnuExportSetting_Click(object sender, System.EventArgs e) {
			try {
				// With no configuration file there is nothing to copy, so the user is only told
				// so.
				if (File.Exists(CMain._configurationSettingFileName)) {
					SaveFileDialog saveDialog = new SaveFileDialog();
					saveDialog.Title = this.mnuExportSetting.Text;
					saveDialog.Filter = "DAT File (*.dat)|*.dat";
					saveDialog.OverwritePrompt = true;
					saveDialog.FileName = DateTime.Now.ToString("yyyyMMdd_HHmmss");
					
					if (saveDialog.ShowDialog(this) != DialogResult.OK) { return; }

					File.Copy(CMain._configurationSettingFileName,saveDialog.FileName,true);

					string message = "";
					message += "Process successfully done !";					
					message += "\r\nTarget file : " + saveDialog.FileName;

					CRuntime.MsgInfo(message);
				}
				else {
					CRuntime.MsgInfo("Cannot find configuration's file yet.");
				}					
			}
			catch(Exception ex) {
				// The exception goes to the console only, and the user gets a generic warning.
				Console.Write(ex);				
				CRuntime.MsgWarning("Cannot export the configuration's file, please try again.");
			}										
		}

		/// <summary>
		/// Replaces the configuration file with a chosen .dat file and then reloads everything that
		/// depends on it. The steps run in order: load the copied file, patch its tables, save it
		/// back, rebind the query list, and refresh the column grid. Import still requires an
		/// existing configuration file as its target.
		/// </summary>
		private void mnuImportSetting_Click(object sender, System.EventArgs e) {
			try {
				if (File.Exists(CMain._configurationSettingFileName)) {
					OpenFileDialog openDialog = new OpenFileDialog();
					openDialog.Title = this.mnuImportSetting.Text;
					openDialog.Filter = "DAT File (*.dat)|*.dat";
					
					if (openDialog.ShowDialog(this) != DialogResult.OK) { return; }

					// The overwrite flag lets the import replace the existing configuration file.
					File.Copy(openDialog.FileName,CMain._configurationSettingFileName,true);
					// Loading comes before PatchTables and SaveResource, so those two work on the
					// imported data and not on the previous settings.
					CMain.LoadResource();
					CMain.PatchTables();
					CMain.SaveResource();
					// Rebinding reloads the selected query from the new data. The refresh then
					// lists its columns again.
					this.BindMasterQuery();
					this.btnRefresh.PerformClick();

					string message = "";
					message += "Process successfully done !";					
					message += " Settings already assign.";

					CRuntime.MsgInfo(message);					
				}
				else {
					CRuntime.MsgInfo("Cannot find configuration's file yet.");
				}					
			}
			catch(Exception ex) {
				Console.Write(ex);				
				CRuntime.MsgWarning("Cannot import the configuration's file, please try again.");
			}					
		}

		private void mnuExit_Click(object sender, System.EventArgs e) {
            Application.Exit();
		}

		/// <summary>
		/// Startup order matters. Menu visibility is set first. Delimiters are listed and the grid
		/// columns are built before BindMasterQuery, because BindMasterQuery loads the selected
		/// query straight into cmbDelimiter and lstColumn.
		/// </summary>
		private void FMain_Load(object sender, System.EventArgs e) {
			try {
                ValidateForm();
				// The window title is built as the product name, then " v.", then the product
				// version.
				this.Text = Application.ProductName + " v." + Application.ProductVersion;
				lblCopyRight.Text = FAbout.Copyright;
			    lnkWebsite.Text = FAbout.Website;
			    lnkWebMain.Text = FAbout.Website;
                stbVersion.Text = "Version " + Application.ProductVersion;
				
				AssignDelimiter();
				
				this.BuildFlexgrid();
				this.BindMasterQuery();
			}  
			catch (Exception ex) {
				CRuntime.MsgError(ex);
			}
		}

		private void picLogo_Click(object sender, System.EventArgs e) {
			this.mnuAboutMe.PerformClick();
		}

		private void mnuAboutMe_Click(object sender, System.EventArgs e) {
			FAbout fm = new FAbout();
			fm.ShowDialog(this);
		}

		/// <summary>
		/// Only edits to the Column Order column are handled; other cells are taken as typed.
		/// </summary>
		private void lstColumn_AfterEdit(object sender, C1.Win.C1FlexGrid.RowColEventArgs e) {
			if (e.Col == (int)GridColumnIndex.ColumnOrder) {
				// Prefixing "0" lets an empty or null cell parse as 0, while "5" becomes "05" and
				// still parses as 5.
				int newValue = int.Parse("0" + lstColumn.Rows[e.Row][e.Col]);
				// A zero order is stored as an empty cell, so the column is left out of the
				// export.
				if (newValue == 0) {
					lstColumn.Rows[e.Row][e.Col] = null;
				}
				// ReorderValue keeps the other rows consistent with the new value, for example by
				// swapping with the row that already held it.
				this.ReorderValue(e.Row, e.Col, newValue);
			}			
		}

		private void lstColumn_BeforeEdit(object sender, C1.Win.C1FlexGrid.RowColEventArgs e) {
			if (e.Col == (int)GridColumnIndex.ColumnOrder) {
				// Keeps the value the cell had before this edit, so ReorderValue can give it to
				// whichever row is displaced.
				this._orderEdited = int.Parse("0" + lstColumn.Rows[e.Row][e.Col]);
			}
		}

		/// <summary>
		/// Reloads the saved settings when the user picks another query from the list.
		/// </summary>
		private void cmbQueryType_SelectedIndexChanged(object sender, System.EventArgs e) {
			try {
				string theValue = cmbQueryType.SelectedValue + "";
				// While the combo is being bound, SelectedValue may not be a row id yet. The
				// handler returns early unless CRuntime.IsNumeric accepts the value.
				if (!CRuntime.IsNumeric(theValue)) { return; }
				// Skips the reload when the same query is already loaded, for example when the
				// list is rebound to the same row.
				if (this._selectedRowID == long.Parse(theValue)) { return; }

				this.LoadSelectedMasterQuery();
			}
			catch(Exception ex) {
				Console.WriteLine(ex);
				CRuntime.MsgWarning("Cannot connect to specified data source !");
			}
		}

		/// <summary>
		/// Lists the columns of the selected query in lstColumn, merged with that query's saved
		/// field settings, using the connection values currently in the text boxes.
		/// </summary>
		private void btnRefresh_Click(object sender, System.EventArgs e) {
			try {
				this.lstColumn.ClearItems();
				
				string theValue = cmbQueryType.SelectedValue + "";
				if (theValue == "") { return; }
				// Sets _selectedRowID as a side effect, so later saves and exports act on this
				// query.
				this._selectedRowID = long.Parse(theValue);
				if (this._selectedRowID < 0) { return; }

				if (!IsValidConnectionSetting()) {
					CRuntime.MsgInfo("Server or database informations is not complete.");
					return;
				}

				if (this.isConnect()) {
					DataRow selectedRow = CMain.MasterQuery.Rows.Find(this._selectedRowID);
					string query = selectedRow["sql_query"] + "";
					DataRow[] fieldSettings = selectedRow.GetChildRows(CMain._relationsQuery2Fields);

					// Wrapping the saved query as a derived table and taking one row is enough to
					// learn its column names and types without fetching the whole result.
					string queryEx = string.Format("select top 1 * from ({0})[main]", query);
					DataTable dataToshow = CConnection.ExecuteSelectTable(queryEx);

					// The grid is cleared a second time just before it is filled, because the
					// connection and query steps above ran in between.
					this.lstColumn.ClearItems();
					if (dataToshow.Columns.Count > 0) {
						this.ShowColumns(dataToshow,fieldSettings);
					}
					this.lstColumn.ReformatFlexgrid();
				}
				else {
					CRuntime.MsgWarning("Cannot connect to current database !");
				}				
			}
			catch(Exception ex) {
				CRuntime.MsgError(ex);
			}
		}
		
		private void mnuRefresh_Click(object sender, System.EventArgs e) {
			this.btnRefresh.PerformClick();
		}

		/// <summary>
		/// Writes every setting shown on the form back into CMain's tables for the selected query,
		/// saves the file, and then reloads the query from the saved data.
		/// </summary>
		private void cmdSaveSetting_Click(object sender, System.EventArgs e) {
			try {
				CRuntime.BusyCursor(true);
					
				string serverName = txtServerName.Text;
				string databaseName = txtDatabaseName.Text;
				string userName = txtUserName.Text;
				string userPassword = txtPassword.Text;
				string dataDelimiter = cmbDelimiter.Text;
				string filterDescription = txtFilter.Text;
				// The filter is kept in three parts: the readable description in txtFilter.Text,
				// the selection XML in txtFilter.Tag, and the SQL condition in btnFilter.Tag.
				// LoadSelectedMasterQuery restores all three from the matching fields.
				string filterValue = txtFilter.Tag + "";
				string filterQuery = btnFilter.Tag + "";
				string DSNName = txtDSN.Text;
				bool usingODBC = this.chkUsingODBC.Checked;
				bool firstRowAsHeader = chkFirstRowAsHeader.Checked;
				bool fixedColumnWidth = this.chkFixedColumnWidth.Checked;

				DataRow selectedRow = CMain.MasterQuery.Rows.Find(this._selectedRowID);
				// When no query is loaded (_selectedRowID is -1), there is no row to save into, so
				// nothing is written.
				if (selectedRow == null) { return; }

				selectedRow["server_name"] = serverName;
				selectedRow["database_name"] = databaseName;
				selectedRow["database_user_name"] = userName;
				selectedRow["database_password"] = userPassword;
				selectedRow["filter_description"] = filterDescription;
				selectedRow["filter_value"] = filterValue;
				selectedRow["filter_query"] = filterQuery;
				selectedRow["dsn_name"] = DSNName;
				selectedRow["odbc_connection"] = usingODBC;

				DataRow[] masterSettings = selectedRow.GetChildRows(CMain._relationsQuery2Parameter);
				DataRow masterSetting;

				// Each query holds at most one parameter row. The first save creates it and linked
				// to the query through query_row_id. Later saves update the first child row.
				if (masterSettings == null || masterSettings.Length == 0) {
					masterSetting = CMain.QueryParameters.NewRow();
					masterSetting["query_row_id"] = selectedRow["row_id"];
					masterSetting["delimiter"] = dataDelimiter;
					masterSetting["first_row_is_header"] = firstRowAsHeader;
					masterSetting["fixed_column_width"] = fixedColumnWidth;
					CMain.QueryParameters.Rows.Add(masterSetting);
				}
				else {
					masterSetting = masterSettings[0];
					masterSetting["delimiter"] = dataDelimiter;
					masterSetting["first_row_is_header"] = firstRowAsHeader;
					masterSetting["fixed_column_width"] = fixedColumnWidth;
				}
				
				// The field settings are replaced wholesale. Old child rows are deleted and a
				// fresh row is added for each grid row, so columns no longer in the grid drop out
				// of the settings.
				DataRow[] childRows = selectedRow.GetChildRows(CMain._relationsQuery2Fields);
				DataRow theField;
				if (childRows != null && childRows.Length > 0) {
					foreach(DataRow row in childRows) {
						row.Delete();
					}
				}

				// Starts at 1 because row 0 of the grid is its header row.
				for(int i=1;i<lstColumn.Rows.Count;i++) {
					Row gridRow = lstColumn.Rows[i];
					theField = CMain.QueryFields.NewRow();
					theField["query_row_id"] = selectedRow["row_id"];
					theField["field_name"] = gridRow[(int)GridColumnIndex.ColumnName];
					theField["column_order"] = CRuntime.IsNull(gridRow[(int)GridColumnIndex.ColumnOrder],typeof(int));
					// The value is forced to int through its string form after CRuntime.IsNull has
					// been applied to the grid cell.
					theField["column_order"] = int.Parse("" + theField["column_order"]);
					theField["data_order"] = gridRow[(int)GridColumnIndex.DataOrder];
					theField["column_width"] = CRuntime.IsNull(gridRow[(int)GridColumnIndex.ColumnWidth],typeof(int));
					theField["column_width"] = int.Parse("" + theField["column_width"]);
					theField["format"] = gridRow[(int)GridColumnIndex.Format];
					CMain.QueryFields.Rows.Add(theField);
				}

				CRuntime.BusyCursorMessage = "Saving connection's setting...";
				CMain.SaveResource();					
				// The busy cursor is stopped and then restarted so that the second message shows
				// up as a separate step. The finally block stops it once more whatever happens.
				CRuntime.BusyCursorStop();

				CRuntime.BusyCursor(true);
				CRuntime.BusyCursorMessage = "Loading setting's informations...";
				// Reloading with showMessage set to true tells the user when the saved connection
				// values are incomplete or cannot connect.
				this.LoadSelectedMasterQuery(true);
				CRuntime.BusyCursorStop();
			}
			catch(Exception ex) {
				CRuntime.MsgError(ex);
			}
			finally {
				CRuntime.BusyCursorStop();
			}
		}

		/// <summary>
		/// Runs the SELECT built from the grid, with the current filter, and writes the rows to a
		/// file. It writes an Excel workbook when the third file type is chosen and a text file
		/// otherwise. When it finishes, it reports timings and offers to open the file.
		/// </summary>
		private void btnExport_Click(object sender, System.EventArgs e) {
			try {
				string query = this.GetCompleteQuery();

				// An empty query means no grid row has a Column Order above 0, so there are no
				// columns to export.
				if (query == "") {
					CRuntime.MsgWarning("Please set your field's order number in order to export the informations.");
					this.lstColumn.Focus();
					return;
				}

				CRuntime.BusyCursor(true);
				CRuntime.BusyCursorMessage = "Checking connection to server...";

				if (this.isConnect()) {
					CRuntime.BusyCursorMessage = "Loading informations...";
					string condition = this.btnFilter.Tag + "";
					condition = condition.Trim();
					// The placeholder is dropped when there is no condition. Otherwise it becomes
					// a WHERE clause, for example " where [Qty] > 5", that sits before any Order
					// By.
					query = query.Replace(this._conditionTag,(condition == "" ? "" : " where " + condition));

					DataTable result = CConnection.ExecuteSelectTable(query);
					if (!CRuntime.IsValidDataTable(result)) { 
						CRuntime.MsgInfo("No data available !");
						return;
					}
				
					// Turns the chosen delimiter name into its character. Text typed into the
					// combo that is not a known name is used as is.
					string delimiter = this.GetDelimiter(this.cmbDelimiter.Text);
					
					SaveFileDialog saveDialog = new SaveFileDialog();
					saveDialog.Title = this.mnuExport.Text;
					saveDialog.OverwritePrompt = true;
					saveDialog.Filter = "Comma Separeted Value (*.csv)|*.csv";
					saveDialog.Filter += "|Text File (*.txt)|*.txt";
					saveDialog.Filter += "|Microsoft Excel (*.xls)|*.xls";
					saveDialog.Filter += "|All Files (*.*)|*.*";
					saveDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
					// The suggested file name is the query's display name from the combo.
					saveDialog.FileName = this.cmbQueryType.Text;

					if (saveDialog.ShowDialog(this) != DialogResult.OK) { return; }

					DateTime startTime = DateTime.Now;

					// FilterIndex counts from 1 in the order the filters were added above, so 3 is
					// the .xls entry.
					if (saveDialog.FilterIndex == 3) {
						Excel.Application excApp = new  Excel.ApplicationClass();
						try {
							Excel.Workbook excBook = excApp.Workbooks.Add(System.Reflection.Missing.Value);
							Excel.Worksheet excSheet = (Excel.Worksheet)excBook.Worksheets.Add(System.Reflection.Missing.Value,System.Reflection.Missing.Value,1,System.Reflection.Missing.Value);
					
							// Excel cells are addressed from 1. x is the column and y is the row,
							// and x goes back to 1 at the start of each row.
							int x = 1;
							int y = 1;

							if (this.chkFirstRowAsHeader.Checked) {
								for(int j=0;j<result.Columns.Count;j++) {
									excSheet.Cells[y,x] = result.Columns[j].ColumnName;
									x++;
								}
								x = 1;
								y++;
							}

							for(int i=0;i<result.Rows.Count;i++) {
								for(int j=0;j<result.Columns.Count;j++) {
									excSheet.Cells[y,x] = result.Rows[i][j].ToString();
									x++;
								}
								x = 1;
								y++;
								// Progress percentage with integer maths. For example, row index 1
								// of 4 gives (2*100)/4 = 50%.
								CRuntime.BusyCursorMessage = string.Format("Writing completion : {0:0}%",((i+1)*100/result.Rows.Count));
							}

							excSheet.Columns.AutoFit();
							// Closing the workbook with saveChanges true and the chosen path is
							// what writes the .xls file.
							excBook.Close(true,saveDialog.FileName,false);
						}
						finally {
							// Quit runs even if filling the sheet throws, so the Excel instance
							// started above is closed.
							excApp.Quit();
						}
					}
					else {
						using(StreamWriter sw = new StreamWriter(saveDialog.FileName)) {
							// In delimited mode, isFirstColumn keeps a delimiter from being
							// written before the first value of each line.
							bool isFirstColumn = true;
							string outputString = "";

							if (this.chkFirstRowAsHeader.Checked) {
								for(int j=0;j<result.Columns.Count;j++) {
									string columnName = result.Columns[j].ColumnName;

									// In fixed-width mode no delimiter is written. Each header
									// name is cut or padded to the width set in the grid row with
									// the same column name.
									if (this.chkFixedColumnWidth.Checked) {
										int columnWidth = 0;
										foreach(Row row in this.lstColumn.Rows) {
											string theColumnName = "" + row[(int)GridColumnIndex.ColumnName];
											if (theColumnName.Equals(columnName)) {
												columnWidth = int.Parse("" + CRuntime.GetDefaultValue(row[(int)GridColumnIndex.ColumnWidth],typeof(int)));
												break;
											}
										}
								
										// A width of 0 or blank leaves the name at its own length.
										// For example, with a width of 5, "Customer" becomes
										// "Custo" and "Id" becomes "Id" followed by three spaces.
										if (columnWidth > 0) {
											if (columnName.Length > columnWidth) 
												columnName = columnName.Substring(0,columnWidth);
											else
												columnName = columnName.PadRight(columnWidth,' ');
										}
									}
									else {outputString += (isFirstColumn ? "" : delimiter); }
									outputString += columnName;
									isFirstColumn = false;
								}
							
								sw.WriteLine(outputString);
							}

							for(int i=0;i<result.Rows.Count;i++) {
								isFirstColumn = true;
								outputString = "";
								for(int j=0;j<result.Columns.Count;j++) {
									string columnName = result.Columns[j].ColumnName;
									string format = "";
									int columnWidth = 0;
									// Each cell finds its format and width by searching the grid
									// for the row whose Column Name matches the result column.
									foreach(Row row in this.lstColumn.Rows) {
										string theColumnName = "" + row[(int)GridColumnIndex.ColumnName];
										if (theColumnName.Equals(columnName)) {
											format = "" + row[(int)GridColumnIndex.Format];
											columnWidth = int.Parse("" + CRuntime.GetDefaultValue(row[(int)GridColumnIndex.ColumnWidth],typeof(int)));
											break;
										}
									}

									// A blank format writes the value's plain string form.
									// Otherwise the format is put into a composite format item;
									// for example, "#,##0.00" turns 1234.5 into "1,234.50".
									string value = (format == "" ? "" + result.Rows[i][j] : string.Format("{0:" + format + "}",result.Rows[i][j]));

									// Fixed-width values are cut or right-padded with spaces in
									// the same way as the header names.
									if (this.chkFixedColumnWidth.Checked) {
										if (columnWidth > 0) {
											if (value.Length > columnWidth) 
												value = value.Substring(0,columnWidth);
											else
												value = value.PadRight(columnWidth,' ');
										}
									}
									else {outputString += (isFirstColumn ? "" : delimiter); }
									outputString += value;
									isFirstColumn = false;
								}
								CRuntime.BusyCursorMessage = string.Format("Writing completion : {0:0}%",((i+1)*100/result.Rows.Count));							
								sw.WriteLine(outputString);
							}
						}
					}

					CRuntime.BusyCursorStop();

					string message = "";
					message += "Process successfully done !";
					message += "\r\n";
					message += "\r\nStart Execution\t: " + startTime.ToString("dd MMM yyyy HH:mm:ss");
					message += "\r\nFinish Execution\t: " + DateTime.Now.ToString("dd MMM yyyy HH:mm:ss");
					message += "\r\nNumber of rows\t: " + result.Rows.Count.ToString("#,##0");
					// TotalSeconds divided by 60 gives minutes. For example, 90 seconds prints as
					// "1.50".
					message += "\r\nExecution Time\t: " + (DateTime.Now.Subtract(startTime).TotalSeconds/60).ToString("#,##0.00") + " minute(s)";
					message += "\r\nTarget file\t: " + saveDialog.FileName;
					message += "\r\n";
					message += "\r\nOpen the file now ?";
				
					if (CRuntime.MsgConfirm(message,MessageBoxButtons.YesNo) == DialogResult.Yes) {
						try {
							// Opens the written file with the program registered for its
							// extension. A failure is only reported.
							Process.Start(saveDialog.FileName);		
						}
						catch(Exception ex) {		
							Console.Write(ex);
							CRuntime.MsgInfo("Cannot open this file with default application.\r\nPlease open manually by suitable application.");
						}
					}
				}
				else {
					CRuntime.MsgWarning("Cannot connect to current database !\r\nProcess canceled.");
				}
			}
			catch(Exception ex) {
				CRuntime.MsgError(ex);
			}
			finally {
				CRuntime.BusyCursorStop();
			}
		}

		/// <summary>
		/// Builds a filter definition from the selected query's columns, opens FormFilter with the
		/// previous selection, and on OK stores the new filter on the form. It is not saved to the
		/// query until the setting is saved.
		/// </summary>
		private void btnFilter_Click(object sender, System.EventArgs e) {
			try {
				string theValue = cmbQueryType.SelectedValue + "";
				if (theValue == "") { return; }
				this._selectedRowID = long.Parse(theValue);
				if (this._selectedRowID < 0) { return; }

				DataRow selectedRow = CMain.MasterQuery.Rows.Find(this._selectedRowID);
				string query = selectedRow["sql_query"] + "";

				if (this.isConnect()) {
					FormFilter ffm = new FormFilter();
					// Only the column list and types are needed here, so a single row of the
					// wrapped query is fetched.
					string queryEx = string.Format("select top 1 * from ({0})[main]", query);
					DataTable tmpDT = CConnection.ExecuteSelectTable(queryEx);
					CDataSourceFilter filterDS = new CDataSourceFilter();
					
					foreach(DataColumn column in tmpDT.Columns) {
						// Each column is registered under its own name, against the saved query
						// and _tableAlias, with its .NET type converted by
						// CDataSourceFilter.ToFilterDataType.
						filterDS.AddFilter(column.ColumnName,column.ColumnName,query,this._tableAlias,false,CDataSourceFilter.ToFilterDataType(column.DataType));
					}

					ffm.Caption = "Filter : " + this.cmbQueryType.Text;
					ffm.DataSource = filterDS;
					// Restores the previous choices from the selection XML kept in txtFilter.Tag.
					if (this.txtFilter.Tag != null) {
						ffm.SetSelectedValueXML(this.txtFilter.Tag + "");
					}

					if (ffm.ShowDialog(this) != DialogResult.OK) { return; }

					txtFilter.Text = ffm.CriteriaDescription;
					txtFilter.Tag = ffm.SelectedValueXML;
					// The condition text is joined with "and" and later replaces _conditionTag in
					// export, preview and report queries.
					this.btnFilter.Tag = ffm.GetCriteriaValue(false,true,"and");
				}
				else {
					CRuntime.MsgWarning("Cannot connect to current database !");
				}
			}
			catch(Exception ex) {
				CRuntime.MsgError(ex);
			}
		}

		private void lnkWebsite_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e) {
			try {
				Process.Start("http://" + FAbout.Website);		
			}
			catch(Exception ex) {		
				Console.Write(ex);					
			}
		}

		private void mnuEditQuery_Click(object sender, System.EventArgs e) {
			string theValue = cmbQueryType.SelectedValue + "";
			if (theValue == "") { return; }
			this._selectedRowID = long.Parse(theValue);
			if (this._selectedRowID < 0) { return; }

			DataRow selectedRow = CMain.MasterQuery.Rows.Find(this._selectedRowID);

			FQuery fm = new FQuery();
			fm.MasterQuery = selectedRow;
			// Any result other than Cancel counts as a change, so the list is rebound and the
			// columns are refreshed.
			if (fm.ShowDialog(this) != DialogResult.Cancel) {
				this.BindMasterQuery();
				this.btnRefresh.PerformClick();
			}
		}

		private void mnuNewQuery_Click(object sender, System.EventArgs e) {
			FQuery fm = new FQuery();
			// A new, detached row is handed to FQuery. It is added to the table and saved only if
			// the dialog is not cancelled.
			fm.MasterQuery = CMain.MasterQuery.NewRow();
			if (fm.ShowDialog(this) != DialogResult.Cancel) {
				CMain.MasterQuery.Rows.Add(fm.MasterQuery);
				CMain.SaveResource();
				BindMasterQuery();
				this.btnRefresh.PerformClick();
			}
		}

		private void mnuDeleteQuery_Click(object sender, System.EventArgs e) {
			try {				
                // The finally block stops the busy cursor on every path, including the early
                // returns.
                CRuntime.BusyCursor();

				string theValue = cmbQueryType.SelectedValue + "";
				if (theValue == "") { return; }
				this._selectedRowID = long.Parse(theValue);
				if (this._selectedRowID < 0) { return; }

				DataRow selectedRow = CMain.MasterQuery.Rows.Find(this._selectedRowID);
				if (selectedRow != null) {
					if (CRuntime.MsgConfirm("Are you sure to delete [" + selectedRow["name"] + "] ?",MessageBoxButtons.YesNo) == DialogResult.Yes) {
						// After the row is deleted and saved, the connection boxes are cleared so
						// the deleted query's credentials do not stay on screen before the list is
						// rebound.
						selectedRow.Delete();
						CMain.SaveResource();
						this.txtServerName.Clear();
						this.txtDatabaseName.Clear();
						this.txtUserName.Clear();
						this.txtPassword.Clear();
						BindMasterQuery();
						this.btnRefresh.PerformClick();
					}
				}
			}
			catch(Exception ex) {
				CRuntime.MsgError(ex);
			}
			finally {
                CRuntime.BusyCursorStop();
			}
		}

		private void mnuSaveSetting_Click(object sender, System.EventArgs e) {
			this.cmdSaveSetting.PerformClick();
		}

		private void mnuExport_Click(object sender, System.EventArgs e) {
			this.btnExport.PerformClick();
		}

		/// <summary>
		/// Builds and runs the same filtered query as btnExport_Click, but shows the rows in
		/// FPreview instead of writing a file.
		/// </summary>
		private void btnPreview_Click(object sender, System.EventArgs e) {
			try {
				string query = this.GetCompleteQuery();

				if (query == "") {
					CRuntime.MsgWarning("Please set your field's order number in order to export the informations.");
					this.lstColumn.Focus();
					return;
				}

				CRuntime.BusyCursor(true);
				CRuntime.BusyCursorMessage = "Checking connection to server...";

				if (this.isConnect()) {
					CRuntime.BusyCursorMessage = "Loading informations...";
					string condition = this.btnFilter.Tag + "";
					condition = condition.Trim();
					query = query.Replace(this._conditionTag,(condition == "" ? "" : " where " + condition));

					DataTable result = CConnection.ExecuteSelectTable(query);
					if (!CRuntime.IsValidDataTable(result)) { 
						CRuntime.MsgInfo("No data available !");
						return;
					}
					
					// The busy cursor is stopped before the modal preview opens, so it does not
					// stay up while the user is viewing the data.
					CRuntime.BusyCursorStop();

					FPreview fm = new FPreview();
					fm.Caption = this.cmbQueryType.Text;
					fm.DataSource = result;
					fm.ShowDialog(this);
				}
				else {
					CRuntime.MsgWarning("Cannot connect to current database !\r\nProcess canceled.");
				}
			}
			catch(Exception ex) {
				CRuntime.MsgError(ex);
			}
			finally {
				CRuntime.BusyCursorStop();
			}
		}

		private void mnuPreview_Click(object sender, System.EventArgs e) {
			this.btnPreview.PerformClick();		
		}

		/// <summary>
		/// Fixed-width output writes no delimiter, so the delimiter controls are disabled. The
		/// width column is looked up by "Col Width", the same text BuildFlexgrid gives it, and is
		/// shown only in this mode.
		/// </summary>
		private void chkFixedColumnWidth_CheckedChanged(object sender, System.EventArgs e) {
			bool fixedColumnWidth = (this.chkFixedColumnWidth.Checked == true);
			this.panelDelimiter.Enabled = !fixedColumnWidth;
			this.lstColumn.Cols["Col Width"].Visible = fixedColumnWidth;
		}


		/// <summary>
		/// Opens the connection used by every query on this form. It uses the DSN when ODBC is
		/// checked and the four SQL Server boxes otherwise, and returns whether the connection
		/// succeeded.
		/// </summary>
		private bool isConnect() {
			if (this.chkUsingODBC.Checked) {
				return CConnection.ConnectODBC(this.txtDSN.Text);
			}
			else {
				return CConnection.ConnectSQL(this.txtServerName.Text,
					this.txtUserName.Text,
					this.txtPassword.Text,
					this.txtDatabaseName.Text);
			}
		}

		/// <summary>
		/// Returns the selected query's saved SQL text, or null when its row is not found, and
		/// updates _selectedRowID as it goes. The combo must hold a value, because an empty value
		/// does not parse.
		/// </summary>
		private string GetSelectedQuery() {
			string theValue = cmbQueryType.SelectedValue + "";
			this._selectedRowID = long.Parse(theValue);

			DataRow selectedRow = CMain.MasterQuery.Rows.Find(this._selectedRowID);
			return (selectedRow != null ? selectedRow["sql_query"] + "" : null);
		}

		private string GetCompleteQuery() {
			string query = "";
			string fieldName = "";
			string sort = "";
			
			Hashtable ht1 = new Hashtable();
			Hashtable ht2 = new Hashtable();

			// ht1 maps each Column Order to its column name, and ht2 maps it to "name direction"
			// for rows with a Data Order. Two rows with the same order would make Hashtable.Add
			// throw, so the grid's orders must be distinct.
			for (int i=1;i<this.lstColumn.Rows.Count;i++) {
				string columnName = lstColumn.Rows[i][(int)GridColumnIndex.ColumnName] + "";
				columnName = CRuntime.BracketRectangle(columnName);
				string order = (lstColumn.Rows[i][(int)GridColumnIndex.DataOrder] + "").Trim();
				int sequence = int.Parse("0" + lstColumn.Rows[i][(int)GridColumnIndex.ColumnOrder]);
				if (sequence == 0) { continue; }

				ht1.Add(sequence,columnName);
				if (order != "") { ht2.Add(sequence,columnName + " " + order); }
			}

			// urutan kolom bisa berlubang (setting lama, kolom yang sudah dihapus)
			ArrayList sequences = new ArrayList(ht1.Keys);
			// Sorting the keys, instead of counting from 1 upwards, keeps every column even when
			// the orders have gaps such as 1, 3, 4.
			sequences.Sort();
			for (int i=0;i<sequences.Count;i++) {
				int index = (int)sequences[i];
				if (fieldName != "") { fieldName += ", "; }
				string theValue = "" + ht1[index];
				fieldName += theValue;

				string theSort = "" + ht2[index];
				if (theSort != "") {
					if (sort != "") { sort += ", "; }
					sort += theSort;
				}
			}

			fieldName = fieldName.Trim();
			if (fieldName == "") { return ""; }

			sort = sort.Trim();

			string sql = this.GetSelectedQuery();
			if (sql != null) {
				query = string.Format("select {0} from ({1})[" + _tableAlias + "]",fieldName,sql);
				// The placeholder goes after the derived table's alias and before any Order By,
				// which is where callers put the WHERE clause.
				query += " " + this._conditionTag;
				if (sort != "") {
					// When there is no sort, the trailing placeholder stays at the end of the
					// string for the caller to replace.
					query = query.Trim();
					query += string.Format(" Order By {0}",sort);
				}
			}

			return query.Trim();
		}

		private string GetCompleteQueryForReport() {
			return GetCompleteQueryForReport(true);
		}

		/// <summary>
		/// Builds a report SELECT that lists every grid column in grid row order, including columns
		/// whose Column Order is blank. Passing false leaves out the Order By, which is needed when
		/// the result is wrapped again as a derived table, because SQL Server rejects ORDER BY
		/// inside a derived table without TOP.
		/// </summary>
		private string GetCompleteQueryForReport(bool withOrder) {
			string query = "";
			string fieldName = "";
			string sort = "";
			
			Hashtable ht1 = new Hashtable();
			Hashtable ht2 = new Hashtable();

			for (int i=1;i<this.lstColumn.Rows.Count;i++) {
				string columnName = lstColumn.Rows[i][(int)GridColumnIndex.ColumnName] + "";
				columnName = CRuntime.BracketRectangle(columnName);
				// Columns are keyed by grid row number, so the loop below walks them in grid order
				// from 1 to the row count.
				ht1.Add(i,columnName);
				string order = (lstColumn.Rows[i][(int)GridColumnIndex.DataOrder] + "").Trim();
				int sequence = int.Parse("0" + lstColumn.Rows[i][(int)GridColumnIndex.ColumnOrder]);
				if (sequence == 0) { continue; }

				if (order != "") { ht2.Add(sequence,columnName + " " + order); }
			}

			for (int i=0;i<ht1.Count;i++) {
				int index = i + 1;
				if (ht1.Contains(index)) {
					if (fieldName != "") { fieldName += ", "; }
					string theValue = "" + ht1[index];
					fieldName += theValue;

					string theSort = "" + ht2[index];
					if (theSort != "") {
						if (sort != "") { sort += ", "; }
						sort += theSort;
					}
				}
			}

			fieldName = fieldName.Trim();
			if (fieldName == "") { return ""; }

			sort = sort.Trim();

			string sql = this.GetSelectedQuery();
			if (sql != null) {
				query = string.Format("select {0} from ({1})[" + _tableAlias + "]",fieldName,sql);
				query += " " + this._conditionTag;
				if (sort != "") {
					if (withOrder) {
						query = query.Trim();
						query += string.Format(" Order By {0}",sort);
					}
				}
			}

			return query.Trim();
		}

		/// <summary>
		/// Keeps the Column Order values in the grid consistent after one cell is edited. The new
		/// value is first limited to the number of data rows and then to one above the highest
		/// order held by the other rows. For example, with orders 1, 2, 3, 4, changing row 4 from 4
		/// to 1 finds row 1 holding 1 and gives it 4, so the two rows swap. Clearing an order to 0
		/// shifts every higher order down by one.
		/// </summary>
		private void ReorderValue(int rowIndex, int columnIndex, int newValue) {
			// Rows.Count includes the header row, so Rows.Count - 1 is the highest order that
			// makes sense. With 4 data rows, a typed 9 becomes 4.
			if (newValue > lstColumn.Rows.Count - 1) {
                newValue = lstColumn.Rows.Count - 1;
                lstColumn.Rows[rowIndex][columnIndex] = newValue;
			}

			// Orders must not leave a gap above the others. If the other rows hold 1 and 2, a
			// typed 4 becomes 3.
			if (newValue > this.GetMaxOrderIndex(rowIndex)) {newValue = this.GetMaxOrderIndex(rowIndex) + 1;}

			if (newValue > 0 && newValue < lstColumn.Rows.Count) {
				int foundIndex = -1, y = 1;
				// Searches from row y for another row holding newValue, skipping the edited row
				// itself by restarting the search just past it.
				while(foundIndex == -1) {
					if (y > lstColumn.Rows.Count - 1) { break; }
					foundIndex = lstColumn.FindRow(newValue,y,columnIndex,false);
					if (foundIndex == rowIndex) { y = foundIndex = foundIndex + 1; foundIndex = -1;}
					else { y++; }
				}
                // The displaced row takes the edited row's previous order. If that cell was blank
                // before, the displaced row goes to the end, one above the current highest order.
                if(foundIndex > -1) { lstColumn.Rows[foundIndex][columnIndex] = (_orderEdited == 0 ? GetMaxOrderIndex(rowIndex) + 1 : _orderEdited); }
				else {lstColumn.Rows[rowIndex][columnIndex] = (_orderEdited == 0 ? newValue : _orderEdited); }
			}
			else if (newValue == 0) {
				// Every order above the cleared value moves down by one. For example, with orders
				// 1, 2, 3, 4, clearing the 2 turns 3 into 2 and 4 into 3.
				for(int i=_orderEdited+1;i<lstColumn.Rows.Count;i++) {
					int foundIndex = -1, y = 1;
					while(foundIndex == -1) {
						foundIndex = lstColumn.FindRow(i,y++,columnIndex,false);
						if (y > lstColumn.Rows.Count - 1) { break; }
					}
					if (foundIndex > -1) { lstColumn.Rows[foundIndex][columnIndex] = (i-1); }
				}

			}
		}

		/// <summary>
		/// Binds the query list to CMain.MasterQuery, showing name and using row_id as the value,
		/// and then loads the selected query. It does nothing if CRuntime.IsValidDataTable rejects
		/// the table.
		/// </summary>
		private void BindMasterQuery() {
			if (!CRuntime.IsValidDataTable(CMain.MasterQuery)) { return; }
			cmbQueryType.DataSource = CMain.MasterQuery;
			cmbQueryType.DisplayMember = "name";
			cmbQueryType.ValueMember = "row_id";
			this.LoadSelectedMasterQuery();
		}

		private void LoadSelectedMasterQuery() {
			this.LoadSelectedMasterQuery(false);
		}

		/// <summary>
		/// With ODBC only the DSN name is required. Otherwise the server, database, user name and
		/// password must all be non-empty.
		/// </summary>
		private bool IsValidConnectionSetting() {
			if (this.chkUsingODBC.Checked) {
				return (this.txtDSN.Text != "");
			}
			else {
				return (this.txtServerName.Text != "" &&
					this.txtDatabaseName.Text != "" &&
					this.txtUserName.Text != "" &&
					this.txtPassword.Text != "");
			}
		}

		/// <summary>
		/// Clears the form and then fills it from the selected query's saved row. If the connection
		/// values are incomplete, it stops after filling the connection boxes. Otherwise it fills
		/// the filter and parameters, connects, and lists the query's columns merged with the saved
		/// field settings. showMessage controls whether incomplete settings or a failed connection
		/// are reported.
		/// </summary>
		private void LoadSelectedMasterQuery(bool showMessage) {
			this.ClearControl();

			string theValue = cmbQueryType.SelectedValue + "";
			if (theValue == "") { return; }
			this._selectedRowID = long.Parse(theValue);
			if (this._selectedRowID < 0) { return; }

			DataRow selectedRow = CMain.MasterQuery.Rows.Find(this._selectedRowID);
			if (selectedRow != null) {
				this.txtServerName.Text = selectedRow["server_name"] + "";
				this.txtDatabaseName.Text = selectedRow["database_name"] + "";
				this.txtUserName.Text = selectedRow["database_user_name"] + "";
				this.txtPassword.Text = selectedRow["database_password"] + "";
				this.txtDSN.Text = selectedRow["dsn_name"] + "";
				// A DBNull odbc_connection counts as unchecked. Setting Checked also raises
				// chkUsingODBC_CheckedChanged, which switches the enabled panels.
				this.chkUsingODBC.Checked = (selectedRow["odbc_connection"] != DBNull.Value && (bool)selectedRow["odbc_connection"]);

				if (!IsValidConnectionSetting()) {
					if (showMessage) { CRuntime.MsgInfo("Server or database informations is not complete."); }
					return;
				}

				this.txtFilter.Text = selectedRow["filter_description"] + "";
				this.txtFilter.Tag = selectedRow["filter_value"] + "";
				this.btnFilter.Tag = selectedRow["filter_query"] + "";

				DataRow[] masterSettings = selectedRow.GetChildRows(CMain._relationsQuery2Parameter);
				DataRow masterSetting;
				// A query that has never been saved has no parameter row, so the delimiter and
				// check boxes keep the values ClearControl gave them.
				if (masterSettings != null && masterSettings.Length > 0) {
					masterSetting = masterSettings[0];
					this.cmbDelimiter.Text = "" + masterSetting["delimiter"];
					this.chkFirstRowAsHeader.Checked = (bool)masterSetting["first_row_is_header"];
					this.chkFixedColumnWidth.Checked = (bool)CRuntime.GetDefaultValue(masterSetting["fixed_column_width"],typeof(bool));
				}
				DataRow[] fieldSettings = selectedRow.GetChildRows(CMain._relationsQuery2Fields);
				string query = selectedRow["sql_query"] + "";

				if (this.isConnect()) {
					string query2 = string.Format("select top 1 * from ({0})[main]", query);
					DataTable dataToshow = CConnection.ExecuteSelectTable(query2);

					this.lstColumn.ClearItems();
					if (dataToshow.Columns.Count > 0) {
						this.ShowColumns(dataToshow,fieldSettings);
					}
					// Numbers the columns in grid order only when none of them has an order yet,
					// so a query is exportable even with no saved order.
					this.PutDefaultColumnOrder();
					this.lstColumn.ReformatFlexgrid();
				}
				else {
					if (showMessage) { CRuntime.MsgWarning("Cannot connect to current database !"); }
				}
			}
		}

		/// <summary>
		/// Gives rows 1, 2, 3 and so on to the named columns in grid order, but only when no named
		/// column already has a Column Order. A single existing order leaves the whole grid
		/// unchanged.
		/// </summary>
		private void PutDefaultColumnOrder() {
			int i = 1;

			foreach(Row r1 in lstColumn.Rows) {
				if (r1.Index == 0) { continue; }
				if (r1[(int)GridColumnIndex.ColumnName] == null) { continue; }
				if (r1[(int)GridColumnIndex.ColumnOrder] != null) { return; }
			}

            foreach (Row r1 in lstColumn.Rows) {
				if (r1.Index == 0) { continue; }
				if (r1[(int)GridColumnIndex.ColumnName] == null) { continue; }
				r1[(int)GridColumnIndex.ColumnOrder] = i++;
			}
		}

		/// <summary>
		/// Adds one grid row for each result column, with its name and .NET type name. The first
		/// column goes into the existing row at index 1 and later ones into appended rows. Saved
		/// settings are matched by exact field_name. Only positive orders and widths, and Data
		/// Order values found in _order, are copied into the row.
		/// </summary>
		private void ShowColumns(DataTable dataSource, DataRow[] fieldSettings) {
			bool firstRow = true;
			bool hasDetailSetting = (fieldSettings != null && fieldSettings.Length > 0);

			foreach(DataColumn column in dataSource.Columns) {
				Row lastRow = (firstRow ? lstColumn.Rows[1] : lstColumn.Rows.Add());
				lastRow[(int)GridColumnIndex.ColumnName] = column.ColumnName;
				lastRow[(int)GridColumnIndex.DataType] = column.DataType.Name;

				if (hasDetailSetting) {
					foreach(DataRow masterRow in fieldSettings) {
						string theColumnName = "" + masterRow["field_name"];
						if (theColumnName.Equals(column.ColumnName)) {
							int columnOrder = 0;
							columnOrder = int.Parse("0" + masterRow["column_order"]);
							if (columnOrder > 0) { lastRow[(int)GridColumnIndex.ColumnOrder] = columnOrder; }

							int columnWidth = 0;
							columnWidth = int.Parse("0" + masterRow["column_width"]);
							if (columnWidth > 0) { lastRow[(int)GridColumnIndex.ColumnWidth] = columnWidth; }

							// A stored data_order that is not "Asc" or "Desc" is ignored, so it
							// cannot reach the Order By built from this column.
							if (this._order.Contains(masterRow["data_order"])) {lastRow[(int)GridColumnIndex.DataOrder] = masterRow["data_order"];}
							lastRow[(int)GridColumnIndex.Format] = masterRow["format"]; 
							break;
						}
					}
				}
				else {
					// Without any saved field settings, each column's order is its grid row index,
					// giving 1, 2, 3 and so on in query column order.
					lastRow[(int)GridColumnIndex.ColumnOrder] = lastRow.Index; 
				}
				firstRow = false;
			}
		}

		/// <summary>
		/// Resets the fields a query loads into. The "All" text with null tags stands for no
		/// filter, so btnFilter.Tag adds no WHERE clause until a filter is chosen again.
		/// </summary>
		private void ClearControl() {
			txtFilter.Text = "All";
			txtFilter.Tag = null;
			btnFilter.Tag = null;
			this._selectedRowID = -1;
			txtServerName.Clear();
			txtDatabaseName.Clear();
			txtUserName.Clear();
			txtPassword.Clear();
			this.lstColumn.ClearItems();
			cmbDelimiter.SelectedIndex = -1;
			cmbDelimiter.Text = "";
			chkFirstRowAsHeader.Checked = false;
		}

		/// <summary>
		/// Rebuilds the grid's columns from scratch. The array order must match GridColumnIndex,
		/// and the Data Order column offers the entries of _order as its choices.
		/// </summary>
		private void BuildFlexgrid() {
			lstColumn.Cols.Count = 0;
			EVRETIAFlexGridColumn[] columns = {
			   new EVRETIAFlexGridColumn("Column Name",typeof(string),true,false),
			   new EVRETIAFlexGridColumn("Data Type",typeof(string),true,false),
			   new EVRETIAFlexGridColumn("Column Order",typeof(int),true,"#,##0;0;0"),
			   new EVRETIAFlexGridColumn("Data Order",typeof(string),false,(string[])_order.ToArray(typeof(string))),
			   new EVRETIAFlexGridColumn("Col Width",typeof(int),false,"#,##0;0;0"),
			   new EVRETIAFlexGridColumn("Format",typeof(string),true,true)
			};
			lstColumn.SetColumns(columns);
		}

		/// <summary>
		/// Lists the delimiter names from _delimiter. A Hashtable gives no fixed order, so the
		/// combo's order is not guaranteed.
		/// </summary>
		private void AssignDelimiter() {
			cmbDelimiter.Items.Clear();
			foreach(DictionaryEntry item in this._delimiter) {
				cmbDelimiter.Items.Add(item.Key);
			}
		}

		/// <summary>
		/// Returns the highest Column Order among the data rows, skipping exceptRow. Blank cells
		/// count as 0, so a grid with no orders returns 0.
		/// </summary>
		private int GetMaxOrderIndex(int exceptRow) {
			int maxValue = 0;
			for (int i=1;i<lstColumn.Rows.Count;i++) {
				if (i == exceptRow) { continue; }

				int rowValue = int.Parse("0" + this.lstColumn.Rows[i][(int)GridColumnIndex.ColumnOrder]);
				if (maxValue < rowValue) maxValue = rowValue;
			}
			return maxValue;
		}

		/// <summary>
		/// Looks up the character for a delimiter name. A key that is not in the map is returned
		/// unchanged, so a typed "|" is used as "|".
		/// </summary>
		private string GetDelimiter(string key) {
			if (this._delimiter.Contains(key)) {
				return "" + this._delimiter[key];
			}
			else {
				return key;
			}
		}
		
        /// <summary>
        /// Shows and enables the query-management menu items and the field definition generator
        /// only when CMain.IsAdmin is true.
        /// </summary>
        private void ValidateForm(){
            bool isAdmin = CMain.IsAdmin;
            this.mnuNewQuery.Visible = isAdmin;
            this.mnuNewQuery.Enabled = isAdmin;
            this.mnuEditQuery.Visible = isAdmin;
            this.mnuEditQuery.Enabled = isAdmin;
            this.mnuDeleteQuery.Visible = isAdmin;
            this.mnuDeleteQuery.Enabled = isAdmin;
            this.mnuSplitterQuery.Visible = isAdmin;
            this.mnuSplitterQuery.Enabled = isAdmin;
            this.mnuGenerateFieldDefinition.Visible = isAdmin;
            this.mnuGenerateFieldDefinition.Enabled = isAdmin;
        }

		/// <summary>
		/// Runs the report query with the current filter and opens the report file named after the
		/// query's display name plus ".rpt", filled with the result.
		/// </summary>
		private void mnuShowReport_Click(object sender, System.EventArgs e) {
			try {
				CRuntime.BusyCursor(true);
				CRuntime.BusyCursorMessage = "Checking connection to server...";

				if (this.isConnect()) {
					CRuntime.BusyCursorMessage = "Loading informations...";

					string query = this.GetCompleteQueryForReport();
					string condition = this.btnFilter.Tag + "";
					condition = condition.Trim();
					query = query.Replace(this._conditionTag,(condition == "" ? "" : " where " + condition));

					DataTable result = CConnection.ExecuteSelectTable(query);
					if (!CRuntime.IsValidDataTable(result)) { 
						CRuntime.MsgInfo("No data available !");
						return;
					}

					CReport report = new CReport();
					report.Text = "Report : " + this.cmbQueryType.Text;
					report.ShowReport(this.cmbQueryType.Text + ".rpt",result,true,true);

					CRuntime.BusyCursorStop();
				}
				else {
					CRuntime.MsgWarning("Cannot connect to current database !\r\nProcess canceled.");
				}
			}
			catch(Exception ex) {
				CRuntime.MsgError(ex);
			}
			finally {
				CRuntime.BusyCursorStop();
			}		
		}

		/// <summary>
		/// Writes a field definition for the report query, either as a tab-separated .ttx list
		/// (filter 1) or as the XML schema of the result's DataSet (filter 2). Only one row is
		/// fetched, because only the column names and types are needed.
		/// </summary>
		private void mnuGenerateFieldDefinition_Click(object sender, System.EventArgs e) {
			try {			
				SaveFileDialog saveDialog = new SaveFileDialog();
				saveDialog.Title = this.mnuGenerateFieldDefinition.Text;
				saveDialog.OverwritePrompt = true;
				saveDialog.Filter = "Crystal Report Field Definition Only (*.ttx)|*.ttx";
                saveDialog.Filter += "|XML Schema (*.xml)|*.xml";

				saveDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
				saveDialog.FileName = this.cmbQueryType.Text;

				if (saveDialog.ShowDialog(this) != DialogResult.OK) { return; }

				CRuntime.BusyCursor(true);
				CRuntime.BusyCursorMessage = "Checking connection to server...";

				if (this.isConnect()) {
					CRuntime.BusyCursorMessage = "Loading informations...";

					// The Order By is left out here because the query is wrapped again as a
					// derived table on the next line. The filter placeholder is removed, so the
					// definition is built without a filter.
					string query = this.GetCompleteQueryForReport(false);
					query = string.Format("select top 1 * from ({0})[source]",query);
					query = query.Replace(this._conditionTag,"");
					DataTable result = CConnection.ExecuteSelectTable(query);

					if (saveDialog.FilterIndex == 1) {
						using(StreamWriter sw = new StreamWriter(saveDialog.FileName)) {
							string outputString = "";
							for(int j=0;j<result.Columns.Count;j++) {
								outputString = result.Columns[j].ColumnName;
								outputString += "\t";
								string dataType = CRuntime.CTTXDataType(result.Columns[j].DataType);
								// A string column with a known MaxLength gets its size after a
								// tab. For example, "Name" with MaxLength 50 is written as "Name",
								// a tab, the type, a tab, then 50. A string column without a known
								// length is written as "Memo".
								if (result.Columns[j].DataType.Equals(typeof(string))) {
									int columnSize = 100;
									if (result.Columns[j].MaxLength > 0) {
										columnSize = result.Columns[j].MaxLength;
										dataType += "\t" + columnSize;
									}
									else {
										dataType = "Memo";
									}
								}
								outputString += dataType;						
								sw.WriteLine(outputString);
							}
						}
					}
					else if (saveDialog.FilterIndex == 2) {
                        result.DataSet.WriteXmlSchema(saveDialog.FileName);
					}

					CRuntime.BusyCursorStop();

					string message = "";
					message += "Field definition is generated !";
					message += "\r\n";
					message += "\r\nLocation\t: " + saveDialog.FileName;

					CRuntime.MsgInfo(message,this.Text);					
				}
				else {
					CRuntime.MsgWarning("Cannot connect to current database !\r\nProcess canceled.");
				}
			}
			catch(Exception ex) {
				CRuntime.MsgError(ex);
			}
			finally {
				CRuntime.BusyCursorStop();
			}		
		}

		/// <summary>
		/// ODBC and SQL Server logins are mutually exclusive, so only one set of connection inputs
		/// is enabled at a time.
		/// </summary>
		private void chkUsingODBC_CheckedChanged(object sender, System.EventArgs e) {
			this.panelSQL.Enabled = !this.chkUsingODBC.Checked;
			this.txtDSN.Enabled = this.chkUsingODBC.Checked;
		}
	}
}
