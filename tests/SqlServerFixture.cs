/*
 * Starts a local SQL Server-compatible process from the stubs/SqlServer build once per xUnit
 * collection and gives the tests its address and sa login. The constructor launches it on port 0,
 * reads the chosen port from its first output line, and writes an ODBC driver list into the same
 * temporary folder. CreateDatabase loads T-SQL scripts over SqlClient, and Dsn adds ODBC data
 * source entries for the same port. Dispose kills the process and deletes the folder.
 */
using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests {
	/// <summary>Starts the SQL Server stand-in (stubs/SqlServer) on a free port of 127.0.0.1 with a temporary data folder.</summary>
	public class SqlServerFixture : IDisposable {
		public string Server { get; private set; }
		public string User { get { return "sa"; } }
		public string Password { get { return "Stand-in#1"; } }
		readonly Process _process;
		readonly string _folder;
		/// <summary>
		/// The port is kept so that Dsn can write it into ODBC entries.
		/// </summary>
		int _port;

		public SqlServerFixture() {
			_folder = Path.Combine(Path.GetTempPath(), "sqlstandin-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(_folder);
			string dir = AppDomain.CurrentDomain.BaseDirectory;
			while (dir != null && !Directory.Exists(Path.Combine(dir, "stubs", "SqlServer"))) dir = Path.GetDirectoryName(dir);
			// When several builds exist, the SqlServer.dll written most recently is used.
			string dll = Directory.GetFiles(Path.Combine(dir, "stubs", "SqlServer", "bin"), "SqlServer.dll", SearchOption.AllDirectories)
				.OrderByDescending(File.GetLastWriteTimeUtc).First();
			// The dotnet host named by DOTNET_HOST_PATH is used when that variable is set, and
			// dotnet from PATH otherwise; port 0 in the arguments lets the process choose a free
			// port.
			ProcessStartInfo psi = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet",
				string.Format("\"{0}\" 0 {1} \"{2}\" \"{3}\"", dll, User, Password, Path.Combine(_folder, "data")));
			psi.UseShellExecute = false;
			psi.RedirectStandardOutput = true;
			_process = Process.Start(psi);
			// the stand-in names its port once it accepts connections
			var line = _process.StandardOutput.ReadLineAsync();
			// Waits up to 60 seconds for the first line; a null result means the process closed
			// its output without printing one.
			if (!line.Wait(60000) || line.Result == null) throw new InvalidOperationException("SQL Server stand-in did not start");
			_port = int.Parse(Regex.Match(line.Result, @"127\.0\.0\.1,(\d+)").Groups[1].Value);
			Server = "127.0.0.1," + _port;
			// ODBC: unixODBC reads our own DSN file and driver list, FreeTDS's driver as Debian's tdsodbc installs it
			string driver = Directory.GetDirectories("/usr/lib").Select(d => Path.Combine(d, "odbc", "libtdsodbc.so")).FirstOrDefault(File.Exists);
			File.WriteAllText(Path.Combine(_folder, "odbcinst.ini"), "[FreeTDS]\nDriver = " + driver + "\n");
			// These variables make unixODBC read its data source and driver files from the
			// temporary folder.
			Environment.SetEnvironmentVariable("ODBCINI", Path.Combine(_folder, "odbc.ini"));
			Environment.SetEnvironmentVariable("ODBCSYSINI", _folder);
		}

		/// <summary>Creates (or replaces) a database from a T-SQL script, batches split at GO lines.</summary>
		public void CreateDatabase(string name, string sqlScript) {
			SqlConnectionStringBuilder b = new SqlConnectionStringBuilder();
			// Pooling is off so each connection really closes; a pooled session left on a database
			// would block dropping it on the next call.
			b.DataSource = Server; b.UserID = User; b.Password = Password; b.Pooling = false;
			using (SqlConnection c = new SqlConnection(b.ConnectionString)) {
				c.Open();
				new SqlCommand(string.Format("IF DB_ID('{0}') IS NOT NULL DROP DATABASE [{0}]\r\nCREATE DATABASE [{0}]", name), c).ExecuteNonQuery();
				c.ChangeDatabase(name);
				// Multiline makes ^ and $ match at each line, so only lines holding nothing but
				// GO, in any case, split batches; empty batches are skipped.
				foreach (string batch in Regex.Split(sqlScript, @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
					if (batch.Trim() != "") new SqlCommand(batch, c).ExecuteNonQuery();
			}
		}

		/// <summary>A DSN (FreeTDS over unixODBC) reaching <paramref name="database"/> on the stand-in, as CConnection.ConnectODBC takes it: "name;UID=..;PWD=..".</summary>
		public string Dsn(string database) {
			string name = database + "dsn", ini = Path.Combine(_folder, "odbc.ini");
			// A section is appended only if it is missing, so repeated calls for "sales" add the
			// [salesdsn] entry once.
			if (!File.Exists(ini) || !File.ReadAllText(ini).Contains("[" + name + "]"))
				File.AppendAllText(ini, string.Format("[{0}]\nDriver = FreeTDS\nServer = 127.0.0.1\nPort = {1}\nTDS_Version = 7.4\nDatabase = {2}\n\n", name, _port, database));
			Environment.SetEnvironmentVariable("ODBCINI", ini);
			return name + ";UID=" + User + ";PWD=" + Password;
		}

		public void Dispose() {
			// InvalidOperationException is ignored so that a process which has already gone does
			// not stop the folder cleanup.
			try { if (!_process.HasExited) _process.Kill(); _process.WaitForExit(5000); } catch (InvalidOperationException) { }
			try { Directory.Delete(_folder, true); } catch (IOException) { }
		}
	}

	/// <summary>
	/// Classes marked [Collection("SqlServer")] share one fixture instance, and xUnit runs them one
	/// after another rather than in parallel.
	/// </summary>
	[CollectionDefinition("SqlServer")]
	public class SqlServerCollection : ICollectionFixture<SqlServerFixture> { }
}
