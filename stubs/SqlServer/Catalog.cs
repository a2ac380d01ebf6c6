// Stand-in for Microsoft SQL Server: the system tables (sysobjects, syscolumns, systypes, sysindexkeys, syscomments,
// master..sysdatabases) and built-in functions the project's code reads, made from SQLite's own schema.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.Data.Sqlite;
using SQLitePCL;

namespace SqlServer
{
	static class Catalog
	{
		static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
		const int ObjectBase = 1000000;

		static readonly HashSet<string> SystemTables = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
		{ "sysobjects", "syscolumns", "systypes", "sysindexkeys", "syscomments", "sysdatabases" };

		public static bool IsSystemTable(string name) { return SystemTables.Contains(name); }

		// name, xtype, length, prec, scale of SQL Server's types
		static readonly object[][] Types =
		{
			new object[] { "bit", 104, 1, 1, 0 }, new object[] { "tinyint", 48, 1, 3, 0 }, new object[] { "smallint", 52, 2, 5, 0 },
			new object[] { "int", 56, 4, 10, 0 }, new object[] { "bigint", 127, 8, 19, 0 }, new object[] { "real", 59, 4, 24, 0 },
			new object[] { "float", 62, 8, 53, 0 }, new object[] { "money", 60, 8, 19, 4 }, new object[] { "smallmoney", 122, 4, 10, 4 },
			new object[] { "decimal", 106, 9, 18, 0 }, new object[] { "numeric", 108, 9, 18, 0 }, new object[] { "datetime", 61, 8, 23, 3 },
			new object[] { "smalldatetime", 58, 4, 16, 0 }, new object[] { "date", 40, 3, 10, 0 }, new object[] { "time", 41, 5, 16, 7 },
			new object[] { "datetime2", 42, 8, 27, 7 }, new object[] { "char", 175, 1, 1, 0 }, new object[] { "varchar", 167, 1, 1, 0 },
			new object[] { "nchar", 239, 2, 1, 0 }, new object[] { "nvarchar", 231, 2, 1, 0 }, new object[] { "text", 35, 16, 0, 0 },
			new object[] { "ntext", 99, 16, 0, 0 }, new object[] { "uniqueidentifier", 36, 16, 0, 0 }, new object[] { "binary", 173, 1, 1, 0 },
			new object[] { "varbinary", 165, 1, 1, 0 }, new object[] { "image", 34, 16, 0, 0 }, new object[] { "xml", 241, -1, 0, 0 },
		};

		/// <summary>xtype, length, prec, scale of a declared column type as syscolumns shows them.</summary>
		public static int[] TypeInfo(string decl)
		{
			string b; int[] a;
			SplitType(decl, out b, out a);
			if (b == "integer") b = "int";
			if (b == "sysname") return new[] { 231, 256, 128, 0 };
			object[] t = Types.FirstOrDefault(x => (string)x[0] == b);
			bool unknown = t == null;
			if (unknown) { b = "nvarchar"; t = Types.First(x => (string)x[0] == b); }
			int xtype = (int)t[1], len = (int)t[2], prec = (int)t[3], scale = (int)t[4];
			if (b == "decimal" || b == "numeric")
			{
				prec = a.Length > 0 ? a[0] : 18; scale = a.Length > 1 ? a[1] : 0;
				len = prec <= 9 ? 5 : prec <= 19 ? 9 : prec <= 28 ? 13 : 17;
			}
			else if (b.EndsWith("char") || b.EndsWith("binary"))
			{
				int n = a.Length > 0 ? a[0] : unknown ? 4000 : 1;
				prec = n;
				len = n < 0 ? -1 : b.StartsWith("n") ? 2 * n : n;
			}
			return new[] { xtype, len, prec, scale };
		}

		static void SplitType(string decl, out string b, out int[] args)
		{
			decl = (decl ?? "").Trim().ToLowerInvariant();
			int p = decl.IndexOf('(');
			b = (p < 0 ? decl : decl.Substring(0, p)).Trim().Trim('[', ']');
			args = p < 0 ? new int[0] : decl.Substring(p + 1).TrimEnd(')', ' ').Split(',')
				.Select(x => { int v; return int.TryParse(x.Trim(), NumberStyles.Integer, Inv, out v) ? v : -1; }).ToArray();
		}

