/*
 * Shows a modal picker that lists the rows of a CDataSource query in a read-only grid and returns
 * the rows the user selects. Loading the form, the Refresh button and F5 all go through LoadData,
 * which resets the grid to the empty state and asks the data source to refresh. The data source
 * then raises its event, and OnRefreshDataSource binds the first result table, hides the listed
 * fields and shows the record count. OK or a double-click copies the selected grid rows into
 * Selection, whose first row TopSelection returns.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using C1.Win.C1FlexGrid;
using COMPONENT.CONTROLS;

namespace RUNTIME.BROWSE
{
    public class FormBrowse : Form
    {
        private CDataSource _dataSource;
        private DataTable _selection;

        public CDataSource DataSource
        {
            get => _dataSource;
            set
            {
                // The form subscribes to the data source's refresh event here, so the grid fills
                // only after DataSource is assigned.
                _dataSource = value;
                if (_dataSource != null)
                    _dataSource.OnRefreshDataSource += OnRefreshDataSource;
            }
        }

        public DataTable Selection
        {
            get => _selection;
        }

        public DataRow TopSelection
        {
            get
            {
                if (_selection == null) return null;
                else if (_selection.Rows.Count == 0) return null;
                else return _selection.Rows[0];
            }
        }

        protected System.Windows.Forms.Panel panelForm;
        protected System.Windows.Forms.ImageList imlForm;
        protected System.Windows.Forms.ToolBar tbrForm;
        protected System.Windows.Forms.ToolBarButton btnRefresh;
        protected System.Windows.Forms.ToolTip ttForm;
        protected System.Windows.Forms.Panel panelButton;
        protected System.Windows.Forms.ToolBarButton btnFilter;
        protected System.Windows.Forms.Button btnOK;
        protected System.Windows.Forms.Button btnCancel;

        private COMPONENT.CONTROLS.EVRETIAFlexGrid fgBrowse;
        private System.Windows.Forms.Label lblEmpty;
        private RUNTIME.CONTROLS.EVRETIALabel lblRowCount;
        private System.ComponentModel.IContainer components;

        public FormBrowse()
        {
            InitializeComponent();

            // Bold header and search fonts are built from the current fonts' families and sizes;
            // Focus and Search merge Highlight so that focused and search-matched cells share its
            // colors.
            fgBrowse.Styles.Fixed.TextAlign = TextAlignEnum.CenterCenter;
            fgBrowse.Styles.Fixed.ForeColor = Color.DimGray;
            fgBrowse.Styles.Fixed.Font = new Font(fgBrowse.Styles.Fixed.Font.FontFamily, fgBrowse.Styles.Fixed.Font.Size, FontStyle.Bold);
            fgBrowse.Styles.Fixed.WordWrap = true;

            fgBrowse.Styles.Highlight.BackColor = Color.Khaki;
            fgBrowse.Styles.Highlight.ForeColor = Color.Black;
            fgBrowse.Styles.Focus.MergeWith(fgBrowse.Styles.Highlight);
            fgBrowse.Styles.Search.MergeWith(fgBrowse.Styles.Highlight);
            fgBrowse.Styles.Search.ForeColor = Color.SteelBlue;
            fgBrowse.Styles.Search.Font = new Font(fgBrowse.Styles.Search.Font.FontFamily, fgBrowse.Styles.Search.Font.Size, FontStyle.Bold);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormBrowse));
            this.panelForm = new System.Windows.Forms.Panel();
            this.lblEmpty = new System.Windows.Forms.Label();
            this.fgBrowse = new COMPONENT.CONTROLS.EVRETIAFlexGrid();
            this.imlForm = new System.Windows.Forms.ImageList(this.components);
            this.tbrForm = new System.Windows.Forms.ToolBar();
            this.btnFilter = new System.Windows.Forms.ToolBarButton();
            this.btnRefresh = new System.Windows.Forms.ToolBarButton();
            this.ttForm = new System.Windows.Forms.ToolTip(this.components);
            this.panelButton = new System.Windows.Forms.Panel();
            this.lblRowCount = new RUNTIME.CONTROLS.EVRETIALabel();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.panelForm.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.fgBrowse)).BeginInit();
            this.panelButton.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelForm
            // 
            this.panelForm.Controls.Add(this.lblEmpty);
            this.panelForm.Controls.Add(this.fgBrowse);
            this.panelForm.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelForm.Location = new System.Drawing.Point(0, 42);
            this.panelForm.Name = "panelForm";
            this.panelForm.Size = new System.Drawing.Size(509, 204);
            this.panelForm.TabIndex = 0;
            // 
            // lblEmpty
            // 
            this.lblEmpty.BackColor = System.Drawing.Color.Silver;
            this.lblEmpty.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblEmpty.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblEmpty.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.lblEmpty.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblEmpty.ForeColor = System.Drawing.Color.DarkSlateGray;
            this.lblEmpty.Location = new System.Drawing.Point(0, 0);
            this.lblEmpty.Name = "lblEmpty";
            this.lblEmpty.Size = new System.Drawing.Size(509, 204);
            this.lblEmpty.TabIndex = 1;
            this.lblEmpty.Text = "No data found !";
            this.lblEmpty.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblEmpty.VisibleChanged += new System.EventHandler(this.lblEmpty_VisibleChanged);
            // 
            // fgBrowse
            // 
            this.fgBrowse.AllowEditing = false;
            this.fgBrowse.AutoSearch = C1.Win.C1FlexGrid.AutoSearchEnum.FromCursor;
            this.fgBrowse.AutoSearchDelay = 5000D;
            this.fgBrowse.BackColor = System.Drawing.Color.White;
            this.fgBrowse.BehaviorMode = COMPONENT.CONTROLS.enmBehaviorMode.wgBrowse;
            this.fgBrowse.BorderStyle = C1.Win.C1FlexGrid.Util.BaseControls.BorderStyleEnum.Light3D;
            this.fgBrowse.ColumnInfo = "1,0,0,0,0,90,Columns:0{TextAlign:LeftTop;TextAlignFixed:CenterCenter;}\t";
            this.fgBrowse.Dock = System.Windows.Forms.DockStyle.Fill;
            this.fgBrowse.EditOptions = C1.Win.C1FlexGrid.EditFlags.None;
            this.fgBrowse.ForeColor = System.Drawing.SystemColors.WindowText;
            this.fgBrowse.KeyActionEnter = C1.Win.C1FlexGrid.KeyActionEnum.None;
            this.fgBrowse.Location = new System.Drawing.Point(0, 0);
            this.fgBrowse.Name = "fgBrowse";
            this.fgBrowse.NumericFormat = "#,###.##";
            this.fgBrowse.Rows.Count = 2;
            this.fgBrowse.SelectionMode = C1.Win.C1FlexGrid.SelectionModeEnum.ListBox;
            this.fgBrowse.Size = new System.Drawing.Size(509, 204);
            this.fgBrowse.Styles = new C1.Win.C1FlexGrid.CellStyleCollection("Normal{Font:Tahoma, 8.25pt;BackColor:White;}\tFixed{Font:Microsoft Sans Serif, 8.25pt, style=Bold;Bac" +
        "kColor:Control;ForeColor:DimGray;TextAlign:CenterCenter;WordWrap:True;Border:Flat" +
        ",1,ControlDark,Both;}\tHighlight{BackColor:Khaki;ForeColor:Black;}\tFocus{BackColor:Khaki;ForeColo" +
        "r:Black;}\tSearch{Font:Microsoft Sans Serif, 8.25pt, style=Bold;BackColor:Khaki;F" +
        "oreColor:SteelBlue;}\tFrozen{BackColor:Beige;}\tEmptyArea{BackColor:White;Border:No" +
        "ne,1,Black,Both;}\tGrandTotal{BackColor:Black;ForeColor:White;}\tSubtotal0{BackCol" +
        "or:ControlDarkDark;ForeColor:White;}\tSubtotal1{BackColor:ControlDarkDark;ForeCol" +
        "or:White;}\tSubtotal2{BackColor:ControlDarkDark;ForeColor:White;}\tSubtotal3{BackC" +
        "olor:ControlDarkDark;ForeColor:White;}\tSubtotal4{BackColor:ControlDarkDark;ForeC" +
        "olor:White;}\tSubtotal5{BackColor:ControlDarkDark;ForeColor:White;}\t");
            this.fgBrowse.TabIndex = 0;
            this.fgBrowse.DoubleClick += new System.EventHandler(this.fgBrowse_DoubleClick);
            this.fgBrowse.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormBrowse_KeyDown);
            // 
            // imlForm
            // 
            this.imlForm.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imlForm.ImageSize = new System.Drawing.Size(16, 16);
            this.imlForm.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imlForm.ImageStream")));
            this.imlForm.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // tbrForm
            // 
            this.tbrForm.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
            this.tbrForm.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.btnFilter,
            this.btnRefresh});
            this.tbrForm.DropDownArrows = true;
            this.tbrForm.ImageList = this.imlForm;
            this.tbrForm.Location = new System.Drawing.Point(0, 0);
            this.tbrForm.Name = "tbrForm";
            this.tbrForm.ShowToolTips = true;
            this.tbrForm.Size = new System.Drawing.Size(509, 42);
            this.tbrForm.TabIndex = 1;
            this.tbrForm.TabStop = true;
            this.tbrForm.Wrappable = false;
            this.tbrForm.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.tbrForm_ButtonClick);
            // 
            // btnFilter
            // 
            this.btnFilter.Enabled = false;
            this.btnFilter.ImageIndex = 1;
            this.btnFilter.Text = "Filter";
            this.btnFilter.ToolTipText = "Advanced Filter (Ctrl+F)";
            // 
            // btnRefresh
            // 
            this.btnRefresh.ImageIndex = 0;
            this.btnRefresh.Text = "Refresh";
            this.btnRefresh.ToolTipText = "Refresh (F5)";
            // 
            // panelButton
            // 
            this.panelButton.Controls.Add(this.lblRowCount);
            this.panelButton.Controls.Add(this.btnCancel);
            this.panelButton.Controls.Add(this.btnOK);
            this.panelButton.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelButton.DockPadding.Bottom = 5;
            this.panelButton.DockPadding.Left = 5;
            this.panelButton.DockPadding.Right = 5;
            this.panelButton.Location = new System.Drawing.Point(0, 246);
            this.panelButton.Name = "panelButton";
            this.panelButton.Size = new System.Drawing.Size(509, 33);
            this.panelButton.TabIndex = 2;
            // 
            // lblRowCount
            // 
            this.lblRowCount.Font = new System.Drawing.Font("Tahoma", 8F);
            this.lblRowCount.Location = new System.Drawing.Point(7, 9);
            this.lblRowCount.Name = "lblRowCount";
            this.lblRowCount.Size = new System.Drawing.Size(0, 16);
            this.lblRowCount.TabIndex = 2;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnCancel.Location = new System.Drawing.Point(424, 6);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "&Cancel";
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnOK.Location = new System.Drawing.Point(344, 6);
            this.btnOK.Name = "btnOK";
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "&OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // FormBrowse
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(509, 279);
            this.Controls.Add(this.panelForm);
            this.Controls.Add(this.tbrForm);
            this.Controls.Add(this.panelButton);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FormBrowse";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Find...";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormBrowse_KeyDown);
            this.Load += new System.EventHandler(this.FormBrowse_Load);
            this.panelForm.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.fgBrowse)).EndInit();
            this.panelButton.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #region Event OnRefreshDataSource

        private void OnRefreshDataSource()
        {
            try
            {                
                // Returning early leaves the empty state set by LoadData: the label is shown, OK
                // is disabled and the grid is unbound. Tables that CRuntime.IsValidDataTable
                // rejects are handled the same way.
                if (DataSource.Result == null || DataSource.Result.Tables.Count == 0) return;
                if (!CRuntime.IsValidDataTable(DataSource.Result.Tables[0])) return;

                fgBrowse.DataSource = DataSource.Result.Tables[0];
                HideHiddenFields();
                fgBrowse.AutoSizeCols();

                lblEmpty.Visible = false;
                // One is subtracted for the grid's fixed header row, so 12 grid rows show "Found
                // 11 record(s)".
                lblRowCount.Text = string.Format("Found {0:#,##0} record(s)", fgBrowse.Rows.Count - 1);
            }
            catch (Exception x) { CRuntime.MsgError(x); }
        }

        #endregion

        private void FormBrowse_Load(object sender, EventArgs e)
        {
            try
            {
                LoadData();
            }
            catch (Exception x) { CRuntime.MsgError(x); }
        }

        private void tbrForm_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
        {
            try
            {
                if (e.Button == btnRefresh) { LoadData(); return; }
            }
            catch (Exception x) { CRuntime.MsgError(x); }
        }

        private void FormBrowse_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            try
            {                
                switch(e.KeyCode)
                {                    
                    case Keys.F5: e.Handled = true; LoadData(); break;                    
                }
            }
            catch (Exception x) { CRuntime.MsgError(x); }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                // If copying fails, the catch sets DialogResult to None, so the dialog stays open
                // instead of closing with OK.
                GetSelectedRow();
            }
            catch (Exception x) { DialogResult = DialogResult.None; CRuntime.MsgError(x); }
        }

        private void fgBrowse_DoubleClick(object sender, EventArgs e)
        {
            try
            {
                btnOK.PerformClick();
            }
            catch (Exception x) { CRuntime.MsgError(x); }
        }

        /// <summary>
        /// OK is enabled only while the grid holds data, that is, while the empty label is hidden.
        /// </summary>
        private void lblEmpty_VisibleChanged(object sender, EventArgs e) => btnOK.Enabled = !lblEmpty.Visible;

        private void LoadData()
        {
            lblRowCount.Text = "";
            lblEmpty.Visible = true;
            // This is set directly because VisibleChanged does not fire when the label was already
            // visible.
            btnOK.Enabled = !lblEmpty.Visible;
            fgBrowse.DataSource = null;

            if (DataSource == null) return;
            DataSource.RefreshDataSourceAction();            
        }

        private void HideHiddenFields()
        {
            if (DataSource == null) return;
            if (DataSource.HiddenFields == null) return;

            // Grid columns are looked up by the names in HiddenFields; those fields stay in the
            // grid and are still copied into Selection.
            foreach (string field in DataSource.HiddenFields)
                fgBrowse.Cols[field].Visible = false;
        }

        private void GetSelectedRow()
        {
            // Clearing first means that an empty selection leaves Selection and TopSelection null,
            // while the dialog still closes with OK.
            _selection = null;

            RowCollection rc = fgBrowse.Rows.Selected;
            if (rc == null) return;
            if (rc.Count == 0) return;

            if (_selection == null) _selection = new DataTable();

            // The result table copies each grid column's name and data type, hidden ones included,
            // and gets one row per selected grid row; ListBox selection mode allows several.
            foreach (Column column in fgBrowse.Cols)
                _selection.Columns.Add(column.Name, column.DataType);

            foreach (Row r in rc)
            {
                DataRow dr = _selection.NewRow();

                foreach (Column column in fgBrowse.Cols)
                    dr[column.Name] = r[column.Name];

                _selection.Rows.Add(dr);
            }
        }
    }
}
