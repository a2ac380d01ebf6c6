/*
 * A base data-entry form that puts a toolbar of record commands over a fill-docked panel and hands
 * all data work to events raised on a subscriber. Toolbar clicks and keyboard shortcuts both lead
 * into the same private *Action methods. In the save and update paths, validation and AssignData
 * must both be subscribed and return true before SaveData or UpdateData runs. The form switches
 * between a new-record mode, where Save is shown, and an edit mode, where Update replaces it; the
 * Allow* flags decide which buttons each mode enables. Exceptions thrown by handlers are shown
 * through CRuntime.MsgError and are not rethrown.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.ComponentModel;
using System.Windows.Forms;
using RUNTIME.BROWSE;

namespace RUNTIME.INHERITANCE
{
	/// <summary>
	/// Summary description for Form1.
	/// </summary>
	public class Form1 : System.Windows.Forms.Form
	{

		protected System.Windows.Forms.ToolBar tbrForm;
		protected System.Windows.Forms.ImageList imlForm;
		protected System.Windows.Forms.ToolTip ttForm;
		protected System.Windows.Forms.Panel panelForm;
		protected System.Windows.Forms.ToolBarButton btnSave;
		protected System.Windows.Forms.ToolBarButton btnUpdate;
		protected System.Windows.Forms.ToolBarButton btnFind;
		protected System.Windows.Forms.ToolBarButton btnDelete;
		protected System.Windows.Forms.ToolBarButton btnPrint;
		protected System.Windows.Forms.ToolBarButton toolBarButton1;
		protected System.Windows.Forms.ToolBarButton btnCancel;
		protected System.Windows.Forms.ToolBarButton btnClose;
		private System.Windows.Forms.ToolBarButton btnRefresh;


		/// <summary>
		/// Handlers get the cancel flag by reference, and Form1_Closing copies it into e.Cancel, so
		/// setting it to true keeps the form open.
		/// </summary>
		public delegate void CloseFormEventHandler(ref bool cancel);
		[Category("General")]
		public event CloseFormEventHandler CloseFormClick;
		public delegate void InitControlEventHandler();
		[Category("General")]
		public event InitControlEventHandler InitControl;
		public delegate void FirstFocusEventHandler();
		[Category("General")]
		public event FirstFocusEventHandler FirstFocus;
		public delegate void ClearControlEventHandler();
		[Category("General")]
		public event ClearControlEventHandler ClearControl;
		/// <summary>
		/// Returning false stops a save or update before AssignData is called, and a missing
		/// handler stops it as well.
		/// </summary>
		public delegate bool InputValidationEventHandler();
		[Category("Save Data")]
		public event InputValidationEventHandler InputValidationForSaving;
		[Category("Save Data")]
		public event InputValidationEventHandler InputValidationForUpdating;
		public delegate bool SaveDataEventHandler();
		[Category("Save Data")]
		public event SaveDataEventHandler SaveData;
		public delegate bool UpdateDataEventHandler();
		[Category("Save Data")]
		public event UpdateDataEventHandler UpdateData;
		public delegate bool AssignDataEventHandler();
		[Category("General")]
		public event AssignDataEventHandler AssignData;
		public delegate void OnChangeToUpdateEventHandler();
		[Category("Save Data")]
		public event OnChangeToUpdateEventHandler OnChangeToUpdate;
		public delegate void OnChangeToSaveEventHandler();
		[Category("Save Data")]
		public event OnChangeToSaveEventHandler OnChangeToSave;
		public delegate bool DeleteDataEventHandler();
		[Category("General")]
		public event DeleteDataEventHandler DeleteData;
		/// <summary>
		/// Each Find gets a new FormBrowse by reference; returning true triggers LoadData and a
		/// switch to update mode.
		/// </summary>
		public delegate bool FindDataEventHandler(ref FormBrowse browse);
		[Category("General")]
		public event FindDataEventHandler FindData;
		public delegate bool LoadDataEventHandler();
		[Category("General")]
		public event LoadDataEventHandler LoadData;
		public delegate void RefreshDataEventHandler();
		[Category("General")]
		public event RefreshDataEventHandler RefreshData;
		public delegate void PrintDataEventHandler();
		[Category("General")]
		public event PrintDataEventHandler PrintData;

		/// <summary>
		/// An empty string skips the after-save question and always returns the form to new-record
		/// mode.
		/// </summary>
		[DefaultValue("Do you want to input new data ?")]
		[Category("Messages")]
		public string MSG_AFTER_SAVE_CONFIRMATION
		{
			get {return this.msg_after_save_confirmation_;}
			set {this.msg_after_save_confirmation_ = value;}
		}

		/// <summary>
		/// An empty string skips the delete confirmation, so DeleteData runs at once.
		/// </summary>
		[DefaultValue("Are you sure to delete the data ?")]
		[Category("Messages")]
		public string MSG_DELETE_CONFIRMATION
		{
			get {return this.msg_delete_confirmation_;}
			set {this.msg_delete_confirmation_ = value;}
		}
		[Category("General")]
		public bool IsEditing
		{
			// Update is visible only after SetToUpdateAction, so its visibility serves as the mode
			// flag.
			get {return btnUpdate.Visible;}
		}
		[DefaultValue(true)]
		[Category("Allowance")]
		public bool AllowSave
		{
			get {return allow_save_;}
			// This also sets btnUpdate, which AllowEdit sets too; the last setter called wins
			// until SetToUpdateAction applies allow_edit_ again.
			set
			{
				allow_save_ = value;
				btnSave.Enabled = allow_save_;
				btnUpdate.Enabled = allow_save_;
			}
		}
		[DefaultValue(true)]
		[Category("Allowance")]
		public bool AllowEdit
		{
			get {return allow_edit_;}
			set
			{
				allow_edit_ = value;
				btnUpdate.Enabled = allow_edit_;
			}
		}
		[DefaultValue(true)]
		[Category("Allowance")]
		public bool AllowDelete
		{
			get {return allow_delete_;}
			set
			{
				allow_delete_ = value;
				btnDelete.Enabled = allow_delete_;
			}
		}
		[DefaultValue(true)]
		[Category("Allowance")]
		public bool AllowPrint
		{
			get {return allow_print_;}
			set
			{
				allow_print_ = value;
				btnPrint.Enabled = allow_print_;
			}
		}

		

		/// <summary>
		/// Reset at the start of every close attempt, so a cancel from an earlier attempt does not
		/// carry over.
		/// </summary>
		private bool close_canceled_ = false;
		private bool allow_save_ = true;
		private bool allow_edit_ = true;
		private bool allow_delete_ = true;
		private bool allow_print_ = true;

		private string msg_after_save_confirmation_ = "Do you want to input new data ?";
		private string msg_delete_confirmation_ = "Are you sure to delete the data ?";


		private System.ComponentModel.IContainer components;

		public Form1()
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
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
			// After the base disposal, any entry under this form's full type name is removed from
			// CRuntime._formBuffer.
			if(CRuntime._formBuffer != null && CRuntime._formBuffer.ContainsKey(this.GetType().FullName))
				CRuntime._formBuffer.Remove(this.GetType().FullName);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Form1));
			this.tbrForm = new System.Windows.Forms.ToolBar();
			this.btnSave = new System.Windows.Forms.ToolBarButton();
			this.btnUpdate = new System.Windows.Forms.ToolBarButton();
			this.btnFind = new System.Windows.Forms.ToolBarButton();
			this.btnRefresh = new System.Windows.Forms.ToolBarButton();
			this.btnDelete = new System.Windows.Forms.ToolBarButton();
			this.btnPrint = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton1 = new System.Windows.Forms.ToolBarButton();
			this.btnCancel = new System.Windows.Forms.ToolBarButton();
			this.btnClose = new System.Windows.Forms.ToolBarButton();
			this.imlForm = new System.Windows.Forms.ImageList(this.components);
			this.ttForm = new System.Windows.Forms.ToolTip(this.components);
			this.panelForm = new System.Windows.Forms.Panel();
			this.SuspendLayout();
			// 
			// tbrForm
			// 
			this.tbrForm.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.tbrForm.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																					   this.btnSave,
																					   this.btnUpdate,
																					   this.btnFind,
																					   this.btnRefresh,
																					   this.btnDelete,
																					   this.btnPrint,
																					   this.toolBarButton1,
																					   this.btnCancel,
																					   this.btnClose});
			this.tbrForm.DropDownArrows = true;
			this.tbrForm.ImageList = this.imlForm;
			this.tbrForm.Location = new System.Drawing.Point(0, 0);
			this.tbrForm.Name = "tbrForm";
			this.tbrForm.ShowToolTips = true;
			this.tbrForm.Size = new System.Drawing.Size(742, 42);
			this.tbrForm.TabIndex = 1;
			this.tbrForm.TabStop = true;
			this.tbrForm.Wrappable = false;
			this.tbrForm.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.tbrForm_ButtonClick);
			// 
			// btnSave
			// 
			this.btnSave.ImageIndex = 1;
			this.btnSave.Text = "Save";
			this.btnSave.ToolTipText = "Save (Ctrl+S)";
			// 
			// btnUpdate
			// 
			this.btnUpdate.ImageIndex = 1;
			this.btnUpdate.Text = "Update";
			this.btnUpdate.ToolTipText = "Update (Ctrl+S)";
			this.btnUpdate.Visible = false;
			// 
			// btnFind
			// 
			this.btnFind.ImageIndex = 0;
			this.btnFind.Text = "Find";
			this.btnFind.ToolTipText = "Find (Ctrl+F)";
			// 
			// btnRefresh
			// 
			this.btnRefresh.ImageIndex = 5;
			this.btnRefresh.Text = "Refresh";
			this.btnRefresh.ToolTipText = "Refresh (F5)";
			// 
			// btnDelete
			// 
			this.btnDelete.ImageIndex = 4;
			this.btnDelete.Text = "Delete";
			this.btnDelete.ToolTipText = "Delete (Ctrl+Del)";
			// 
			// btnPrint
			// 
			this.btnPrint.ImageIndex = 6;
			this.btnPrint.Text = "Print";
			this.btnPrint.ToolTipText = "Print (Ctrl+P)";
			// 
			// toolBarButton1
			// 
			this.toolBarButton1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// btnCancel
			// 
			this.btnCancel.ImageIndex = 2;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.ToolTipText = "Cancel (Esc)";
			// 
			// btnClose
			// 
			this.btnClose.ImageIndex = 3;
			this.btnClose.Text = "Close";
			this.btnClose.ToolTipText = "Close";
			// 
			// imlForm
			// 
			this.imlForm.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.imlForm.ImageSize = new System.Drawing.Size(16, 16);
			this.imlForm.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imlForm.ImageStream")));
			this.imlForm.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// panelForm
			// 
			this.panelForm.AutoScroll = true;
			this.panelForm.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelForm.DockPadding.Bottom = 5;
			this.panelForm.DockPadding.Left = 5;
			this.panelForm.DockPadding.Right = 5;
			this.panelForm.Location = new System.Drawing.Point(0, 42);
			this.panelForm.Name = "panelForm";
			this.panelForm.Size = new System.Drawing.Size(742, 399);
			this.panelForm.TabIndex = 0;
			// 
			// Form1
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(742, 441);
			this.Controls.Add(this.panelForm);
			this.Controls.Add(this.tbrForm);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.KeyPreview = true;
			this.Name = "Form1";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(Form1_KeyDown);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.Form1_Closing);
			this.Load += new System.EventHandler(this.Form1_Load);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// InitControl and then SetToSaveAction run here, so subscribers must attach before the
		/// form is shown.
		/// </summary>
		private void Form1_Load(object sender, System.EventArgs e)
		{
			InitControlAction();
		}

		private void Form1_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// setiap cara menutup form menanyakan CloseFormClick
			close_canceled_ = false;
			// With no subscriber the flag stays false and the close goes ahead.
			if(CloseFormClick != null)
				CloseFormClick(ref close_canceled_);
			e.Cancel = close_canceled_;
		}

		private void Form1_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			PerformKeydown(e);
		}

		private void tbrForm_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			// The separator button matches no branch, so clicking it does nothing.
			if(e.Button == btnClose)
				CloseFormAction();
			else if(e.Button == btnSave)
				SaveDataAction();
			else if(e.Button == btnUpdate)
				UpdateDataAction();
			else if(e.Button == btnDelete)
				DeleteDataAction();
			else if(e.Button == btnFind)
				FindDataAction();
			else if(e.Button == btnRefresh)
				RefreshDataAction();
			else if(e.Button == btnPrint)
				PrintDataAction();
			else if(e.Button == btnCancel)
				SetToSaveAction();
		}

		/// <summary>
		/// Yes starts a new record. No reloads the saved record and stays in update mode. Any other
		/// dialog result leaves the mode as it is.
		/// </summary>
		private void AfterSaveUpdateAction()
		{
			if(MSG_AFTER_SAVE_CONFIRMATION == "")
				SetToSaveAction();
			else
			{
				DialogResult ret = CRuntime.MsgConfirm(MSG_AFTER_SAVE_CONFIRMATION, this.Text, MessageBoxButtons.YesNo);
				if(ret == DialogResult.Yes)
				{
					SetToSaveAction();
				}
				else if(ret == DialogResult.No)
				{
					if(LoadData != null)
						LoadData();
											
					SetToUpdateAction();
				}
			}
		}

		private void SetToSaveAction()
		{
			// ClearControl runs before FirstFocus so focus lands on emptied controls; Delete and
			// Print are disabled because no record is loaded.
			btnUpdate.Visible = false;
			btnSave.Visible = true;
			if(ClearControl != null)
				ClearControl();	

			if(FirstFocus != null)
				FirstFocus();

			if(OnChangeToSave != null)
				OnChangeToSave();

			btnSave.Enabled = allow_save_;
			btnDelete.Enabled = false;
			btnPrint.Enabled = false;
		}

		private void SetToUpdateAction()
		{
			btnUpdate.Visible = true;
			btnSave.Visible = false;

			btnUpdate.Enabled = allow_edit_;
			btnDelete.Enabled = allow_delete_;
			btnPrint.Enabled = allow_print_;

			// Save and Update move focus to the toolbar first, so after those paths focus goes
			// back through FirstFocus; otherwise the current focus is left alone.
			if(tbrForm.Focused)
				if(FirstFocus != null)
					FirstFocus();
			
			if(OnChangeToUpdate != null)
				OnChangeToUpdate();
		}

		private void InitControlAction()
		{
			try
			{
				// The shortcut hint depends on whether the form is an MDI child, where Ctrl+F4
				// closes the child window.
				btnClose.ToolTipText = "Close " + (this.IsMdiChild ? "(Ctrl+F4)" : "(Alt+F4)");
				if(InitControl != null)
					InitControl();

				SetToSaveAction();
			}
			catch(Exception ex)
			{
				CRuntime.MsgError(ex);
			}
		}

		private void CloseFormAction()
		{
			try
			{
				Close();
			}
			catch(Exception ex)
			{
				CRuntime.MsgError(ex);
			}
		}

		private void SaveDataAction()
		{
			try
			{
				// Moving focus off the edited control makes it raise its leave and validation
				// events before the handlers below read the values.
				tbrForm.Focus();
				if(InputValidationForSaving == null || !InputValidationForSaving())
					return;

				if(AssignData == null || !AssignData())
					return;	

				// Without a SaveData subscriber the command ends quietly after AssignData.
				if(SaveData != null)
				{
					if(SaveData())
						AfterSaveUpdateAction();
				}
			}
			catch(Exception ex)
			{
				CRuntime.MsgError(ex);
			}
		}

		private void UpdateDataAction()
		{
			try
			{
				tbrForm.Focus();
				if(InputValidationForUpdating == null || !InputValidationForUpdating())
					return;

				if(AssignData == null || !AssignData())
					return;	

				if(UpdateData != null)
				{
					if(UpdateData())
						AfterSaveUpdateAction();
				}
			}
			catch(Exception ex)
			{
				CRuntime.MsgError(ex);
			}
		}

		private void DeleteDataAction()
		{
			try
			{
				// Only an explicit No cancels; any other answer goes on to DeleteData.
				if(MSG_DELETE_CONFIRMATION != "" && CRuntime.MsgConfirm(MSG_DELETE_CONFIRMATION, this.Text, MessageBoxButtons.YesNo) == DialogResult.No)
					return;

				if(DeleteData != null)
				{
					// After a successful delete the form returns to new-record mode, which clears
					// the controls.
					if(DeleteData())
						SetToSaveAction();
				}
			}
			catch(Exception ex)
			{
				CRuntime.MsgError(ex);
			}
		}

		private void FindDataAction()
		{
			try
			{
				if(FindData != null)
 				{
					FormBrowse browse = new FormBrowse();
					if(FindData(ref browse))
					{
						if(LoadData != null)
							LoadData();
											
						SetToUpdateAction();
					}
				}
			}
			catch(Exception ex)
			{
				CRuntime.MsgError(ex);
			}
		}

		private void RefreshDataAction()
		{
			try
			{
				if(RefreshData != null)
					RefreshData();
			}
			catch(Exception ex)
			{
				CRuntime.MsgError(ex);
			}
		}

		private void PrintDataAction()
		{
			try
			{
				if(PrintData != null)
					PrintData();
			}
			catch(Exception ex)
			{
				CRuntime.MsgError(ex);
			}
		}

		/// <summary>
		/// A shortcut acts only when CRuntime.IsValidControl accepts the matching toolbar button,
		/// which keeps keys in step with the buttons. S, Delete, P and F need Ctrl, while F5 and
		/// Escape do not.
		/// </summary>
		public void PerformKeydown(KeyEventArgs e)
		{
			switch(e.KeyCode)
			{
				case Keys.S:
					if(!e.Control)
						return;

					// Ctrl+S saves in new-record mode and updates in edit mode, depending on which
					// of the two buttons passes the check.
					if(CRuntime.IsValidControl(btnSave))
					{
						e.Handled = true;
						SaveDataAction();
					}
					else if(CRuntime.IsValidControl(btnUpdate))
					{
						e.Handled = true;
						UpdateDataAction();
					}
					break;
				case Keys.Delete:
					if(!e.Control)
						return;

					if(CRuntime.IsValidControl(btnDelete))
					{
						e.Handled = true;
						DeleteDataAction();
					}
					break;
				case Keys.P:
					if(!e.Control)
						return;

					if(CRuntime.IsValidControl(btnPrint))
					{
						e.Handled = true;
						PrintDataAction();
					}
					break;
				case Keys.F:
					if(!e.Control)
						return;

					if(CRuntime.IsValidControl(btnFind))
					{
						e.Handled = true;
						FindDataAction();
					}
					break;
				case Keys.F5:
					if(CRuntime.IsValidControl(btnRefresh))
					{
						e.Handled = true;
						RefreshDataAction();
					}
					break;
				case Keys.Escape:
					// Escape works like Cancel: it drops the current input and returns to
					// new-record mode.
					if(!CRuntime.IsValidControl(btnCancel))
						return;
					
					e.Handled = true;
					SetToSaveAction();
					break;
				case Keys.Enter:
					// Enter moves focus on by sending Tab. It is left alone in multiline text
					// boxes, the flex grid and its editor box, and the toolbar, where Enter has a
					// meaning of its own.
					if((ActiveControl.GetType().Equals(typeof(TextBox)) && ((TextBox)ActiveControl).Multiline) || 
						(ActiveControl.GetType().Equals(typeof(RUNTIME.CONTROLS.EVRETIATextbox)) && ((RUNTIME.CONTROLS.EVRETIATextbox)ActiveControl).Multiline) || 
						ActiveControl.GetType().Equals(typeof(COMPONENT.CONTROLS.EVRETIAFlexGrid)) ||	
						ActiveControl.GetType().FullName.Equals("C1.Win.C1FlexGrid.GridEditorTextBox") ||
						ActiveControl.GetType().Equals(typeof(ToolBar)))
						return;
					SendKeys.Send("{TAB}");
					e.Handled = true;
					break;
			}
		}
		/// <summary>
		/// Raises LoadData from outside without changing the toolbar mode.
		/// </summary>
		public void DoLoadData()
		{
			if(LoadData != null)
				LoadData();
		}
	}
}