		/// <summary>The wire type of a result column: from its declared type, or for an expression from its values.</summary>
		public static Col ColumnFor(string name, string decl, List<object[]> rows, int i)
		{
			Col c = new Col { Name = name.Contains('(') ? "" : name };
			string b; int[] a;
			SplitType(decl, out b, out a);
			IEnumerable<object> vals = rows.Select(r => r[i]).Where(v => v != null);
			if (b == "")
			{
				if (vals.All(v => v is long)) b = "int";
				else if (vals.All(v => v is long || v is double)) b = "float";
				else if (vals.All(v => v is byte[])) b = "varbinary";
				else if (vals.All(v => v is string && Sql.Canonical.IsMatch((string)v))) b = "datetime";
				else b = "nvarchar";
			}
			switch (b)
			{
				case "int": case "integer": case "bigint": case "smallint": case "tinyint": case "mediumint":
					{
						c.Type = 0x26;
						c.Size = b == "bigint" ? 8 : b == "smallint" ? 2 : b == "tinyint" ? 1 : 4;
						foreach (object v in vals)
							if (v is long)
							{
								long l = (long)v;
								if (l < int.MinValue || l > int.MaxValue) c.Size = 8;
								else if (c.Size < 4 && (l < short.MinValue || l > short.MaxValue || (c.Size == 1 && (l < 0 || l > 255)))) c.Size = 4;
							}
						break;
					}
				case "bit": case "boolean": c.Type = 0x68; c.Size = 1; break;
				case "float": case "real": case "double": c.Type = 0x6D; c.Size = 8; break;
				case "money": case "smallmoney": c.Type = 0x6E; c.Size = 8; break;
				case "decimal": case "numeric":
					c.Type = 0x6A; c.Size = 17;
					c.Precision = (byte)(a.Length > 0 && a[0] > 0 ? Math.Min(a[0], 38) : 18);
					c.Scale = (byte)(a.Length > 1 && a[1] >= 0 ? Math.Min(a[1], c.Precision) : 0);
					break;
				case "datetime": case "smalldatetime": case "date": case "datetime2": c.Type = 0x6F; c.Size = 8; break;
				case "binary": case "varbinary": case "image": case "blob":
					c.Type = 0xA5;
					c.Size = vals.Any(v => v is byte[] && ((byte[])v).Length > 8000) ? 0xFFFF : 8000;
					break;
				default:
					c.Type = 0xE7;
					c.Size = vals.Any(v => v is string && ((string)v).Length > 4000) ? 0xFFFF : 8000;
					break;
			}
			return c;
		}

