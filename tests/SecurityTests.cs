/*
 * Tests for saved connection settings, the server and database dialogs, and user login. The first
 * class needs no server: it checks that settings round-trip through CSecurity encryption and that
 * each dialog names the first empty field in a fixed order. The second class runs against
 * databases that the shared SqlServerFixture builds from Users.sql. CConnection settings are
 * static and shared by all tests, so every test that saves them clears them again, in a finally
 * block or in Dispose. Dialogs.Click and Dialogs.Message return the message a step raised, or null
 * when it raised none, and the assertions compare that value.
 */
using System;
using System.Data;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using RUNTIME;
using RUNTIME.DATABASE;
using RUNTIME.DATABASE.FORMS;
using RUNTIME.INHERITANCE;
using RUNTIME.SECURITY;
using Xunit;

namespace Tests {
	// R1: connection settings kept encrypted; the server and database dialogs refuse empty fields.
	public class SecurityTests {
		[Fact]
		public void ConnectionSettingsAreSavedEncryptedAndLoadBack() {
			// The server name includes a backslash instance part, so the round trip also shows
			// that the separator comes back unchanged after encryption and loading.
			CConnection.ServerName = "srv\\SQL2005"; CConnection.UserName = "sa"; CConnection.Password = "Rahasia!"; CConnection.DatabaseName = "sales";
			try {
				Assert.True(CConnection.SaveDatabaseInformations());
				string saved = "" + CRuntime.GetSetting("Connection", "Password");
				// The stored password must differ from the plain text and must decrypt back to it,
				// so GetSetting returns the encrypted form.
				Assert.NotEqual("Rahasia!", saved);
				Assert.Equal("Rahasia!", CSecurity.Decrypt(saved));
				// All four fields are cleared before loading, so the comparison below proves the
				// values came from the saved settings and not from leftover static state.
				CConnection.ServerName = CConnection.UserName = CConnection.Password = CConnection.DatabaseName = "";
				Assert.True(CConnection.LoadDatabaseInformations());
				// Joining the four fields with "|" lets one assertion show every field when it
				// fails.
				Assert.Equal("srv\\SQL2005|sa|Rahasia!|sales", CConnection.ServerName + "|" + CConnection.UserName + "|" + CConnection.Password + "|" + CConnection.DatabaseName);
			} finally {
				// empty settings are skipped on load, so the other tests see none
				CConnection.ServerName = CConnection.UserName = CConnection.Password = CConnection.DatabaseName = "";
				CConnection.SaveDatabaseInformations();
			}
			// Decrypt turns both an empty and a null input into an empty string.
			Assert.Equal("", CSecurity.Decrypt(""));
			Assert.Equal("", CSecurity.Decrypt(null));
		}

		[Fact]
		public void ServerDialogRefusesEmptyFields() {
			using (fServerInfo f = new fServerInfo()) {
				f.Show();
				// Each click reports only the first empty field, in the order server name, user
				// name, password, so filling the fields one at a time brings up each message in
				// turn.
				Assert.Equal(CMessages.MSG_SERVER_NAME_EMPTY, Dialogs.Click(f, "btnOK"));
				f.ServerName = "srv";
				Assert.Equal(CMessages.MSG_SERVER_USERNAME_EMPTY, Dialogs.Click(f, "btnOK"));
				f.UserName = "sa";
				Assert.Equal(CMessages.MSG_SERVER_PASSWORD_EMPTY, Dialogs.Click(f, "btnOK"));
				// A refused click leaves DialogResult at None, so the form stays open; only the
				// click with all three fields filled raises no message and sets OK.
				Assert.Equal(DialogResult.None, f.DialogResult);
				f.Password = "pw";
				Assert.Null(Dialogs.Click(f, "btnOK"));
				Assert.Equal(DialogResult.OK, f.DialogResult);
			}
		}

