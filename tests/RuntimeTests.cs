/*
 * Tests the RUNTIME library through its public members and, where needed, through reflection on
 * private fields and protected methods. RuntimeTests needs no database. Its helpers read fields by
 * name up the base types, raise toolbar clicks, answer modal dialogs from a timer and run steps
 * inside a modal loop. The tests then drive forms, filters, browse scripts, conversions, resources
 * and UDP. RuntimeSqlTests shares a SqlServerFixture; its constructor creates the rt_fruit
 * database with three rows and connects CConnection to it before each test, then the tests check
 * filter panels, lookup forms and a threaded browse form against real queries.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using RUNTIME;
using RUNTIME.BROWSE;
using RUNTIME.CONTROLS;
using RUNTIME.Filter;
using RUNTIME.INHERITANCE;
using RUNTIME.Network;
using Xunit;

namespace Tests {
	// R9–R14: the RUNTIME library's filtering, browse, base forms, controls, utilities and UDP.
	public class RuntimeTests {
		/// <summary>
		/// Walks from the runtime type up through each base type, because GetField does not return
		/// private fields declared on a base class. The first match wins, so a field in a subclass
		/// hides one of the same name higher up. The value is cast to T, and MissingFieldException
		/// is thrown when no type declares the name.
		/// </summary>
		internal static T Field<T>(object o, string name) {
			for(Type t = o.GetType(); t != null; t = t.BaseType) {
				FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
				if(f != null) return (T)f.GetValue(o);
			}
			throw new MissingFieldException(name);
		}

		// a click on a toolbar button, as the ToolBar raises it
		internal static void Push(ToolBar bar, ToolBarButton button) {
			// OnButtonClick is protected, so it is reached by reflection; invoking it raises
			// ButtonClick just as a real click would.
			typeof(ToolBar).GetMethod("OnButtonClick", BindingFlags.Instance | BindingFlags.NonPublic)
				.Invoke(bar, new object[] { new ToolBarButtonClickEventArgs(button) });
		}

		// answers every modal dialog (message boxes included) that opens during the action
		internal static void Answer(DialogResult result, Action action) {
			// A WinForms timer ticks only while a message loop runs, and a modal dialog's own loop
			// supplies one. Each tick sets DialogResult on every modal form, which closes it. The
			// timer is disposed when the action returns, so dialogs opened afterwards are not
			// answered.
			using(System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer()) {
				// Dialogs are answered within about 50 ms of opening.
				timer.Interval = 50;
				timer.Tick += delegate {
					// OpenForms is copied first because closing a form changes the collection
					// while it is being enumerated.
					foreach(Form f in new System.Collections.ArrayList(Application.OpenForms))
						if(f.Modal) f.DialogResult = result;
				};
				timer.Start();
				action();
			}
		}

		[Theory]
		[InlineData(typeof(AnimatedProgress))]
		[InlineData(typeof(FormBrowse))]
		[InlineData(typeof(RUNTIME.BROWSE2.CBrowse))]
		[InlineData(typeof(WGFStandartFormDetail))]
		[InlineData(typeof(WGFStandartFormRecreate))]
		[InlineData(typeof(WGFStandartFormTransactionI))]
		[InlineData(typeof(Form1))]
		[InlineData(typeof(RUNTIME.DATABASE.FORMS.fSplash))]
		public void FormsWithResourcesOpen(Type type) {
			using(Form f = (Form)Activator.CreateInstance(type)) {
				f.Show();
				Application.DoEvents();
				Assert.True(f.Visible);
				// Only ImageList fields declared on this exact type are checked (DeclaredOnly).
				// Each must hold at least one image, and its last image must have the list's
				// ImageSize.
				foreach(FieldInfo fi in type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly)) {
					if(fi.FieldType == typeof(ImageList)) {
						ImageList il = (ImageList)fi.GetValue(f);
						Assert.True(il.Images.Count > 0, fi.Name);
						Assert.Equal(il.ImageSize, il.Images[il.Images.Count - 1].Size);
					}
				}
				// The icon is checked only when the form has one.
				if(f.Icon != null) Assert.True(f.Icon.Width > 0);
			}
		}

		[System.Runtime.InteropServices.DllImport("libX11.so.6")] static extern IntPtr XOpenDisplay(IntPtr name);
		[System.Runtime.InteropServices.DllImport("libX11.so.6")] static extern IntPtr XDefaultRootWindow(IntPtr display);
		[System.Runtime.InteropServices.DllImport("libX11.so.6")] static extern IntPtr XInternAtom(IntPtr display, string name, bool onlyIfExists);
		[System.Runtime.InteropServices.DllImport("libX11.so.6")] static extern int XChangeProperty(IntPtr display, IntPtr w, IntPtr property, IntPtr type, int format, int mode, IntPtr[] data, int n);
		[System.Runtime.InteropServices.DllImport("libX11.so.6")] static extern int XCloseDisplay(IntPtr display);

		// SendKeys goes to the active window, which a window manager records on the X root window; Xvfb runs without one
		internal static void MarkActive(Form form) {
			// Does nothing on platforms other than Unix.
			if(Environment.OSVersion.Platform != PlatformID.Unix) return;
			// A null name opens the display given by DISPLAY; it is closed straight after the
			// single write.
			IntPtr d = XOpenDisplay(IntPtr.Zero);
			// Writes the form's handle, as one 32-bit item, into the root window's
			// _NET_ACTIVE_WINDOW property, as a window manager would.
			XChangeProperty(d, XDefaultRootWindow(d), XInternAtom(d, "_NET_ACTIVE_WINDOW", false), (IntPtr)33, 32, 0, new IntPtr[] { form.Handle }, 1);
			XCloseDisplay(d);
		}

		/// <summary>
		/// Exposes the protected OnKeyDown so a key goes straight to the textbox's own handler.
		/// </summary>
		class KeyBox : EVRETIATextbox { public void Key(Keys k) { OnKeyDown(new KeyEventArgs(k)); } }

		// shows the form modally (keys go through the real message loop) and runs each step on its own timer tick
		internal static void RunModal(Form form, params Action[] steps) {
			// next indexes the step for the coming tick. After the last step, the following tick
			// closes the form, which ends ShowDialog.
			int next = 0;
			// A failing step is kept here and the form is closed, so the failure is rethrown on
			// the test's own call once the modal loop ends.
			Exception error = null;
			using(System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer()) {
				// Steps run about 100 ms apart, each on its own tick.
				timer.Interval = 100;
				timer.Tick += delegate {
					try {
						// Before the first step the form is recorded as the active window, so
						// keyboard input reaches it.
						if(next == 0) MarkActive(form);
						if(next < steps.Length) steps[next++]();
						else form.Close();
					} catch(Exception x) { error = x; form.Close(); }
				};
				// The timer starts only once the form is shown, so the first step runs against a
				// visible form.
				form.Shown += delegate { timer.Start(); };
				form.ShowDialog();
			}
			// Wrapped so the original exception and its stack stay available as InnerException.
			if(error != null) throw new Exception(error.Message, error);
		}

		[Fact]
		public void TextboxEnterMovesToNextControlExceptMultiline() {
			using(Form f = new Form()) {
				KeyBox first = new KeyBox(), multi = new KeyBox();
				multi.Multiline = true;
				// In the order the controls are added, multi is the control after first.
				f.Controls.AddRange(new Control[] { first, multi, new TextBox() });
				RunModal(f,
					delegate { first.Focus(); },
					delegate { first.Key(Keys.Enter); },
					delegate { Assert.True(multi.Focused); multi.Key(Keys.Enter); },
					delegate { Assert.True(multi.Focused); },
					// the caret goes to the end of the line asked for
					delegate { multi.Text = "ab\r\ncd\r\nef"; multi.SelectionLine = 1; Assert.Equal(6, multi.SelectionStart); });
			}
		}
	
		[Fact]
		public void FilterConditionListsMatchTheirPanels() {
			// Rows.Find works because each condition table has a primary key holding the
			// condition's byte value. The string list has the text conditions but not Between, the
			// numeric list has the ranges but not StartWith, and the boolean list has two rows.
			CFilter f = new CFilter();
			Assert.NotNull(f.StringTableCondition.Rows.Find((byte)FilterCondition.StartWith));
			Assert.NotNull(f.StringTableCondition.Rows.Find((byte)FilterCondition.NotContainPhrase));
			Assert.Null(f.StringTableCondition.Rows.Find((byte)FilterCondition.Between));
			Assert.NotNull(f.NumericTableCondition.Rows.Find((byte)FilterCondition.GreaterThan));
			Assert.NotNull(f.NumericTableCondition.Rows.Find((byte)FilterCondition.NotBetween));
			Assert.Null(f.NumericTableCondition.Rows.Find((byte)FilterCondition.StartWith));
			Assert.Equal(2, f.BooleanTableCondition.Rows.Count);
		}

		[Fact]
		public void FilterBuildsCriteriaAndDescription() {
			CDataSourceFilter source = new CDataSourceFilter();
			// The full overload takes field, alias, table, table alias and type; the two-argument
			// overload below defaults to FilterString.
			source.AddFilter("qty", "Quantity", "stock", "s", FilterDataType.FilterNumeric);
			source.AddFilter("name", "item");
			FilterMapping m = source.FilterMapping[0];
			Assert.Equal(FilterDataType.FilterString, source.FilterMapping[1].DataType);
			CFilter f = new CFilter();
			// The first flag picks the field alias over the field name and the second picks the
			// table alias over the table name: true, true gives [s].[Quantity] and false, false
			// gives [stock].[qty]. The operator is padded with two spaces each side and the text
			// ends in one space.
			Assert.Equal("[s].[Quantity]  >=  5 ", f.GetValue(m, FilterCondition.GreaterOrEqualTo, true, true, 5));
			// Between takes either one value already written as 'low AND high' or two values,
			// which it joins with AND.
			Assert.Equal("[stock].[qty]  BETWEEN  1 AND 9 ", f.GetValue(m, FilterCondition.Between, false, false, "1 AND 9"));
			Assert.Equal("[stock].[qty]  NOT BETWEEN  1 AND 9 ", f.GetValue(m, FilterCondition.NotBetween, false, false, 1, 9));
			// OneOf joins its values with ", " inside parentheses after IN.
			Assert.Equal("[stock].[qty]  IN  (1, 2, 4) ", f.GetValue(m, FilterCondition.OneOf, false, false, 1, 2, 4));
			// AnyValue yields no condition at all, and so does EqualTo given no values.
			Assert.Equal("", f.GetValue(m, FilterCondition.AnyValue, true, true, 5));
			Assert.Equal("", f.GetValue(m, FilterCondition.EqualTo, true, true));
			// GetCriteria gives the readable wording used in descriptions rather than SQL.
			Assert.Equal("[Quantity] is less than 3 ", f.GetCriteria("Quantity", FilterCondition.LessThan, 3));
			Assert.Equal("[Quantity] is one of 1, 2 ", f.GetCriteria("Quantity", FilterCondition.OneOf, 1, 2));
			Assert.Equal(FilterDataType.FilterDateTime, CDataSourceFilter.ToFilterDataType(typeof(DateTime)));
			Assert.Equal(FilterDataType.FilterNumeric, CDataSourceFilter.ToFilterDataType(typeof(decimal)));
			// A byte[] column has no filter type.
			Assert.Equal(FilterDataType.FilterUnknown, CDataSourceFilter.ToFilterDataType(typeof(byte[])));
		}

		// a filter panel sits on its own tab, as the filter dialog lays them out
		internal static T OnTab<T>(Form form, T panel, FilterMapping mapping) where T : Control, IFilter {
			// The panel is placed on a TabPage so that panel.Parent is that page; its Text starts
			// as the alias and is what the boolean test reads for the '* ' mark. The mapping is
			// set before Show, and DoEvents lets the form finish loading.
			TabControl tabs = new TabControl();
			TabPage page = new TabPage(mapping.AliasFieldName);
			page.Controls.Add(panel);
			tabs.TabPages.Add(page);
			form.Controls.Add(tabs);
			panel.FilterMapping = mapping;
			form.Show();
			Application.DoEvents();
			return panel;
		}

		[Fact]
		public void BooleanPanelRestoresItsConditionAndGivesCriteria() {
			CDataSourceFilter source = new CDataSourceFilter();
			source.AddFilter("active", "Active", "stock", "s", FilterDataType.FilterBoolean);
			using(Form form = new Form()) {
				PanelFilterBoolean panel = OnTab(form, new PanelFilterBoolean(), source.FilterMapping[0]);
				// SelectedValues is the panel's DataTable. Its first cell is set to false, and a
				// copy is handed back to SetCriteriaValue, so the condition is restored from
				// separate values.
				DataTable values = (DataTable)panel.SelectedValues;
				values.Rows[0][0] = false;
				panel.SetCriteriaValue(FilterCondition.EqualTo, values.Copy());
				Assert.Equal(FilterCondition.EqualTo, panel.SelectedCondition);
				// A panel holding a condition prefixes its tab text with '* '; Reset takes the
				// mark away again.
				Assert.Equal("* Active", panel.Parent.Text);
				Assert.Equal("[Active] is equal to No/False ", panel.CriteriaDescription);
				// False is written as 0 in the SQL and as No/False in the description.
				Assert.Equal("[s].[Active]  =  0 ", panel.GetCriteriaValue(true, true));
				panel.Reset();
				Assert.Equal("Active", panel.Parent.Text);
			}
		}

		[Fact]
		public void BrowseScriptTakesMaxRowConditionsAndSort() {
			// After the script come the key columns. The repeated "id" is dropped, so Keys holds
			// id and code, and the first key becomes PrimaryKey.
			RUNTIME.BROWSE.CBrowse b = new RUNTIME.BROWSE.CBrowse("select * from item", "id", "code", "id");
			Assert.Equal(new string[] { "id", "code" }, b.Keys);
			Assert.Equal("id", b.PrimaryKey);
			// The script is wrapped as a derived table named [main].
			Assert.Equal("SELECT * FROM (select * from item) [main]", b.BrowseScriptComplete);
			// MaxRow is trimmed, so " 50 " becomes TOP 50.
			b.MaxRow = " 50 ";
			b.ConditionAdditional = "qty > 0";
			// A lone additional condition goes in parentheses after WHERE.
			Assert.Equal("SELECT TOP 50 * FROM (select * from item) [main] WHERE (qty > 0)", b.BrowseScriptComplete);
			b.ConditionFixed = "active = 1";
			b.SortBy = "name, qty DESC";
			// A value that is not a number turns MaxRow into "*", which drops TOP.
			b.MaxRow = "ten";
			Assert.Equal("*", b.MaxRow);
			// The fixed condition comes first and the additional one second, each in parentheses,
			// joined by AND, with ORDER BY last.
			Assert.Equal("SELECT * FROM (select * from item) [main] WHERE (active = 1) AND (qty > 0) ORDER BY name, qty DESC", b.BrowseScriptComplete);
			// Adding a key with true makes it the primary key.
			b.AddKey("code", true);
			Assert.Equal("code", b.PrimaryKey);
		}

		[Fact]
		public void NumericToWordsSaysIndonesian() {
			// The currency word follows the whole part, and cents follow with 'dan' and 'sen'. The
			// words for 1000, 100 and 11 take the se- prefix (seribu, seratus, sebelas), and the
			// empty hundreds group of 2010 is left out.
			Assert.Equal("satu juta dua ratus tiga puluh empat ribu lima ratus enam puluh tujuh rupiah dan delapan puluh sembilan sen",
				CRuntime.NumericToWords(1234567.89m, "rupiah"));
			Assert.Equal("seribu seratus sebelas rupiah", CRuntime.NumericToWords(1111m, "rupiah"));
			Assert.Equal("dua ribu sepuluh rupiah", CRuntime.NumericToWords(2010m, "rupiah"));
		}

		[Fact]
		public void GetFormatFillsNumberAndDate() {
			// Braced parts are filled in: a date pattern with today's date, and a zero pattern
			// with the number padded, so 42 under {0000} gives 0042.
			Assert.Equal("INV/" + DateTime.Now.ToString("yyyyMM") + "/0042", CRuntime.GetFormat("INV/{yyyyMM}/{0000}", 42));
			// {0} gives the bare number 7, and {x}, matching neither kind, comes out as x without
			// braces.
			Assert.Equal("No-7x", CRuntime.GetFormat("No-{0}{x}", 7));
		}

		[Fact]
		public void NumberBaseConversions() {
			// HexToDec accepts both letter cases.
			Assert.Equal(255, CRuntime.HexToDec("FF"));
			Assert.Equal(255, CRuntime.HexToDec("ff"));
			Assert.True(CRuntime.CObjectToBool(null));
			Assert.Equal(4096, CRuntime.HexToDec("1000"));
			Assert.Equal("FF", CRuntime.DecToHex(255));
			Assert.Equal("1000", CRuntime.DecToHex(4096));
			// 1000 is 3·256 + 14·16 + 8, giving 3E8.
			Assert.Equal("3E8", CRuntime.DecToHex(1000));
			// Big-endian over three bytes: 256 is 0x000100.
			Assert.Equal(new byte[] { 0, 1, 0 }, CRuntime.DecToBytes(256, 3));
			// The first byte is the highest: 1·65536 + 0 + 0.
			Assert.Equal(65536, CRuntime.ByteToDec(1, 0, 0));
			// 5 is 101 in binary, padded on the left to five digits.
			Assert.Equal("00101", CRuntime.DecToBin(5, 5));
			Assert.Equal(5, CRuntime.BinToDec("101"));
			Assert.True(CRuntime.IsHexa("1aF"));
			Assert.False(CRuntime.IsHexa("G1"));
		}

		[Fact]
		public void ResourceSavesAndLoads() {
			// The ApplicationData folder is created first so it exists before CResource is used.
			Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData));
			string file = Path.Combine(Path.GetTempPath(), "rt_resource_test.resx");
			// The test starts with no file: loading then fails, and saving before any entry is set
			// also fails.
			File.Delete(file);
			CResource r = new CResource(file);
			Assert.False(r.LoadFromResource());
			Assert.False(r.SaveToResource());
			r["server"] = "db1";
			r["port"] = 1433;
			// Setting a key again replaces its value, so db2 is what gets saved.
			r["server"] = "db2";
			Assert.True(r.SaveToResource());
			CResource loaded = new CResource(file);
			Assert.True(loaded.LoadFromResource());
			// A second load still succeeds and keeps the same values.
			Assert.True(loaded.LoadFromResource());
			Assert.Equal("db2", loaded["server"]);
			// The port comes back as an int, not as text.
			Assert.Equal(1433, loaded["port"]);
			// An absent key gives null rather than throwing.
			Assert.Null(loaded["missing"]);
			File.Delete(file);
		}

		[Fact]
		public void ColumnAndFieldFormatsFollowTheirType() {
			// The display format follows the type: thousands separators with two decimals for
			// decimal, none for int, date with time for DateTime, and nothing for string.
			Assert.Equal("#,##0.00", new CColumn("price", typeof(decimal)).Format);
			Assert.Equal("#,##0", new CColumn("qty", typeof(int)).Format);
			Assert.Equal("dd MMM yyyy HH:mm:ss", new CColumn("at", typeof(DateTime)).Format);
			Assert.Equal("", new CColumn("name", typeof(string)).Format);
			CField f = new CField();
			f.Name = "unit price"; f.DataTypeName = "decimal"; f.Precision = 18; f.Scale = 2;
			// Decimal shows (precision,scale).
			Assert.Equal("(18,2)", f.SizeFormated);
			// NameVariable adds @ and replaces the space with _.
			Assert.Equal("@unit_price", f.NameVariable);
			f.DataTypeName = "nvarchar"; f.Length = 50;
			// Character types show their length in parentheses.
			Assert.Equal("(50)", f.SizeFormated);
			f.DataTypeName = "int";
			Assert.Equal("", f.SizeFormated);
			// types that take no size, or max; a field with no formula set is no formula
			f.DataTypeName = "varchar"; f.Length = -1;
			// A length of -1 shows as (max).
			Assert.Equal("(max)", f.SizeFormated);
			RUNTIME.DATABASE.CProperty p = new RUNTIME.DATABASE.CProperty();
			foreach(string type in new[] { "money", "float", "text" }) {
				// CField and CProperty both give no size for money, float and text.
				f.DataTypeName = p.DataTypeName = type;
				Assert.Equal("", f.SizeFormated + p.SizeFormated);
			}
			Assert.False(f.Formula || p.Formula);
		}

		[Fact]
		public void InputBoxReturnsValueOnOkAndNothingOnCancel() {
			// cancel starts non-null so the test can see Show return null on Cancel.
			string ok = null, cancel = "x";
			// OK returns the default text unchanged.
			Answer(DialogResult.OK, delegate { ok = InputBox.Show("Name ?", "Input", "Budi"); });
			Answer(DialogResult.Cancel, delegate { cancel = InputBox.Show("Name ?", "Input", "Budi", true); });
			Assert.Equal("Budi", ok);
			Assert.Null(cancel);
			// not multiline: Enter (the accept button) confirms
			string entered = null;
			// This timer clicks the visible InputBox's AcceptButton as Enter would. Without one it
			// cancels, so the assertion fails instead of the dialog hanging.
			using(System.Windows.Forms.Timer enter = new System.Windows.Forms.Timer()) {
				enter.Interval = 50;
				enter.Tick += delegate {
					foreach(Form f in Application.OpenForms)
						if(f is InputBox && f.Visible) {
							if(f.AcceptButton != null) f.AcceptButton.PerformClick(); else f.DialogResult = DialogResult.Cancel;
							// Stops after the first InputBox, since the click may close it and
							// change OpenForms.
							break;
						}
				};
				enter.Start();
				entered = InputBox.Show("Name ?", "Input", "Budi", false);
			}
			Assert.Equal("Budi", entered);
		}

		/// <summary>
		/// Matches the exact type only, so subclasses are not counted. The result is copied to an
		/// array so callers can close the forms it holds.
		/// </summary>
		static Form[] OpenForms(Type type) {
			System.Collections.ArrayList open = new System.Collections.ArrayList();
			foreach(Form f in Application.OpenForms) if(f.GetType() == type) open.Add(f);
			return (Form[])open.ToArray(typeof(Form));
		}

		[Fact]
		public void ShowSDIFormKeepsOneInstance() {
			// A second call while a Form2 is open opens no new one.
			CRuntime.ShowSDIForm(typeof(Form2));
			CRuntime.ShowSDIForm(typeof(Form2));
			Form first = Assert.Single(OpenForms(typeof(Form2)));
			first.Close();
			// Once the first is closed, the next call makes a new instance.
			CRuntime.ShowSDIForm(typeof(Form2));
			Form again = Assert.Single(OpenForms(typeof(Form2)));
			Assert.NotSame(first, again);
			again.Close();
			// ShowSDIForm1 with a null second argument keeps one instance in the same way.
			CRuntime.ShowSDIForm1(typeof(Form2), null);
			first = Assert.Single(OpenForms(typeof(Form2)));
			first.Close();
			CRuntime.ShowSDIForm1(typeof(Form2), null);
			again = Assert.Single(OpenForms(typeof(Form2)));
			Assert.NotSame(first, again);
			again.Close();
		}

		/// <summary>
		/// Exposes Form1's protected toolbar and buttons to the test.
		/// </summary>
		class F1 : Form1 {
			public void Press(ToolBarButton b) { Push(tbrForm, b); }
			public ToolBarButton Save { get { return btnSave; } }
			public ToolBarButton Find { get { return btnFind; } }
			public ToolBarButton Delete { get { return btnDelete; } }
			public ToolBarButton Update { get { return btnUpdate; } }
			public ToolBarButton CloseButton { get { return btnClose; } }
		}

		[Fact]
		public void Form1ToolbarRunsSaveDeleteAndFind() {
			using(F1 f = new F1()) {
				string log = "";
				bool valid = false;
				f.ClearControl += delegate { log += "c"; };
				f.InputValidationForSaving += delegate { log += "v"; return valid; };
				f.AssignData += delegate { log += "a"; return true; };
				f.SaveData += delegate { log += "s"; return true; };
				f.LoadData += delegate { log += "l"; return true; };
				f.DeleteData += delegate { log += "d"; return true; };
				// browse arrives by reference; the handler reports success only when a browse
				// object was supplied.
				f.FindData += delegate(ref FormBrowse browse) { log += "f"; return browse != null; };
				f.Show();
				// Showing the form cleared the controls (c); with valid false this save stops
				// after validation (v).
				f.Press(f.Save);
				valid = true;
				// Any dialog during the save is answered No; this time validate, assign, save and
				// load all run.
				Answer(DialogResult.No, delegate { f.Press(f.Save); });
				Assert.True(f.IsEditing);
				// Delete, confirmed Yes, deletes and clears, leaves edit mode and disables Delete.
				Answer(DialogResult.Yes, delegate { f.Press(f.Delete); });
				Assert.False(f.IsEditing);
				Assert.False(f.Delete.Enabled);
				f.AllowEdit = false;
				// With AllowEdit false, Find still loads a record into edit mode but keeps Update
				// disabled.
				f.Press(f.Find);
				Assert.True(f.IsEditing);
				Assert.False(f.Update.Enabled);
				// The log reads c (show), v (failed save), vasl (save), dc (delete) and fl (find).
				Assert.Equal("cvvasldcfl", log);
				// each way of closing asks CloseFormClick
				bool cancel = true;
				// The ref flag set to true keeps the form open; both the Close button and Close()
				// call the handler, giving the two x.
				f.CloseFormClick += delegate(ref bool c) { c = cancel; log += "x"; };
				f.Press(f.CloseButton);
				Assert.True(f.Visible);
				cancel = false;
				f.Close();
				Assert.False(f.Visible);
				Assert.EndsWith("xx", log);
			}
		}

		[Fact]
		public void DetailToolbarFollowsItsMode() {
			using(WGFStandartFormDetail f = new WGFStandartFormDetail()) {
				string log = "";
				// Edit mode adds [Edit] to the caption.
				f.FormDetailMode = enmFormDetailMode.WGEEdit;
				Assert.EndsWith("[Edit]", f.Text);
				f.DataValidation += delegate(enmFormDetailMode mode) { log += mode + " "; return true; };
				f.SaveData += delegate { log += "save "; return true; };
				f.UpdateData += delegate { log += "update"; return true; };
				f.Show();
				ToolBar bar = Field<ToolBar>(f, "toolBarBrowse");
				// Of the two presses in Edit mode, the log gets one validation with mode WGEEdit
				// and one update, and no save.
				Answer(DialogResult.OK, delegate {
					Push(bar, Field<ToolBarButton>(f, "toolBarSave"));
					Push(bar, Field<ToolBarButton>(f, "toolBarUpdate"));
				});
				Assert.Equal("WGEEdit update", log);
				// the mode changed once loaded switches the toolbar
				f.FormDetailMode = enmFormDetailMode.WGENew;
				Answer(DialogResult.OK, delegate { Push(bar, Field<ToolBarButton>(f, "toolBarSave")); });
				// In New mode Save validates with WGENew and calls SaveData.
				Assert.Equal("WGEEdit updateWGENew save ", log);
				// The Close button hides the form.
				Push(bar, Field<ToolBarButton>(f, "toolBarClose"));
				Assert.False(f.Visible);
			}
		}

		internal class FR : WGFStandartFormRecreate {
			public void Press(ToolBarButton b) { Push(toolBarForm, b); }
		}

		[Fact]
		public void RecreateToolbarRaisesItsEvents() {
			using(FR f = new FR()) {
				string log = "";
				f.ClearControl += delegate { log += "c"; };
				f.FirstFocus += delegate { log += "f"; };
				f.RefreshData += delegate { log += "r"; };
				f.DataValidation += delegate { log += "v"; return false; };
				f.SaveData += delegate { log += "s"; return true; };
				f.Show();
				// New clears and sets first focus (c, f); Refresh raises RefreshData (r).
				f.Press(Field<ToolBarButton>(f, "toolBarButtonNew"));
				f.Press(Field<ToolBarButton>(f, "toolBarButtonRefresh"));
				// Validation returns false, so SaveData is not called and the form stays open.
				f.Press(Field<ToolBarButton>(f, "toolBarButtonSaveClose"));
				Assert.True(f.Visible);
				f.Press(Field<ToolBarButton>(f, "toolBarButtonClose"));
				Assert.False(f.Visible);
				// The log holds c and f from New, r from Refresh and v from the rejected
				// Save-and-close.
				Assert.Equal("cfrv", log);
			}
		}

		class FT : WGFStandartFormTransactionI {
			public void Press(ToolBarButton b) { Push(toolBarForm, b); }
			public void Key(Keys k) { OnKeyDown(new KeyEventArgs(k)); }
		}

		[Fact]
		public void TransactionSaveAsksToCreateAnother() {
			using(FT f = new FT()) {
				string log = "";
				bool saved = false;
				f.ValidateInput += delegate { log += "v"; return true; };
				f.AssignToBO += delegate { log += "a"; return true; };
				f.SaveData += delegate { log += "s"; return saved; };
				f.UpdateData += delegate { log += "u"; return true; };
				f.ClearControl += delegate { log += "c"; };
				f.Show();
				ToolBarButton save = Field<ToolBarButton>(f, "toolBarButtonSave");
				// SaveData returning false leaves the state New.
				f.Press(save);
				Assert.Equal(enmFormDetailMode.WGENew, f.TransactionState);
				saved = true;
				// After a save, answering No to another entry moves the form to Edit.
				Answer(DialogResult.No, delegate { f.Press(save); });
				Assert.Equal(enmFormDetailMode.WGEEdit, f.TransactionState);
				// Ctrl+S in Edit state goes through UpdateData instead of SaveData.
				Answer(DialogResult.OK, delegate { f.Key(Keys.Control | Keys.S); });
				f.Press(Field<ToolBarButton>(f, "toolBarButtonNew"));
				Assert.Equal(enmFormDetailMode.WGENew, f.TransactionState);
				// Answering Yes clears the controls and keeps the New state for the next entry.
				Answer(DialogResult.Yes, delegate { f.Press(save); });
				Assert.Equal(enmFormDetailMode.WGENew, f.TransactionState);
				// The log reads vas (failed save), vas (save), vau (Ctrl+S update), c (New) and
				// vasc (save, then clear).
				Assert.Equal("vasvasvaucvasc", log);
			}
		}

		[Fact]
		public void PopupStaysInsideTheWorkingArea() {
			using(FormPopup p = new FormPopup()) {
				Rectangle area = SystemInformation.WorkingArea;
				// The popup opens under the rectangle: with its top at area.Top + 10 and a height
				// of 20, its y is area.Top + 30.
				p.showPopup(new Rectangle(area.Left + 10, area.Top + 10, 50, 20));
				Assert.Equal(new Point(area.Left + 10, area.Top + 30), p.Location);
				// Near the bottom-right corner it is pulled left so its right edge meets
				// area.Right, and lifted so its bottom meets the rectangle's top at area.Bottom -
				// 20.
				p.showPopup(new Rectangle(area.Right - 10, area.Bottom - 20, 50, 20));
				Assert.Equal(new Point(area.Right - p.Width, area.Bottom - 20 - p.Height), p.Location);
			}
		}

		[Fact]
		public void LookupDialogShowsAliasesHidesFieldsAndReturnsSelection() {
			DataTable t = new DataTable();
			t.Columns.Add("code"); t.Columns.Add("name"); t.Columns.Add("cost", typeof(decimal));
			t.Rows.Add("A1", "Apple", 3m); t.Rows.Add("B2", "Banana", 2m);
			using(RUNTIME.BROWSE2.CBrowse b = new RUNTIME.BROWSE2.CBrowse()) {
				b.DataSource = t;
				b.SetAlias("name", "Item Name");
				b.SetHiddenField("cost");
				// Wraps the script as derived table [main] with TOP 1000.
				Assert.Equal("select top 1000 * from (select * from item)[main] ", b.WrapSqlDataSource("select * from item"));
				b.Show();
				Application.DoEvents();
				COMPONENT.CONTROLS.EVRETIAFlexGrid grid = Field<COMPONENT.CONTROLS.EVRETIAFlexGrid>(b, "fgBrowse");
				Assert.Equal("Item Name", grid.Cols["name"].Caption);
				Assert.False(grid.Cols["cost"].Visible);
				// This dialog's count text has a colon after "Found"; FormBrowse's has none.
				Assert.Equal("Found : 2 record(s)", Field<EVRETIALabel>(b, "lblRowCount").Text);
				// OK with no row chosen returns the first row, and the hidden cost column is still
				// in the selection.
				Field<Button>(b, "btnOK").PerformClick();
				Assert.Equal(DialogResult.OK, b.DialogResult);
				Assert.Equal("A1", b.TopSelection["code"]);
				Assert.Equal(3m, b.TopSelection["cost"]);
			}
		}

		[Fact]
		public void UdpCommandReachesListener() {
			int port = FreeUdpPort();
			CUDP server = new CUDP();
			IPEndPoint bound = null;
			string got = null;
			ManualResetEvent received = new ManualResetEvent(false);
			CUDP.OnReceivedEventHandler handler = delegate(byte[] data) { got = Encoding.ASCII.GetString(data); received.Set(); };
			// Listening calls the bound-endpoint callback before it returns, so bound can be read
			// straight away.
			server.Listening(64, port, delegate(IPEndPoint ep) { bound = ep; }, handler);
			Assert.Equal(port, bound.Port);
			new CUDP().SendCommand(bound.Address.ToString(), port, "HELLO");
			// Data arrives on another thread; the test waits up to 5 seconds for it.
			Assert.True(received.WaitOne(5000));
			Assert.Equal("HELLO", got);
			// stopped, the port is free to listen on again
			server.StopListening();
			received.Reset();
			// A null bound-endpoint callback is accepted.
			server.Listening(64, port, null, handler);
			new CUDP().SendCommand(bound.Address.ToString(), port, "AGAIN");
			Assert.True(received.WaitOne(5000));
			Assert.Equal("AGAIN", got);
			server.StopListening();
		}

		[Fact]
		public void UdpBroadcastCollectsReplies() {
			int port = FreeUdpPort();
			using(UdpClient responder = new UdpClient(new IPEndPoint(IPAddress.Any, port))) {
				Thread t = new Thread(delegate() {
					IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
					string ask = Encoding.ASCII.GetString(responder.Receive(ref from));
					// The responder waits before answering and prefixes "PONG " to what it
					// received.
					Thread.Sleep(300);
					byte[] reply = Encoding.ASCII.GetBytes("PONG " + ask);
					responder.Send(reply, reply.Length, from);
				});
				// A background thread does not keep the process alive if no request ever arrives.
				t.IsBackground = true;
				t.Start();
				string got = null;
				ManualResetEvent received = new ManualResetEvent(false);
				CUDP udp = new CUDP();
				// Each reply is handed to the callback as raw bytes.
				udp.BroadcastMessage(port, delegate(byte[] data) { got = Encoding.ASCII.GetString(data); received.Set(); }, "PING");
				Assert.True(received.WaitOne(5000));
				Assert.Equal("PONG PING", got);
				// stopping ends the reply thread
				Thread replies = Field<Thread>(udp, "_broadcastThread");
				udp.StopListening();
				Assert.True(replies.Join(5000));
			}
		}

		static int FreeUdpPort() {
			// Binding port 0 lets the system choose a free port, which is released again when the
			// client is disposed.
			using(UdpClient u = new UdpClient(0)) return ((IPEndPoint)u.Client.LocalEndPoint).Port;
		}
	}

	// R9–R11 on the SQL Server stand-in
	[Collection("SqlServer")]
	public class RuntimeSqlTests {
		/// <summary>
		/// Two names start with "Ap", and ordered by id, Apricot is the second row.
		/// </summary>
		const string Fruit = "create table fruit (id int primary key, name varchar(50), qty int)\n" +
			"insert into fruit (id, name, qty) values (1, 'Apple', 5)\n" +
			"insert into fruit (id, name, qty) values (2, 'Apricot', 2)\n" +
			"insert into fruit (id, name, qty) values (3, 'Banana', 7)\n";
		readonly SqlServerFixture db;

		/// <summary>
		/// xUnit makes a new instance for each test, so this setup runs before every test.
		/// </summary>
		public RuntimeSqlTests(SqlServerFixture db) {
			this.db = db;
			db.CreateDatabase("rt_fruit", Fruit);
			Assert.True(RUNTIME.DATABASE.CConnection.ConnectSQL(db.Server, db.User, db.Password, "rt_fruit"));
		}

		[Fact]
		public void StringPanelListsValuesAndFiltersRows() {
			CDataSourceFilter source = new CDataSourceFilter();
			source.AddFilter("name", "Fruit", "fruit", "f", FilterDataType.FilterString);
			using(Form form = new Form()) {
				PanelFilterString panel = RuntimeTests.OnTab(form, new PanelFilterString(), source.FilterMapping[0]);
				// The value list is filled from this query, giving three distinct names.
				panel.DataSource = "select distinct name from fruit";
				panel.SetCondition(FilterCondition.StartWith);
				ComboBox values = RuntimeTests.Field<ComboBox>(panel, "cmbEqualTo");
				Assert.Equal(3, values.Items.Count);
				values.Text = "Ap";
				Assert.Equal("[Fruit] is start with Ap ", panel.CriteriaDescription);
				// StartWith becomes LIKE with '%' appended. The flags false, true give the table
				// alias with the field name, matching the [f] alias in the query below, which
				// returns Apple and Apricot.
				string where = panel.GetCriteriaValue(false, true);
				Assert.Equal("[f].[name]  LIKE  'Ap%' ", where);
				Assert.Equal(2, RUNTIME.DATABASE.CConnection.ExecuteSelectTable("select * from fruit [f] where " + where).Rows.Count);
			}
		}

		[Fact]
		public void LookupFormLoadsHidesAndReturnsSelection() {
			CDataSource source = new CDataSource();
			source.SQLDataSource = "select id, name, qty from fruit order by id";
			source.HiddenFields = new string[] { "qty" };
			using(System.Data.SqlClient.SqlConnection c = new System.Data.SqlClient.SqlConnection(
				"Data Source=" + db.Server + ";Initial Catalog=rt_fruit;User ID=" + db.User + ";Password=" + db.Password)) {
				source.ActiveConnection = c;
				using(FormBrowse f = new FormBrowse()) {
					// Hidden fields come from the data source rather than from calls on the form.
					f.DataSource = source;
					f.Show();
					Application.DoEvents();
					COMPONENT.CONTROLS.EVRETIAFlexGrid grid = RuntimeTests.Field<COMPONENT.CONTROLS.EVRETIAFlexGrid>(f, "fgBrowse");
					Assert.Equal("Found 3 record(s)", RuntimeTests.Field<EVRETIALabel>(f, "lblRowCount").Text);
					Assert.False(grid.Cols["qty"].Visible);
					// Rows below the fixed header rows count from Rows.Fixed, so Fixed + 1 is the
					// second data row, Apricot.
					grid.Select(grid.Rows.Fixed + 1, 0, true);
					RuntimeTests.Field<Button>(f, "btnOK").PerformClick();
					Assert.Equal("Apricot", f.TopSelection["name"]);
				}
			}
		}

		[Fact]
		public void LookupDialogRunsItsScriptWithMaxRows() {
			using(RUNTIME.BROWSE2.CBrowse b = new RUNTIME.BROWSE2.CBrowse()) {
				b.DataSourceType = RUNTIME.BROWSE2.CBrowse.DataSourceTypeEnum.FromSQLScript;
				b.DataSourceScript = "select id, name, qty from fruit";
				b.SetAlias("name", "Fruit");
				b.SetHiddenField("qty");
				b.Show();
				Application.DoEvents();
				COMPONENT.CONTROLS.EVRETIAFlexGrid grid = RuntimeTests.Field<COMPONENT.CONTROLS.EVRETIAFlexGrid>(b, "fgBrowse");
				EVRETIALabel count = RuntimeTests.Field<EVRETIALabel>(b, "lblRowCount");
				Assert.Equal("Found : 3 record(s)", count.Text);
				// Lowering the row limit to 2 and pressing Refresh runs the script again with that
				// limit.
				RuntimeTests.Field<C1.Win.C1Input.C1NumericEdit>(b, "txtNumRow").Value = 2;
				RuntimeTests.Push(RuntimeTests.Field<ToolBar>(b, "tbrForm"), RuntimeTests.Field<ToolBarButton>(b, "btnRefresh"));
				Assert.Equal("Found : 2 record(s)", count.Text);
				Assert.Equal("Fruit", grid.Cols["name"].Caption);
				Assert.False(grid.Cols["qty"].Visible);
				grid.Select(grid.Rows.Fixed + 1, 0, true);
				RuntimeTests.Field<Button>(b, "btnOK").PerformClick();
				Assert.Equal("Apricot", b.TopSelection["name"]);
			}
		}

		/// <summary>
		/// LoadData records the thread it runs on and NewData counts its calls; Grid exposes the
		/// protected FlexGridBrowse.
		/// </summary>
		class Browse : WGFStandartFormBrowse {
			public int News;
			public Thread LoadThread;
			protected override bool LoadData() { LoadThread = Thread.CurrentThread; return true; }
			protected override void NewData() { News++; }
			public COMPONENT.CONTROLS.EVRETIAFlexGrid Grid { get { return FlexGridBrowse; } }
		}

		// the loading thread runs the query; the grid is filled on the form's own thread
		static void Loaded(Browse f) {
			// The timer only ticks while messages are pumped, so the loop pumps every 50 ms, at
			// most 200 times (about 10 seconds), until timerCheckingThread is stopped.
			for(int i = 0; i < 200 && RuntimeTests.Field<System.Windows.Forms.Timer>(f, "timerCheckingThread").Enabled; i++) { Application.DoEvents(); Thread.Sleep(50); }
		}

		[Fact]
		public void BrowseFormLoadsThroughItsBrowserOnAThread() {
			using(Browse f = new Browse()) {
				RUNTIME.BROWSE.CBrowse browser = new RUNTIME.BROWSE.CBrowse("select name, qty from fruit");
				f.Browser = browser;
				// The row limit chosen before Show ends up in the browser's MaxRow.
				RuntimeTests.Field<ComboBox>(f, "cmbMaxRow").Text = "2";
				f.Show();
				// the loader waiting (here for the form's thread) is still loading
				Thread loader = RuntimeTests.Field<Thread>(f, "_thread");
				// Waits up to about 10 seconds for the loader thread to block.
				for(int i = 0; i < 200 && (loader.ThreadState & ThreadState.WaitSleepJoin) == 0; i++) Thread.Sleep(50);
				// One tick called by hand while the loader is alive sets the status text to
				// "Proses...".
				typeof(WGFStandartFormBrowse).GetMethod("timerCheckingThread_Tick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(f, new object[] { null, EventArgs.Empty });
				Assert.Equal("Proses...", RuntimeTests.Field<StatusBar>(f, "statusBarBrowse").Text);
				Loaded(f);
				Assert.False(loader.IsAlive);
				// LoadData ran on the test's own thread, which owns the form, not on the loader.
				Assert.Same(Thread.CurrentThread, f.LoadThread);
				Assert.Equal("2", browser.MaxRow);
				// Subtracting the fixed header rows leaves the data rows.
				Assert.Equal(2, f.Grid.Rows.Count - f.Grid.Rows.Fixed);
				Assert.Equal("Data yang ditampilkan sebanyak : 2 baris.", RuntimeTests.Field<StatusBar>(f, "statusBarBrowse").Text);
				// The New button calls NewData once.
				RuntimeTests.Push(RuntimeTests.Field<ToolBar>(f, "toolBarBrowse"), RuntimeTests.Field<ToolBarButton>(f, "toolBarNew"));
				Assert.Equal(1, f.News);
			}
			// a failing query is told, and the form stays
			using(Browse f = new Browse()) {
				f.Browser = new RUNTIME.BROWSE.CBrowse("select name from nosuchtable");
				Assert.NotNull(Dialogs.Message(() => { f.Show(); Loaded(f); Application.DoEvents(); }));
				// After a failing query the form is still visible and the checking timer has
				// stopped.
				Assert.True(f.Visible && !RuntimeTests.Field<System.Windows.Forms.Timer>(f, "timerCheckingThread").Enabled);
			}
		}
	}
}