		/// <summary>Sets up a freshly opened database file: catalog tables, system tables, built-in functions.</summary>
		public static void Attach(Session s, SqliteConnection conn)
		{
			s.Exec("PRAGMA busy_timeout = 15000");
			s.Exec("CREATE TABLE IF NOT EXISTS main.__tsql_objects (id INTEGER PRIMARY KEY, name TEXT COLLATE NOCASE UNIQUE, xtype TEXT COLLATE NOCASE, text TEXT)");
			s.Exec("CREATE TABLE IF NOT EXISTS main.__tsql_identity (tbl TEXT COLLATE NOCASE, col TEXT COLLATE NOCASE, type TEXT, seed INTEGER, incr INTEGER, PRIMARY KEY (tbl, col))");
			s.Exec("CREATE TEMP TABLE sysobjects (name TEXT COLLATE NOCASE, id INTEGER, xtype TEXT COLLATE NOCASE, type TEXT COLLATE NOCASE, uid INTEGER, status INTEGER, parent_obj INTEGER, crdate datetime, category INTEGER)");
			s.Exec("CREATE TEMP TABLE syscolumns (name TEXT COLLATE NOCASE, id INTEGER, colid INTEGER, xtype INTEGER, xusertype INTEGER, length INTEGER, prec INTEGER, scale INTEGER, status INTEGER, isnullable INTEGER, iscomputed INTEGER, colstat INTEGER, cdefault INTEGER)");
			s.Exec("CREATE TEMP TABLE systypes (name TEXT COLLATE NOCASE, xtype INTEGER, xusertype INTEGER, length INTEGER, prec INTEGER, scale INTEGER)");
			s.Exec("CREATE TEMP TABLE sysindexkeys (id INTEGER, indid INTEGER, colid INTEGER, keyno INTEGER)");
			s.Exec("CREATE TEMP TABLE syscomments (id INTEGER, number INTEGER, colid INTEGER, text TEXT)");
			s.Exec("CREATE TEMP TABLE sysdatabases (name TEXT COLLATE NOCASE, dbid INTEGER, filename TEXT, crdate datetime)");
			foreach (object[] t in Types) s.Exec("INSERT INTO temp.systypes VALUES (@p0, @p1, @p1, @p2, @p3, @p4)", t[0], (long)(int)t[1], (long)(int)t[2], (long)(int)t[3], (long)(int)t[4]);
			s.Exec("INSERT INTO temp.systypes VALUES ('sysname', 231, 256, 256, 128, 0)");

			sqlite3 h = s.Handle;
			conn.CreateFunction("getdate", () => Sql.FormatDate(DateTime.Now));
			conn.CreateFunction("getutcdate", () => Sql.FormatDate(DateTime.UtcNow));
			conn.CreateFunction("scope_identity", () => raw.sqlite3_last_insert_rowid(h));
			conn.CreateFunction("newid", () => Guid.NewGuid().ToString().ToUpperInvariant());
			conn.CreateFunction("db_name", () => s.Db);
			conn.CreateFunction("db_id", (object n) => Str(n) == null ? (object)1L : s.Srv.DatabaseId(Str(n)));
			conn.CreateFunction("user_name", () => "dbo");
			conn.CreateFunction("suser_sname", () => s.Srv.Login);
			conn.CreateFunction("host_name", () => Environment.MachineName);
			conn.CreateFunction("len", (object v) => Str(v) == null ? null : (object)(long)Str(v).TrimEnd(' ').Length);
			// Counts two bytes per character for every string and measures numbers by their text,
			// unlike SQL Server's DATALENGTH, which gives one byte per varchar character and 4 for
			// an int.
			conn.CreateFunction("datalength", (object v) => v is byte[] ? (object)(long)((byte[])v).Length : Str(v) == null ? null : (object)(long)(2 * Str(v).Length));
			// Always ignores case and takes no start position, where SQL Server's CHARINDEX
			// follows the collation and accepts a third argument.
			conn.CreateFunction("charindex", (object a, object b) => Str(a) == null || Str(b) == null ? null : (object)(long)(Str(b).IndexOf(Str(a), StringComparison.OrdinalIgnoreCase) + 1));
			// A negative length gives an empty string, where SQL Server's LEFT and RIGHT raise an
			// error.
			conn.CreateFunction("left", (object a, long n) => Str(a) == null ? null : Str(a).Substring(0, (int)Math.Min(Math.Max(n, 0), Str(a).Length)));
			conn.CreateFunction("right", (object a, long n) => Str(a) == null ? null : Str(a).Substring(Str(a).Length - (int)Math.Min(Math.Max(n, 0), Str(a).Length)));
			// A FormatException while reading the date gives NULL, where SQL Server's YEAR, MONTH
			// and DAY raise a conversion error.
			conn.CreateFunction("year", (object d) => DatePart(d, x => x.Year));
			conn.CreateFunction("month", (object d) => DatePart(d, x => x.Month));
			conn.CreateFunction("day", (object d) => DatePart(d, x => x.Day));
			conn.CreateFunction("__convert", (string type, object v) => Convert(type, v));
			// The style is ignored, where SQL Server's CONVERT uses it to pick date and number
			// formats.
			conn.CreateFunction("__convert", (string type, object v, object style) => Convert(type, v));
			conn.CreateFunction("object_id", (object n) => ObjectId(s, Str(n)));
			// The type is ignored, where SQL Server's OBJECT_ID returns NULL for an object of
			// another type.
			conn.CreateFunction("object_id", (object n, object type) => ObjectId(s, Str(n)));
			conn.CreateFunction("object_name", (object id) => Objects(s).Where(o => o.Id == Long(id)).Select(o => o.Name).FirstOrDefault());
			conn.CreateFunction("objectproperty", (object id, object prop) => ObjectProperty(s, Long(id), Str(prop)));
			conn.CreateFunction("columnproperty", (object id, object col, object prop) => ColumnProperty(s, Long(id), Str(col), Str(prop)));
			conn.CreateFunction("ident_seed", (object t) => IdentityOf(s, Str(t), "seed"));
			conn.CreateFunction("ident_incr", (object t) => IdentityOf(s, Str(t), "incr"));
			conn.CreateFunction("ident_current", (object t) => s.Query("SELECT seq FROM main.sqlite_sequence WHERE name = @p0 COLLATE NOCASE", Bare(Str(t))).Select(r => r[0]).FirstOrDefault());
		}

