/*
 * A lookup dialog that shows a DataTable in a read-only flex grid and hands the rows the user
 * picks back to the caller. The table is either the one assigned to DataSource or the result of
 * running DataSourceScript, wrapped with a row cap. loadData runs on Load, on F5 and on the
 * Refresh button; it binds the grid, applies captions from SetAlias, hides columns, then toggles
 * the empty label and the OK button. OK, which is also reached by double-click and by Enter as
 * AcceptButton, copies the selected rows into Selection and closes with DialogResult.OK. Aliases,
 * hidden fields and the source take effect only at the next loadData.
 */
using System;
using System.Data;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;

namespace RUNTIME.BROWSE2
{
	public class CBrowse : System.Windows.Forms.Form
	{
        /// <summary>
        /// Rebuilt by getSelectedRow on each OK; it stays null until then, or when no row is
        /// selected.
        /// </summary>
        private System.Data.DataTable _selection;
        private System.Data.DataTable _dataSource;

        public System.Data.DataTable Selection
        {
          get
          {
              return _selection;
          }
        }

        /// <summary>
        /// First selected row, or null when there is no selection table or it has no rows.
        /// </summary>
        public System.Data.DataRow TopSelection
        {
          get
          {
              if(_selection == null) return null;
              else if(_selection.Rows.Count == 0) return null;
              else return _selection.Rows[0];
          }
        }

        /// <summary>
        /// In FromSQLScript mode loadData overwrites this with the query result, so a value set by
        /// the caller is used only in FromDataTable mode.
        /// </summary>
        public System.Data.DataTable DataSource
        {
          set
          {
              _dataSource = value;
          }
          get
          {
              return _dataSource;
          }
        }

        /// <summary>
        /// When true, applyHiddenFields shows only columns that have an alias and ignores the
        /// hidden-field list.
        /// </summary>
        private bool _showAliasedOnly = false;
        public bool ShowAliasedOnly
        {
          get
          {
              return _showAliasedOnly;
          }
          set
          {
              _showAliasedOnly = value;
          }
        }

        private string _dataSourceScript = "";
        public string DataSourceScript
        {
          get
          {
              return _dataSourceScript;
          }
          set
          {
              _dataSourceScript = value;
          }
        }

        /// <summary>
        /// Appended as-is after the derived-table alias in WrapSqlDataSource; it starts empty, so
        /// by default no clause follows.
        /// </summary>
        private string _filterCondition = "";
        /// <summary>
        /// Field name to caption; applyAlias turns both key and value into strings.
        /// </summary>
        private System.Collections.Hashtable _fieldMapping = new System.Collections.Hashtable();
        /// <summary>
        /// Names of columns to hide; SetHiddenField keeps each name at most once.
        /// </summary>
        private System.Collections.ArrayList _hiddenFields = new System.Collections.ArrayList();
        public enum DataSourceTypeEnum : byte
        {
            FromDataTable = 0,
            FromSQLScript = 1,
        }
        /// <summary>
        /// Read by loadData on every load to decide whether to query or to bind DataSource
        /// directly.
        /// </summary>
        public DataSourceTypeEnum DataSourceType = DataSourceTypeEnum.FromDataTable;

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
        private C1.Win.C1Input.C1NumericEdit txtNumRow;
        private System.Windows.Forms.Panel panelMaxRow;
        private RUNTIME.CONTROLS.EVRETIALabel evretiaLabel1;
    private System.ComponentModel.IContainer components;

		public CBrowse()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            //------------------------------
            //setting flexgrid style manualy
            //------------------------------
            fgBrowse.Styles.Fixed.TextAlign = C1.Win.C1FlexGrid.TextAlignEnum.CenterCenter;
            fgBrowse.Styles.Fixed.ForeColor = System.Drawing.Color.DimGray;
            // Font objects cannot be changed, so a new bold font is built from the existing family
            // and size.
            fgBrowse.Styles.Fixed.Font = new System.Drawing.Font(fgBrowse.Styles.Fixed.Font.FontFamily, fgBrowse.Styles.Fixed.Font.Size, FontStyle.Bold);
            fgBrowse.Styles.Fixed.WordWrap = true;

            fgBrowse.Styles.Highlight.BackColor = Color.Khaki;
            fgBrowse.Styles.Highlight.ForeColor = Color.Black;
            // Focus takes on the Highlight colours, so the focused cell looks the same as the
            // selected rows.
            fgBrowse.Styles.Focus.MergeWith(fgBrowse.Styles.Highlight);

            fgBrowse.Styles.Search.MergeWith(fgBrowse.Styles.Highlight);
            fgBrowse.Styles.Search.ForeColor = Color.SteelBlue;
            fgBrowse.Styles.Search.Font = new System.Drawing.Font(
                fgBrowse.Styles.Search.Font.FontFamily,
                fgBrowse.Styles.Search.Font.Size,
                FontStyle.Bold);

