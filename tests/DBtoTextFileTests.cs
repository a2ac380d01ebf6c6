/*
 * Drives the program's main form FMain and its static configuration class CMain against a SQL
 * Server database, reaching private fields, handlers and menu items through reflection. Each test
 * points the configuration file into its own temporary folder, so saves and reloads stay there,
 * and the folder is deleted afterwards. A User object answers whatever dialog a menu click opens
 * while the click is still running, and records message box texts in order. Most tests save a
 * query with AddQuery, show FMain with Open, change settings by menu clicks or Edit, then check
 * the column grid, the written files or the reloaded configuration.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using COMPONENT.CONTROLS;
using db2Text;
using db2Text.Class;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Xunit;

namespace Tests {
	// Drives the program's modal dialogs as a user would: a timer on the test thread keeps ticking inside
	// their message loops, finds the topmost dialog in Application.OpenForms and answers it. Message boxes
	// (Mono's MessageBoxForm) are recorded and answered with Confirm (or OK); the file dialogs get a file
	// type and a typed file name, then Save/Open; any other dialog goes to Handle.
	class User : IDisposable {
		/// <summary>
		/// Texts of the message boxes in the order they appeared, read from the box's non-public
		/// msgbox_text field.
		/// </summary>
		public List<string> Messages = new List<string>();
		/// <summary>
		/// Caption of the button pressed on each message box; a box with no such button gets OK
		/// instead. The default No declines confirmations.
		/// </summary>
		public string Confirm = "No";
		/// <summary>
		/// One-based position in the file dialog's type list: Answer selects index FileType - 1, so
		/// 3 picks the third type.
		/// </summary>
		public int FileType = 1;
		public string FileName;
		/// <summary>
		/// Gets every other modal form, such as the query, preview, report and about dialogs;
		/// Answer calls it directly, so it must be set before a test opens such a dialog.
		/// </summary>
		public Action<Form> Handle;
		/// <summary>
		/// Called once, when FMain is first shown; FMain is taken even though it is not modal, for
		/// tests started through CMain.Main.
		/// </summary>
		public Action<FMain> OnMain;
		/// <summary>
		/// A Windows Forms timer: its ticks run on the test thread inside whichever message loop is
		/// running, a modal dialog's included, so dialogs are answered while the click that opened
		/// them still waits.
		/// </summary>
		Timer _timer = new Timer();
		/// <summary>
		/// Forms already answered; without it every tick would answer the same still-open dialog
		/// again.
		/// </summary>
		HashSet<Form> _seen = new HashSet<Form>();

		public User() { _timer.Interval = 50; _timer.Tick += Tick; _timer.Start(); }
		public void Dispose() { _timer.Dispose(); }

		void Tick(object sender, EventArgs e) {
			Form top = null;
			// The last visible modal form (or FMain) not yet answered wins, which for nested
			// dialogs is the one opened most recently.
			foreach (Form f in new ArrayList(Application.OpenForms)) {
				if (f.Visible && (f.Modal || f is FMain) && !_seen.Contains(f)) top = f;
			}
			if (top == null) return;
			// Marked before the answer is queued, so the next tick, 50 ms later, does not queue a
			// second answer for the same form.
			_seen.Add(top);
			// answered from the message loop, not inside Tick: the timer does not tick again while Tick runs
			top.BeginInvoke(new Action<Form>(Answer), top);
		}

		void Answer(Form top) {
			string kind = top.GetType().Name;
			if (kind == "MessageBoxForm") {
				Messages.Add("" + top.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(top));
				Button(top, Confirm, "OK").PerformClick();
			}
			else if (kind == "DialogForm") {
				// The file dialog is recognised by its combo boxes: the drop-down list holds the
				// file types and the editable one the file name. The exact type check leaves out
				// classes derived from ComboBox.
				ComboBox type = null, name = null;
				foreach (Control c in top.Controls) {
					if (c.GetType() == typeof(ComboBox)) {
						if (((ComboBox)c).DropDownStyle == ComboBoxStyle.DropDownList) type = (ComboBox)c; else name = (ComboBox)c;
					}
				}
				type.SelectedIndex = FileType - 1;
				name.Text = FileName;
				// Save for a save dialog, Open for an open dialog; whichever the form has.
				Button(top, "Save", "Open").PerformClick();
			}
			else if (top is FMain) { if (OnMain != null) OnMain((FMain)top); }
			else Handle(top);
		}

		/// <summary>
		/// First button whose text is either caption, or null when the form has neither.
		/// </summary>
		static Button Button(Form f, string text, string orText) {
			foreach (Control c in f.Controls) { if (c is Button && (c.Text == text || c.Text == orText)) return (Button)c; }
			return null;
		}
	}

	/// <summary>
	/// Joins the SqlServer collection, whose fixture is passed to the constructor and gives the
	/// server, user, password and DSN.
	/// </summary>
	[Collection("SqlServer")]
	public class DBtoTextFileTests : IDisposable {
		/// <summary>
		/// Static because xUnit builds a new instance for each test: only the first constructor in
		/// the run creates the db2text database and its two customers.
		/// </summary>
		static bool _created;
		SqlServerFixture db;
		string dir;
		FMain main;
		User user = new User();

		public DBtoTextFileTests(SqlServerFixture db) {
			this.db = db;
			if (!_created) {
				db.CreateDatabase("db2text", "create table customer (code varchar(10), name nvarchar(50), amount decimal(10,2), joined datetime, active bit)\n" +
					"insert into customer values ('C01', 'Budi Santoso', 1250.50, '2008-01-15', 1)\n" +
					"insert into customer values ('C02', 'Sari', 300, '2008-02-01', 0)\n");
				_created = true;
			}
			// A new folder per test, named by a fresh Guid, so configuration and exported files
			// never carry over between tests.
			dir = Path.Combine(Path.GetTempPath(), "db2text-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			// Must be set before LoadResource, which then reads (or starts) the configuration in
			// this test's folder.
			CMain._configurationSettingFileName = Path.Combine(dir, "db2Text.dat");
			CMain.LoadResource();
		}

		public void Dispose() {
			if (main != null) main.Dispose();
			user.Dispose();
			Directory.Delete(dir, true);
		}

		// A saved query, then the configuration loaded again as the program does at its start.
		void AddQuery(string password, string dsn) {
			// An empty dsn makes odbc_connection false, so the program connects by server and
			// password; an empty password is used for the incomplete-settings case.
			DataRow row = CMain.MasterQuery.NewRow();
			row["name"] = "Customers";
			row["sql_query"] = "select code, name, amount, joined, active from customer";
			row["server_name"] = db.Server;
			row["database_name"] = "db2text";
			row["database_user_name"] = db.User;
			row["database_password"] = password;
			row["dsn_name"] = dsn;
			row["odbc_connection"] = (dsn != "");
			CMain.MasterQuery.Rows.Add(row);
			CMain.SaveResource();
			CMain.LoadResource();
		}

		FMain Open() {
			main = new FMain();
			main.Show();
			return main;
		}

		/// <summary>
		/// Reads a non-public instance field declared on the object's own type, such as a form's
		/// controls and menu items.
		/// </summary>
		static T Get<T>(object form, string name) {
			return (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
		}

		/// <summary>
		/// Invokes a non-public instance method by name: the form's event handlers, or a control's
		/// OnMouseEnter and OnMouseLeave.
		/// </summary>
		static void Call(object form, string handler, params object[] args) {
			form.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, args);
		}

		static void Click(FMain f, string menu) { Get<MenuItem>(f, menu).PerformClick(); }

		/// <summary>
		/// Row 0 holds the captions, so reading starts at row 1; rows with an empty first cell are
		/// skipped. Each entry is name:type:order, e.g. code:String:1; an empty order gives
		/// joined:DateTime: because null joins as nothing.
		/// </summary>
		static string[] Columns(FMain f) {
			List<string> names = new List<string>();
			EVRETIAFlexGrid grid = Get<EVRETIAFlexGrid>(f, "lstColumn");
			for (int i = 1; i < grid.Rows.Count; i++) {
				if (grid.Rows[i][0] != null) names.Add(grid.Rows[i][0] + ":" + grid.Rows[i][1] + ":" + grid.Rows[i][2]);
			}
			return names.ToArray();
		}

		// Edits a cell of the column grid as the grid does for the user: BeforeEdit, the new value, AfterEdit.
		static void Edit(FMain f, int row, int col, object value) {
			EVRETIAFlexGrid grid = Get<EVRETIAFlexGrid>(f, "lstColumn");
			// Column 2 of the grid is the order, 3 the sort, 4 the fixed width and 5 the format,
			// as the tests below use them; rows 1 to 5 are code, name, amount, joined and active.
			Call(f, "lstColumn_BeforeEdit", grid, new RowColEventArgs(row, col));
			grid.Rows[row][col] = value;
			Call(f, "lstColumn_AfterEdit", grid, new RowColEventArgs(row, col));
		}

		[Fact]
		public void StartsWithSavedQueriesAdminMenusAboutAndExit() {
			AddQuery(db.Password, "");
			List<string> seen = new List<string>();
			user.OnMain = delegate(FMain f) {
				seen.Add(f.Text + "|" + Get<StatusBarPanel>(f, "stbVersion").Text + "|" + Get<ComboBox>(f, "cmbQueryType").Text + "|" + Get<MenuItem>(f, "mnuNewQuery").Visible + "|" +
					Get<Label>(f, "lblCopyRight").Text + "|" + Get<LinkLabel>(f, "lnkWebsite").Text + "|" + Columns(f).Length);
				// Ctrl+X in a text box is no menu shortcut: it is left to the box (cut), the program goes on
				TextBox server = Get<TextBox>(f, "txtServerName");
				server.Focus();
				// 0x100 is WM_KEYDOWN; ProcessCmdKey returning False means no menu shortcut took
				// the key.
				object[] key = { Message.Create(server.Handle, 0x100, (IntPtr)Keys.X, IntPtr.Zero), Keys.Control | Keys.X };
				seen.Add("Ctrl+X taken: " + typeof(Form).GetMethod("ProcessCmdKey", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(f, key));
				Call(f, "picLogo_Click", f, EventArgs.Empty);
				Click(f, "mnuExit");
			};
			user.Handle = delegate(Form about) {
				seen.Add(about.GetType().Name + "|" + Get<Label>(about, "lblVersion").Text);
				Get<Button>(about, "btnOK").PerformClick();
			};
			// Main is private and static and runs the program's message loop, so it returns only
			// after OnMain clicks Exit; the /admin argument is what makes CMain.IsAdmin true.
			typeof(CMain).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { new string[] { "/admin" } });
			Assert.True(CMain.IsAdmin);
			Assert.Equal(new string[] { "DB to Text File v.1.0.0.0|Version 1.0.0.0|Customers|True|Copyright©2008|www.vendor.example|5", "Ctrl+X taken: False", "FAbout|Version 1.0.0.0" }, seen.ToArray());
		}

		// The pointer resting on each button with a tooltip in turn (ticks of the program's own message loop): the tip
		// shows at once and the program keeps running.
		[Fact]
		public void ButtonTooltipsShowAtOnceAndTheProgramKeepsRunning() {
			List<string> shown = new List<string>();
			Queue<string> buttons = new Queue<string>(new string[] { "btnRefresh", "cmdSaveSetting", "btnExport", "btnFilter", "btnPreview" });
			Control button = null;
			using (Timer rest = new Timer()) {
				user.OnMain = delegate(FMain f) {
					ToolTip tip = Get<ToolTip>(f, "toolTip1");
					// Every 300 ms the tip of the button entered on the last tick is recorded with
					// the tooltip's non-public Visible flag, the pointer leaves it and enters the
					// next; after the fifth button the program is closed.
					rest.Interval = 300;
					rest.Tick += delegate {
						if (button != null) {
							shown.Add(tip.GetToolTip(button) + "|" + typeof(ToolTip).GetProperty("Visible", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(tip));
							Call(button, "OnMouseLeave", EventArgs.Empty);
						}
						if (buttons.Count == 0) { rest.Stop(); Click(f, "mnuExit"); return; }
						button = Get<Control>(f, buttons.Dequeue());
						Call(button, "OnMouseEnter", EventArgs.Empty);
					};
					rest.Start();
				};
				// No arguments: a normal start, without the admin flag.
				typeof(CMain).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { new string[0] });
			}
			Assert.Equal(new string[] { "Refresh|True", "Save Setting|True", "Export|True", "Filter|True", "Preview|True" }, shown.ToArray());
		}

		[Fact]
		public void NewQueryRefusesAnEmptyNameThenIsSaved() {
			AddQuery(db.Password, "");
			FMain f = Open();
			// The first OK comes with an empty name and gives the one message checked below; the
			// second, after the name is filled, saves the query.
			user.Handle = delegate(Form q) {
				Get<TextBox>(q, "txtQuery").Text = "select code, name from customer";
				Get<Button>(q, "btnOK").PerformClick();
				Get<TextBox>(q, "txtName").Text = "Names";
				Get<Button>(q, "btnOK").PerformClick();
			};
			Click(f, "mnuNewQuery");
			Assert.Equal(new string[] { "Please fill the query's name." }, user.Messages.ToArray());
			// Index 1 is the new query, after Customers; it gets the connection fields so Refresh
			// lists its two columns.
			Get<ComboBox>(f, "cmbQueryType").SelectedIndex = 1;
			Get<TextBox>(f, "txtServerName").Text = db.Server;
			Get<TextBox>(f, "txtDatabaseName").Text = "db2text";
			Get<TextBox>(f, "txtUserName").Text = db.User;
			Get<TextBox>(f, "txtPassword").Text = db.Password;
			Click(f, "mnuRefresh");
			Assert.Equal(new string[] { "code:String:1", "name:String:2" }, Columns(f));

			// Reading the file again shows the new query was written by the dialog itself, with no
			// Save Setting.
			CMain.LoadResource();
			Assert.Equal("Customers|Names", CMain.MasterQuery.Rows[0]["name"] + "|" + CMain.MasterQuery.Rows[1]["name"]);
			Assert.Equal("select code, name from customer", CMain.MasterQuery.Rows[1]["sql_query"]);
		}

		[Fact]
		public void EditQueryCancelLeavesItOkWritesItAndSaveSettingKeepsIt() {
			AddQuery(db.Password, "");
			FMain f = Open();
			user.Handle = delegate(Form q) { Get<TextBox>(q, "txtName").Text = "Changed"; Get<Button>(q, "btnCancel").PerformClick(); };
			Click(f, "mnuEditQuery");
			Assert.Equal("Customers", CMain.MasterQuery.Rows[0]["name"]);

			user.Handle = delegate(Form q) { Get<TextBox>(q, "txtName").Text = "Buyers"; Get<Button>(q, "btnOK").PerformClick(); };
			Click(f, "mnuEditQuery");
			Click(f, "mnuSaveSetting");
			CMain.LoadResource();
			Assert.Equal("Buyers", CMain.MasterQuery.Rows[0]["name"]);
			Assert.Empty(user.Messages);
		}

		[Fact]
		public void DeleteQueryAsksThenRemovesItWithItsSettings() {
			AddQuery(db.Password, "");
			FMain f = Open();
			Click(f, "mnuSaveSetting");
			// Confirm is still No, so this first delete is declined and the query stays.
			Click(f, "mnuDeleteQuery");
			Assert.Equal(1, CMain.MasterQuery.Rows.Count);

			user.Confirm = "Yes";
			Click(f, "mnuDeleteQuery");
			Assert.Equal(new string[] { "Are you sure to delete [Customers] ?", "Are you sure to delete [Customers] ?" }, user.Messages.ToArray());
			CMain.LoadResource();
			// The query's parameter and field rows go with it: all three tables are empty after
			// reloading.
			Assert.Equal("0 0 0", CMain.MasterQuery.Rows.Count + " " + CMain.QueryParameters.Rows.Count + " " + CMain.QueryFields.Rows.Count);
		}

		[Fact]
		public void ColumnsAreListedArrangedAndComeBackAfterSaveSetting() {
			AddQuery(db.Password, "");
			FMain f = Open();
			Assert.Equal(new string[] { "code:String:1", "name:String:2", "amount:Decimal:3", "joined:DateTime:4", "active:Boolean:5" }, Columns(f));

			Get<ComboBox>(f, "cmbDelimiter").Text = "Semicolon";
			Get<CheckBox>(f, "chkFirstRowAsHeader").Checked = true;
			// Name is given order 1 and joined order 0; after Save Setting name becomes 1, code 2,
			// amount 3, active 4, and joined, at 0, is left without an order.
			Edit(f, 2, 2, 1);
			Edit(f, 4, 2, 0);
			Edit(f, 3, 5, "#,##0.00");
			Click(f, "mnuSaveSetting");
			string[] arranged = { "code:String:2", "name:String:1", "amount:Decimal:3", "joined:DateTime:", "active:Boolean:4" };
			Assert.Equal(arranged, Columns(f));
			f.Dispose();

			CMain.LoadResource();
			f = Open();
			Assert.Equal(arranged, Columns(f));
			Assert.Equal("Semicolon|True|#,##0.00", Get<ComboBox>(f, "cmbDelimiter").Text + "|" + Get<CheckBox>(f, "chkFirstRowAsHeader").Checked + "|" + Get<EVRETIAFlexGrid>(f, "lstColumn").Rows[3][5]);
			Assert.Empty(user.Messages);
		}

		[Fact]
		public void IncompleteSettingsAndFailedConnectionAreTold() {
			// An empty password makes the settings incomplete; the wrong password then reaches the
			// server and fails, and no columns are listed either time.
			AddQuery("", "");
			FMain f = Open();
			Click(f, "mnuRefresh");
			Get<TextBox>(f, "txtPassword").Text = "wrong password";
			Click(f, "mnuRefresh");
			Assert.Equal(new string[] { "Server or database informations is not complete.", "Cannot connect to current database !" }, user.Messages.ToArray());
			Assert.Empty(Columns(f));
		}

		[Fact]
		public void ConnectsByOdbcDsn() {
			// Password empty and odbc_connection true: the columns come through the DSN alone.
			AddQuery("", db.Dsn("db2text"));
			FMain f = Open();
			Assert.Equal(5, Columns(f).Length);
			Assert.Empty(user.Messages);
		}

		[Fact]
		public void PreviewShowsTheArrangedColumnsAndRows() {
			AddQuery(db.Password, "");
			FMain f = Open();
			// Active gets order 0 and is left out; joined is sorted Desc, so C02 (2008-02-01)
			// comes before C01 (2008-01-15).
			Edit(f, 5, 2, 0);
			Edit(f, 4, 3, "Desc");
			DataTable shown = null;
			user.Handle = delegate(Form p) { shown = (DataTable)Get<EVRETIAFlexGrid>(p, "grdPreview").DataSource; p.Close(); };
			Click(f, "mnuPreview");
			List<string> cells = new List<string>();
			foreach (DataColumn c in shown.Columns) cells.Add(c.ColumnName);
			foreach (DataRow r in shown.Rows) cells.Add("" + r["code"]);
			Assert.Equal(new string[] { "code", "name", "amount", "joined", "C02", "C01" }, cells.ToArray());
			// settings saved, then a column taken out of the query: the other columns keep their orders
			Click(f, "mnuSaveSetting");
			f.Dispose();
			// Name is taken out of the query; after reloading, code, amount and joined keep their
			// saved orders and active stays out. Handle is still set, so shown is replaced by the
			// second preview.
			CMain.MasterQuery.Rows[0]["sql_query"] = "select code, amount, joined, active from customer";
			CMain.SaveResource();
			CMain.LoadResource();
			f = Open();
			Click(f, "mnuPreview");
			cells.Clear();
			foreach (DataColumn c in shown.Columns) cells.Add(c.ColumnName);
			Assert.Equal(new string[] { "code", "amount", "joined" }, cells.ToArray());
		}

		[Fact]
		public void ExportWritesDelimitedAndFixedWidthText() {
			AddQuery(db.Password, "");
			FMain f = Open();
			// Active is left out, code sorted Desc (C02 first), amount formatted #,##0.00 and
			// joined yyyy-MM-dd: 1250.50 is written 1,250.50.
			Edit(f, 5, 2, 0);
			Edit(f, 2, 3, "Desc");
			Edit(f, 3, 5, "#,##0.00");
			Edit(f, 4, 5, "yyyy-MM-dd");
			Get<ComboBox>(f, "cmbDelimiter").Text = "Semicolon";
			user.FileType = 1;
			user.FileName = Path.Combine(dir, "customers.csv");
			Click(f, "mnuExport");
			string nl = Environment.NewLine;
			Assert.Equal("C02;Sari;300.00;2008-02-01" + nl + "C01;Budi Santoso;1,250.50;2008-01-15" + nl, File.ReadAllText(user.FileName));

			Get<CheckBox>(f, "chkFixedColumnWidth").Checked = true;
			Get<CheckBox>(f, "chkFirstRowAsHeader").Checked = true;
			// Widths 4, 8 and 9 pad or cut each value: code fits 4 exactly, Budi Santoso is cut to
			// Budi San, 300.00 is padded to 300.00 plus three spaces; joined has no width and
			// keeps its full text.
			Edit(f, 1, 4, 4);
			Edit(f, 2, 4, 8);
			Edit(f, 3, 4, 9);
			user.FileType = 2;
			user.FileName = Path.Combine(dir, "customers.txt");
			Click(f, "mnuExport");
			Assert.Equal("codename    amount   joined" + nl + "C02 Sari    300.00   2008-02-01" + nl + "C01 Budi San1,250.50 2008-01-15" + nl, File.ReadAllText(user.FileName));
			// Both exports end with a box offering to open the file; Confirm is No, so neither
			// file is opened.
			Assert.Equal(2, user.Messages.FindAll(m => m.StartsWith("Process successfully done !") && m.EndsWith("Open the file now ?")).Count);
		}

		[Fact]
		public void ExportToExcelWritesTheWorkbook() {
			AddQuery(db.Password, "");
			FMain f = Open();
			Get<CheckBox>(f, "chkFirstRowAsHeader").Checked = true;
			// Type 3 is the Excel workbook. No column is edited, so all five columns come in query
			// order, C01 first. The Range indexer writes each value as text, so dates appear as
			// DateTime.ToString() in the current culture and decimals as 1250.50.
			user.FileType = 3;
			user.FileName = Path.Combine(dir, "customers.xls");
			Click(f, "mnuExport");
			List<string> cells = new List<string>();
			using (FileStream fs = File.OpenRead(user.FileName)) {
				foreach (IRow row in new HSSFWorkbook(fs).GetSheetAt(0)) { foreach (ICell cell in row) cells.Add(cell.StringCellValue); }
			}
			Assert.Equal(new string[] { "code", "name", "amount", "joined", "active",
				"C01", "Budi Santoso", "1250.50", new DateTime(2008, 1, 15).ToString(), "True",
				"C02", "Sari", "300.00", new DateTime(2008, 2, 1).ToString(), "False" }, cells.ToArray());
		}

		[Fact]
		public void PrintAsReportShowsTheQueryReportWithItsRows() {
			AddQuery(db.Password, "");
			FMain f = Open();
			// The report file is named after the query and placed beside the program; an empty
			// file is enough because ReportDocument.Load here only checks that the file exists and
			// keeps its name.
			string report = Path.Combine(Application.StartupPath, "Customers.rpt");
			File.WriteAllText(report, "");
			try {
				List<string> shown = new List<string>();
				user.Handle = delegate(Form r) {
					shown.Add(r.Text);
					shown.Add(ReportTests.Find<DataGridView>(r).Rows.Count + " rows");
					r.Close();
				};
				Click(f, "mnuShowReport");
				Assert.Equal(new string[] { "Report : Customers", "2 rows" }, shown.ToArray());
			}
			finally { File.Delete(report); }
		}

		[Fact]
		public void FieldDefinitionWritesTtxLinesAndXmlSchema() {
			AddQuery(db.Password, "");
			FMain f = Open();
			user.FileType = 1;
			user.FileName = Path.Combine(dir, "customers.ttx");
			Click(f, "mnuGenerateFieldDefinition");
			// One line per column: its name, a tab, then Memo, Number, Date or Boolean for string,
			// decimal, datetime and bit.
			Assert.Equal(new string[] { "code\tMemo", "name\tMemo", "amount\tNumber", "joined\tDate", "active\tBoolean" }, File.ReadAllLines(user.FileName));

			user.FileType = 2;
			user.FileName = Path.Combine(dir, "customers.xml");
			Click(f, "mnuGenerateFieldDefinition");
			DataSet schema = new DataSet();
			schema.ReadXmlSchema(user.FileName);
			Assert.Equal(typeof(decimal), schema.Tables[0].Columns["amount"].DataType);
		}

		[Fact]
		public void ExportedConfigurationAndImportedOlderOneArePatchedAndLoaded() {
			AddQuery(db.Password, "");
			FMain f = Open();
			user.FileName = Path.Combine(dir, "backup.dat");
			Click(f, "mnuExportSetting");
			// The exported configuration is a copy of the configuration file, byte for byte as
			// text.
			Assert.Equal(File.ReadAllText(CMain._configurationSettingFileName), File.ReadAllText(user.FileName));

			// an older configuration: no connection kind, filter, fixed width, field settings, key nor relations
			DataSet old = new DataSet("Configuration");
			DataTable master = old.Tables.Add("MasterQuery");
			master.Columns.Add("row_id", typeof(long));
			foreach (string c in new string[] { "name", "sql_query", "server_name", "database_name", "database_user_name", "database_password" }) master.Columns.Add(c);
			master.Rows.Add(7L, "Old customers", "select code from customer", db.Server, "db2text", db.User, db.Password);
			DataTable parameters = old.Tables.Add("QueryParameters");
			parameters.Columns.Add("query_row_id", typeof(long));
			parameters.Columns.Add("delimiter");
			parameters.Columns.Add("first_row_is_header", typeof(bool));
			parameters.Rows.Add(7L, "Tab", true);
			user.FileName = Path.Combine(dir, "old.dat");
			old.WriteXml(user.FileName, XmlWriteMode.WriteSchema);

			Click(f, "mnuImportSetting");
			// Messages[1] is the second box of this test, the one ending the import.
			Assert.Equal("Process successfully done ! Settings already assign.", user.Messages[1]);
			Assert.Equal("Old customers|Tab|True", Get<ComboBox>(f, "cmbQueryType").Text + "|" + Get<ComboBox>(f, "cmbDelimiter").Text + "|" + Get<CheckBox>(f, "chkFirstRowAsHeader").Checked);
			Assert.Equal(new string[] { "code:String:1" }, Columns(f));

			CMain.LoadResource();
			// The imported row is linked to its one parameter row, the missing filter_query column
			// is added with no value, and a new query's row_id continues after the imported id 7.
			Assert.Single(CMain.MasterQuery.Rows[0].GetChildRows(CMain._relationsQuery2Parameter));
			Assert.Equal(DBNull.Value, CMain.MasterQuery.Rows[0]["filter_query"]);
			DataRow added = CMain.MasterQuery.NewRow();
			CMain.MasterQuery.Rows.Add(added);
			Assert.True((long)added["row_id"] > 7);
		}
	}
}