		static string Str(object v) { return v == null || v is DBNull ? null : System.Convert.ToString(v, Inv); }
		static long Long(object v) { return v == null || v is DBNull ? 0 : System.Convert.ToInt64(v, Inv); }

		static object DatePart(object d, Func<DateTime, int> part)
		{
			if (d == null || d is DBNull) return null;
			try { return (long)part(Sql.ParseDate(d)); } catch (FormatException) { return null; }
		}

		// CONVERT(type, value): the value in the kind SQLite keeps for that type
		static object Convert(string type, object v)
		{
			if (v == null || v is DBNull) return null;
			string b; int[] a;
			SplitType(type, out b, out a);
			if (b.Contains("char") || b.Contains("text") || b == "sysname")
			{
				string r = v is double ? ((double)v).ToString("R", Inv) : Str(v);
				// Without a length nothing is cut and char(n) is not padded, where SQL Server's
				// CONVERT cuts to 30 characters by default and pads char to its length.
				return a.Length > 0 && a[0] > 0 && r.Length > a[0] ? r.Substring(0, a[0]) : r;
			}
			// Convert.ToInt64 rounds a double (2.7 gives 3) and bit keeps any number, where SQL
			// Server truncates 2.7 to 2 and turns a nonzero bit into 1.
			if (b.Contains("int") || b == "bit") return v is string ? (object)long.Parse(((string)v).Trim(), Inv) : System.Convert.ToInt64(v, Inv);
			// Precision and scale are ignored and the result is a double, where SQL Server keeps
			// an exact value rounded to the declared scale.
			if (b == "float" || b == "real" || b == "decimal" || b == "numeric" || b.Contains("money"))
				return v is string ? double.Parse((string)v, Inv) : System.Convert.ToDouble(v, Inv);
			if (b.Contains("date")) return Sql.FormatDate(Sql.ParseDate(v));
			return v;
		}

		static string Bare(string name)
		{
			if (name == null) return null;
			string n = name.Contains('.') ? name.Substring(name.LastIndexOf('.') + 1) : name;
			return n.Trim().TrimStart('[').TrimEnd(']');
		}

		public class Obj { public string Name, XType; public long Id; }

		/// <summary>Tables and views (SQLite's schema) and procedures and functions (kept by this stand-in), with their ids.</summary>
		public static List<Obj> Objects(Session s)
		{
			List<Obj> r = new List<Obj>();
			foreach (object[] row in s.Query("SELECT name, rowid, type FROM main.sqlite_master WHERE type IN ('table','view') AND name NOT LIKE 'sqlite\\_%' ESCAPE '\\' AND name NOT LIKE '\\_\\_tsql%' ESCAPE '\\'"))
				r.Add(new Obj { Name = (string)row[0], Id = (long)row[1], XType = (string)row[2] == "table" ? "U" : "V" });
			foreach (object[] row in s.Query("SELECT name, id, xtype FROM main.__tsql_objects"))
				r.Add(new Obj { Name = (string)row[0], Id = (long)row[1] + ObjectBase, XType = (string)row[2] });
			return r;
		}

