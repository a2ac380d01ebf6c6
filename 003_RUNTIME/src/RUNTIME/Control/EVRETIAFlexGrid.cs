/*
 * Extends the C1FlexGrid with preset styles, a three-way behaviour mode and spreadsheet-style
 * keyboard entry. The constructor styles the fixed, highlight, search and empty areas.
 * InitializeComponent then sets one header row, one data row and one column, and hooks KeyDown and
 * BeforeEdit. SetColumns defines columns from names or EVRETIAFlexGridColumn descriptors and calls
 * ReformatFlexgrid, which fills blank formats with date or numeric defaults and keeps at least one
 * data row. In wgInput mode KeyDown moves Enter across visible editable cells, adds, inserts and
 * deletes rows, clears cells, and sets _enterPressed so BeforeEdit stops an edit in the cell Enter
 * just reached.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;

namespace COMPONENT.CONTROLS
{
    public class EVRETIAFlexGrid : C1.Win.C1FlexGrid.C1FlexGrid
    {
        public delegate void AfterDeleteCellEventHandler(RowColEventArgs e);
        /// <summary>
        /// Backing delegate for AfterDeleteCell; it is invoked only from the plain Delete branch of
        /// the key handler, after a null check.
        /// </summary>
        private AfterDeleteCellEventHandler _afterDeleteCell;
        public EVRETIAFlexGrid()
        {
            Styles.Fixed.TextAlign = TextAlignEnum.CenterCenter;
            Styles.Fixed.ForeColor = Color.DimGray;
            Styles.Fixed.Font = new Font(Styles.Fixed.Font.FontFamily, Styles.Fixed.Font.Size, FontStyle.Bold);
            Styles.Fixed.WordWrap = true;
            Styles.Highlight.BackColor = Color.Khaki;
            Styles.Highlight.ForeColor = Color.Black;
            // Focus and Search take Highlight's colours; Search's fore colour and bold font are
            // set after the merge so they replace the merged values.
            Styles.Focus.MergeWith(Styles.Highlight);
            Styles.Search.MergeWith(Styles.Highlight);
            Styles.Search.ForeColor = Color.SteelBlue;
            Styles.Search.Font = new Font(Styles.Search.Font.FontFamily, Styles.Search.Font.Size, FontStyle.Bold);
            Styles.EmptyArea.BackColor = System.Drawing.Color.White;
            Styles.EmptyArea.Border.Style = BorderStyleEnum.None;

            // Runs after the style setup; the behaviour settings it applies match the wgInput
            // branch of BehaviorMode, which is the mode's default.
            InitializeComponent();
        }

        /// <summary>
        /// Sets the initial layout: ExtendLastCol from its field (already true, since field
        /// initializers run before the constructor body), one fixed header row plus one blank data
        /// row, and a single non-fixed column. It also applies the wgInput editing and search
        /// settings and subscribes the KeyDown and BeforeEdit handlers that implement Enter
        /// navigation.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.SuspendLayout();

            this.ExtendLastCol = _extendLastCol;
            this.Rows.Count = 2;
            this.Rows.Fixed = 1;
            this.Cols.Fixed = 0;
            this.Cols.Count = 1;
            this.BackColor = Color.White;
            this.BorderStyle = C1.Win.C1FlexGrid.Util.BaseControls.BorderStyleEnum.Light3D;
            this.ForeColor = System.Drawing.SystemColors.WindowText;
            this.KeyActionEnter = KeyActionEnum.None;
            this.AutoSearchDelay = 1.0;
            this.AutoSearch = AutoSearchEnum.None;
            this.EditOptions = EditFlags.None;
            this.AllowEditing = true;
            this.SelectionMode = SelectionModeEnum.Row;
            this.AllowDragging = AllowDraggingEnum.None;
            this.Styles.Alternate.BackColor = Color.FromArgb(50, 0, 78, 152);
            this.KeyDown += new KeyEventHandler(this.EVRETIAFlexGrid_KeyDown);
            this.BeforeEdit += new RowColEventHandler(this.EVRETIAFlexGrid_BeforeEdit);

            this.Invalidate();
            this.ResumeLayout(true);
            this.ResumeLayout(true);
        }

        //Add Event Handlers
        public event AfterDeleteCellEventHandler AfterDeleteCell
        {
            add { _afterDeleteCell += value; }
            remove { _afterDeleteCell -= value; }
        }

        //Add New Property
        private Font _font;
        /// <summary>
        /// Hides the base Font. Assigning it sets the control font and rebuilds each listed style's
        /// font from the same family and size: bold for Focus, Search, EmptyArea and Fixed, regular
        /// for the rest. Because it hides rather than overrides, an assignment through a base-typed
        /// reference changes only the base font.
        /// </summary>
        public System.Drawing.Font Font
        {
            get { _font = base.Font; return _font; }
            set
            {
                _font = value;

                base.Font = _font;
                base.Styles.Normal.Font = new Font(_font, FontStyle.Regular);
                base.Styles.Focus.Font = new Font(_font, FontStyle.Bold );
                base.Styles.Search.Font =new Font( _font, FontStyle.Bold) ;
                base.Styles.EmptyArea.Font = new Font( _font, FontStyle.Bold);
                base.Styles.Highlight.Font = new Font(_font, FontStyle.Regular);
                base.Styles.Fixed.Font =    new Font(_font, FontStyle.Bold);
                base.Styles.Alternate.Font = new Font(_font, FontStyle.Regular);
                base.Styles.Editor.Font =   new Font(_font, FontStyle.Regular);
                base.Styles.Frozen.Font =   new Font(_font, FontStyle.Regular);
                base.Styles.NewRow.Font =   new Font(_font, FontStyle.Regular);
            }
        }
   
        /// <summary>
        /// Starts true, and InitializeComponent copies that to the base; both accessors resync it
        /// from the base, so the base property holds the real state.
        /// </summary>
        private bool _extendLastCol = true;
        [DefaultValue(true)]
        public bool ExtendLastCol
        {
            get
            {
                _extendLastCol = base.ExtendLastCol;
                return _extendLastCol;
            }
            set
            {
                base.ExtendLastCol = value;
                _extendLastCol = base.ExtendLastCol ;
            }
        }

        //allowdeletedrow
        private bool _allowDeleteRow = false;
        /// <summary>
        /// Checked only by the Ctrl+Delete key path; when false, that key combination falls through
        /// to clearing the current cell.
        /// </summary>
        [DefaultValue(false)]
        public bool AllowDeleteRow
        {
            get { return _allowDeleteRow; }
            set{ _allowDeleteRow = value;  }
        }

        //Dateformat
        private string _dateTimeFormat = "dd MMMM yyyy HH:mm:ss";
        /// <summary>
        /// Applied by ReformatFlexgrid to DateTime columns whose Format is "d" in either case.
        /// </summary>
        private string _dateFormat = "dd MMMM yyyy";

        [DefaultValue("dd MMMM yyyy")]
        public string DateFormat
        {
            get { return _dateFormat; }
            set { _dateFormat = value; }
        }
        [DefaultValue("dd MMMM yyyy HH:mm:ss")]
        public string DateTimeFormat
        {
            get { return _dateTimeFormat; }
            set { _dateTimeFormat = value; }
        }

        //NumericFormat
        private string _numericFormat = "#,##0";
        /// <summary>
        /// Used by ReformatFlexgrid for decimal columns with a blank Format; no public property
        /// exposes it.
        /// </summary>
        private string _decimalFormat = "#,##0.00";

        [DefaultValue("#.###,##")]
        public string NumericFormat
        {
            get { return _numericFormat; }
            set { _numericFormat = value; }


        }


        //Behaviormode
        private enmBehaviorMode _behaviorMode = enmBehaviorMode.wgInput;
        [CategoryAttribute("WG : Apeareance")]
        [DescriptionAttribute("Input = Editable dan tidak; Browse = Autosearch dan Non-Editable")]
        [DefaultValue(enmBehaviorMode.wgInput)]
        public enmBehaviorMode BehaviorMode
        {
            get { return _behaviorMode; }
            // Each recognised mode rewrites the same seven grid settings; an unrecognised value is
            // only stored and invalidates. Only wgInput turns on the custom key handling in
            // EVRETIAFlexGrid_KeyDown.
            set
            {
                _behaviorMode = value;
                if (_behaviorMode == enmBehaviorMode.wgBrowse)
                {
                    // Browse: read-only, list-box selection, columns draggable, and typing
                    // searches from the top row with AutoSearchDelay 5.
                    this.KeyActionEnter = KeyActionEnum.None;
                    this.AutoSearch = AutoSearchEnum.FromTop;
                    this.AutoSearchDelay = 5;
                    this.EditOptions = EditFlags.None;
                    this.AllowEditing = false;
                    this.SelectionMode = SelectionModeEnum.ListBox;
                    this.AllowDragging = AllowDraggingEnum.Columns;
                }
                else if (_behaviorMode == enmBehaviorMode.wgSemiBrowse)
                {
                    // Semi-browse: editable but with list-box selection, and typing searches from
                    // the cursor row with AutoSearchDelay 0.5.
                    this.KeyActionEnter = KeyActionEnum.None;
                    this.AutoSearch = AutoSearchEnum.FromCursor;
                    this.AutoSearchDelay = 0.5;
                    this.EditOptions = EditFlags.None;
                    this.AllowEditing = true;
                    this.SelectionMode = SelectionModeEnum.ListBox;
                    this.AllowDragging = AllowDraggingEnum.None;
                }
                else if (_behaviorMode == enmBehaviorMode.wgInput)
                {
                    // Input: the same settings InitializeComponent applies, with row selection and
                    // editing.
                    this.KeyActionEnter = KeyActionEnum.None;
                    this.AutoSearch = AutoSearchEnum.None;
                    this.AutoSearchDelay = 1;
                    this.EditOptions = EditFlags.None;
                    this.AllowEditing = true;
                    this.SelectionMode = SelectionModeEnum.Row;
                    this.AllowDragging = AllowDraggingEnum.None;
                }
                this.Invalidate();
            }
        }

        //LastRow
        [CategoryAttribute("WG : Apeareance")]
        [DescriptionAttribute("Untuk mengambil index baris yang terakhir.")]
        public int LastRow
        {
            get
            {
                // Example: with one fixed row and three data rows Count is 4, so LastRow is 3; a
                // grid with no rows gives 0, not -1.
                int result = this.Rows.Count - 1;
                if (result < 0) result = 0;
                return result;
            }
        }

        //FirstRow
        [CategoryAttribute("WG : Apeareance")]
        [DescriptionAttribute("Untuk mengambil index baris yang pertama.")]
        public int FirstRow
        {
            get
            {
                // Index of the first data row, equal to Rows.Fixed (1 after InitializeComponent).
                int result = this.Rows.Fixed;
                if (result < 0) result = 0;
                return result;
            }
        }

        //FirstCol
        [CategoryAttribute("WG : Apeareance")]
        [DescriptionAttribute("Untuk mengambil index column yg pertama.")]
        public int FirstCol
        {
            get
            {
                int result = this.Cols.Fixed;
                if (result < 0) result = 0;
                return result;
            }
        }

        //FirstColVisble
        [CategoryAttribute("WG : Apeareance")]
        [DescriptionAttribute("Untuk mengambil index column yg pertama yang kelihatan.")]
        public int FirstVisibleCol
        {
            get { 
                // Scans from index 0, fixed columns included, and returns the first visible
                // column; if none is visible it falls back to Cols.Fixed. Example: column 0 hidden
                // and column 1 visible gives 1.
                int result = this.Cols.Fixed;
                if (result < 0) result = 0;
                for (int i = 0; i < this.Cols.Count; i++)
                {
                    if (this.Cols[i].Visible) { result = i; break; }
                }
                return result;
            }
        }

        //LastCol
        [CategoryAttribute("WG : Apeareance")]
        [DescriptionAttribute("Untuk mengambil column yang terakhir.")]
        public int LastCol
        {
            get
            {
                int result = this.Cols.Count - 1;
                if (result < 0) result = 0;
                return result;
            }
        }       

        //IsLastCol
        [CategoryAttribute("WG : Apeareance")]
        [DescriptionAttribute("Untuk mendeteksi apakah berada pada column yang terakhir.")]
        public bool IsLastCol
        {
            get 
            {
                // Compares with the last column index regardless of visibility; the Enter logic
                // uses isValidLastColumn instead.
                return this.Col == this.LastCol;
            }
        }

        //IsLastRow
        [CategoryAttribute("WG : Apeareance")]
        [DescriptionAttribute("Untuk mendeteksi apakah berada pada baris yang terakhir.")]
        public bool IsLastRow
        {

            get
            {
                // The Enter and Down handlers test this before adding a row.
                return this.Row == this.LastRow;
            }
        }


        //autoresizeColumns
        private bool _autoSizeColumns = false;
        /// <summary>
        /// Read only by ReformatFlexgrid, which then auto-sizes the columns.
        /// </summary>
        [CategoryAttribute("WG : Apeareance")]
        [DefaultValue(false)]
        [DescriptionAttribute("otomatis melakukan resize columns.")]
        public bool AutoSizeColumns
        {
            get { return _autoSizeColumns; }
            set { _autoSizeColumns=value; }
        }

        /// <summary>
        /// Column names that UpdateGroups moves to the front and builds subtotal levels on,
        /// outermost first.
        /// </summary>
        private string[] _groups;
        [CategoryAttribute("WG : Apeareance")]
        [DescriptionAttribute("Nama-nama kolom yang akan digrupkan.")]
        public string[] Groups
        {
            get { return _groups; }
            set { _groups = value; }
        }
      
        /// <summary>
        /// Example with Cols.Fixed 0 and groups {"A","B"}: A moves to index 0 and B to index 1.
        /// Rows are sorted on column 1, then column 0. Subtotal then adds level-0 node rows on
        /// column 0 and level-1 node rows on column 1, each captioned with its group value.
        /// </summary>
        public void UpdateGroups()
        {
            // Nothing happens when RUNTIME.CRuntime.IsValidArray rejects _groups, so Redraw is
            // left untouched.
            if (RUNTIME.CRuntime.IsValidArray(_groups) == false) return;
            
            //nonaktifkan dulu zyncgrid-nya
            this.Redraw = false;
  
            // Draws the outline tree in the first non-fixed column, where the first group column
            // lands.
            this.Tree.Column = this.Cols.Fixed;

            //mulai grupkan.
            int k = 0;
            k = this.Cols.Fixed;
            for (int i = 0; i < _groups.Length; i++)
            {
                // Looks columns up by name, so each entry must match a column Name; k ends one
                // past the last group column.
                this.Cols.Move(this.Cols[_groups[i]].Index, k++);
            }

            


            //sorting by groupcolumns
            for (int i = (k - 1); i >= this.Cols.Fixed; i--)
            {
                // Sorts from the innermost group column outward, so the first group column is
                // sorted last and sets the final primary order.
                this.Sort(SortFlags.Ascending, i );
            }

          
      
            //grouping
            for (int i = 0; i < _groups.Length; i++)
            {
                // Level i groups and labels on column Fixed+i. AggregateEnum.None adds header node
                // rows without totals, and "{0}" puts the group value in the caption.
                this.Subtotal(AggregateEnum.None, i, this.Cols.Fixed + i, this.Cols.Fixed + i, "{0}");
            }

            //allow sorting false
            this.AllowSorting = AllowSortingEnum.None;

            //aktifkan zyngrid-nya
            this.Redraw = true;
        }

        //ReformatFlexgrid
        public void ReformatFlexgrid()
        {
            // First guarantees one data row: a count of Fixed or Fixed+1 becomes Fixed+1, so an
            // emptied grid regains a blank row. Any exception is written to the console and ends
            // the pass, so formats may be only partly applied.
            try
            {
                //default value
                if (this.Rows.Count <= this.Rows.Fixed + 1) this.Rows.Count = this.Rows.Fixed + 1;

                // Fixed columns are skipped; only data columns get default formats.
                for (int i = 0; i < this.Cols.Count; i++)
                {
                    if (i < this.Cols.Fixed)
                    {
                        //DO NOTHING
                    }
                    else
                    {
                        //DateFormat
                        if (this.Cols[i].DataType == typeof(DateTime) && (this.Cols[i].Format.ToLower().Equals("d")))
                        {
                            // Example: a DateTime column with Format "D" or "d" becomes DateFormat
                            // ("dd MMMM yyyy" unless changed); other DateTime formats stay as set.
                            this.Cols[i].Format = _dateFormat;
                        }
                        //Numeric
                        else if (this.Cols[i].DataType != typeof(string) && this.Cols[i].DataType != typeof(DateTime) && this.Cols[i].Format.Trim() == "")
                        {
                            // Any non-string, non-DateTime column with a blank Format, object
                            // columns included, gets NumericFormat, and decimal columns are then
                            // switched to the two-decimal format. For example, an int column shows
                            // "#,##0" and a decimal column "#,##0.00".
                            this.Cols[i].Format = _numericFormat;
                            if (Cols[i].DataType.Equals(typeof(decimal))) this.Cols[i].Format = _decimalFormat;
                        }
                    }
                }

                // Runs after formatting, so sizing sees the new formats.
                if (_autoSizeColumns) this.AutoSizeCols(10);

            }
            catch (Exception exc)
            {
                Console.Write(exc);
            }

        }

        //SetColumns   
        public void SetColumns(params string[] Captions)
        {

            // Name and Caption both take the given string, and no reformat follows. Indexing
            // starts at 0, so if there are fixed columns the first captions land on them.
            this.Cols.Count = Captions.Length;
            for (int i = 0; i < Captions.Length; i++)
            {
                this.Cols[i].Name = Captions[i];
                this.Cols[i].Caption = Captions[i];
            }

        }

        /// <summary>
        /// Copies count, name, caption, type, format, visibility and editability from the
        /// descriptors, left-aligns string columns, and copies a combo list only when it is
        /// non-empty. ReformatFlexgrid then fills blank formats and ensures a data row.
        /// </summary>
        public void SetColumns(params EVRETIAFlexGridColumn[] Columns)
        {

            this.Cols.Count = Columns.Length;
            for (int i = 0; i < Columns.Length; i++)
            {
                
                this.Cols[i].Name = Columns[i].Name;
                this.Cols[i].Caption = Columns[i].Caption;
                
                this.Cols[i].DataType = Columns[i].DataType;
                if (Cols[i].DataType.Equals(typeof(string))) this.Cols[i].TextAlign = TextAlignEnum.LeftCenter;
                
                this.Cols[i].Format = Columns[i].Format;
                this.Cols[i].Visible = Columns[i].Visible;
                this.Cols[i].AllowEditing = Columns[i].AllowEditing;

                //buildCombolist
                if (Columns[i].ComboList != "") this.Cols[i].ComboList = Columns[i].ComboList;
            }

            //Reformat
            this.ReformatFlexgrid();
        }

      

        //buildComboList
        public void BuildComboList(string ColumnName, bool ComboListInputable, params string[] ComboList)
        {
            // Unknown column names are ignored. Items are joined with a trailing pipe, and
            // ComboListInputable adds a leading one, which C1FlexGrid treats as an editable
            // drop-down; for example, {"A","B"} with true gives "|A|B|".
            if (this.Cols.Contains(ColumnName))
            {
                string p = "";
                foreach (string list in ComboList)
                {
                    p = p + list + "|";
                }
                if (ComboListInputable) p = "|" + p;

                this.Cols[ColumnName].ComboList = p;
            }

        }

        /// <summary>
        /// Sets the column type and a DataMap, so cells hold dictionary keys and show the mapped
        /// values.
        /// </summary>
        public void BuildComboList(string ColumnName,Type type, IDictionary data)
        {
            if (this.Cols.Contains(ColumnName))
            {
                this.Cols[ColumnName].DataType = type;
                this.Cols[ColumnName].DataMap = data;
            }

        }

        public void BuildComboList(int ColumnIndex, bool ComboListInputable, params string[] ComboList)
        {
            // Only the upper bound is checked; the index is turned into the column's Name, and the
            // name-based overload does the work, including its Contains check.
            if (ColumnIndex > this.LastCol) return;
            BuildComboList(this.Cols[ColumnIndex].Name, ComboListInputable,  ComboList);
        }

        public void BuildComboList(int ColumnIndex, Type type, IDictionary data)
        {
            // Same index-to-name delegation as the string-list overload.
            if (ColumnIndex > this.LastCol) return;
            BuildComboList(this.Cols[ColumnIndex].Name, type, data);
        }


        //Clear Items
        public void ClearItems() {

            // Drops every data row; ReformatFlexgrid then restores one blank row, so a cleared
            // grid shows exactly one empty row.
            this.Rows.Count = this.Rows.Fixed;

            //Reformat
            this.ReformatFlexgrid();
        }

       
          
        /// <summary>
        /// Moves Col right, wrapping from LastCol to FirstCol, until it sits on a visible editable
        /// column, and gives up after Cols.Count moves. Example: with columns 0–3, Col at 2 hidden,
        /// 3 read-only and 0 editable, Col goes 2, 3, then 0.
        /// </summary>
        private void setToValidColumn()
        {
            int tries = 0;
            while ((!this.Cols[Col].Visible || !this.Cols[Col].AllowEditing) && tries++ < this.Cols.Count)
            {

                if (Col == LastCol) Col = FirstCol; else Col += 1;

            }
        }

        /// <summary>
        /// Returns true when no visible editable column lies right of Col, meaning Enter should
        /// leave the row; the key handler calls this result valid.
        /// </summary>
        private bool isValidLastColumn()
        {

            for (int i = Col + 1; i <= LastCol; i++)
            {
                if (this.Cols[i].Visible && this.Cols[i].AllowEditing) return false;
            }
            return true;
        }

        /// <summary>
        /// Set when the handler consumes Enter, and cleared at the start of every KeyDown and on
        /// mouse down. While it is set, BeforeEdit cancels editing, so the cell Enter moves to
        /// opens no editor until another key or a click.
        /// </summary>
        private bool _enterPressed = false;
        /// <summary>
        /// Acts only in wgInput. Since KeyActionEnter is None, this handler alone decides where
        /// Enter goes; keys it leaves unhandled keep the grid's default behaviour.
        /// </summary>
        private void EVRETIAFlexGrid_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Reset on every key, so typing in a cell reached by Enter can start an edit again.
            _enterPressed = false;

            if (this.BehaviorMode == enmBehaviorMode.wgInput)
            {
                switch (e.KeyCode)
                {
                    
                    case Keys.Enter:
                        bool valid =isValidLastColumn();
                        bool lastrow = this.IsLastRow;
                        // On the last editable column of the last row, Enter wraps to the first
                        // usable column of the same row, or adds a row when AllowAddNew is set.
                        if (valid && lastrow)
                        {
                            if (!this.AllowAddNew)
                            {
                                this.Row = this.LastRow;
                                this.Col = this.FirstCol; 
                                setToValidColumn();
                                e.Handled = true;
                                _enterPressed = true;
                                return;
                            }
                            // The new row is entered at FirstCol without the visible/editable
                            // search used in the other branches.
                            this.Rows.Add();
                            this.Row = this.LastRow;
                            this.Col = this.FirstCol; 
                            e.Handled = true;
                            _enterPressed = true;
                        }
                        else if (valid && lastrow == false)
                        {
                            // On the last editable column of any other row, Enter goes to the
                            // first usable column of the next row.
                            this.Row = this.Row + 1;
                            this.Col = this.FirstCol;
                            setToValidColumn();
                            e.Handled = true;
                            _enterPressed = true;
                        }
                        else if (!valid)
                        {
                            // A usable column exists to the right, so Col+1 stays within LastCol
                            // and the search stops on it.
                            this.Col = this.Col + 1;
                            setToValidColumn();
                            e.Handled = true;
                            _enterPressed = true;
                        }
                        break;
                    case Keys.Down:
                        // Without AllowAddNew the key is left to the grid's normal move down; with
                        // it, Down on the last row appends a row and selects it.
                        if (!this.AllowAddNew) return;
                        lastrow = this.IsLastRow;
                        if (lastrow)
                        {
                            this.Rows.Add();
                            this.Row = this.LastRow;
                            e.Handled = true;
                        }
                        break;
                    case Keys.Insert:
                        if (!this.AllowAddNew) return;
                        int r = this.Row;
                        // The new blank row takes index r and the old row moves down, so the
                        // selection lands on the inserted row.
                        this.Rows.Insert(r);
                        this.Row = r;
                        e.Handled = true;
                        break;
                    case Keys.Delete:
                        // Ctrl+Delete with AllowDeleteRow removes the row. If no data rows remain,
                        // a blank one is restored; otherwise the selection moves up when the row
                        // above is a data row. Example with Fixed 1: deleting row 3 selects row 2,
                        // while deleting row 1 leaves the selection to the grid.
                        if (e.Control && this.AllowDeleteRow)
                        {
                            int row = this.Row;
                            this.RemoveItem(row);
                            if (this.Rows.Count == this.Rows.Fixed)
                            {
                                this.Rows.Count = this.Rows.Fixed + 1;
                            }
                            else if (row - 1 >= this.Rows.Fixed) this.Row = row - 1;
                            e.Handled = true;
                        }
                        else if(this.AllowDelete && this.Cols[this.Col].AllowEditing)
                        {
                            // Plain Delete, or Ctrl+Delete without AllowDeleteRow, clears only the
                            // cell's content when AllowDelete is on and the column is editable,
                            // then raises AfterDeleteCell. In every other case Delete is
                            // swallowed.
                            this.Clear(ClearFlags.Content, this.Row, this.Col);
                            e.Handled = true;
                            if (_afterDeleteCell != null)
                                _afterDeleteCell(new RowColEventArgs(this.Row, this.Col));
                        }
                        else e.Handled = true;
                        break;
                    case Keys.F4:
                        // F4 raises CellButtonClick for the current cell, as if its cell button
                        // were clicked.
                        this.OnCellButtonClick(new RowColEventArgs(this.Row, this.Col));
                        e.Handled = true;
                       
                        break;

                }

            }

        }

        private void EVRETIAFlexGrid_BeforeEdit(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
        {
            // Cancels an edit requested right after a consumed Enter; see _enterPressed.
            e.Cancel = this._enterPressed;
        }

        // edit dengan mouse bukan lanjutan dari Enter
        protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
        {
            // Clears the flag before the base handles the click, so an edit started by the mouse
            // is not cancelled.
            _enterPressed = false;
            base.OnMouseDown(e);
        }

        

      
    
    }

}
