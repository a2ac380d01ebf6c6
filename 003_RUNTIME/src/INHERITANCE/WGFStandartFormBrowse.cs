/*
 * Base form for browse screens: a toolbar of New, Edit, Delete, Refresh, Advanced Search and Close
 * buttons sits above a grid filled from the select script of the IBrowse object set in Browser.
 * Loading runs on a background thread started by ThreadLoadDataInternal on Load and on Refresh. A
 * timer polls that thread, disabling buttons until it ends, then writes the row count to the
 * status bar. Toolbar clicks and keyboard shortcuts both go through toolBarBrowse_ButtonClick and
 * ExecuteAction, which call virtual hooks that subclasses override. Browser must be set before the
 * form loads.
 */
#region imports
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using RUNTIME.DATABASE;
using RUNTIME.BROWSE;

using COMPONENT.CONTROLS;

using System.Threading;

using System.Resources;
#endregion

namespace RUNTIME.INHERITANCE
{
	/// <summary>
	/// Form max ancestor untuk Form yang memiliki fungsi Browse / Looping
	/// </summary>
	public class WGFStandartFormBrowse : RUNTIME.INHERITANCE.WGFStandartForm
	{
        #region structConstructor
        /// <summary>
        /// Attribute DefaultValue needs a compile-time constant, so the default text is kept here
        /// and repeated in the field initializer below.
        /// </summary>
        private const string _defaultMessageDeleteConfirmation = "Anda yakin ingin menghapus data ini ?";
        
        private string _messageDeleteConfirmation = "Anda yakin ingin menghapus data ini ?";
        /// <summary>
        /// Passed to CRuntime.MsgConfirm in ExecuteAction before DeleteData is called.
        /// </summary>
        [Category("Additional"), DefaultValue(_defaultMessageDeleteConfirmation), Description("Untuk pesan konfirmasi pada saat proses " +
             "delete akan dilakukan.")]
        public string MessageDeleteConfirmation
        {
            set { this._messageDeleteConfirmation = value; }
            get { return _messageDeleteConfirmation; }
        }

        /// <summary>
        /// No backing field: the value lives in toolBarNew.Visible, so SimpleMode and AllowNew
        /// write the same state and whichever is set last wins. A hidden button also fails
        /// IsValidToolbarButton, so its shortcut key does nothing.
        /// </summary>
        [DefaultValue(true), Category("Additional"), Description("Untuk Menghilangkan / Memunculkan Tombol " +
             "New.")]
        public bool AllowNew
        {
            set
            {
                toolBarNew.Visible = value; Invalidate();
            }
            get
            {
                return toolBarNew.Visible;
            }
        }
        [Category("Additional"), DefaultValue(true), Description("Untuk Menghilangkan / Memunculkan Tombol " +
           "Edit.")]
        public bool AllowEdit
        {
            set
            {
                toolBarEdit.Visible = value; Invalidate();
            }
            get
            {
                return toolBarEdit.Visible;
            }
        }

        [Category("Additional"), DefaultValue(true), Description("Untuk Menghilangkan / Memunculkan Tombol " +
           "Delete.")]
        public bool AllowDelete
        {
            set
            {
                toolBarDelete.Visible = value; Invalidate();
            }
            get
            {
                return toolBarDelete.Visible;
            }
        }
        
        private bool _simpleMode = false;
        /// <summary>
        /// The setter overwrites the visibility of four buttons; Refresh and Close are untouched.
        /// _simpleMode is not updated when Allow* or ShowAdvancedSearch are set later.
        /// </summary>
        [Category("Additional"), DefaultValue(false), Description("Untuk Menghilangkan / Memunculkan Tombol " +
           "New, Edit, Delete dan Advanced Search Sekaligus.")]
        public bool SimpleMode
        {
            set
            {
                _simpleMode = value;
                this.SuspendLayout();
                toolBarDelete.Visible     = !_simpleMode;
                toolBarNew.Visible        = !_simpleMode;
                toolBarEdit.Visible       = !_simpleMode;
                toolBarAdvancedSearch.Visible = !_simpleMode;

                this.ResumeLayout();
                Invalidate();
            }
            get
            {
                return _simpleMode;
            }
        }

