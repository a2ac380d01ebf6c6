/*
 * Provides a detail form whose mode (New, Edit or another value) drives both the window title and
 * which of the Save or Update toolbar buttons is visible. Toolbar clicks and Ctrl+S go through one
 * handler. It checks the button, reads the button's Tag as an action index, and calls
 * ExecuteAction. ExecuteAction either closes the form or raises DataValidation and then SaveData
 * or UpdateData. Subscribers supply the actual validation and persistence.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace RUNTIME.INHERITANCE
{
	public class WGFStandartFormDetail : WGFStandartForm
	{
		/// <summary>
		/// Holds Text as it stood at the end of this class's constructor; the mode setter builds
		/// titles from this base rather than from the current Text, so repeated mode changes don't
		/// stack suffixes.
		/// </summary>
		private string _formTitle = "";

		/// <summary>
		/// The initializer bypasses the property setter, so the title has no suffix until
		/// FormDetailMode is assigned; the Load handler still applies the matching toolbar state.
		/// </summary>
		private enmFormDetailMode _formDetailMode = enmFormDetailMode.WGENew;

		/// <summary>
		/// When several handlers subscribe, invoking the delegate yields only the last handler's
		/// bool.
		/// </summary>
		public delegate bool ValidationEventHandler(enmFormDetailMode FormMode);
		public event ValidationEventHandler DataValidation;

		public delegate bool SaveUpdateEventHandler();
		public event SaveUpdateEventHandler SaveData;
		public event SaveUpdateEventHandler UpdateData;

		public enmFormDetailMode FormDetailMode
		{
			get{return _formDetailMode;}
			// Example: title "Customer" in Edit mode gives "Customer - [Edit]"; any mode other
			// than Edit or New shows the bare title and hides both Save and Update.
			set
			{
				_formDetailMode = value;
				switch(_formDetailMode)
				{
					case enmFormDetailMode.WGEEdit:
						this.Text = string.Format("{0} - [{1}]", _formTitle, "Edit");
						break;

					case enmFormDetailMode.WGENew:
						this.Text = string.Format("{0} - [{1}]", _formTitle, "New");
						break;

					default:
						this.Text = _formTitle;
						break;
				}
				SwitchToolbar(_formDetailMode);
			}
		}

		/// <summary>
		/// Static, so a single value is shared by every instance of this form and its subclasses.
		/// </summary>
		private static object _bo = null;

		public static object BussinessObject
		{
			get{return _bo;}
			set{_bo = value;}
		}

		#region Windows Form Designer generated code
		private System.Windows.Forms.Panel panelToolBar;
		private System.Windows.Forms.ToolBar toolBarBrowse;
		private System.Windows.Forms.ToolBarButton toolBarClose;
		private System.Windows.Forms.ImageList imageListBrowse;
		private System.Windows.Forms.ToolTip toolTipBrowse;
		private System.Windows.Forms.ToolBarButton toolBarSave;
		private System.Windows.Forms.ToolBarButton toolBarUpdate;

		private System.ComponentModel.IContainer components = null;

		#endregion

		#region Class constructor

		public WGFStandartFormDetail()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			_formTitle = this.Text;
		}

		private void SwitchToolbar(enmFormDetailMode FormDetailMode)
		{
			// In Edit or New exactly one of Update and Save is visible; hidden buttons are
			// rejected by IsValidToolbarButton, so neither a click nor Ctrl+S can run the action
			// of the other mode.
			toolBarUpdate.Visible = (FormDetailMode == enmFormDetailMode.WGEEdit);
			toolBarSave.Visible = (FormDetailMode == enmFormDetailMode.WGENew);
		}
		#endregion

		#region Dispose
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

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(WGFStandartFormDetail));
			this.panelToolBar = new System.Windows.Forms.Panel();
			this.toolBarBrowse = new System.Windows.Forms.ToolBar();
			this.toolBarSave = new System.Windows.Forms.ToolBarButton();
			this.toolBarUpdate = new System.Windows.Forms.ToolBarButton();
			this.toolBarClose = new System.Windows.Forms.ToolBarButton();
			this.imageListBrowse = new System.Windows.Forms.ImageList(this.components);
			this.toolTipBrowse = new System.Windows.Forms.ToolTip(this.components);
			this.panelTop.SuspendLayout();
			this.panelToolBar.SuspendLayout();
			//
			// panelForm
			//
			this.panelForm.Name = "panelForm";
			this.panelForm.Size = new System.Drawing.Size(788, 464);
			//
			// panelTop
			//
			this.panelTop.Controls.Add(this.panelToolBar);
			this.panelTop.Name = "panelTop";
			this.panelTop.Controls.SetChildIndex(this.panelToolBar, 0);
			//
			// panelContent
			//
			this.panelContent.DockPadding.All = 10;
			this.panelContent.Name = "panelContent";
			this.panelContent.Size = new System.Drawing.Size(788, 400);
			//
			// panelToolBar
			//
			this.panelToolBar.BackColor = System.Drawing.Color.Transparent;
			this.panelToolBar.Controls.Add(this.toolBarBrowse);
			this.panelToolBar.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelToolBar.Location = new System.Drawing.Point(0, 38);
			this.panelToolBar.Name = "panelToolBar";
			this.panelToolBar.Size = new System.Drawing.Size(788, 26);
			this.panelToolBar.TabIndex = 5;
			//
			// toolBarBrowse
			//
			this.toolBarBrowse.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			System.Windows.Forms.ToolBar.ToolBarButtonCollection toolbuttons = this.toolBarBrowse.Buttons;
			System.Windows.Forms.ToolBarButton[] buttons = { this.toolBarSave, this.toolBarUpdate, this.toolBarClose };
			toolbuttons.AddRange(buttons);
			this.toolBarBrowse.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.toolBarBrowse.DropDownArrows = true;
			this.toolBarBrowse.ImageList = this.imageListBrowse;
			this.toolBarBrowse.Location = new System.Drawing.Point(0, -2);
			this.toolBarBrowse.Name = "toolBarBrowse";
			this.toolBarBrowse.ShowToolTips = true;
			this.toolBarBrowse.Size = new System.Drawing.Size(788, 28);
			this.toolBarBrowse.TabIndex = 0;
			this.toolBarBrowse.TabStop = true;
			this.toolBarBrowse.TextAlign = System.Windows.Forms.ToolBarTextAlign.Right;
			this.toolBarBrowse.Wrappable = false;
			this.toolBarBrowse.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBarBrowse_ButtonClick);
			//
			// toolBarSave
			//
			this.toolBarSave.ImageIndex = 0;
			this.toolBarSave.Tag = "0";
			this.toolBarSave.Text = "Save";
			this.toolBarSave.ToolTipText = "Menyimpan (Ctrl+S)";
			//
			// toolBarUpdate
			//
			this.toolBarUpdate.ImageIndex = 0;
			this.toolBarUpdate.Tag = "1";
			this.toolBarUpdate.Text = "Update";
			this.toolBarUpdate.ToolTipText = "Menyimpan Perubahan (Ctrl+S)";
			//
			// toolBarClose
			//
			this.toolBarClose.ImageIndex = 1;
			this.toolBarClose.Tag = "2";
			this.toolBarClose.Text = "Close";
			this.toolBarClose.ToolTipText = "Menutup form (Esc)";
			//
			// imageListBrowse
			//
			this.imageListBrowse.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.imageListBrowse.ImageSize = new System.Drawing.Size(16, 16);
			this.imageListBrowse.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListBrowse.ImageStream")));
			this.imageListBrowse.TransparentColor = System.Drawing.Color.Transparent;
			//
			// toolTipBrowse
			//
			this.toolTipBrowse.AutomaticDelay = 1;
			this.toolTipBrowse.AutoPopDelay = 1;
			this.toolTipBrowse.InitialDelay = 1;
			this.toolTipBrowse.ReshowDelay = 1;
			//
			// WGFStandartFormDetail
			//
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.ClientSize = new System.Drawing.Size(788, 464);
			this.Name = "WGFStandartFormDetail";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.WGFStandartFormDetail_KeyDown);
			this.Load += new System.EventHandler(this.WGFStandartFormDetail_Load);
			this.panelTop.ResumeLayout(false);
			this.panelToolBar.ResumeLayout(false);
		}
		#endregion
		#region Private Procedures

		private void WGFStandartFormDetail_Load(object sender, System.EventArgs e)
		{
			SwitchToolbar(FormDetailMode);
		}

		/// <summary>
		/// Save and Update first validate with the matching mode, and a false result skips the save
		/// or update handler; with no DataValidation subscriber the data counts as valid.
		/// </summary>
		private void ExecuteAction(enmDetailButtonIndex prmDetailButtonIndex)
		{
			bool result = true;
			switch(prmDetailButtonIndex)
			{				
				case enmDetailButtonIndex.WGEClose:
					this.Close();
					break;
				case enmDetailButtonIndex.WGESave:
					CRuntime.MsgInfo("Save");
					if (DataValidation != null)
						result = DataValidation(enmFormDetailMode.WGENew);
					if(result) {
						if (SaveData != null)
							result = SaveData();
					}
					break;
				case enmDetailButtonIndex.WGEUpdate:
					CRuntime.MsgInfo("Update");
					if (DataValidation != null)
						result = DataValidation(enmFormDetailMode.WGEEdit);
					if(result) {
						if (UpdateData != null)
							result = UpdateData();
					}
					break;
			}
		}

		private bool IsValidToolbarButton(ToolBarButton prmToolBarButton)
		{			
			return ShowBanner && prmToolBarButton.Enabled && prmToolBarButton.Visible;
		}

		#endregion

		#region Protected Events

		private void toolBarBrowse_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			try
			{
				ToolBarButton ptoolBarButton = e.Button;
				if (ptoolBarButton!=null)
				{
					// do nothing if this button is invalid
					if (!IsValidToolbarButton(ptoolBarButton))
						return; 
					// The Tag string holds the integer value of the button's enmDetailButtonIndex;
					// a Tag that isn't numeric throws and is reported by the catch below.
					enmDetailButtonIndex penmToolBarButton = (enmDetailButtonIndex)int.Parse(ptoolBarButton.Tag.ToString());
					ExecuteAction(penmToolBarButton);
				}
			}
			catch(Exception exc)
			{
				CRuntime.MsgError(exc);
			}
		}

		#endregion

		private void WGFStandartFormDetail_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			switch(e.KeyCode)
			{
				case Keys.S:
					if (e.Control)				
						if (_formDetailMode == enmFormDetailMode.WGENew)
						{
							e.Handled = true;
							// Ctrl+S reuses the click path, so the ShowBanner, enabled and visible
							// checks and the error reporting apply to the shortcut as well.
							toolBarBrowse_ButtonClick(toolBarSave, new ToolBarButtonClickEventArgs(toolBarSave));
						}
						else if (_formDetailMode == enmFormDetailMode.WGEEdit)
						{
							e.Handled = true;
							toolBarBrowse_ButtonClick(toolBarUpdate, new ToolBarButtonClickEventArgs(toolBarUpdate));
						}
					break;
			}
		}
	}
}
