/*
 * Drives the filter dialog the way the main window does and runs the criteria it produces against
 * SQL Server. The constructor builds FilterTest with seven customers so that each condition
 * removes some rows: a name with a quote and a diaeresis, times spread over one day, ages around
 * 30 to 40, and both bit values. Open builds the dialog's data source from the query's columns,
 * restores any saved XML, and runs the test's actions from Shown before pressing OK, so ShowDialog
 * returns without a person. Rows wraps the query as [source] and appends the criteria as a WHERE
 * clause, so each filter is checked by the names it leaves.
 */
using System;
using System.Data;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using C1.Win.C1Input;
using db2Text;
using db2Text.Class;
using RUNTIME.DATABASE;
using RUNTIME.Filter;
using Xunit;

namespace Tests {
	// D9 / R9: the filter dialog as FMain.btnFilter_Click drives it, its criteria run against the query.
	[Collection("SqlServer")]
	public class FilterDialogTests {
		/// <summary>
		/// Photo is varbinary; the main-window test asserts that it gets no filter tab.
		/// </summary>
		const string Query = "select Name, Age, Born, Active, Photo from Customer";

		readonly SqlServerFixture db;

		public FilterDialogTests(SqlServerFixture db) {
			this.db = db;
			// 'O''Nëil' doubles the quote, as a T-SQL literal needs. Every birth on 1990-05-06 has
			// a different time, from 08:30 to 23:59:30, so a whole-day match and a time-range
			// match give different rows.
			db.CreateDatabase("FilterTest",
				"create table Customer (Name nvarchar(50), Age int, Born datetime, Active bit, Photo varbinary(10))\n" +
				"insert into Customer values ('O''Nëil', 38, '1990-05-06T10:00:00', 0, null)\n" +
				"insert into Customer values ('Bravo', 35, '1990-05-06T08:30:00', 0, null)\n" +
				"insert into Customer values ('Charlie', 25, '1990-05-06T12:00:00', 1, null)\n" +
				"insert into Customer values ('Delta', 35, '1985-12-24T00:00:00', 1, null)\n" +
				"insert into Customer values ('Echo', 40, '1990-05-06T23:00:00', 1, null)\n" +
				"insert into Customer values ('Foxtrot', 38, '1990-05-06T11:00:00', 1, null)\n" +
				"insert into Customer values ('Golf', 31, '1990-05-06T23:59:30', 1, null)\n");
			Assert.True(CConnection.ConnectSQL(db.Server, db.User, db.Password, "FilterTest"));
		}

		// FMain: a CDataSourceFilter from the query's columns, the saved XML back in, ShowDialog, OK.
		static FormFilter Open(string savedXML, Action<FormFilter> user) {
			FormFilter ffm = new FormFilter();
			// Only the column types matter here, so one row is enough.
			DataTable tmpDT = CConnection.ExecuteSelectTable(string.Format("select top 1 * from ({0})[main]", Query));
			CDataSourceFilter filterDS = new CDataSourceFilter();
			foreach (DataColumn column in tmpDT.Columns)
				filterDS.AddFilter(column.ColumnName, column.ColumnName, Query, "source", false, CDataSourceFilter.ToFilterDataType(column.DataType));
			ffm.Caption = "Filter : Customer";
			ffm.DataSource = filterDS;
			// Null means no saved filter; an empty string is passed through and must also restore
			// an empty filter.
			if (savedXML != null) ffm.SetSelectedValueXML(savedXML);
			// The actions run once the form is visible, and pressing AcceptButton then closes it
			// so ShowDialog returns OK.
			ffm.Shown += delegate { user(ffm); ffm.AcceptButton.PerformClick(); };
			Assert.Equal(DialogResult.OK, ffm.ShowDialog());
			return ffm;
		}

		static TabControl Tabs(FormFilter ffm) {
			return (TabControl)ffm.Controls.Find("tabFilter", true)[0];
		}

		// opens the column's tab and returns one of its panel's controls
		static T Get<T>(FormFilter ffm, string field, string control) where T : Control {
			foreach (TabPage page in Tabs(ffm).TabPages) {
				// Each tab's first control is one column's IFilter panel; tabs are matched by its
				// FieldName.
				if (((IFilter)page.Controls[0]).FilterMapping.FieldName != field) continue;
				// The tab is selected before its control is returned, so the test works on the
				// page a user would see.
				Tabs(ffm).SelectedTab = page;
				return (T)page.Controls[0].Controls.Find(control, true)[0];
			}
			// A field with no tab, such as Photo, ends here.
			throw new ArgumentException(field);
		}

		static void Condition(FormFilter ffm, string field, string text) {
			ComboBox cmb = Get<ComboBox>(ffm, field, "cmbCondition");
			// The text must match an item exactly; otherwise FindStringExact gives -1 and the
			// combo is left with nothing selected.
			cmb.SelectedIndex = cmb.FindStringExact(text);
		}