        [Category("Additional"), Description("Untuk Menghilangkan / Memunculkan Tombol " +
             "Advanced Search."), DefaultValue(true)]
        public bool ShowAdvancedSearch
        {
            set
            {
                this.toolBarAdvancedSearch.Visible = value; Invalidate();
            }
            get { return this.toolBarAdvancedSearch.Visible; }
        }

        /// <summary>
        /// Supplies BrowseScriptEncapsulated for the query and MaxRow for the row limit;
        /// ThreadLoadDataInternal throws if it is still null.
        /// </summary>
        [Description("Untuk menampung Interface Browser Pada Form Browse")]
        public RUNTIME.BROWSE.IBrowse Browser
        {
            set { this._browse = value; }
            get { return _browse; }
        }
        #endregion structConstructor


        /// <summary>
        /// The most recent load thread; replaced on each load, polled by the timer and aborted when
        /// the form closes.
        /// </summary>
        private System.Threading.Thread _thread;
        /// <summary>
		/// Objek untuk pencarian data 
		/// </summary>
		private RUNTIME.BROWSE.IBrowse _browse;
        private System.Windows.Forms.ImageList imageListBrowse;
		private System.Windows.Forms.ToolBar toolBarBrowse;
        private System.Windows.Forms.ToolBarButton toolBarRefresh;
		/// <summary>
		/// Protected so derived forms can reach these buttons directly.
		/// </summary>
		protected System.Windows.Forms.ToolBarButton toolBarNew;
        protected System.Windows.Forms.ToolBarButton toolBarEdit;
        protected System.Windows.Forms.ToolBarButton toolBarDelete;
		private System.Windows.Forms.ToolBarButton toolBarClose;
		protected System.Windows.Forms.ToolBarButton toolBarAdvancedSearch;
		private System.Windows.Forms.ToolTip toolTipBrowse;
		private System.Windows.Forms.Panel panelToolBar;
		private System.Windows.Forms.Label lblMaxRow;
		private System.Windows.Forms.StatusBar statusBarBrowse;
		/// <summary>
		/// Enabled when a load starts and switches itself off once the load thread has ended.
		/// </summary>
		private System.Windows.Forms.Timer timerCheckingThread;
		/// <summary>
		/// Offers "*" and fixed row limits; its text is passed through _browse.MaxRow by
		/// ValidateTopRow.
		/// </summary>
		private COMPONENT.CONTROLS.EVRETIACombo cmbMaxRow;
		private System.Windows.Forms.Panel panelBrowse;
		protected COMPONENT.CONTROLS.EVRETIAFlexGrid FlexGridBrowse;
        private System.ComponentModel.IContainer components;