		[Fact]
		public void DatabaseDialogListsDatabasesLocksServerAndRefusesEmptyFields() {
			// A one-table DataSet with a column called name and two rows gives the dialog its
			// database list; the combo box count of 2 below comes from these rows.
			DataSet lists = new DataSet();
			lists.Tables.Add().Columns.Add("name");
			lists.Tables[0].Rows.Add("master");
			lists.Tables[0].Rows.Add("sales");
			using (fDatabaseInfo f = new fDatabaseInfo()) {
				// the order CConnection.ShowDatabaseInformations uses
				f.ServerName = "srv"; f.UserName = "sa"; f.DatabaseName = "sales";
				f.DatabaseLists = lists;
				// Locking the server information disables the server name text box, as the Enabled
				// check below confirms.
				f.LockServerInformations(true);
				f.Show();
				// The database name set before the list arrived is still selected after Show.
				Assert.Equal("sales", f.DatabaseName);
				Assert.Equal(2, ((ComboBox)Dialogs.Field(f, "evretiaComboDatabaseName")).Items.Count);
				Assert.False(((Control)Dialogs.Field(f, "evretiaTextboxServerName")).Enabled);
				// Server, user and database are filled, so password is the first empty field
				// reported.
				Assert.Equal(CMessages.MSG_SERVER_PASSWORD_EMPTY, Dialogs.Click(f, "btnOK"));
				f.Password = "pw"; f.DatabaseName = "";
				Assert.Equal(CMessages.MSG_DATABASE_NAME_EMPTY, Dialogs.Click(f, "btnOK"));
				// The ServerName property is still validated while its text box is disabled.
				f.ServerName = "";
				Assert.Equal(CMessages.MSG_SERVER_NAME_EMPTY, Dialogs.Click(f, "btnOK"));
				Assert.Equal(DialogResult.None, f.DialogResult);
				f.ServerName = "srv"; f.DatabaseName = "master";
				Assert.Null(Dialogs.Click(f, "btnOK"));
				Assert.Equal(DialogResult.OK, f.DialogResult);
			}
		}
	}

	// R2, R3: login against the users table that SECURITY/Users.sql creates, on the SQL Server stand-in.
	[Collection("SqlServer")]
	public class SecurityLoginTests : IDisposable {
		/// <summary>
		/// One fixture serves the whole "SqlServer" collection, so each test creates its own
		/// database name to stay apart from the others.
		/// </summary>
		readonly SqlServerFixture db;
		public SecurityLoginTests(SqlServerFixture db) { this.db = db; }

		// InitApplication starts from the saved connection settings: save these, clear them after.
		public void Dispose() {
			CConnection.ServerName = CConnection.UserName = CConnection.Password = CConnection.DatabaseName = "";
			CConnection.SaveDatabaseInformations();
		}

		// Every step that may show a message runs under Dialogs.Message, so a message fails the test instead of waiting for a click.
		void UseUsersDatabase(string name) {
			string dir = AppDomain.CurrentDomain.BaseDirectory;
			while (!Directory.Exists(Path.Combine(dir, "003_RUNTIME"))) dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
			db.CreateDatabase(name, File.ReadAllText(Path.Combine(dir, "003_RUNTIME/src/SECURITY/Users.sql")));
			CConnection.ServerName = db.Server; CConnection.UserName = db.User; CConnection.Password = db.Password; CConnection.DatabaseName = name;
			// The && chain runs save, connect and use-database in that order and stops at the
			// first failure, which fails the assertion.
			Assert.Null(Dialogs.Message(() => Assert.True(CConnection.SaveDatabaseInformations() && CConnection.Connect2Server() && CConnection.UseDatabase(name))));
		}

		static bool IsOnline(string user) {
			// Rows[0] expects the user row to exist; the flag tells whether a login is currently
			// open for that user.
			DataTable t = CConnection.ExecuteWithParameter("SELECT [IsOnline] FROM [Users] WHERE [UserName] = '" + user + "'").Tables[0];
			return Convert.ToBoolean(t.Rows[0][0]);
		}