		static object ObjectId(Session s, string name)
		{
			string n = Bare(name);
			// Temporary table names always give NULL, even written as tempdb..#name, where SQL
			// Server returns their id.
			if (n == null || n.StartsWith("#")) return null;
			Obj o = Objects(s).FirstOrDefault(x => x.Name.Equals(n, StringComparison.OrdinalIgnoreCase));
			return o == null ? null : (object)o.Id;
		}

		static object ObjectProperty(Session s, long id, string prop)
		{
			Obj o = Objects(s).FirstOrDefault(x => x.Id == id);
			if (o == null || prop == null) return null;
			string x = o.XType.Trim().ToUpperInvariant();
			switch (prop.ToLowerInvariant())
			{
				case "isprocedure": return x == "P" ? 1L : 0L;
				case "isusertable": case "istable": return x == "U" ? 1L : 0L;
				case "isview": return x == "V" ? 1L : 0L;
				case "isscalarfunction": return x == "FN" ? 1L : 0L;
				case "istablefunction": return x == "TF" || x == "IF" ? 1L : 0L;
				case "isinlinefunction": return x == "IF" ? 1L : 0L;
				case "istrigger": return x == "TR" ? 1L : 0L;
				default: return null;
			}
		}

		static object ColumnProperty(Session s, long id, string col, string prop)
		{
			Obj o = Objects(s).FirstOrDefault(x => x.Id == id);
			if (o == null || col == null || prop == null) return null;
			switch (prop.ToLowerInvariant())
			{
				case "isidentity":
					return s.Query("SELECT 1 FROM main.__tsql_identity WHERE tbl = @p0 AND col = @p1", o.Name, col).Count > 0 ? 1L : 0L;
				case "allowsnull":
					return s.Query("SELECT 1 FROM pragma_table_info(@p0) WHERE name = @p1 COLLATE NOCASE AND \"notnull\" = 0 AND pk = 0", o.Name, col).Count > 0 ? 1L : 0L;
				default: return null;
			}
		}

		static object IdentityOf(Session s, string table, string what)
		{
			return s.Query("SELECT " + what + " FROM main.__tsql_identity WHERE tbl = @p0", Bare(table)).Select(r => r[0]).FirstOrDefault();
		}

		public static void SetIdentity(Session s, string table, Sql.Identity id)
		{
			s.Exec("INSERT OR REPLACE INTO main.__tsql_identity VALUES (@p0, @p1, @p2, @p3, @p4)", table, id.Column, id.Type, id.Seed, id.Incr);
			if (id.Seed != 1 && s.Query("SELECT 1 FROM main.sqlite_master WHERE name = 'sqlite_sequence'").Count > 0)
			{
				s.Exec("DELETE FROM main.sqlite_sequence WHERE name = @p0", table);
				s.Exec("INSERT INTO main.sqlite_sequence (name, seq) VALUES (@p0, @p1)", table, id.Seed - 1);
			}
		}