        public WGFStandartFormBrowse()
		{
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(WGFStandartFormBrowse));
            this.imageListBrowse = new System.Windows.Forms.ImageList(this.components);
            this.toolBarBrowse = new System.Windows.Forms.ToolBar();
            this.toolBarNew = new System.Windows.Forms.ToolBarButton();
            this.toolBarEdit = new System.Windows.Forms.ToolBarButton();
            this.toolBarDelete = new System.Windows.Forms.ToolBarButton();
            this.toolBarRefresh = new System.Windows.Forms.ToolBarButton();
            this.toolBarAdvancedSearch = new System.Windows.Forms.ToolBarButton();
            this.toolBarClose = new System.Windows.Forms.ToolBarButton();
            this.toolTipBrowse = new System.Windows.Forms.ToolTip(this.components);
            this.panelToolBar = new System.Windows.Forms.Panel();
            this.cmbMaxRow = new EVRETIACombo();
            this.lblMaxRow = new System.Windows.Forms.Label();
            this.timerCheckingThread = new System.Windows.Forms.Timer(this.components);
            this.statusBarBrowse = new System.Windows.Forms.StatusBar();
            this.panelBrowse = new System.Windows.Forms.Panel();
            this.FlexGridBrowse = new EVRETIAFlexGrid();
            this.panelForm.SuspendLayout();
            this.panelTop.SuspendLayout();
            this.panelToolBar.SuspendLayout();
            this.panelBrowse.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.FlexGridBrowse)).BeginInit();
            this.SuspendLayout();
            // 
            // panelForm
            // 
            this.panelForm.Controls.Add(this.panelBrowse);
            this.panelForm.Name = "panelForm";
            this.panelForm.Size = new System.Drawing.Size(790, 461);
            this.panelForm.Controls.SetChildIndex(this.panelTop, 0);
            this.panelForm.Controls.SetChildIndex(this.panelContent, 0);
            this.panelForm.Controls.SetChildIndex(this.panelBrowse, 0);
            // 
            // panelTop
            // 
            this.panelTop.Controls.Add(this.panelToolBar);
            this.panelTop.Name = "panelTop";
            this.panelTop.Size = new System.Drawing.Size(790, 69);
            this.panelTop.TabIndex = 1;
            this.panelTop.Controls.SetChildIndex(this.panelToolBar, 0);
            // 
            // panelContent
            // 
            this.panelContent.DockPadding.All = 10;
            this.panelContent.Location = new System.Drawing.Point(0, 69);
            this.panelContent.Name = "panelContent";
            this.panelContent.Size = new System.Drawing.Size(788, 414);
            // 
            // imageListBrowse
            // 
            this.imageListBrowse.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageListBrowse.ImageSize = new System.Drawing.Size(16, 16);
            this.imageListBrowse.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListBrowse.ImageStream")));
            this.imageListBrowse.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // toolBarBrowse
            // 
            this.toolBarBrowse.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
            this.toolBarBrowse.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
                                                                                             this.toolBarNew,
                                                                                             this.toolBarEdit,
                                                                                             this.toolBarDelete,
                                                                                             this.toolBarRefresh,
                                                                                             this.toolBarAdvancedSearch,
                                                                                             this.toolBarClose});
            this.toolBarBrowse.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.toolBarBrowse.DropDownArrows = true;
            this.toolBarBrowse.ImageList = this.imageListBrowse;
            this.toolBarBrowse.Location = new System.Drawing.Point(0, -2);
            this.toolBarBrowse.Name = "toolBarBrowse";
            this.toolBarBrowse.ShowToolTips = true;
            this.toolBarBrowse.Size = new System.Drawing.Size(790, 28);
            this.toolBarBrowse.TabIndex = 0;
            this.toolBarBrowse.TabStop = true;
            this.toolBarBrowse.TextAlign = System.Windows.Forms.ToolBarTextAlign.Right;
            this.toolBarBrowse.Wrappable = false;
            this.toolBarBrowse.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBarBrowse_ButtonClick);
            // 
            // toolBarNew
            // 
            this.toolBarNew.ImageIndex = 1;
            this.toolBarNew.Tag = "1";
            this.toolBarNew.Text = "New";
            this.toolBarNew.ToolTipText = "Mengisi data baru (Ctrl + N)";
            // 
            // toolBarEdit
            // 
            this.toolBarEdit.ImageIndex = 2;
            this.toolBarEdit.Tag = "2";
            this.toolBarEdit.Text = "Edit";
            this.toolBarEdit.ToolTipText = "Mengubah data seleksi (Ctrl + E)";
            // 
            // toolBarDelete
            // 
            this.toolBarDelete.ImageIndex = 4;
            this.toolBarDelete.Tag = "3";
            this.toolBarDelete.Text = "Delete";
            this.toolBarDelete.ToolTipText = "Menghapus data seleksi (Del / Delete)";
            // 
            // toolBarRefresh
            // 
            this.toolBarRefresh.ImageIndex = 5;
            this.toolBarRefresh.Tag = "5";
            this.toolBarRefresh.Text = "Refresh";
            this.toolBarRefresh.ToolTipText = "Tampilkan data kembali (F5)";
            // 
            // toolBarAdvancedSearch
            // 
            this.toolBarAdvancedSearch.ImageIndex = 0;
            this.toolBarAdvancedSearch.Tag = "0";
            this.toolBarAdvancedSearch.Text = "Advanced Search";
            this.toolBarAdvancedSearch.ToolTipText = "Pencarian Pintar (Ctrl + F)";
            // 
            // toolBarClose
            // 
            this.toolBarClose.ImageIndex = 3;
            this.toolBarClose.Tag = "4";
            this.toolBarClose.Text = "Close";
            this.toolBarClose.ToolTipText = "Menutup form (Esc)";
            // 
            // toolTipBrowse
            // 
            this.toolTipBrowse.AutomaticDelay = 1;
            this.toolTipBrowse.AutoPopDelay = 1;
            this.toolTipBrowse.InitialDelay = 1;
            this.toolTipBrowse.ReshowDelay = 1;
            // 
            // panelToolBar
            // 
            this.panelToolBar.BackColor = System.Drawing.Color.Transparent;
            this.panelToolBar.Controls.Add(this.toolBarBrowse);
            this.panelToolBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelToolBar.Location = new System.Drawing.Point(0, 43);
            this.panelToolBar.Name = "panelToolBar";
            this.panelToolBar.Size = new System.Drawing.Size(790, 26);
            this.panelToolBar.TabIndex = 4;
            // 
            // cmbMaxRow
            // 
            this.cmbMaxRow.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbMaxRow.Font = new System.Drawing.Font("Tahoma", 8F);
            this.cmbMaxRow.Items.AddRange(new object[] {
                                                           "*",
                                                           "10",
                                                           "50",
                                                           "100",
                                                           "200",
                                                           "500",
                                                           "1000"});
            this.cmbMaxRow.Location = new System.Drawing.Point(706, 462);
            this.cmbMaxRow.Name = "cmbMaxRow";
            this.cmbMaxRow.Size = new System.Drawing.Size(84, 21);
            this.cmbMaxRow.TabIndex = 10;
            this.cmbMaxRow.Leave += new System.EventHandler(this.cmbMaxRow_Leave);
            this.cmbMaxRow.Validating += new System.ComponentModel.CancelEventHandler(this.cmbMaxRow_Validating);
            // 
            // lblMaxRow
            // 
            this.lblMaxRow.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lblMaxRow.BackColor = System.Drawing.Color.Transparent;
            this.lblMaxRow.Location = new System.Drawing.Point(543, 466);
            this.lblMaxRow.Name = "lblMaxRow";
            this.lblMaxRow.Size = new System.Drawing.Size(157, 12);
            this.lblMaxRow.TabIndex = 9;
            this.lblMaxRow.Text = "Tampilkan data &max (baris) :";
            this.lblMaxRow.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // timerCheckingThread
            // 
            this.timerCheckingThread.Tick += new System.EventHandler(this.timerCheckingThread_Tick);
            // 
            // statusBarBrowse
            //
            this.statusBarBrowse.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.statusBarBrowse.Location = new System.Drawing.Point(0, 461);
            this.statusBarBrowse.Name = "statusBarBrowse";
            this.statusBarBrowse.Size = new System.Drawing.Size(790, 22);
            this.statusBarBrowse.SizingGrip = false;
            this.statusBarBrowse.TabIndex = 8;
            this.statusBarBrowse.Text = "Proses...";
            // 
            // panelBrowse
            // 
            this.panelBrowse.Controls.Add(this.FlexGridBrowse);
            this.panelBrowse.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelBrowse.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.panelBrowse.Location = new System.Drawing.Point(0, 69);
            this.panelBrowse.Name = "panelBrowse";
            this.panelBrowse.Size = new System.Drawing.Size(790, 392);
            this.panelBrowse.TabIndex = 0;
            // 
            // FlexGridBrowse
            // 
            this.FlexGridBrowse.AllowEditing = false;
            this.FlexGridBrowse.AutoSearch = C1.Win.C1FlexGrid.AutoSearchEnum.FromCursor;
            this.FlexGridBrowse.AutoSearchDelay = 5000;
            this.FlexGridBrowse.BackColor = System.Drawing.Color.White;
            this.FlexGridBrowse.BehaviorMode = COMPONENT.CONTROLS.enmBehaviorMode.wgBrowse;
            this.FlexGridBrowse.BorderStyle = C1.Win.C1FlexGrid.Util.BaseControls.BorderStyleEnum.Light3D;
            this.FlexGridBrowse.ColumnInfo = "1,0,0,0,0,90,Columns:0{TextAlignFixed:CenterCenter;}\t";
            this.FlexGridBrowse.Dock = System.Windows.Forms.DockStyle.Fill;
            this.FlexGridBrowse.EditOptions = C1.Win.C1FlexGrid.EditFlags.None;
            this.FlexGridBrowse.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.FlexGridBrowse.ForeColor = System.Drawing.SystemColors.WindowText;
            this.FlexGridBrowse.KeyActionEnter = C1.Win.C1FlexGrid.KeyActionEnum.None;
            this.FlexGridBrowse.Location = new System.Drawing.Point(0, 0);
            this.FlexGridBrowse.Name = "FlexGridBrowse";
            this.FlexGridBrowse.NumericFormat = "#,###.##";
            this.FlexGridBrowse.Rows.Count = 2;
            this.FlexGridBrowse.SelectionMode = C1.Win.C1FlexGrid.SelectionModeEnum.ListBox;
            this.FlexGridBrowse.Size = new System.Drawing.Size(790, 392);
            this.FlexGridBrowse.Styles = new C1.Win.C1FlexGrid.CellStyleCollection("Normal{Font:Tahoma, 8.25pt;BackColor:White;}\tAlternate{Font:Tahoma, 8.25pt;BackCol" +
                                                                                  "or:WhiteSmoke;}\tFixed{Font:Tahoma, 8.25pt, style=Bold;BackColor:Gainsboro;Fore" +
                                                                                  "Color:Black;TextAlign:CenterCenter;WordWrap:True;Border:Flat,1,ControlDark,Both" +
                                                                                  ";}\tHighlight{Font:Tahoma, 8.25pt;BackColor:CornflowerBlue;ForeColor:Black;Text" +
                                                                                  "Effect:Flat;Border:Flat,1,Control,Horizontal;}\tFocus{Font:Tahoma, 8.25pt, style" +
                                                                                  "=Bold;BackColor:CornflowerBlue;ForeColor:PaleGoldenrod;TextEffect:Flat;Border:Fl" +
                                                                                  "at,1,Control,Horizontal;}\tEditor{Font:Tahoma, 8.25pt;}\tSearch{Font:Tahoma, 8.25" +
                                                                                  "pt, style=Bold;BackColor:CornflowerBlue;ForeColor:Khaki;TextEffect:Inset;Border:" +
                                                                                  "Flat,1,Control,Horizontal;}\tFrozen{Font:Tahoma, 8.25pt;BackColor:Beige;}\tNewRo" +
                                                                                  "w{Font:Tahoma, 8.25pt;}\tEmptyArea{Font:Tahoma, 8.25pt, style=Bold;BackColor:Gai" +
                                                                                  "nsboro;TextEffect:Inset;Border:None,1,Black,Both;}\tGrandTotal{BackColor:Black;F" +
                                                                                  "oreColor:White;}\tSubtotal0{BackColor:ControlDarkDark;ForeColor:White;}\tSubtot" +
                                                                                  "al1{BackColor:ControlDarkDark;ForeColor:White;}\tSubtotal2{BackColor:ControlDark" +
                                                                                  "Dark;ForeColor:White;}\tSubtotal3{BackColor:ControlDarkDark;ForeColor:White;}\tS" +
                                                                                  "ubtotal4{BackColor:ControlDarkDark;ForeColor:White;}\tSubtotal5{BackColor:Contro" +
                                                                                  "lDarkDark;ForeColor:White;}\t");
            this.FlexGridBrowse.TabIndex = 0;
            // 
            // WGFStandartFormBrowse
            //
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(790, 483);
            this.Controls.Add(this.cmbMaxRow);
            this.Controls.Add(this.lblMaxRow);
            this.Controls.Add(this.statusBarBrowse);
            this.Name = "WGFStandartFormBrowse";
            this.ShowPanelContent = false;
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.WGFStandartFormBrowse_KeyDown);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.WGFStandartFormBrowse_Closing);
            this.Load += new System.EventHandler(this.WGFStandartFormBrowse_Load);
            this.OnShowBannerChange += new WGFStandartForm.ProcedureBoolHandler(this.WGFStandartFormBrowse_OnShowBannerChange);
            this.Controls.SetChildIndex(this.statusBarBrowse, 0);
            this.Controls.SetChildIndex(this.lblMaxRow, 0);
            this.Controls.SetChildIndex(this.cmbMaxRow, 0);
            this.Controls.SetChildIndex(this.panelForm, 0);
            this.panelForm.ResumeLayout(false);
            this.panelTop.ResumeLayout(false);
            this.panelToolBar.ResumeLayout(false);
            this.panelBrowse.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.FlexGridBrowse)).EndInit();
            this.ResumeLayout(false);

        }
		#endregion

        #region handlers

		/// <summary>
		/// Memeriksa status thread load data dan mengatur tombol serta status browse
		/// </summary>
		private void timerCheckingThread_Tick(object sender, System.EventArgs e)
		{
			// Does nothing until the first load has created a thread.
			if(_thread != null)
			{
				FlexGridBrowse.Refresh();
				bool vBoolState = _thread.IsAlive;
				toolBarAdvancedSearch.Enabled = !vBoolState;
				toolBarRefresh.Enabled = !vBoolState;
                toolBarEdit.Enabled   = !vBoolState;
                toolBarDelete.Enabled = !vBoolState;
				// Set on every tick and reset to Default below once the thread has ended.
				this.Cursor = System.Windows.Forms.Cursors.AppStarting;

				if (!vBoolState)
				{
					this.Cursor = System.Windows.Forms.Cursors.Default;
					timerCheckingThread.Enabled = false;
					// Called once per load, on the first tick that finds the thread finished.
					CRuntime.BringToFront(this);
				}
				ShowBrowseStatus(vBoolState);
			}
		}

		private void toolBarBrowse_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			try
			{
				System.Windows.Forms.ToolBarButton vButton = e.Button;
				if (vButton != null)
				{
					// The Tag string is parsed as an int and cast to enmBrowseButtonIndex; a
					// non-numeric Tag throws and lands in the catch below.
					enmBrowseButtonIndex vIndex = (enmBrowseButtonIndex)(int.Parse(vButton.Tag.ToString()));
					ExecuteAction(vIndex);

				}
			}
			catch (Exception err)
			{
				// Also reports the exception ThreadLoadDataInternal throws when Browser is not
				// set.
				CRuntime.MsgError(err);
			}
		}

		private void WGFStandartFormBrowse_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
            // Shortcuts reuse the click handler, so they pass the same IsValidToolbarButton
            // checks. Letter keys need Ctrl; Delete and F5 do not.
            switch (e.KeyCode)
            {
                case System.Windows.Forms.Keys.E:
                    if (!e.Control)
                        return;
                    e.Handled = true;
                    toolBarBrowse_ButtonClick(toolBarEdit, new ToolBarButtonClickEventArgs(toolBarEdit));
                    break;

                case Keys.Delete:
                    e.Handled = true;
                    toolBarBrowse_ButtonClick(toolBarDelete, new ToolBarButtonClickEventArgs(toolBarDelete));
                    break;

                case Keys.F:
                    if (!e.Control)
                        return;
                    e.Handled = true;
                    toolBarBrowse_ButtonClick(toolBarAdvancedSearch, new ToolBarButtonClickEventArgs(toolBarAdvancedSearch));
                    break;

                
                case Keys.N:
                    if (!e.Control)
                        return;
                    e.Handled = true;
                    toolBarBrowse_ButtonClick(toolBarNew, new ToolBarButtonClickEventArgs(toolBarNew));
                    break;

                case Keys.F5:
                    e.Handled = true;
                    toolBarBrowse_ButtonClick(toolBarRefresh, new ToolBarButtonClickEventArgs(toolBarRefresh));
                    break;
            }
        }

		private void WGFStandartFormBrowse_Load(object sender, System.EventArgs e)
		{
			// Keeps the designer from starting a query thread.
			if (this.DesignMode)
				return;
			// An exception here, such as a missing Browser, is not caught in this handler.
			ThreadLoadDataInternal();
		}
		
		private void WGFStandartFormBrowse_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Stops a load still running; LoadDataInternal catches the resulting
			// ThreadAbortException.
			if (_thread != null)
				_thread.Abort();
		}

		private void cmbMaxRow_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			this.ValidateTopRow();
		}

		private void cmbMaxRow_Leave(object sender, System.EventArgs e)
		{
			this.ValidateTopRow();
		}
		
		private void WGFStandartFormBrowse_OnShowBannerChange(ref bool value)
		{
            // The label and combo follow the banner; ShowBanner also gates every toolbar action in
            // IsValidToolbarButton.
            this.lblMaxRow.Visible = this.cmbMaxRow.Visible = value;
		}
        #endregion handlers

        #region virtualMethode

		/// <summary>
		/// Returning true makes ExecuteAction refresh the grid after a confirmed delete.
		/// </summary>
		protected virtual bool DeleteData()
		{
			//default true
			return true;
		}
		protected virtual void EditData()
		{
		}
		protected virtual void NewData()
		{
		}
		protected virtual void AdvancedSearch()
		{
		}
		/// <summary>
		/// Runs on the UI thread after the table is bound. Returning false, the default, clears all
		/// non-fixed rows, so a subclass must return true to keep the loaded data.
		/// </summary>
		protected virtual bool LoadData()
		{
			//default false
			return false;
		}
        #endregion virtualMethode

        #region implementedMethode

        
		private void ValidateTopRow()
		{
			// Writes the typed text and reads it back, so the combo shows whatever value _browse
			// keeps.
			_browse.MaxRow = cmbMaxRow.Text;
			cmbMaxRow.Text = _browse.MaxRow;
		}

		/// <summary>
		/// Melakukan Eksekusi pada Browse Berdasarkan ToolbarButton yang diclick
		/// </summary>
		/// <param name="prmBrowseButtonIndex">Index untuk Tombol yang di-click pada BrowseToolbar</param>
		private void ExecuteAction(enmBrowseButtonIndex prmBrowseButtonIndex)
		{
			switch (prmBrowseButtonIndex)
			{
				case enmBrowseButtonIndex.WGEClose:
					Close();
					break;
				case enmBrowseButtonIndex.WGEDelete:
					if (!IsValidToolbarButton(toolBarDelete))
						break;
					// DeleteData runs only on Yes, and the refresh runs only if DeleteData returns
					// true and the Refresh button passes its own validity check.
					if (CRuntime.MsgConfirm(_messageDeleteConfirmation)
						== System.Windows.Forms.DialogResult.Yes)
						if (DeleteData())
							ExecuteAction(enmBrowseButtonIndex.WGERefresh);
					break;
				case enmBrowseButtonIndex.WGEEdit:
					if (!IsValidToolbarButton(toolBarEdit))
						break;
					EditData();
					break;
				case enmBrowseButtonIndex.WGENew:
					if (!IsValidToolbarButton(toolBarNew))
						break;
					NewData();
					break;
				case enmBrowseButtonIndex.WGESearch:
					if (!IsValidToolbarButton(toolBarAdvancedSearch))
						break;
					AdvancedSearch();
					break;
				case enmBrowseButtonIndex.WGERefresh:
					if (!IsValidToolbarButton(toolBarRefresh))
						break;
					ThreadLoadDataInternal();
					break;
			}
		}
		/// <summary>
		/// The banner must be shown and the button enabled and visible. While a load runs, the
		/// timer disables Edit, Delete, Refresh and Advanced Search, so those actions are ignored.
		/// New stays enabled.
		/// </summary>
		private bool IsValidToolbarButton(ToolBarButton prmToolBarButton)
        {
            return this.ShowBanner
                && prmToolBarButton.Enabled
                && prmToolBarButton.Visible;
        }

		private void ShowBrowseStatus(bool prmBoolInprocess)
		{
			// Example with one fixed row: Count 11 gives "Data yang ditampilkan sebanyak : 10
			// baris."; Count 1 gives the empty message.
			if (!prmBoolInprocess)
				if ( FlexGridBrowse.Rows.Count == FlexGridBrowse.Rows.Fixed)
					statusBarBrowse.Text = "Data masih kosong.";
				else
					statusBarBrowse.Text = "Data yang ditampilkan sebanyak : " + (FlexGridBrowse.Rows.Count - 1).ToString("#,##0") + " baris.";
			else
				statusBarBrowse.Text = "Proses...";
		}

		private void ShowBrowseStatus()
		{
			ShowBrowseStatus(false);
		}

		/// <summary>
		/// Fungsi untuk Load Data
		/// </summary>
        private void LoadDataInternal()
        {
            try
            {
                // Runs on the worker thread so the query does not block the UI; only the first
                // table of the result is used.
                System.Data.DataSet vDataSet = CConnection.ExecuteSelect(_browse.BrowseScriptEncapsulated);
                System.Data.DataTable vDataTable = vDataSet.Tables[0];

                // grid dan status bar hanya diubah di thread UI
                this.Invoke((MethodInvoker)delegate
                {
                    if (vDataTable != null)
                        FlexGridBrowse.DataSource = vDataTable;

                    // The binding hook and any clearing are wrapped in init and layout suspension,
                    // so the grid redraws once at the end.
                    FlexGridBrowse.BeginInit();
                    this.FlexGridBrowse.SuspendLayout();
                    if (!LoadData())
                        if (FlexGridBrowse.Rows.Count != FlexGridBrowse.Rows.Fixed)
                        {
                            // Example: Fixed 1, Count 11, Cols 5 clears rows 1 to 10 and columns 0
                            // to 4, then cuts Count back to 1.
                            int vIntT1 = FlexGridBrowse.Rows.Fixed,
                                vIntL1 = 0,
                                vIntB1 = FlexGridBrowse.Rows.Count - 1,
                                vIntR1 = FlexGridBrowse.Cols.Count - 1;

                            FlexGridBrowse.Clear(C1.Win.C1FlexGrid.ClearFlags.All, vIntT1, vIntL1, vIntB1, vIntR1);
                            FlexGridBrowse.Rows.Count = FlexGridBrowse.Rows.Fixed;
                        }
                    this.FlexGridBrowse.ResumeLayout(true);
                    FlexGridBrowse.EndInit();
                    FlexGridBrowse.Refresh();
                    ShowBrowseStatus();
                });
            }
            catch (ThreadAbortException)
            {
            }
            catch (Exception e)
            {
                // BeginInvoke shows the error on the UI thread without making the worker wait for
                // the dialog to close.
                this.BeginInvoke((MethodInvoker)delegate { CRuntime.MsgError(e); });
            }
        }
        

		/// <summary>
		/// Procedur ini akan melakukan thread sehingga pada saat loading data tdk akan terjadi Huang di client side.
		/// </summary>
		private void ThreadLoadDataInternal()
		{
			// Precondition for every load, including the first one from Load.
			if (_browse == null)
				throw new Exception("Property Browse harus di-set terlebih dahulu !");
			// Syncs the row limit from the combo into _browse before the query script is read.
			this.ValidateTopRow();

			// Stops the previous load so only one thread writes to the grid and the timer tracks
			// the newest thread.
			if (_thread != null)
				_thread.Abort();

			_thread = new Thread(new ThreadStart(this.LoadDataInternal));
			// A background thread does not keep the process alive after the last form closes.
			_thread.IsBackground = true;
			// The timer runs only outside the designer; it drives the button states and status
			// text during the load.
			timerCheckingThread.Enabled = !this.DesignMode;
			_thread.Start();			
		}
        #endregion implementedMethode
    }
}