            txtNumRow.VisibleButtons = C1.Win.C1Input.DropDownControlButtonFlags.None;
            txtNumRow.DataType = typeof(int);
            txtNumRow.FormatType = C1.Win.C1Input.FormatTypeEnum.UserDefined;
            txtNumRow.CustomFormat = "#,###,###,###,##0;(#,###,###,###,##0);100;100";
            // Default cap of 1000 rows; WrapSqlDataSource reads the current value on each load, so
            // editing it and pressing F5 refetches with the new cap.
            txtNumRow.Value = 1000;
            txtNumRow.TextAlign = HorizontalAlignment.Right;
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
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(CBrowse));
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
            this.txtNumRow = new C1.Win.C1Input.C1NumericEdit();
            this.panelMaxRow = new System.Windows.Forms.Panel();
            this.evretiaLabel1 = new RUNTIME.CONTROLS.EVRETIALabel();
            this.panelForm.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.fgBrowse)).BeginInit();
            this.panelButton.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtNumRow)).BeginInit();
            this.panelMaxRow.SuspendLayout();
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
            this.lblEmpty.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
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
            this.fgBrowse.AutoSearchDelay = 5000;
            this.fgBrowse.BackColor = System.Drawing.Color.White;
            this.fgBrowse.BehaviorMode = COMPONENT.CONTROLS.enmBehaviorMode.wgBrowse;
            this.fgBrowse.BorderStyle = C1.Win.C1FlexGrid.Util.BaseControls.BorderStyleEnum.Fixed3D;
            this.fgBrowse.ColumnInfo = "1,0,0,0,0,90,Columns:0{TextAlign:LeftTop;TextAlignFixed:CenterCenter;}\t";
            this.fgBrowse.Dock = System.Windows.Forms.DockStyle.Fill;
            this.fgBrowse.EditOptions = C1.Win.C1FlexGrid.EditFlags.None;
            this.fgBrowse.ForeColor = System.Drawing.SystemColors.WindowText;
            this.fgBrowse.Groups = null;
            this.fgBrowse.KeyActionEnter = C1.Win.C1FlexGrid.KeyActionEnum.None;
            this.fgBrowse.Location = new System.Drawing.Point(0, 0);
            this.fgBrowse.Name = "fgBrowse";
            this.fgBrowse.NumericFormat = "#,###.##";
            this.fgBrowse.Rows.Count = 2;
            this.fgBrowse.SelectionMode = C1.Win.C1FlexGrid.SelectionModeEnum.ListBox;
            this.fgBrowse.Size = new System.Drawing.Size(509, 204);
            this.fgBrowse.Styles = new C1.Win.C1FlexGrid.CellStyleCollection("Normal{Font:Tahoma, 8.25pt;BackColor:White;}\tAlternate{BackColor:50, 0, 78, 152;}\tF" +
                "ixed{Font:Microsoft Sans Serif, 8.25pt, style=Bold;BackColor:Control;ForeColor:Di" +
                "mGray;TextAlign:CenterCenter;WordWrap:True;Border:Flat,1,ControlDark,Both;}\tHigh" +
                "light{BackColor:Khaki;ForeColor:Black;}\tFocus{BackColor:Khaki;ForeColor:Black;}" +
                "\tSearch{Font:Microsoft Sans Serif, 8.25pt, style=Bold;BackColor:Khaki;ForeColor:St" +
                "eelBlue;}\tFrozen{BackColor:Beige;}\tEmptyArea{BackColor:White;Border:None,1,Black" +
                ",Both;}\tGrandTotal{BackColor:Black;ForeColor:White;}\tSubtotal0{BackColor:Control" +
                "DarkDark;ForeColor:White;}\tSubtotal1{BackColor:ControlDarkDark;ForeColor:White;}" +
                "\tSubtotal2{BackColor:ControlDarkDark;ForeColor:White;}\tSubtotal3{BackColor:Contro" +
                "lDarkDark;ForeColor:White;}\tSubtotal4{BackColor:ControlDarkDark;ForeColor:White;" +
                "}\tSubtotal5{BackColor:ControlDarkDark;ForeColor:White;}\t");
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
            // txtNumRow
            // 
            this.txtNumRow.Dock = System.Windows.Forms.DockStyle.Right;
            this.txtNumRow.Location = new System.Drawing.Point(55, 0);
            this.txtNumRow.Name = "txtNumRow";
            this.txtNumRow.Size = new System.Drawing.Size(57, 21);
            this.txtNumRow.TabIndex = 3;
            this.txtNumRow.Tag = null;
            // 
            // panelMaxRow
            // 
            this.panelMaxRow.Controls.Add(this.txtNumRow);
            this.panelMaxRow.Controls.Add(this.evretiaLabel1);
            this.panelMaxRow.Location = new System.Drawing.Point(392, 11);
            this.panelMaxRow.Name = "panelMaxRow";
            this.panelMaxRow.Size = new System.Drawing.Size(112, 21);
            this.panelMaxRow.TabIndex = 4;
            // 
            // evretiaLabel1
            // 
            this.evretiaLabel1.Font = new System.Drawing.Font("Tahoma", 8F);
            this.evretiaLabel1.Location = new System.Drawing.Point(0, 2);
            this.evretiaLabel1.Name = "evretiaLabel1";
            this.evretiaLabel1.Size = new System.Drawing.Size(53, 16);
            this.evretiaLabel1.TabIndex = 4;
            this.evretiaLabel1.Text = "Max row :";
            // 
            // CBrowse
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(509, 279);
            this.Controls.Add(this.panelMaxRow);
            this.Controls.Add(this.panelForm);
            this.Controls.Add(this.tbrForm);
            this.Controls.Add(this.panelButton);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "CBrowse";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Find...";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormBrowse_KeyDown);
            this.Load += new System.EventHandler(this.FormBrowse_Load);
            this.panelForm.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.fgBrowse)).EndInit();
            this.panelButton.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.txtNumRow)).EndInit();
            this.panelMaxRow.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        #region local methods
        /// <summary>
        /// Errors from the first load are shown through CRuntime.MsgError instead of propagating,
        /// so the dialog still opens, with an empty grid.
        /// </summary>
        private void FormBrowse_Load(object sender, System.EventArgs e)
        {
            try
            {
                loadData();
            }
            catch(Exception ex)
            {
                CRuntime.MsgError(ex);
            }
        }

        /// <summary>
        /// Wired to both the form's and the grid's KeyDown, so F5 reloads while the grid has focus;
        /// Handled stops the grid from also acting on the key.
        /// </summary>
        private void FormBrowse_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            try
            {
                switch(e.KeyCode)
                {
                    case System.Windows.Forms.Keys.F5:
                        {
                            e.Handled = true;
                            loadData();
                            break;
                        }
                }
            }
            catch(Exception ex)
            {
                CRuntime.MsgError(ex);
            }
        }

        /// <summary>
        /// btnOK already carries DialogResult.OK; if copying the selection throws, resetting it to
        /// None keeps the dialog open after the error is shown.
        /// </summary>
        private void btnOK_Click(object sender, System.EventArgs e)
        {
            try
            {
                getSelectedRow();
                DialogResult = System.Windows.Forms.DialogResult.OK;
                Close();
            }
            catch(Exception ex)
            {
                DialogResult = System.Windows.Forms.DialogResult.None;
                CRuntime.MsgError(ex);
            }
        }

        private void tbrForm_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
        {
            try
            {
                // Only Refresh is handled here; the Filter button is created disabled and has no
                // branch.
                if(e.Button == btnRefresh)
                {
                    CRuntime.BusyCursor();
                    try { loadData(); }
                    finally { CRuntime.BusyCursorStop(); }
                }
            }
            catch(Exception ex)
            {
                CRuntime.MsgError(ex);
            }
        }

        private void fgBrowse_DoubleClick(object sender, System.EventArgs e)
        {
            try
            {
                // Goes through the OK button so a double-click fills Selection exactly as OK does.
                btnOK.PerformClick();
            }
            catch(Exception ex)
            {
                CRuntime.MsgError(ex);
            }
        }
        
        /// <summary>
        /// Keeps OK disabled whenever the "No data found" label is showing.
        /// </summary>
        private void lblEmpty_VisibleChanged(object sender, System.EventArgs e)
        {
            btnOK.Enabled = !lblEmpty.Visible;
        }
        #endregion

        #region public methods
        /// <summary>
        /// Replaces the caption if the field is already mapped, otherwise adds it.
        /// </summary>
        public void SetAlias(string fieldName, string displayText)
        {
            if(_fieldMapping.Contains(fieldName)) _fieldMapping[fieldName] = displayText;
            else _fieldMapping.Add(fieldName, displayText);
        }

        public void SetHiddenField(string fieldName)
        {
            //already exist ?
            if(_hiddenFields.Contains(fieldName)) return;

            _hiddenFields.Add(fieldName);
        }

        /// <summary>
        /// With a cap of 1000, "select * from t" and an empty filter this yields "select top 1000 *
        /// from (select * from t)[main] ".
        /// </summary>
        public string WrapSqlDataSource(string sql)
        {
            string tmpSql = sql;

            // select top N * from (sql) filter_cond
            tmpSql= string.Format("select top {0} * from ({1})[main] {2}", txtNumRow.Value, tmpSql, _filterCondition);

            return tmpSql;
        }

        public void ClearAlias()
        {
            _fieldMapping.Clear();
        }

        public void ClearHiddenFields()
        {
            _hiddenFields.Clear();
        }
       #endregion

        #region local procedures
        private void loadData()
        {
            // A caller-supplied table has no query to cap, so the max-row box is hidden.
            if(DataSourceType == DataSourceTypeEnum.FromDataTable)
                panelMaxRow.Visible = false;
            else if(DataSourceType == DataSourceTypeEnum.FromSQLScript)
            {
                panelMaxRow.Visible = true;
                _dataSource = RUNTIME.DATABASE.CConnection.ExecuteSelectTable(WrapSqlDataSource(_dataSourceScript));
            }

            fgBrowse.DataSource = _dataSource;
            applyAlias();
            applyHiddenFields();
            // True only when a source is bound and at least one row lies below the fixed header
            // rows.
            bool dataEnabled = (fgBrowse.DataSource != null && fgBrowse.Rows.Count > fgBrowse.Rows.Fixed);

            //check if had data in grid
            if(dataEnabled)
            {
              fgBrowse.AutoSizeColumns = true;
              fgBrowse.ReformatFlexgrid();

              if(fgBrowse.Rows.Count > 1)
              {
                //select first row
                fgBrowse.Select(fgBrowse.FirstRow, fgBrowse.FirstVisibleCol, true);
                fgBrowse.Focus();
              }
            }

            formControl(dataEnabled);
        }

        /// <summary>
        /// The count subtracts one header row: a grid of 4 rows shows "Found : 3 record(s)".
        /// </summary>
        private void formControl(bool dataEnabled)
        {
          //total record found in flexgrid
          lblRowCount.Text = dataEnabled ? string.Format("Found : {0:#,##0} record(s)", (fgBrowse.Rows.Count - 1)) : "";

          //label empty
          lblEmpty.Visible = !dataEnabled;

          //button ok
          btnOK.Enabled = dataEnabled;
        }

    /// <summary>
    /// Builds a fresh table with one column per grid column, hidden ones included, using the grid
    /// column's name and type. It then copies each selected row's values by column name. _selection
    /// is reset first, so it stays null when nothing is selected.
    /// </summary>
    private void getSelectedRow()
    {
      _selection = null;
      RowCollection selectedRows = fgBrowse.Rows.Selected;

      if(selectedRows == null) return;
      if(selectedRows.Count == 0) return;

      //create columns in _selection
      if(_selection == null) _selection = new DataTable();
      foreach(Column c in fgBrowse.Cols)
      {
         _selection.Columns.Add(c.Name, c.DataType);
      }

      //create rows in _selection
      foreach(Row r in selectedRows)
      {
        DataRow newRow = _selection.NewRow();
        foreach(Column c in fgBrowse.Cols)
        {
          newRow[c.Name] = r[c.Name];
        }
        _selection.Rows.Add(newRow);
      }
    }

        /// <summary>
        /// For each alias whose field exists in the grid it sets the caption and refits the column
        /// width; aliases for missing fields are skipped. The busy cursor is stopped in finally,
        /// even on the early return.
        /// </summary>
        private void applyAlias()
        {
            CRuntime.BusyCursor();
            try
            {
                if(fgBrowse.DataSource == null) return;

                string fieldName;
                foreach(System.Collections.DictionaryEntry de in _fieldMapping)
                {
                    fieldName = "" + de.Key;
                    if(fgBrowse.Cols.Contains(fieldName))
                    {
                        fgBrowse.Cols[fieldName].Caption = de.Value + "";
                        fgBrowse.AutoSizeCol(fgBrowse.Cols[fieldName].Index, 10);
                    }
                }
            }
            finally
            {
                CRuntime.BusyCursorStop();
            }
        }

        private void applyHiddenFields()
        {
            CRuntime.BusyCursor();
            try
            {
                if(fgBrowse.DataSource == null) return;

                string fieldName;
                // Every column is hidden, then only the mapped ones are shown again; _hiddenFields
                // is not consulted in this mode.
                if(_showAliasedOnly)
                {
                    //make all field hidden except specified alias
                    foreach(Column c in fgBrowse.Cols)
                        c.Visible = false;

                    foreach(System.Collections.DictionaryEntry de in _fieldMapping)
                    {
                        fieldName = "" + de.Key;
                        if(fgBrowse.Cols.Contains(fieldName))
                            fgBrowse.Cols[fieldName].Visible = true;
                    }
                }
                else
                {
                    foreach(string s in _hiddenFields)
                    {
                        fieldName = s;
                        // Names that do not match a grid column are ignored.
                        if(fgBrowse.Cols.Contains(fieldName)) fgBrowse.Cols[fieldName].Visible = false;
                    }
                }
            }
            finally
            {
                CRuntime.BusyCursorStop();
            }
        }
        #endregion
    }
}
