/*
 * Exercises the grid and the numeric textbox by calling their protected key, key-press and mouse
 * handlers through reflection, as real keystrokes would arrive. Each test gets a fresh instance.
 * Its constructor sets the thread culture to en-US so that texts such as "1,234.50" and "(42)"
 * hold, and Dispose restores the culture and disposes the form. ColumnList builds a six-column
 * grid with three rows and records BeforeEdit and AfterEdit in _events, so tests can check edit
 * order and values. Editor finds the visible in-cell editor, so null means no edit is open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using COMPONENT.CONTROLS;
using RUNTIME.CONTROLS;
using Xunit;

namespace Tests {
	// EVRETIAFlexGrid and EVRETIANumericTextbox (R12) on the ComponentOne stand-ins, driven by keys as a user would.
	public class FlexGridTests : IDisposable {
		/// <summary>
		/// Saved so Dispose can put back whatever culture the test run had.
		/// </summary>
		private readonly CultureInfo _culture = Thread.CurrentThread.CurrentCulture;
		private readonly Form _form = new Form();
		private readonly List<string> _events = new List<string>();

		public FlexGridTests() {
			Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
		}

		public void Dispose() {
			_form.Dispose();
			Thread.CurrentThread.CurrentCulture = _culture;
		}

		private static void Key(Control c, Keys key) {
			// OnKeyDown is protected; looking it up on Control lets any subclass receive the key.
			typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { new KeyEventArgs(key) });
		}

		/// <summary>
		/// Sends KeyDown with the upper-cased character, since letter and digit key codes equal
		/// those characters, then KeyPress. It returns Handled, which is true when the control
		/// swallowed the character.
		/// </summary>
		private static bool Type(Control c, char ch) {
			Key(c, (Keys)char.ToUpper(ch));
			KeyPressEventArgs e = new KeyPressEventArgs(ch);
			typeof(Control).GetMethod("OnKeyPress", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { e });
			return e.Handled;
		}

		private static Control Editor(Control grid) {
			foreach (Control c in grid.Controls)
				if ((c is TextBox || c is ComboBox) && c.Visible) return c;
			return null;
		}

		// DBtoTextFile's column list: FMain.BuildFlexgrid's columns and ShowColumns' rows
		private EVRETIAFlexGrid ColumnList() {
			EVRETIAFlexGrid grid = new EVRETIAFlexGrid();
			grid.KeyActionEnter = KeyActionEnum.MoveAcross;
			grid.AllowDelete = true;
			grid.Size = new System.Drawing.Size(580, 260);
			_form.Controls.Add(grid);
			_form.Show();
			// The grid's own columns are removed first so SetColumns defines all six.
			grid.Cols.Count = 0;
			grid.SetColumns(
				new EVRETIAFlexGridColumn("Column Name", typeof(string), true, false),
				new EVRETIAFlexGridColumn("Data Type", typeof(string), true, false),
				new EVRETIAFlexGridColumn("Column Order", typeof(int), true, "#,##0;0;0"),
				new EVRETIAFlexGridColumn("Data Order", typeof(string), false, "Asc", "Desc"),
				new EVRETIAFlexGridColumn("Col Width", typeof(int), false, "#,##0;0;0"),
				new EVRETIAFlexGridColumn("Format", typeof(string), true, true));
			// ClearItems leaves one empty data row, which is why the first name goes into Rows[1]
			// and the others are added.
			grid.ClearItems();
			string[] names = { "row_id", "name", "amount" };
			for (int i = 0; i < names.Length; i++) {
				Row row = i == 0 ? grid.Rows[1] : grid.Rows.Add();
				row[0] = names[i];
				row[1] = "String";
				// Column Order takes the row index, so row_id, name and amount get 1, 2 and 3.
				row[2] = row.Index;
			}
			grid.ReformatFlexgrid();
			grid.BeforeEdit += (s, e) => _events.Add("before " + e.Row + "," + e.Col + "=" + grid.Rows[e.Row][e.Col]);
			grid.AfterEdit += (s, e) => _events.Add("after " + e.Row + "," + e.Col + "=" + grid.Rows[e.Row][e.Col]);
			return grid;
		}

		[Fact]
		public void ColumnListIsEditedByTypingAndEnter() {
			EVRETIAFlexGrid grid = ColumnList();
			// One fixed header row plus three data rows.
			Assert.Equal(4, grid.Rows.Count);
			Assert.Equal("Asc|Desc|", grid.Cols["Data Order"].ComboList);
			Assert.Equal(TextAlignEnum.LeftCenter, grid.Cols[0].TextAlign);

			grid.Select(2, 2, true);
			// Typing on a selected cell opens its editor and seeds it with the typed character.
			Assert.True(Type(grid, '7'));
			Control editor = Editor(grid);
			Assert.Equal("C1.Win.C1FlexGrid.GridEditorTextBox", editor.GetType().FullName);
			Assert.Equal("7", editor.Text);
			editor.Text = "12";
			Key(editor, Keys.Enter);
			Assert.Null(Editor(grid));
			// The int column stores 12 as an int; the before event showed the old value 2.
			Assert.Equal(12, grid.Rows[2][2]);
			Assert.Equal(new[] { "before 2,2=2", "after 2,2=12" }, _events);
			// Enter goes on to the next visible, editable column
			Assert.Equal(3, grid.Col);

			// Typing 'd' in the drop-down list selects the first item starting with d, "Desc".
			Type(grid, 'd');
			ComboBox combo = (ComboBox)Editor(grid);
			Assert.Equal(ComboBoxStyle.DropDownList, combo.DropDownStyle);
			Assert.Equal("Desc", combo.Text);
			Key(combo, Keys.Enter);
			Assert.Equal("Desc", grid.Rows[2]["Data Order"]);
			// From Data Order, Enter passes over Col Width and lands on Format at column 5.
			Assert.Equal(5, grid.Col);

			// last column of the last row: Enter goes back to the row's first editable column
			grid.Select(grid.LastRow, 5, true);
			Key(grid, Keys.Enter);
			Assert.Equal(grid.LastRow, grid.Row);
			Assert.Equal(2, grid.Col);
			Assert.Null(Editor(grid));

			// after Enter, a double click on a cell still edits it
			Rectangle cell = (Rectangle)typeof(C1FlexGrid).GetMethod("CellRect", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid, new object[] { 2, 5 });
			Point center = new Point(cell.X + cell.Width / 2, cell.Y + cell.Height / 2);
			Cursor.Position = grid.PointToScreen(center);
			typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid, new object[] { new MouseEventArgs(MouseButtons.Left, 1, center.X, center.Y, 0) });
			typeof(Control).GetMethod("OnDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid, new object[] { EventArgs.Empty });
			Assert.NotNull(Editor(grid));
		}

		[Fact]
		public void BadNumberAndEscapeLeaveTheCell() {
			EVRETIAFlexGrid grid = ColumnList();
			grid.Select(1, 2, true);
			// 'x' cannot become an int, so Enter keeps the editor open with "x" and leaves the
			// stored 1.
			Type(grid, 'x');
			Key(Editor(grid), Keys.Enter);
			Assert.Equal("x", Editor(grid).Text);
			Assert.Equal(1, grid.Rows[1][2]);

			// Escape drops the edit without raising AfterEdit.
			Key(Editor(grid), Keys.Escape);
			Assert.Null(Editor(grid));
			Assert.Equal(1, grid.Rows[1][2]);
			Assert.DoesNotContain(_events, e => e.StartsWith("after"));

			// cells the column does not let edit take no edit
			grid.Select(1, 0, true);
			// Column 0 takes no edits, so typing opens no editor.
			Type(grid, 'a');
			Assert.Null(Editor(grid));
			Assert.Equal("row_id", grid.Rows[1][0]);
		}

		[Fact]
		public void KeysAddInsertDeleteAndClearRows() {
			EVRETIAFlexGrid grid = ColumnList();
			RowColEventArgs deleted = null;
			grid.AfterDeleteCell += e => deleted = e;

			grid.Select(3, 2, true);
			// On the last row, Down adds nothing until AllowAddNew is set; then it adds row 4 and
			// moves onto it.
			Key(grid, Keys.Down);
			Assert.Equal(4, grid.Rows.Count);
			grid.AllowAddNew = true;
			Key(grid, Keys.Down);
			Assert.Equal(5, grid.Rows.Count);
			Assert.Equal(4, grid.Row);

			grid.Select(2, 2, true);
			// Insert puts an empty row at 2 and pushes name down to 3.
			Key(grid, Keys.Insert);
			Assert.Equal(6, grid.Rows.Count);
			Assert.Null(grid.Rows[2][0]);
			Assert.Equal("name", grid.Rows[3][0]);

			grid.AllowDeleteRow = true;
			// Ctrl+Delete removes the current row only when AllowDeleteRow is set.
			Key(grid, Keys.Delete | Keys.Control);
			Assert.Equal(5, grid.Rows.Count);
			Assert.Equal("name", grid.Rows[2][0]);

			// Delete alone clears the current cell, row 1 column 2, and reports that position
			// through AfterDeleteCell.
			Key(grid, Keys.Delete);
			Assert.Null(grid.Rows[1][2]);
			Assert.Equal(1, deleted.Row);
			Assert.Equal(2, deleted.Col);

			// Searching from row 1 finds the value 3 in row 3; starting at row 4 is past it, so
			// -1.
			Assert.Equal(3, grid.FindRow(3, 1, 2, false));
			Assert.Equal(-1, grid.FindRow(3, 4, 2, false));

			grid.ClearItems();
			// As after setup: one header row and one empty data row.
			Assert.Equal(2, grid.Rows.Count);
			Assert.Null(grid.Rows[1][0]);
		}

		[Fact]
		public void BuildComboListEditsWithListsAndMaps() {
			EVRETIAFlexGrid grid = ColumnList();
			// The leading empty item makes the list start with "|"; passing true gives an editable
			// drop-down that accepts the free text "x".
			grid.BuildComboList("Format", true, "#,##0", "yyyyMMdd");
			Assert.Equal("|#,##0|yyyyMMdd|", grid.Cols["Format"].ComboList);
			grid.Select(1, 5, true);
			Type(grid, 'x');
			ComboBox combo = (ComboBox)Editor(grid);
			Assert.Equal(ComboBoxStyle.DropDown, combo.DropDownStyle);
			Key(combo, Keys.Enter);
			Assert.Equal("x", grid.Rows[1][5]);

			Hashtable map = new Hashtable();
			map.Add(1, "One");
			map.Add(2, "Two");
			// The map shows "One" and "Two" but stores the keys, so choosing One writes the int 1.
			grid.BuildComboList(2, typeof(int), map);
			grid.Select(2, 2, true);
			Type(grid, 'o');
			combo = (ComboBox)Editor(grid);
			Assert.Equal("One", combo.Text);
			Key(combo, Keys.Enter);
			Assert.Equal(1, grid.Rows[2][2]);
		}

		[Fact]
		public void BrowseGridShowsTableSearchesAndSelects() {
			DataTable table = new DataTable();
			table.Columns.Add("id", typeof(int));
			table.Columns.Add("name", typeof(string));
			table.Columns.Add("amount", typeof(decimal));
			table.Columns.Add("born", typeof(DateTime));
			// Each row gives three values, so born stays null.
			table.Rows.Add(1, "alice", 10.5m);
			table.Rows.Add(2, "bob", DBNull.Value);
			table.Rows.Add(3, "carol", 7m);
			EVRETIAFlexGrid grid = new EVRETIAFlexGrid();
			grid.BehaviorMode = enmBehaviorMode.wgBrowse;
			_form.Controls.Add(grid);
			_form.Show();
			grid.DataSource = table;
			grid.AutoSizeColumns = true;
			grid.ReformatFlexgrid();

			Assert.Equal(4, grid.Rows.Count);
			Assert.Equal(typeof(decimal), grid.Cols["amount"].DataType);
			// Decimal columns get two decimals and int columns none.
			Assert.Equal("#,##0.00", grid.Cols["amount"].Format);
			Assert.Equal("#,##0", grid.Cols["id"].Format);
			Assert.Equal("amount", grid.Rows[0][2]);
			Assert.Equal(DBNull.Value, grid.Rows[2]["amount"]);
			// a short-date column takes the grid's date format
			grid.Cols["born"].Format = "d";
			grid.ReformatFlexgrid();
			Assert.Equal(grid.DateFormat, grid.Cols["born"].Format);

			grid.Select(grid.FirstRow, 1, true);
			// In browse mode a typed letter opens no editor; it searches column 1, moves to carol
			// in row 3 and selects only that row.
			Type(grid, 'c');
			Assert.Null(Editor(grid));
			Assert.Equal(3, grid.Row);
			RowCollection selected = grid.Rows.Selected;
			Assert.Equal(1, selected.Count);
			Assert.Equal("carol", selected[0]["name"]);

			grid.Cols["id"].Visible = false;
			// With id hidden, the first visible column is 1.
			Assert.Equal(1, grid.FirstVisibleCol);
			grid.DataSource = null;
			// Without a data source only the fixed rows remain.
			Assert.Equal(grid.Rows.Fixed, grid.Rows.Count);
		}

		/// <summary>
		/// Exposes the protected handlers so a test can press keys and edit as a user would.
		/// </summary>
		private class NumericBox : EVRETIANumericTextbox {
			public bool Press(char c) { KeyPressEventArgs e = new KeyPressEventArgs(c); OnKeyPress(e); return e.Handled; }
			/// <summary>
			/// The box reads its Text on leaving, as when focus moves away.
			/// </summary>
			public void Edit(string text) { OnEnter(EventArgs.Empty); Text = text; OnLeave(EventArgs.Empty); }
		}

		[Fact]
		public void NumericTextboxKeepsNumberAndFormatsByAllowDecimal() {
			NumericBox box = new NumericBox();
			Assert.Equal(0m, box.Value);
			box.Value = 1234.5m;
			Assert.Equal("1,234.50", box.Text);
			Assert.False(box.Press('.'));

			box.AllowDecimal = false;
			// Without decimals the text rounds to "1,235", but Value keeps 1234.5.
			Assert.Equal("1,235", box.Text);
			Assert.Equal(1234.5m, box.Value);
			// '.' and letters are swallowed; digits pass.
			Assert.True(box.Press('.'));
			Assert.True(box.Press('a'));
			Assert.False(box.Press('5'));

			box.Edit("-42");
			Assert.Equal(-42m, box.Value);
			// The en-US format shows negatives in parentheses.
			Assert.Equal("(42)", box.Text);
			box.Edit("abc");
			// Unparsable text keeps the previous value, -42.
			Assert.Equal(-42m, box.Value);
			box.Edit("");
			// Empty text marks the value as DBNull and shows "0".
			Assert.True(box.ValueIsDbNull);
			Assert.Equal("0", box.Text);
		}
	}
}