		/// <summary>Fills the system tables from the current database before a statement reads them.</summary>
		public static void Refresh(Session s, bool databases)
		{
			if (databases)
			{
				s.Exec("DELETE FROM temp.sysdatabases");
				foreach (string db in s.Srv.Databases()) s.Exec("INSERT INTO temp.sysdatabases VALUES (@p0, @p1, @p2, '2000-01-01 00:00:00')", db, s.Srv.DatabaseId(db), s.Srv.PathOf(db));
				return;
			}
			foreach (string t in new[] { "sysobjects", "syscolumns", "sysindexkeys", "syscomments" }) s.Exec("DELETE FROM temp." + t);
			foreach (Obj o in Objects(s))
			{
				// Every object gets the same fixed status and creation date, where SQL Server's
				// sysobjects keeps each object's own.
				s.Exec("INSERT INTO temp.sysobjects VALUES (@p0, @p1, @p2, @p2, 1, 1, 0, '2000-01-01 00:00:00', 0)", o.Name, o.Id, o.XType);
				if (o.Id >= ObjectBase)
				{
					s.Exec("INSERT INTO temp.syscomments SELECT @p0, 1, 1, text FROM main.__tsql_objects WHERE id = @p1", o.Id, o.Id - ObjectBase);
					continue;
				}
				foreach (object[] c in s.Query("SELECT p.cid, p.name, COALESCE(i.type, p.type), p.\"notnull\", p.dflt_value, p.pk, i.col FROM pragma_table_info(@p0) p LEFT JOIN main.__tsql_identity i ON i.tbl = @p0 AND i.col = p.name", o.Name))
				{
					long colid = (long)c[0] + 1;
					int[] ti = TypeInfo((string)c[2]);
					long cdefault = c[4] == null ? 0 : -(o.Id * 1000 + colid);
					s.Exec("INSERT INTO temp.syscolumns VALUES (@p0, @p1, @p2, @p3, @p3, @p4, @p5, @p6, @p7, @p8, 0, 0, @p9)",
						c[1], o.Id, colid, (long)ti[0], (long)ti[1], (long)ti[2], (long)ti[3], c[6] != null ? 128L : 0L,
						(long)c[3] == 1 || (long)c[5] > 0 ? 0L : 1L, cdefault);
					if ((long)c[5] > 0) s.Exec("INSERT INTO temp.sysindexkeys VALUES (@p0, 1, @p1, @p2)", o.Id, colid, c[5]);
					if (c[4] != null)
					{
						string d = (string)c[4];
						s.Exec("INSERT INTO temp.syscomments VALUES (@p0, 0, 1, @p1)", cdefault, d.StartsWith("(") ? d : "(" + d + ")");
					}
				}
			}
		}

		/// <summary>CREATE/ALTER PROCEDURE, FUNCTION, TRIGGER (kept as text, procedures run when called) and ALTER VIEW.</summary>
		public static void Define(Session s, List<Tok> t, int w, bool replace)
		{
			string what = t[w].Text.ToUpperInvariant();
			int i = w + 1;
			string name = t[i].Name;
			while (i + 2 < t.Count && t[i + 1].IsP(".")) { i += 2; name = t[i].Name; }
			if (what == "VIEW")
			{
				s.Exec("DROP VIEW IF EXISTS main.[" + name + "]");
				List<Tok> v = Sql.Translate(t, s);
				v[0] = new Tok(K.Word, "CREATE", "");
				if (w == 3) v.RemoveRange(1, 2);
				s.Exec(Sql.Join(v));
				return;
			}
			bool exists = s.Query("SELECT 1 FROM main.__tsql_objects WHERE name = @p0", name).Count > 0;
			if (exists && !replace) throw new TsqlError(2714, "There is already an object named '" + name + "' in the database.");
			if (!exists && replace && t[0].Is("ALTER")) throw new TsqlError(208, "Invalid object name '" + name + "'.");
			string xtype = what.StartsWith("PROC") ? "P" : what == "TRIGGER" ? "TR" : t.Any(x => x.Is("TABLE")) ? (t.Any(x => x.Is("BEGIN")) ? "TF" : "IF") : "FN";
			List<Tok> text = new List<Tok>(t);
			text[0] = new Tok(K.Word, "CREATE", "");
			if (w == 3) text.RemoveRange(1, 2);
			s.Exec("INSERT OR REPLACE INTO main.__tsql_objects (id, name, xtype, text) VALUES ((SELECT id FROM main.__tsql_objects WHERE name = @p0), @p0, @p1, @p2)", name, xtype, Sql.Join(text));
		}

		public static void Drop(Session s, string name)
		{
			if (s.Query("SELECT 1 FROM main.__tsql_objects WHERE name = @p0", name).Count == 0)
				throw new TsqlError(3701, "Cannot drop the procedure '" + name + "', because it does not exist or you do not have permission.", 11);
			s.Exec("DELETE FROM main.__tsql_objects WHERE name = @p0", name);
		}

		public static string ProcText(Session s, string name)
		{
			return s.Query("SELECT text FROM main.__tsql_objects WHERE name = @p0 AND xtype = 'P'", Bare(name)).Select(r => (string)r[0]).FirstOrDefault();
		}
	}
}