		static bool Granted(string user, string password) {
			bool granted = false;
			// A granted login is logged out again at once, so the user is not left online for
			// later checks.
			Assert.Null(Dialogs.Message(() => { CUser u = new CUser(user, password); granted = u.IsGranted(); if (granted) u.LogOut(); }));
			return granted;
		}

		[Fact]
		public void SplashRefusesWrongPasswordAndLetsAdminIn() {
			UseUsersDatabase("sec_splash");
			using (fSplash f = new fSplash()) {
				Assert.Null(Dialogs.Message(f.Show));
				((Control)Dialogs.Field(f, "evretiaTextboxUserName")).Text = "admin";
				((Control)Dialogs.Field(f, "evretiaPassword")).Text = "Admin";
				// The password check is case-sensitive: "Admin" is refused, DialogResult becomes
				// Retry so the window stays open for another try, and the user is not marked
				// online.
				Assert.Equal(CMessages.MSG_LOGIN_NOT_GRANTED, Dialogs.Click(f, "btnOK"));
				Assert.Equal(DialogResult.Retry, f.DialogResult);
				Assert.False(IsOnline("admin"));
				((Control)Dialogs.Field(f, "evretiaPassword")).Text = "admin";
				Assert.Null(Dialogs.Click(f, "btnOK"));
				Assert.Equal(DialogResult.OK, f.DialogResult);
			}
			// After a successful login, CConnection.UserLogin holds the signed-in user.
			Assert.Equal("admin", CConnection.UserLogin.Name);
			Assert.True(IsOnline("admin"));
		}

		// R1: a login given to Connect2Server or Connect2Database is used over the saved one
		[Fact]
		public void GivenLoginIsUsedOverTheSavedOne() {
			UseUsersDatabase("sec_given");
			CConnection.Password = "wrong";
			// A wrong password is saved first, so success can only come from the credentials
			// passed to the calls.
			Assert.True(CConnection.SaveServerInformations());
			bool server = false, database = false;
			RuntimeTests.Answer(DialogResult.Cancel, delegate {
				server = CConnection.Connect2Server(false, db.Server, db.User, db.Password);
				database = CConnection.Connect2Database(db.Server, db.User, db.Password, "sec_given");
			});
			Assert.True(server && database);
		}

		[Fact]
		public void OnlineUserIsWarnedAndLetInUnknownUserRefusedLogOutMarksOffline() {
			UseUsersDatabase("sec_login");
			CUser first = new CUser("admin", "admin");
			Assert.Null(Dialogs.Message(() => Assert.True(first.IsGranted())));
			// A second login for a user who is already online is still granted, but it shows
			// MSG_ALREADY_ONLINE.
			Assert.Equal(CMessages.MSG_ALREADY_ONLINE, Dialogs.Message(() => Assert.True(new CUser("admin", "admin").IsGranted())));
			Assert.False(Granted("nobody", "admin"));
			// LogOut on the first login clears the online flag even though a second login also
			// ran.
			first.LogOut();
			Assert.False(IsOnline("admin"));
		}

