/*
 * A WinForms detail form built on WGFStandartForm that adds a toolbar with New, Save, Save and
 * new, Refresh and Close to the inherited top panel, and turns each click into calls to events
 * that the using form subscribes. A click goes through toolBarForm_ButtonClick, which drops
 * unusable buttons, maps the button to an enmDetailButtonIndex with GetButtonIndex, and passes it
 * to ExecuteAction. Saving raises DataValidation, then SaveData inside a CConnection transaction,
 * and only on success raises AfterSaveData and either closes the form or clears it for a new
 * entry. Any exception raised during a click is reported through CRuntime.MsgError.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using RUNTIME;
using RUNTIME.DATABASE;

namespace RUNTIME.INHERITANCE
{
    /// <summary>
    /// Base Button Detail Window
    /// It contains Methods, Events and ToolBar with this following buttons: New, Save & Close, Save & New, Refresh, Close
    /// </summary>
    public class WGFStandartFormRecreate : WGFStandartForm
    {
        /// <summary>
        /// Set after AfterFormLoad has been raised on the first activation, so later activations,
        /// such as switching back to this form, do not raise it again.
        /// </summary>
        private bool _init;

        #region DETAIL TOOLBAR BUTTON DECLARATION
        /// <summary>
        /// Holds the toolbar docked at the bottom of panelTop; the buttons themselves are protected
        /// so derived forms can disable or hide them.
        /// </summary>
        private System.Windows.Forms.Panel panelToolBar;
        protected System.Windows.Forms.ToolBarButton toolBarButtonSaveClose;
        protected System.Windows.Forms.ToolBarButton toolBarButtonSaveRecreate;
        protected System.Windows.Forms.ToolBarButton toolBarButtonRefresh;
        protected System.Windows.Forms.ImageList imageListForm;
        protected System.Windows.Forms.ToolBar toolBarForm;
        protected System.Windows.Forms.ToolBarButton toolBarButtonNew;
        protected System.Windows.Forms.ToolBarButton toolBarButtonClose;
        #endregion




        #region EVENT
        /// <summary>
        /// Detail Validation Event just before saving the Data field to MemberClass
        /// </summary>
        /// <param name="FormMode">Detail Action(New, Update... etc)</param>
        public delegate Boolean ValidationEventHandler(enmFormDetailMode FormMode);
        /// <summary>
        /// A false return stops the save. With no handler attached, validation counts as passed.
        /// </summary>
        [CategoryAttribute("Additional")]
        public event ValidationEventHandler DataValidation;
        /// <summary>
        /// Detail Save Event to write MemberClass to database
        /// </summary>
        public delegate Boolean SaveEventHandler();
        /// <summary>
        /// Its return value is the save result that the transaction is closed with. With no handler
        /// attached, both save buttons do nothing after validation: no save, no AfterSaveData, no
        /// close or clear.
        /// </summary>
        [CategoryAttribute("Additional")]
        public event SaveEventHandler SaveData;
        /// <summary>
        /// Detail Void type Event 
        /// </summary>
        public delegate void VoidNonParamEventHandler();
        [CategoryAttribute("Additional")]
        public event VoidNonParamEventHandler AfterSaveData;
        [CategoryAttribute("Additional")]
        public event VoidNonParamEventHandler ClearControl;
        [CategoryAttribute("Additional")]
        public event VoidNonParamEventHandler FirstFocus;
        /// <summary>
        /// Raised from the first Activated event, after the form is shown, not from Load.
        /// </summary>
        [CategoryAttribute("Additional")]
        public event VoidNonParamEventHandler AfterFormLoad;
        [CategoryAttribute("Additional")]
        public event VoidNonParamEventHandler RefreshData;
        #endregion

        #region DETAIL PROPERTY
        /// <summary>
        /// Business class to be process in the detail window
        /// </summary>
        object _bo = null;
        /// <summary>
        /// Stored for the event handlers to work on; this class only keeps it.
        /// </summary>
        public object BusinessObject
        {
            get { return _bo; }
            set { _bo = value; }
        }
        #endregion






        #region FORM CONSTRUCTOR
        public WGFStandartFormRecreate()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chains to the parameterless constructor so the toolbar is built before the object is
        /// stored.
        /// </summary>
        public WGFStandartFormRecreate(object BusinessObject)
            : this() { this.BusinessObject = BusinessObject; }
        #endregion

        #region DESTRUCTOR
        /// <summary>
        /// The components container owns imageListForm, so disposing it also releases the toolbar
        /// images.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion





        #region INIT. COMPONENT
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// The button ImageIndex values are positions in imageListForm, whose images come from the
        /// form's resource stream; changing that stream's order changes which icon each button
        /// shows.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(WGFStandartFormRecreate));
            this.panelToolBar = new System.Windows.Forms.Panel();
            this.toolBarForm = new System.Windows.Forms.ToolBar();
            this.toolBarButtonNew = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonSaveClose = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonSaveRecreate = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonRefresh = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonClose = new System.Windows.Forms.ToolBarButton();
            this.imageListForm = new System.Windows.Forms.ImageList(this.components);
            this.panelTop.SuspendLayout();
            this.panelToolBar.SuspendLayout();
            // 
            // panelForm
            // 
            this.panelForm.Name = "panelForm";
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
            // 
            // panelToolBar
            // 
            this.panelToolBar.BackColor = System.Drawing.Color.Transparent;
            this.panelToolBar.Controls.Add(this.toolBarForm);
            this.panelToolBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelToolBar.Location = new System.Drawing.Point(0, 38);
            this.panelToolBar.Name = "panelToolBar";
            this.panelToolBar.Size = new System.Drawing.Size(788, 26);
            this.panelToolBar.TabIndex = 5;
            // 
            // toolBarForm
            // 
            this.toolBarForm.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
            this.toolBarForm.Buttons.Add(this.toolBarButtonNew);
            this.toolBarForm.Buttons.Add(this.toolBarButtonSaveClose);
            this.toolBarForm.Buttons.Add(this.toolBarButtonSaveRecreate);
            this.toolBarForm.Buttons.Add(this.toolBarButtonRefresh);
            this.toolBarForm.Buttons.Add(this.toolBarButtonClose);
            this.toolBarForm.Divider = false;
            this.toolBarForm.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.toolBarForm.DropDownArrows = true;
            this.toolBarForm.ImageList = this.imageListForm;
            this.toolBarForm.Location = new System.Drawing.Point(0, 0);
            this.toolBarForm.Name = "toolBarForm";
            this.toolBarForm.ShowToolTips = true;
            this.toolBarForm.Size = new System.Drawing.Size(788, 26);
            this.toolBarForm.TabIndex = 3;
            this.toolBarForm.TabStop = true;
            this.toolBarForm.TextAlign = System.Windows.Forms.ToolBarTextAlign.Right;
            this.toolBarForm.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBarForm_ButtonClick);
            // 
            // toolBarButtonNew
            // 
            this.toolBarButtonNew.ImageIndex = 4;
            this.toolBarButtonNew.Text = "Add new";
            this.toolBarButtonNew.ToolTipText = "New";
            // 
            // toolBarButtonSaveClose
            // 
            this.toolBarButtonSaveClose.ImageIndex = 0;
            this.toolBarButtonSaveClose.Text = "Save";
            this.toolBarButtonSaveClose.ToolTipText = "Save";
            // 
            // toolBarButtonSaveRecreate
            // 
            this.toolBarButtonSaveRecreate.ImageIndex = 2;
            this.toolBarButtonSaveRecreate.Text = "Save and new";
            this.toolBarButtonSaveRecreate.ToolTipText = "Recreate";
            // 
            // toolBarButtonRefresh
            // 
            this.toolBarButtonRefresh.ImageIndex = 1;
            this.toolBarButtonRefresh.Text = "Refresh";
            this.toolBarButtonRefresh.ToolTipText = "Refresh";
            // 
            // toolBarButtonClose
            // 
            this.toolBarButtonClose.ImageIndex = 3;
            this.toolBarButtonClose.Text = "Close";
            this.toolBarButtonClose.ToolTipText = "Close form";
            // 
            // imageListForm
            // 
            this.imageListForm.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageListForm.ImageSize = new System.Drawing.Size(16, 16);
            this.imageListForm.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListForm.ImageStream")));
            this.imageListForm.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // WGFStandartFormRecreate
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
            this.ClientSize = new System.Drawing.Size(788, 483);
            this.MinimumSize = new System.Drawing.Size(0, 0);
            this.Name = "WGFStandartFormRecreate";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.WGFStandartFormRecreate_KeyDown);
            this.Activated += new System.EventHandler(this.WGFStandartFormRecreate_Activated);
            this.panelTop.ResumeLayout(false);
            this.panelToolBar.ResumeLayout(false);

        }
        #endregion

        #region TOOLBAR EVENTS CLICK
        /// <summary>
        /// Just after this form is show up, initialize some delegate
        /// </summary>
        private void WGFStandartFormRecreate_Activated(object sender, System.EventArgs e)
        {
            // Activated fires each time the form gets focus; the flag limits AfterFormLoad to the
            // first time.
            if (!_init)
            {
                if (AfterFormLoad != null)
                    AfterFormLoad();
                _init = true;
            }
        }

        /// <summary>
        /// Keyboard Event Handler For Detail Form
        /// </summary>
        private void WGFStandartFormRecreate_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
        }

        /// <summary>
        /// Main Event for Button Click for standard detail handling (New, Save & close, save & new, close)
        /// </summary>
        private void toolBarForm_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
        {
            try
            {
                System.Windows.Forms.ToolBarButton btnToolBar = e.Button;
                // A click on the toolbar outside any button can arrive with no button, which is
                // ignored.
                if (btnToolBar != null)
                {
                    // Disabled or hidden buttons, and all buttons while ShowBanner is false, are
                    // ignored, so turning a button off is enough to block its action.
                    if (!IsValidToolbarButton(btnToolBar)) return;
                    // GetButtonIndex and ExecuteAction are virtual, so a derived form can map
                    // extra buttons and handle their indices.
                    enmDetailButtonIndex btnIndex = GetButtonIndex(btnToolBar);
                    ExecuteAction(btnIndex);
                }
            }
            catch (Exception ex) { CRuntime.MsgError(ex); }
        }

        /// <summary>
        /// Close Form Function
        /// </summary>
        /// <returns>Success or Not</returns>
        private bool CloseForm()
        {
            // Always returns true; callers in this class ignore the result.
            Close();
            return true;
        }

        //Check the given ToolbarButton is valid
        private bool IsValidToolbarButton(System.Windows.Forms.ToolBarButton prmToolBarButton)
        {
            return ShowBanner && prmToolBarButton.Enabled && prmToolBarButton.Visible;
        }
        #endregion

        #region ACTION MAP

        /// <summary>
        /// Control Mapper For Detail Mode
        /// </summary>
        /// <param name="prmDetailButtonIndex">Action index</param>
        protected virtual void ExecuteAction(enmDetailButtonIndex prmDetailButtonIndex)
        {
            Boolean withNoErr = true;

            // An index with no case here does nothing.
            switch (prmDetailButtonIndex)
            {
                case enmDetailButtonIndex.WGEClose:
                    {
                        CloseForm();
                        break;
                    }
                case enmDetailButtonIndex.WGESaveClose:
                    {
                        // Both save buttons validate with WGENew as the mode.
                        if (DataValidation != null) withNoErr = DataValidation(enmFormDetailMode.WGENew);
                        if (withNoErr && SaveData != null)
                        {
                            // If SaveData throws, the transaction is closed with false and the
                            // exception is rethrown to toolBarForm_ButtonClick, which reports it;
                            // AfterSaveData and the close are skipped.
                            CConnection.BeginTrans();
                            try { withNoErr = SaveData(); }
                            catch { CConnection.CloseTrans(false); throw; }
                            // Success needs both the save and the transaction close to succeed:
                            // SaveData true but CloseTrans false gives false, so the form stays
                            // open and no AfterSaveData is raised.
                            withNoErr = CConnection.CloseTrans(withNoErr) && withNoErr;
                            if (withNoErr)
                            {
                                if (AfterSaveData != null)
                                    AfterSaveData();
                                if (withNoErr) CloseForm();
                            }
                        }
                        break;
                    }
                // Same save path as Save, but on success the form stays open and is reset by
                // ClearControl followed by FirstFocus, ready for the next record.
                case enmDetailButtonIndex.WGESaveNew:
                    {
                        if (DataValidation != null)
                            withNoErr = DataValidation(enmFormDetailMode.WGENew);
                        if (withNoErr && SaveData != null)
                        {
                            CConnection.BeginTrans();
                            try { withNoErr = SaveData(); }
                            catch { CConnection.CloseTrans(false); throw; }
                            withNoErr = CConnection.CloseTrans(withNoErr) && withNoErr;
                            if (withNoErr)
                            {
                                if (AfterSaveData != null)
                                    AfterSaveData();
                                if (ClearControl != null)
                                    ClearControl();
                                if (FirstFocus != null)
                                    FirstFocus();
                            }
                        }
                        break;
                    }
                case enmDetailButtonIndex.WGERefresh:
                    {
                        if (RefreshData != null)
                            RefreshData();
                        break;
                    }
                // Neither validates nor saves; it only clears the controls and sets the first
                // focus.
                case enmDetailButtonIndex.WGENew:
                    {
                        if (ClearControl != null)
                            ClearControl();
                        if (FirstFocus != null)
                            FirstFocus();
                        break;
                    }
            }

        }

        /// <summary>
        /// Get Detail Button index
        /// </summary>
        /// <param name="toolBarButton">Detail button index passed</param>
        protected virtual enmDetailButtonIndex GetButtonIndex(System.Windows.Forms.ToolBarButton toolBarButton)
        {
            // Starts as WGENew, so a button that matches none of the five fields, such as one
            // added by a derived form without an override, acts as New.
            enmDetailButtonIndex EBIndex = enmDetailButtonIndex.WGENew;
            if (toolBarButton == toolBarButtonNew) EBIndex = enmDetailButtonIndex.WGENew;
            else if (toolBarButton == toolBarButtonSaveClose) EBIndex = enmDetailButtonIndex.WGESaveClose;
            else if (toolBarButton == toolBarButtonSaveRecreate) EBIndex = enmDetailButtonIndex.WGESaveNew;
            else if (toolBarButton == toolBarButtonRefresh) EBIndex = enmDetailButtonIndex.WGERefresh;
            else if (toolBarButton == toolBarButtonClose) EBIndex = enmDetailButtonIndex.WGEClose;
            return EBIndex;
        }
        #endregion

    }
}