		// the rows FMain's preview/export gets with the criteria in place of its condition tag
		static string Rows(string criteria) {
			// Empty criteria add no WHERE, so all seven names come back.
			DataTable result = CConnection.ExecuteSelectTable(string.Format("select Name from ({0})[source]{1} order by Name",
				Query, criteria == "" ? "" : " where " + criteria));
			string names = "";
			// Each name is followed by ';', giving strings such as "Echo;Foxtrot;Golf;".
			foreach (DataRow row in result.Rows) names += row[0] + ";";
			return names;
		}

		static T Field<T>(object form, string name) {
			return (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
		}

		// answers the dialog FMain opens; what fails in there closes it and is kept for the test
		Exception failure;
		/// <summary>
		/// An exception thrown inside the modal dialog is stored and the dialog is closed, so the
		/// modal loop ends and the test can assert that failure is null.
		/// </summary>
		Action<Form> Answer(Action<FormFilter> user) {
			return delegate(Form top) {
				try { user((FormFilter)top); }
				catch (Exception e) { failure = e; top.Close(); }
			};
		}

		// D9: Filter in the main window, a condition on a text, a number, a date and a yes/no column;
		// the criteria show in the filter box, apply to preview and export, are saved with the query and come back.
		[Fact]
		public void MainWindowFilterAppliesToPreviewAndExportAndIsSavedWithTheQuery() {
			// A unique temp folder keeps this run's settings file apart from any other run's.
			string dir = Path.Combine(Path.GetTempPath(), "filter-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			CMain._configurationSettingFileName = Path.Combine(dir, "db2Text.dat");
			CMain.LoadResource();
			DataRow query = CMain.MasterQuery.NewRow();
			query["name"] = "Customers";
			query["sql_query"] = Query;
			query["server_name"] = db.Server;
			query["database_name"] = "FilterTest";
			query["database_user_name"] = db.User;
			query["database_password"] = db.Password;
			CMain.MasterQuery.Rows.Add(query);
			// Saving and then reloading makes FMain read the query from the file, as it would at
			// startup.
			CMain.SaveResource();
			CMain.LoadResource();
			// The date condition matches the whole day. Tracing the seven rows: O'Nëil is excluded
			// by name, Bravo is not Active, Charlie is 25 and Delta was born in 1985. That leaves
			// Echo, Foxtrot and Golf; Golf at 23:59:30 still counts as that day.
			string description = "[Name] is not equal to O'Nëil\r\n[Age] is greater than 30\r\n" +
				"[Born] is equal to Sunday, 06 May 1990\r\n[Active] is equal to Yes/True";
			using (User user = new User())
			using (FMain main = new FMain()) {
				main.Show();
				user.Handle = Answer(delegate(FormFilter f) {
					Assert.Equal("Filter : Customers", f.Text);
					// Seven rows but a tab count of 4 over five columns: Photo has none.
					Assert.Equal(4, Tabs(f).TabCount); // Photo (varbinary) gets no tab
					Condition(f, "Name", "not equal to");
					ComboBox name = Get<ComboBox>(f, "Name", "cmbEqualTo");
					Assert.Equal(7, name.Items.Count); // distinct names from the query
					name.Text = "O'Nëil";
					Condition(f, "Age", "greater than");
					Get<C1NumericEdit>(f, "Age", "txtNumericValue").Value = 30m;
					Condition(f, "Born", "equal to");
					Get<DateTimePicker>(f, "Born", "txtDate").Value = new DateTime(1990, 5, 6);
					Condition(f, "Active", "equal to");
					// Index 0 is Yes/True, as the description line shows.
					Get<ComboBox>(f, "Active", "cmbEqualTo").SelectedIndex = 0;
					f.AcceptButton.PerformClick();
				});
				// The click opens the dialog, which the Handle set above answers.
				Field<Button>(main, "btnFilter").PerformClick();
				Assert.Null(failure);
				Assert.Equal(description, Field<TextBox>(main, "txtFilter").Text);

				DataTable shown = null;
				// The preview window is captured and closed at once so the click returns.
				user.Handle = delegate(Form p) { shown = ((FPreview)p).DataSource; p.Close(); };
				Field<MenuItem>(main, "mnuPreview").PerformClick();
				// Rows are sorted by Name and joined with ';' plus a trailing ';' to match Rows'
				// format.
				Assert.Equal("Echo;Foxtrot;Golf;", string.Join(";", Array.ConvertAll(shown.Select("", "Name"), r => r["Name"] + "")) + ";");

				// Serves as the answer to the export's save-file prompt.
				user.FileName = Path.Combine(dir, "customers.csv");
				Field<MenuItem>(main, "mnuExport").PerformClick();
				string[] lines = File.ReadAllLines(user.FileName);
				// The lines are sorted so the check does not depend on the export's row order.
				Array.Sort(lines);
				Assert.Equal(3, lines.Length);
				Assert.StartsWith("Echo", lines[0]);
				Assert.StartsWith("Foxtrot", lines[1]);
				Assert.StartsWith("Golf", lines[2]);
				// The save stores the filter with the query, which the second window below must
				// read back.
				Field<MenuItem>(main, "mnuSaveSetting").PerformClick();
			}

			CMain.LoadResource();
			using (User user = new User())
			using (FMain main = new FMain()) {
				main.Show();
				Assert.Equal(description, Field<TextBox>(main, "txtFilter").Text);
				user.Handle = Answer(delegate(FormFilter f) {
					// The tab of a column that holds a condition reads "* Name".
					Assert.Equal("* Name", Tabs(f).TabPages[0].Text);
					Assert.Equal("not equal to", Get<ComboBox>(f, "Name", "cmbCondition").Text);
					Assert.Equal("O'Nëil", Get<ComboBox>(f, "Name", "cmbEqualTo").Text);
					Assert.Equal(30m, Get<C1NumericEdit>(f, "Age", "txtNumericValue").Value);
					Assert.Equal(description, f.CriteriaDescription);
					// Cancel must leave the loaded filter unchanged, as the next assertion checks.
					f.CancelButton.PerformClick();
				});
				Field<Button>(main, "btnFilter").PerformClick();
				Assert.Null(failure);
				Assert.Equal(description, Field<TextBox>(main, "txtFilter").Text);
			}
			// Only reached when every assertion passed.
			Directory.Delete(dir, true);
		}

		[Fact]
		public void OneOfAndBetweenComeBackFromTheSavedXML() {
			// Trace: the names O'Nëil, Bravo and Echo qualify, then ages 36 to 45 drop Bravo (35).
			// Times 09:00 to 22:00 drop Echo (23:00), and No/False keeps O'Nëil (0). The result is
			// "O'Nëil;".
			FormFilter ffm = Open(null, delegate(FormFilter f) {
				Condition(f, "Name", "one of");
				foreach (string name in new string[] { "O'Nëil", "Bravo", "Echo" }) {
					Get<ComboBox>(f, "Name", "cmbEqualTo").Text = name;
					Get<Button>(f, "Name", "btnAddOneOf").PerformClick();
				}
				Condition(f, "Age", "between");
				Get<C1NumericEdit>(f, "Age", "txtNumericValue").Value = 36m;
				Get<C1NumericEdit>(f, "Age", "txtNumericValue2").Value = 45m;
				Condition(f, "Born", "between");
				// Index 2, Date Time, makes the time of day count in the between range.
				Get<ComboBox>(f, "Born", "cmbType").SelectedIndex = 2; // Date Time
				Get<DateTimePicker>(f, "Born", "txtDate").Value = new DateTime(1990, 5, 6, 9, 0, 0);
				Get<DateTimePicker>(f, "Born", "txtDate2").Value = new DateTime(1990, 5, 6, 22, 0, 0);
				Condition(f, "Active", "equal to");
				Get<ComboBox>(f, "Active", "cmbEqualTo").SelectedIndex = 1; // No/False
			});
			string description = ffm.CriteriaDescription;
			string criteria = ffm.GetCriteriaValue(false, true, "and");
			Assert.Equal("[Name] is one of (O'Nëil, Bravo, Echo)\r\n[Age] is between 36 AND 45\r\n" +
				"[Born] is between Sun, 06 May 1990 09:00:00 AND Sun, 06 May 1990 22:00:00\r\n" +
				"[Active] is equal to No/False", description);
			Assert.Equal("O'Nëil;", Rows(criteria));

			// reopening shows the saved filter and gives the same criteria
			FormFilter again = Open(ffm.SelectedValueXML, delegate(FormFilter f) {
				Assert.Equal(3, Get<ListBox>(f, "Name", "lstOneOf").Items.Count);
				Assert.Equal("Date Time", Get<ComboBox>(f, "Born", "cmbType").Text);
			});
			Assert.Equal(description, again.CriteriaDescription);
			Assert.Equal(criteria, again.GetCriteriaValue(false, true, "and"));
		}

		[Fact]
		public void NothingSetGivesNoFilter() {
			FormFilter ffm = Open(null, delegate(FormFilter f) { });
			Assert.Equal("", ffm.CriteriaDescription);
			Assert.Equal("", ffm.GetCriteriaValue(false, true, "and"));
			// a query saved without a filter keeps "" as its filter_value
			foreach (string saved in new string[] { ffm.SelectedValueXML, "" }) {
				FormFilter again = Open(saved, delegate(FormFilter f) { });
				Assert.Equal("", again.CriteriaDescription);
				Assert.Equal("", again.GetCriteriaValue(false, true, "and"));
			}
		}
	}
}
