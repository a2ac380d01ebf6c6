/*
 * Provides a transaction form with an Input tab, a Browse tab holding a grid and status bar, and a
 * toolbar whose New, Save and Update actions run as chains of events raised for whoever
 * subscribes. Save raises ValidateInput, AssignToBO and SaveData in turn, then asks whether to
 * create another record. Answering No hides Save and shows Update, which switches the form into
 * edit mode. The current mode is read back from which button is visible, and Ctrl+S uses it to
 * choose between saving and updating.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace RUNTIME.INHERITANCE
{
  public class WGFStandartFormTransactionI: WGFStandartFormII
  {
    /// <summary>
    /// Handlers return true on success. A false result stops the chain that raised the event.
    /// </summary>
    public delegate bool BoolEventHandler();
    public delegate void VoidEventHandler();

    [Category("Additional")]
	  public event VoidEventHandler ClearControl;
    
    [Category("Additional")]    
	  public event VoidEventHandler FirstFocus;

    [Category("Additional")]
	  public event BoolEventHandler ValidateInput;

    [Category("Additional")]
	  public event BoolEventHandler AssignToBO;

    [Category("Additional")]
	  public event BoolEventHandler SaveData;

    [Category("Additional")]
	  public event BoolEventHandler UpdateData;

    /// <summary>
    /// Prompt shown after SaveData succeeds. Its answer decides whether the form stays in new mode
    /// or moves to edit mode.
    /// </summary>
    private String MSG_CREATE_ANOTHER = "Create another ?";

    #region " Local Var "
    private ImageList imageListForm;
    protected System.Windows.Forms.TabControl tabControlForm;
    protected System.Windows.Forms.TabPage tabPageInput;
    protected System.Windows.Forms.TabPage tabPageBrowse;
    protected COMPONENT.CONTROLS.EVRETIAFlexGrid FlexGridBrowse;
    protected System.Windows.Forms.StatusBar statusBarBrowse;
    protected System.Windows.Forms.ToolBar toolBarForm;
    protected System.Windows.Forms.ToolBarButton toolBarButtonNew;
    protected System.Windows.Forms.ToolBarButton toolBarButtonSave;
    protected System.Windows.Forms.ToolBarButton toolBarButtonUpdate;
    protected System.Windows.Forms.ToolBarButton toolBarButtonDelete;
    protected System.Windows.Forms.ToolBarButton toolBarButtonFind;
    protected System.Windows.Forms.ToolBarButton toolBarButtonRefresh;
    protected System.Windows.Forms.ToolBarButton toolBarButtonClose;
    protected System.Windows.Forms.ToolBarButton toolBarButtonPrint;
    protected System.Windows.Forms.ToolBarButton toolBarButton1;
    protected System.Windows.Forms.ToolBarButton toolBarButton2;
    private System.Windows.Forms.StatusBarPanel stbPanelStatus;
    private System.ComponentModel.IContainer components;
    #endregion

    #region " Constructor "

    public WGFStandartFormTransactionI()
    {
      //
      // Required for Windows Form Designer support
      //
      InitializeComponent();
    }

    /// <summary>
    /// Activated fires each time the form regains focus. This flag limits the FirstFocus call made
    /// there to the first activation.
    /// </summary>
    private bool _loaded = false;

    #endregion

    #region " Dispose "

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

    #endregion

    #region " Designer generated code "

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(WGFStandartFormTransactionI));
			this.imageListForm = new System.Windows.Forms.ImageList(this.components);
			this.tabControlForm = new System.Windows.Forms.TabControl();
			this.tabPageInput = new System.Windows.Forms.TabPage();
			this.tabPageBrowse = new System.Windows.Forms.TabPage();
			this.FlexGridBrowse = new COMPONENT.CONTROLS.EVRETIAFlexGrid();
			this.statusBarBrowse = new System.Windows.Forms.StatusBar();
			this.stbPanelStatus = new System.Windows.Forms.StatusBarPanel();
			this.toolBarForm = new System.Windows.Forms.ToolBar();
			this.toolBarButtonNew = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonSave = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonUpdate = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonDelete = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton1 = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonPrint = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonRefresh = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton2 = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonFind = new System.Windows.Forms.ToolBarButton();
			this.toolBarButtonClose = new System.Windows.Forms.ToolBarButton();
			this.tabControlForm.SuspendLayout();
			this.tabPageBrowse.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.FlexGridBrowse)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.stbPanelStatus)).BeginInit();
			this.SuspendLayout();
			this.imageListForm.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.imageListForm.ImageSize = new System.Drawing.Size(16, 16);
			this.imageListForm.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListForm.ImageStream")));
			this.imageListForm.TransparentColor = System.Drawing.Color.Transparent;
			this.tabControlForm.Controls.Add(this.tabPageInput);
			this.tabControlForm.Controls.Add(this.tabPageBrowse);
			this.tabControlForm.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControlForm.ImageList = this.imageListForm;
			this.tabControlForm.Location = new System.Drawing.Point(0, 28);
			this.tabControlForm.Multiline = true;
			this.tabControlForm.Name = "tabControlForm";
			this.tabControlForm.SelectedIndex = 0;
			this.tabControlForm.Size = new System.Drawing.Size(788, 455);
			this.tabControlForm.TabIndex = 5;
			this.tabControlForm.SelectedIndexChanged += new System.EventHandler(this.tabControlForm_SelectedIndexChanged);
			this.tabPageInput.ImageIndex = 0;
			this.tabPageInput.Location = new System.Drawing.Point(4, 23);
			this.tabPageInput.Name = "tabPageInput";
			this.tabPageInput.Size = new System.Drawing.Size(780, 428);
			this.tabPageInput.TabIndex = 0;
			this.tabPageInput.Text = "Input";
			this.tabPageInput.ToolTipText = "Input";
			this.tabPageBrowse.Controls.Add(this.FlexGridBrowse);
			this.tabPageBrowse.Controls.Add(this.statusBarBrowse);
			this.tabPageBrowse.ImageIndex = 7;
			this.tabPageBrowse.Location = new System.Drawing.Point(4, 23);
			this.tabPageBrowse.Name = "tabPageBrowse";
			this.tabPageBrowse.Size = new System.Drawing.Size(780, 428);
			this.tabPageBrowse.TabIndex = 1;
			this.tabPageBrowse.Text = "Browse";
			this.tabPageBrowse.ToolTipText = "Browse";
			this.tabPageBrowse.Visible = false;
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
			this.FlexGridBrowse.Size = new System.Drawing.Size(780, 403);
			this.FlexGridBrowse.Styles = new C1.Win.C1FlexGrid.CellStyleCollection("Normal{Font:Tahoma, 8.25pt;BackColor:White;}\tAlternate{Font:Tahoma, 8.25pt;BackColor:" +
				"WhiteSmoke;}\tFixed{Font:Tahoma, 8.25pt, style=Bold;BackColor:Gainsboro;ForeColor" +
				":Black;TextAlign:CenterCenter;WordWrap:True;Border:Flat,1,ControlDark,Both;}\tH" +
				"ighlight{Font:Tahoma, 8.25pt;BackColor:CornflowerBlue;ForeColor:Black;TextEffect" +
				":Flat;Border:Flat,1,Control,Horizontal;}\tFocus{Font:Tahoma, 8.25pt, style=Bold;B" +
				"ackColor:CornflowerBlue;ForeColor:PaleGoldenrod;TextEffect:Flat;Border:Flat,1,Co" +
				"ntrol,Horizontal;}\tEditor{Font:Tahoma, 8.25pt;}\tSearch{Font:Tahoma, 8.25pt, sty" +
				"le=Bold;BackColor:CornflowerBlue;ForeColor:Khaki;TextEffect:Inset;Border:Flat,1,C" +
				"ontrol,Horizontal;}\tFrozen{Font:Tahoma, 8.25pt;BackColor:Beige;}\tNewRow{Font:Ta" +
				"homa, 8.25pt;}\tEmptyArea{Font:Tahoma, 8.25pt, style=Bold;BackColor:Gainsboro;Tex" +
				"tEffect:Inset;Border:None,1,Black,Both;}\tGrandTotal{BackColor:Black;ForeColor:W" +
				"hite;}\tSubtotal0{BackColor:ControlDarkDark;ForeColor:White;}\tSubtotal1{BackColo" +
				"r:ControlDarkDark;ForeColor:White;}\tSubtotal2{BackColor:ControlDarkDark;ForeCol" +
				"or:White;}\tSubtotal3{BackColor:ControlDarkDark;ForeColor:White;}\tSubtotal4{Back" +
				"Color:ControlDarkDark;ForeColor:White;}\tSubtotal5{BackColor:ControlDarkDark;For" +
				"eColor:White;}\t");
			this.FlexGridBrowse.TabIndex = 1;
			this.statusBarBrowse.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.statusBarBrowse.Location = new System.Drawing.Point(0, 403);
			this.statusBarBrowse.Name = "statusBarBrowse";
			this.statusBarBrowse.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
																							this.stbPanelStatus});
			this.statusBarBrowse.ShowPanels = true;
			this.statusBarBrowse.Size = new System.Drawing.Size(780, 25);
			this.statusBarBrowse.SizingGrip = false;
			this.statusBarBrowse.TabIndex = 9;
			this.statusBarBrowse.Text = "Proses...";
			this.stbPanelStatus.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
			this.stbPanelStatus.Icon = ((System.Drawing.Icon)(resources.GetObject("stbPanelStatus.Icon")));
			this.stbPanelStatus.Text = "Process...";
			this.stbPanelStatus.Width = 764;
			this.toolBarForm.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
                                                                         this.toolBarButtonNew,
                                                                         this.toolBarButtonSave,
                                                                         this.toolBarButtonUpdate,
                                                                         this.toolBarButtonDelete,
                                                                         this.toolBarButton1,
                                                                         this.toolBarButtonPrint,
                                                                         this.toolBarButtonRefresh,
                                                                         this.toolBarButton2,
                                                                         this.toolBarButtonFind,
                                                                         this.toolBarButtonClose});
			this.toolBarForm.DropDownArrows = true;
			this.toolBarForm.ImageList = this.imageListForm;
			this.toolBarForm.Location = new System.Drawing.Point(0, 0);
			this.toolBarForm.Name = "toolBarForm";
			this.toolBarForm.ShowToolTips = true;
			this.toolBarForm.Size = new System.Drawing.Size(788, 28);
			this.toolBarForm.TabIndex = 4;
			this.toolBarForm.TabStop = true;
			this.toolBarForm.TextAlign = System.Windows.Forms.ToolBarTextAlign.Right;
			this.toolBarForm.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBarForm_ButtonClick);
			this.toolBarButtonNew.ImageIndex = 0;
			this.toolBarButtonNew.ToolTipText = "Ctrl+N";
			this.toolBarButtonSave.ImageIndex = 1;
			this.toolBarButtonSave.ToolTipText = "Ctrl+S";
			this.toolBarButtonUpdate.ImageIndex = 1;
			this.toolBarButtonUpdate.ToolTipText = "Ctrl+S";
			this.toolBarButtonUpdate.Visible = false;
			this.toolBarButtonDelete.ImageIndex = 5;
			this.toolBarButtonDelete.ToolTipText = "Ctrl+Del";
			this.toolBarButton1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			this.toolBarButtonPrint.ImageIndex = 3;
			this.toolBarButtonPrint.ToolTipText = "Ctrl+P";
			this.toolBarButtonRefresh.ImageIndex = 2;
			this.toolBarButtonRefresh.ToolTipText = "F5";
			this.toolBarButton2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			this.toolBarButtonFind.ImageIndex = 6;
			this.toolBarButtonFind.ToolTipText = "Ctrl+F";
			this.toolBarButtonClose.ImageIndex = 4;
			this.toolBarButtonClose.ToolTipText = "Esc";
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.ClientSize = new System.Drawing.Size(788, 483);
			this.Controls.Add(this.tabControlForm);
			this.Controls.Add(this.toolBarForm);
			this.Name = "WGFStandartFormTransactionI";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.WGFStandartFormTransactionI_KeyDown);
			this.Activated += new System.EventHandler(this.WGFStandartFormTransactionI_Activated);
			this.tabControlForm.ResumeLayout(false);
			this.tabPageBrowse.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.FlexGridBrowse)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.stbPanelStatus)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion
    #region " Property "

    /// <summary>
    /// The mode is derived from button visibility rather than stored. Save visible gives new mode,
    /// and only Update visible gives edit mode. If neither is visible, the form also reports new
    /// mode.
    /// </summary>
    public enmFormDetailMode TransactionState
    {
      get
      {
        if (toolBarButtonSave.Visible)
          return enmFormDetailMode.WGENew;
        else if (toolBarButtonUpdate.Visible)
          return enmFormDetailMode.WGEEdit;
        else
          return enmFormDetailMode.WGENew;
      }
    }
    #endregion

    private void tabControlForm_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      try
      {
        TabControl tabControl = sender as TabControl;
        if(tabControl != null)
        {
          TabPage selectedTab = tabControl.SelectedTab;
          // Save, Update and Print are enabled only while the Input tab is selected, so switching
          // to Browse disables all three.
          toolBarButtonSave.Enabled = selectedTab == tabPageInput;
          toolBarButtonUpdate.Enabled = selectedTab == tabPageInput;
          toolBarButtonPrint.Enabled = selectedTab == tabPageInput;
        }
      }
      catch(Exception ex)
      {
        CRuntime.MsgError(ex);
      }
    }

    private void toolBarForm_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
    {
      try
      {
        // Only Close, New, Save and Update have actions here. Clicks on Delete, Print, Refresh and
        // Find fall through and do nothing.
        if (e.Button == this.toolBarButtonClose && CRuntime.IsValidControl(toolBarButtonClose))
        {
          this.Close();
          return;
        }
        if (e.Button == this.toolBarButtonNew && CRuntime.IsValidControl(toolBarButtonNew))
        {
          this.NewProc();
          return;
        }
        if (e.Button == this.toolBarButtonSave && CRuntime.IsValidControl(toolBarButtonSave))
        {
          this.SaveProc();
          return;
        }
        if (e.Button == this.toolBarButtonUpdate && CRuntime.IsValidControl(toolBarButtonUpdate))
        {
          this.UpdateProc();
          return;
        }
      }
      catch(Exception ex)
      {
        CRuntime.MsgError(ex);
      }
    }

    private void WGFStandartFormTransactionI_Activated(object sender, System.EventArgs e)
    {
      if (!_loaded)
      {
        if (FirstFocus != null) FirstFocus();
        _loaded = true;
      }
    }

    private void WGFStandartFormTransactionI_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
    {
      switch (e.KeyCode)
      {
        case System.Windows.Forms.Keys.N:
          if (e.Control && CRuntime.IsValidControl(toolBarButtonNew))
          {
            e.Handled = true;
            this.NewProc();
          }
          break;

        case System.Windows.Forms.Keys.S:
          // Ctrl+S uses the current mode to choose the action. In new mode it saves and in edit
          // mode it updates, and each path also requires its own button to pass
          // CRuntime.IsValidControl.
          if (e.Control && this.TransactionState == enmFormDetailMode.WGENew && CRuntime.IsValidControl(toolBarButtonSave))
          {
            e.Handled = true;
            this.SaveProc();
          }
          else if (e.Control && this.TransactionState == enmFormDetailMode.WGEEdit && CRuntime.IsValidControl(toolBarButtonUpdate))
          {
            e.Handled = true;
            this.UpdateProc();
          }
          break;
      }
    }

    private void NewProc()
    {
      // Resets the form to new mode first, then raises ClearControl before FirstFocus so focus is
      // set after the fields are cleared.
      toolBarButtonSave.Visible = true;
      toolBarButtonUpdate.Visible = false;

      if (ClearControl != null) ClearControl();
      if (FirstFocus != null) FirstFocus();
    }

    private void SaveProc()
    {
      // An event with no subscriber is skipped and counts as success. For example, if
      // ValidateInput returns false, AssignToBO and SaveData are not raised and no prompt appears.
      bool failed = false;

      if (ValidateInput != null) failed = !ValidateInput();
      if (!failed && AssignToBO != null) failed = !AssignToBO();

      if (!failed && SaveData != null) failed = !SaveData();

      if (failed) return;

      // Yes runs NewProc for a fresh record. No hides Save and shows Update, so the next Ctrl+S or
      // toolbar action goes to UpdateProc.
      DialogResult xRes = CRuntime.MsgConfirm(this.MSG_CREATE_ANOTHER, this.Text, MessageBoxButtons.YesNo);

      if (xRes == DialogResult.No)
      {
        toolBarButtonSave.Visible = false;
        toolBarButtonUpdate.Visible = true;
      }
      else
        this.NewProc();
    }

    private void UpdateProc()
    {
      bool failed = false;

      // Runs the same short-circuit chain as SaveProc but ends with UpdateData. It shows no prompt
      // and leaves the mode unchanged.
      if (ValidateInput != null) failed = !ValidateInput();
      if (!failed && AssignToBO != null) failed = !AssignToBO();
      if (!failed && UpdateData != null) failed = !UpdateData();
    }
	}
}
