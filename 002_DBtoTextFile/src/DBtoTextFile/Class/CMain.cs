/*
 * Starts a WinForms program and keeps its configuration (a list of queries with their parameter
 * and field settings) in one static DataSet, saved as XML with embedded schema under the user's
 * application data folder. Main reads the /admin switch, applies the theme, loads the
 * configuration and runs FMain. The table properties all read the shared _resource, so
 * LoadResource must run before any of them is used. LoadResource always ends with PatchTables,
 * which adds whatever table, column, key or relation is missing. SaveResource commits pending
 * edits and writes the whole set back to the same file.
 */
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;

using RUNTIME;

namespace db2Text.Class {
	/// <summary>
	/// Awal program dan konfigurasi (daftar query beserta settingnya) yang disimpan dalam satu DataSet.
	/// </summary>
	public class CMain {
		/// <summary>
		/// Resolves to the DBtoTextFile folder under the roaming application data folder;
		/// SaveResource creates that folder when it does not exist yet.
		/// </summary>
		public static string _configurationSettingFileName = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "DBtoTextFile"), "db2Text.dat");
		/// <summary>
		/// Used as keys in DataSet.Relations; PatchTables adds each relation under this name only
		/// if no relation of that name exists.
		/// </summary>
		public static string _relationsQuery2Parameter = "Query2Parameter";
		public static string _relationsQuery2Fields = "Query2Fields";

		/// <summary>
		/// Null until LoadResource runs, so IsAdmin is the only property usable before it.
		/// </summary>
		private static DataSet _resource;
		private static bool _isAdmin = false;

		public CMain() {
		}

		[STAThread]
		static void Main(string[] args) {
			foreach (string arg in args) {
				// Compared after ToLower, so "/ADMIN" also works, and the switch may appear
				// anywhere among the arguments.
				if (arg.ToLower() == "/admin") { _isAdmin = true; }
			}

			CRuntime.ApplyXPTheme();
			LoadResource();
			Application.Run(new FMain());
		}

		public static bool IsAdmin {
			get { return _isAdmin; }
		}

		public static DataTable MasterQuery {
			get { return _resource.Tables["MasterQuery"]; }
		}

		public static DataTable QueryParameters {
			get { return _resource.Tables["QueryParameters"]; }
		}

		public static DataTable QueryFields {
			get { return _resource.Tables["QueryFields"]; }
		}

		public static void LoadResource() {
			_resource = new DataSet("Configuration");
			if (File.Exists(_configurationSettingFileName)) {
				// ReadSchema restores column types, keys and relations saved by WriteSchema; when
				// the file is missing the set stays empty and PatchTables builds every table from
				// scratch.
				_resource.ReadXml(_configurationSettingFileName, XmlReadMode.ReadSchema);
			}
			PatchTables();
		}

		public static void SaveResource() {
			string folder = Path.GetDirectoryName(_configurationSettingFileName);
			// The empty-string check keeps CreateDirectory from being called when the path has no
			// folder part.
			if (folder != "" && !Directory.Exists(folder)) { Directory.CreateDirectory(folder); }

			// Commits pending edits first, so deleted rows are dropped and row states reset in
			// memory as well as in the written file.
			_resource.AcceptChanges();
			_resource.WriteXml(_configurationSettingFileName, XmlWriteMode.WriteSchema);
		}

		// Melengkapi konfigurasi (mis. hasil import dari versi lama) : tabel, kolom, key dan relasi yang belum ada.
		public static void PatchTables() {
			// Columns are given as name/type pairs, which PatchTable reads two at a time.
			DataTable master = PatchTable("MasterQuery", "row_id", typeof(long), "name", typeof(string), "sql_query", typeof(string),
				"server_name", typeof(string), "database_name", typeof(string), "database_user_name", typeof(string),
				"database_password", typeof(string), "dsn_name", typeof(string), "odbc_connection", typeof(bool),
				"filter_description", typeof(string), "filter_value", typeof(string), "filter_query", typeof(string));
			DataTable parameters = PatchTable("QueryParameters", "query_row_id", typeof(long), "delimiter", typeof(string),
				"first_row_is_header", typeof(bool), "fixed_column_width", typeof(bool));
			DataTable fields = PatchTable("QueryFields", "query_row_id", typeof(long), "field_name", typeof(string),
				"column_order", typeof(int), "data_order", typeof(string), "column_width", typeof(int), "format", typeof(string));

			DataColumn rowID = master.Columns["row_id"];
			// Runs only when the loaded schema does not already mark row_id as auto-increment. The
			// seed continues after the largest existing id and null ids are skipped: ids 3 and 7
			// give seed 8, and an empty table gives seed 1.
			if (!rowID.AutoIncrement) {
				long maxID = 0;
				foreach (DataRow row in master.Rows) {
					if (row["row_id"] != DBNull.Value && (long)row["row_id"] > maxID) { maxID = (long)row["row_id"]; }
				}
				rowID.AutoIncrementSeed = maxID + 1;
				rowID.AutoIncrementStep = 1;
				rowID.AutoIncrement = true;
			}
			// Sets the key only when none exists, so a key read from the saved schema is kept.
			if (master.PrimaryKey.Length == 0) {
				master.PrimaryKey = new DataColumn[] { rowID };
			}

			// Adding a relation this way also adds a foreign key constraint, so each query_row_id
			// in the child tables must match an existing row_id.
			if (!_resource.Relations.Contains(_relationsQuery2Parameter)) {
				_resource.Relations.Add(_relationsQuery2Parameter, rowID, parameters.Columns["query_row_id"]);
			}
			if (!_resource.Relations.Contains(_relationsQuery2Fields)) {
				_resource.Relations.Add(_relationsQuery2Fields, rowID, fields.Columns["query_row_id"]);
			}
		}

		/// <summary>
		/// Each existing column is kept as it is, even if its type differs from the requested one;
		/// only absent columns are added.
		/// </summary>
		private static DataTable PatchTable(string tableName, params object[] columns) {
			if (!_resource.Tables.Contains(tableName)) { _resource.Tables.Add(tableName); }

			DataTable table = _resource.Tables[tableName];
			for (int i = 0; i < columns.Length; i += 2) {
				if (!table.Columns.Contains((string)columns[i])) {
					table.Columns.Add((string)columns[i], (Type)columns[i + 1]);
				}
			}
			return table;
		}
	}
}