		// R2: with saved settings InitApplication goes straight to the login window; the main window shows the
		// user and the connection, and closing it asks first (answering Yes ends the application, and the test host).
		[Fact]
		public void ShellLogsInShowsConnectionAndAsksBeforeClosing() {
			UseUsersDatabase("sec_shell");
			// The timer ticks on the UI message loop while InitApplication runs. It finds the
			// visible login window, fills it in and clicks OK, and it stops itself first so it
			// acts only once.
			Timer login = new Timer();
			login.Interval = 50;
			login.Tick += delegate {
				foreach (Form f in Application.OpenForms)
					if (f is fSplash && f.Visible) {
						login.Stop();
						((Control)Dialogs.Field(f, "evretiaTextboxUserName")).Text = "admin";
						((Control)Dialogs.Field(f, "evretiaPassword")).Text = "admin";
						// BeginInvoke queues the click on the form's message loop instead of
						// running it inside the tick handler.
						f.BeginInvoke((Action)(() => ((Button)Dialogs.Field(f, "btnOK")).PerformClick()));
						break;
					}
			};
			login.Start();
			Assert.Null(Dialogs.Message(() => Assert.True(WGFStandartFormMain.InitApplication(true, null))));
			Assert.True(IsOnline("admin"));
			WGFStandartFormMain main = new WGFStandartFormMain();
			main.Show();
			Assert.Equal("admin", ((StatusBarPanel)Dialogs.Field(main, "stbUser")).Text);
			Assert.Equal(@"\\" + db.Server + @"\sec_shell", ((StatusBarPanel)Dialogs.Field(main, "stbConnectionInfo")).Text);
			main.ConfirmOnExit = true;
			string question = string.Format(CMessages.MSG_MAIN_CLOSING, Application.ProductName);
			// Answering No leaves the window visible and the user still online.
			Assert.Equal(question, Dialogs.Message(main.Close, DialogResult.No));
			Assert.True(main.Visible && IsOnline("admin"));
			// Yes: the handler runs once (a second run, as Mono's Application.Exit would raise it, cancels here), logs out and closes
			int runs = 0;
			main.ApplicationExit += delegate(ref bool cancel) { cancel = ++runs > 1; };
			Assert.Equal(question, Dialogs.Message(main.Close, DialogResult.Yes));
			Assert.Equal(1, runs);
			Assert.False(IsOnline("admin"));
			Assert.True(main.IsDisposed);
			Application.DoEvents();	// takes the quit message Application.Exit posts, which would end the next test's dialog
		}

		[Fact]
		public void UserManagementAddsChangesPasswordAndDeletes() {
			UseUsersDatabase("sec_users");
			using (fUserManagement f = new fUserManagement()) {
				Assert.Null(Dialogs.Message(f.Show));
				ListBox users = (ListBox)Dialogs.Field(f, "lstUser");
				Control name = (Control)Dialogs.Field(f, "evretiaTextboxUserName"), password = (Control)Dialogs.Field(f, "evretiaPassword");
				// Users.sql seeds only the admin user, so the list starts with exactly that one
				// entry.
				Assert.Equal("admin", users.Items.Count == 1 ? users.Items[0] : null);
				// Add checks the user name before the password, and each empty field gets its own
				// message.
				Assert.Equal(CMessages.MSG_USERNAME_EMPTY, Dialogs.Click(f, "btnAdd"));
				name.Text = "budi";
				Assert.Equal(CMessages.MSG_PASSWORD_EMPTY, Dialogs.Click(f, "btnAdd"));
				password.Text = "satu";
				Assert.Null(Dialogs.Click(f, "btnAdd"));
				Assert.Equal(2, users.Items.Count);
				Assert.True(Granted("budi", "satu"));
				password.Text = "dua";
				// Changing the password uses the user name still in the text box, budi, so the old
				// password stops working and the new one works.
				Assert.Null(Dialogs.Click(f, "btnChangePassword"));
				Assert.False(Granted("budi", "satu"));
				Assert.True(Granted("budi", "dua"));
				// Delete asks for confirmation; answering No keeps both users, and Yes removes
				// budi and its login.
				Assert.Equal(CMessages.GetMessageDeleteConfirmation("budi"), Dialogs.Click(f, "btnDelete", DialogResult.No));
				Assert.Equal(2, users.Items.Count);
				Assert.Equal(CMessages.GetMessageDeleteConfirmation("budi"), Dialogs.Click(f, "btnDelete", DialogResult.Yes));
				Assert.Single(users.Items);
				Assert.False(Granted("budi", "dua"));
			}
		}
	}
}
