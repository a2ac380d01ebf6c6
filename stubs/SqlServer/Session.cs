// Stand-in for Microsoft SQL Server: one client connection; runs T-SQL batches, RPC calls and transactions
// on the SQLite file of the current database.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Microsoft.Data.Sqlite;
using SQLitePCL;

namespace SqlServer
{
	/// <summary>
	/// Runs each batch by lexing it into statements, parsing BEGIN/END, IF and WHILE into a small
	/// tree, and handing each translated statement to SQLite on the session's own connection.
	/// Transactions, variables, procedures and prepared RPC calls are all kept in this class, and
	/// every reply goes into the session's TokenWriter.
	/// </summary>
	class Frame
	{
		public Dictionary<string, object> Vars = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
		public bool InProc;
		public int? Return;
	}

	class Session : IDisposable
	{
		public readonly Server Srv;
		public string Db = "", LoginDb = "";
		public int Spid, TranCount;
		public long RowCount;
		public TokenWriter W = new TokenWriter();
		SqliteConnection _conn;
		sqlite3 _h;
		bool _noCount, _fmtOnly;
		long _tranSeq;
		readonly List<string[]> _prepared = new List<string[]>();
		readonly HashSet<string> _attached = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
		static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
		// SQLSTANDIN_TRACE=1 writes each statement handed to SQLite to stderr, =<file> appends it to that file
		static readonly string Trace = Environment.GetEnvironmentVariable("SQLSTANDIN_TRACE");

		public Session(Server srv, int spid) { Srv = srv; Spid = spid; }

		public void Dispose() { if (_conn != null) _conn.Dispose(); _conn = null; }

		byte[] TranDesc { get { return BitConverter.GetBytes(_tranSeq); } }

		#region databases
		/// <summary>Makes <paramref name="name"/> the current database (error 911 when there is none of that name).</summary>
		public void Use(string name)
		{
			string path = Srv.PathOf(name);
			if (path == null || !File.Exists(path))
				throw new TsqlError(911, "Database '" + name + "' does not exist. Make sure that the name is entered correctly.");
			// Changing database rolls back an open transaction here, whereas in SQL Server USE
			// leaves the transaction open.
			if (TranCount > 0) RollbackAll();
			Dispose();
			_attached.Clear();
			_conn = new SqliteConnection("Data Source=" + path + ";Pooling=False");
			_conn.Open();
			_h = _conn.Handle;
			Db = Path.GetFileNameWithoutExtension(path);
			Catalog.Attach(this, _conn);
		}

		/// <summary>The schema to read <c>db..table</c> from: null for the current database.</summary>
		public string SchemaFor(string db, string table)
		{
			if (db.Equals(Db, StringComparison.OrdinalIgnoreCase)) return null;
			if (db.Equals("tempdb", StringComparison.OrdinalIgnoreCase)) return "temp";
			if (db.Equals("master", StringComparison.OrdinalIgnoreCase) && Catalog.IsSystemTable(table)) return "temp";
			string path = Srv.PathOf(db);
			if (path == null || !File.Exists(path))
				throw new TsqlError(911, "Database '" + db + "' does not exist. Make sure that the name is entered correctly.");
			if (_attached.Add(db)) Exec("ATTACH DATABASE '" + path.Replace("'", "''") + "' AS [" + db + "]");
			return db;
		}

		/// <summary>Runs SQLite text with no result (catalog upkeep).</summary>
		public void Exec(string sql, params object[] args)
		{
			Frame f = new Frame();
			for (int i = 0; i < args.Length; i++) f.Vars["@p" + i] = args[i];
			List<Col> cols; List<object[]> rows;
			Run(sql, f, out cols, out rows);
		}

		public List<object[]> Query(string sql, params object[] args)
		{
			Frame f = new Frame();
			for (int i = 0; i < args.Length; i++) f.Vars["@p" + i] = args[i];
			List<Col> cols; List<object[]> rows;
			Run(sql, f, out cols, out rows);
			return rows;
		}

		public sqlite3 Handle { get { return _h; } }
		#endregion

		#region transactions
		public void Begin()
		{
			if (TranCount++ > 0) return;
			Exec("BEGIN");
			_tranSeq++;
			W.EnvChangeBin(8, TranDesc, new byte[0]);
		}

		public void Commit()
		{
			if (TranCount == 0) throw new TsqlError(3902, "The COMMIT TRANSACTION request has no corresponding BEGIN TRANSACTION.");
			if (--TranCount > 0) return;
			Exec("COMMIT");
			W.EnvChangeBin(9, new byte[0], TranDesc);
		}

		public void RollbackAll()
		{
			if (TranCount == 0) throw new TsqlError(3903, "The ROLLBACK TRANSACTION request has no corresponding BEGIN TRANSACTION.");
			TranCount = 0;
			Exec("ROLLBACK");
			W.EnvChangeBin(10, new byte[0], TranDesc);
		}

		/// <summary>Transaction manager request: begin, commit or roll back, optionally beginning the next one.</summary>
		public void TransactionRequest(TdsReader r)
		{
			int type = r.UShort();
			try
			{
				// The isolation level byte of a begin request is read and ignored, though SQL
				// Server applies it; a save request (type 9) is accepted and does nothing.
				if (type == 5) { r.Byte(); r.BVarChar(); Begin(); }
				else if (type == 7 || type == 8)
				{
					r.BVarChar();
					int flags = r.End ? 0 : r.Byte();
					if (type == 7) { TranCount = Math.Min(TranCount, 1); Commit(); } else RollbackAll();
					if ((flags & 1) != 0) Begin();
				}
				else if (type != 9) throw new TsqlError(8009, "Transaction request " + type + " is not supported.");
				W.Done(0xFD, 0, 0, 0);
			}
			catch (TsqlError e) { Error(e); W.Done(0xFD, TokenWriter.DoneError, 0, 0); }
		}

		/// <summary>A pooled connection taken again (sp_reset_connection): back to the login's database, open transaction rolled back.</summary>
		public void Reset(bool keepTran)
		{
			if (TranCount > 0 && !keepTran) { TranCount = 0; Exec("ROLLBACK"); }
			// Only NOCOUNT and FMTONLY go back to their defaults; SQL Server's reset also restores
			// the other SET options.
			_noCount = false; _fmtOnly = false;
			if (TranCount == 0) Use(LoginDb);
		}
		#endregion

		#region requests
		public void Batch(string sql)
		{
			Frame f = new Frame();
			RunBatch(sql, f, 0xFD);
			W.Done(0xFD, 0, 0, 0);
		}

		public void Rpc(TdsReader r)
		{
			while (!r.End)
			{
				int nl = r.UShort();
				string name;
				if (nl == 0xFFFF)
				{
					int id = r.UShort();
					name = id == 10 ? "sp_executesql" : id == 11 ? "sp_prepare" : id == 12 ? "sp_execute" : id == 13 ? "sp_prepexec" : id == 15 ? "sp_unprepare" : "#" + id;
				}
				else name = r.Unicode(nl);
				r.UShort();
				List<KeyValuePair<string, object>> ps = new List<KeyValuePair<string, object>>();
				bool ok = true;
				try
				{
					while (!r.End)
					{
						byte b = r.Byte();
						if (b == 0x80 || b == 0xFF || b == 0xFE) break;
						r.Pos--;
						string pn = r.BVarChar();
						r.Byte();
						ps.Add(new KeyValuePair<string, object>(pn, r.TypedValue()));
					}
					int ret = 0, handle = -1;
					string sql = null, decl = null;
					int first = 2;
					switch (name.ToLowerInvariant())
					{
						case "sp_executesql": sql = ps.Count > 0 ? ps[0].Value as string ?? "" : ""; decl = ps.Count > 1 ? ps[1].Value as string : null; break;
						// prepared statements (FreeTDS): the handle goes back in an output parameter
						case "sp_prepare": case "sp_prepexec":
							_prepared.Add(new[] { ps[2].Value as string ?? "", ps[1].Value as string });
							handle = _prepared.Count;
							if (!name.EndsWith("prepare")) { sql = _prepared[handle - 1][0]; decl = _prepared[handle - 1][1]; first = 3; }
							break;
						case "sp_execute":
							{ string[] pr = _prepared[(int)Convert.ToInt64(ps[0].Value, Inv) - 1]; sql = pr[0]; decl = pr[1]; first = 1; break; }
						case "sp_unprepare":
							break;
						default:
							{ int? rv; ok = CallProc(name, ps, out rv); ret = rv ?? 0; break; }
					}
					if (sql != null)
					{
						Frame f = new Frame { InProc = true };
						// unnamed values take their names, in order, from the declaration (@P1 int, @P2 ...)
						List<string> names = Sql.Lex(decl ?? "").Where(x => x.Kind == K.Var).Select(x => x.Text).ToList();
						int k = 0;
						foreach (var p in ps.Skip(first)) { f.Vars[p.Key != "" ? p.Key : k < names.Count ? names[k] : "@P" + (k + 1)] = p.Value; k++; }
						ok = RunBatch(sql, f, 0xFF);
					}
					if (ok) W.ReturnStatus(ret);
					// Only the prepare handle comes back as an output parameter; values a
					// procedure gives its OUTPUT parameters are not returned, unlike SQL Server.
					if (handle > 0) W.ReturnValue(ps[0].Key, handle);
				}
				catch (TsqlError e) { Error(e); ok = false; }
				W.Done(0xFE, (ok ? 0 : TokenWriter.DoneError) | (r.End ? 0 : TokenWriter.DoneMore), 0, 0);
			}
		}
		#endregion

		#region statements
		abstract class Node { }
		class Stmt : Node { public List<Tok> T; }
		class Block : Node { public List<Node> Body = new List<Node>(); }
		class If : Node { public List<Tok> Cond; public Node Then, Else; public bool Loop; }

		static Node Parse(List<List<Tok>> s, ref int i)
		{
			List<Tok> t = s[i++];
			if (t[0].Is("BEGIN") && (t.Count == 1 || !(t[1].Is("TRAN") || t[1].Is("TRANSACTION"))))
			{
				Block b = new Block();
				if (t.Count > 1) { int j = 0; b.Body.Add(Parse(new List<List<Tok>> { t.Skip(1).ToList() }, ref j)); }
				while (i < s.Count && !s[i][0].Is("END")) b.Body.Add(Parse(s, ref i));
				i++;
				return b;
			}
			if (t[0].Is("IF") || t[0].Is("WHILE"))
			{
				If n = new If { Cond = t.Skip(1).ToList(), Loop = t[0].Is("WHILE") };
				n.Then = i < s.Count ? Parse(s, ref i) : new Block();
				if (!n.Loop && i < s.Count && s[i][0].Is("ELSE"))
				{
					if (s[i].Count > 1) { s[i] = s[i].Skip(1).ToList(); n.Else = Parse(s, ref i); }
					else { i++; n.Else = i < s.Count ? Parse(s, ref i) : null; }
				}
				return n;
			}
			return new Stmt { T = t };
		}

		/// <summary>Runs a T-SQL batch; false when it stopped on an error (already written).</summary>
		bool RunBatch(string sql, Frame f, byte doneToken)
		{
			try
			{
				List<List<Tok>> stmts = Sql.Split(Sql.Lex(sql));
				int i = 0;
				while (i < stmts.Count) if (!Exec(Parse(stmts, ref i), f, doneToken)) break;
				return true;
			}
			catch (TsqlError e)
			{
				Error(e);
				W.Done(doneToken, TokenWriter.DoneError | TokenWriter.DoneMore, 0, 0);
				return false;
			}
		}

		public TsqlError LastError;

		public void Error(TsqlError e)
		{
			LastError = e;
			W.Message(true, e.Number, e.State, e.Class, e.Message, Srv.Name, "");
		}

		// false: RETURN reached
		bool Exec(Node n, Frame f, byte done)
		{
			if (n is Block)
			{
				foreach (Node c in ((Block)n).Body) if (!Exec(c, f, done)) return false;
				return true;
			}
			if (n is If)
			{
				If c = (If)n;
				for (int guard = 0; ; guard++)
				{
					bool cond = Truth(Scalar("SELECT CASE WHEN " + Sql.Join(Sql.Translate(c.Cond, this)) + " THEN 1 ELSE 0 END", f));
					if (!c.Loop) return cond ? Exec(c.Then, f, done) : c.Else == null || Exec(c.Else, f, done);
					// A WHILE loop stops silently after about a million passes; SQL Server sets no
					// such limit.
					if (!cond || guard > 1000000) return true;
					if (!Exec(c.Then, f, done)) return false;
				}
			}
			return Statement(((Stmt)n).T, f, done);
		}

		static bool Truth(object v) { return v != null && Convert.ToDouble(v, Inv) != 0; }

		object Scalar(string sql, Frame f)
		{
			List<Col> cols; List<object[]> rows;
			Run(sql, f, out cols, out rows);
			return rows.Count > 0 && rows[0].Length > 0 ? rows[0][0] : null;
		}

		bool Statement(List<Tok> t, Frame f, byte done)
		{
			string k = t[0].Text.ToUpperInvariant();
			string k2 = t.Count > 1 ? t[1].Text.ToUpperInvariant() : "";
			switch (k)
			{
				case "USE":
					{
						string before = Db;
						Use(t[1].Name);
						W.EnvChange(1, Db, before);
						W.Message(false, 5701, 1, 0, "Changed database context to '" + Db + "'.", Srv.Name, "");
						Done(done, 0, false, 0);
						return true;
					}
				case "GO":
					return true;
				case "BEGIN":
					Begin(); Done(done, 0, false, 0); return true;
				case "COMMIT":
					Commit(); Done(done, 0, false, 0); return true;
				case "ROLLBACK":
					RollbackAll(); Done(done, 0, false, 0); return true;
				// SAVE TRANSACTION does nothing, and ROLLBACK always undoes the whole transaction,
				// while SQL Server can roll back to a named savepoint and keep the transaction
				// open.
				case "SAVE":
					return true;
				case "RETURN":
					if (t.Count > 1) f.Return = (int)Convert.ToInt64(Scalar("SELECT " + Sql.Join(Sql.Translate(t.Skip(1).ToList(), this)), f), Inv);
					return false;
				case "PRINT":
					W.Message(false, 0, 1, 0, Convert.ToString(Scalar("SELECT " + Sql.Join(Sql.Translate(t.Skip(1).ToList(), this)), f), Inv), Srv.Name, "");
					return true;
				case "RAISERROR":
					{
						// RAISERROR here ignores the state and the format arguments, so no %s or
						// %d is filled in. The severity is the first number anywhere in the
						// statement, and any severity throws, while SQL Server treats severity 10
						// or less as an informational message.
						List<Tok> args = t.Skip(2).TakeWhile(x => !x.IsP(",")).ToList();
						string msg = Convert.ToString(Scalar("SELECT " + Sql.Join(Sql.Translate(args, this)), f), Inv);
						Tok sev = t.FirstOrDefault(x => x.Kind == K.Num);
						throw new TsqlError(50000, msg, sev == null ? (byte)16 : byte.Parse(sev.Text, Inv));
					}
				case "DECLARE":
					Declare(t, f); return true;
				case "SET":
					if (t.Count > 2 && t[1].Kind == K.Var)
					{
						int eq = t.FindIndex(x => x.IsP("="));
						f.Vars[t[1].Text] = Scalar("SELECT " + Sql.Join(Sql.Translate(t.Skip(eq + 1).ToList(), this)), f);
					}
					else if (k2 == "NOCOUNT") _noCount = t[2].Is("ON");
					else if (k2 == "FMTONLY") _fmtOnly = t[2].Is("ON");
					return true;
				case "EXEC":
				case "EXECUTE":
					return ExecStatement(t, f, done);
				case "TRUNCATE":
					t = new List<Tok> { new Tok(K.Word, "DELETE", "") }.Concat(t.Skip(2)).ToList();
					break;
				case "CREATE":
				case "ALTER":
					{
						int w = k2 == "OR" ? 3 : 1;
						string what = t[w].Text.ToUpperInvariant();
						if (what == "PROC" || what == "PROCEDURE" || what == "FUNCTION" || what == "TRIGGER" || (what == "VIEW" && k == "ALTER"))
						{
							Catalog.Define(this, t, w, k == "ALTER" || k2 == "OR");
							Done(done, 0, false, 0);
							return true;
						}
						if (what == "DATABASE") { Srv.CreateDatabase(t[2].Name); Done(done, 0, false, 0); return true; }
						if (what == "TABLE" && k == "CREATE")
						{
							string table; Sql.Identity id;
							List<Tok> ct = Sql.CreateTable(Sql.Translate(t, this), out table, out id);
							if (table.StartsWith("#")) ct.Insert(1, new Tok(K.Word, "TEMP", " "));
							Run(Sql.Join(ct), f);
							if (id != null) Catalog.SetIdentity(this, table, id);
							Done(done, 0, false, 0);
							return true;
						}
						break;
					}
				case "DROP":
					{
						string what = k2;
						if (what == "PROC" || what == "PROCEDURE" || what == "FUNCTION" || what == "TRIGGER")
						{
							Catalog.Drop(this, t[t.Count - 1].Name);
							Done(done, 0, false, 0);
							return true;
						}
						if (what == "DATABASE")
						{
							string name = t[2].Name;
							if (name.Equals(Db, StringComparison.OrdinalIgnoreCase)) Use("master");
							Srv.DropDatabase(name);
							Done(done, 0, false, 0);
							return true;
						}
						if (what == "TABLE")
						{
							Run(Sql.Join(Sql.Translate(t, this)), f);
							Exec("DELETE FROM main.__tsql_identity WHERE tbl = @p0", t[t.Count - 1].Name);
							Done(done, 0, false, 0);
							return true;
						}
						break;
					}
				case "SELECT":
					if (t.Count > 2 && t[1].Kind == K.Var && t[2].IsP("="))
					{
						// SELECT @v = expr [, @w = expr] FROM ...: the last row sets the variables
						List<string> names = new List<string>();
						List<Tok> q = new List<Tok>(t);
						for (int j = 1; j + 1 < q.Count; j++)
							if (q[j].Kind == K.Var && q[j + 1].IsP("=") && (q[j - 1].Is("SELECT") || q[j - 1].IsP(",")))
							{ names.Add(q[j].Text); q[j + 1].Pre = q[j].Pre; q.RemoveRange(j, 1); q.RemoveAt(j); j--; }
						List<Col> cols; List<object[]> rows;
						Run(Sql.Join(Sql.Translate(q, this)), f, out cols, out rows);
						if (rows.Count > 0) for (int j = 0; j < names.Count; j++) f.Vars[names[j]] = rows[rows.Count - 1][j];
						Done(done, 0, false, 0);
						return true;
					}
					break;
			}
			Generic(t, f, done);
			return true;
		}

		void Done(byte token, long rows, bool count, int cmd)
		{
			W.Done(token, TokenWriter.DoneMore | (count && !_noCount ? TokenWriter.DoneCount : 0) | (TranCount > 0 ? TokenWriter.DoneInXact : 0), cmd, rows);
		}

		void Generic(List<Tok> t, Frame f, byte done)
		{
			List<Tok> q = Sql.Translate(t, this);
			bool select = q[0].Is("SELECT") || q[0].Is("WITH") || q[0].Is("VALUES");
			if (_fmtOnly && !select) return;
			List<Col> cols; List<object[]> rows;
			long changes = Run(Sql.Join(q), f, out cols, out rows);
			if (cols.Count > 0 && (select || rows.Count > 0))
			{
				W.ColMetadata(cols);
				if (!_fmtOnly)
					foreach (object[] row in rows)
					{
						W.B(0xD1);
						for (int i = 0; i < cols.Count; i++) W.Value(cols[i], row[i]);
					}
				RowCount = rows.Count;
				Done(done, rows.Count, true, 0xC1);
			}
			else
			{
				bool dml = q[0].Is("INSERT") || q[0].Is("UPDATE") || q[0].Is("DELETE");
				RowCount = dml ? changes : 0;
				Done(done, RowCount, dml, dml ? 0xC3 : 0);
			}
		}

		void Declare(List<Tok> t, Frame f)
		{
			// DECLARE @a type [= value] [, @b type [= value]]
			int i = 1;
			while (i < t.Count)
			{
				string name = t[i++].Text;
				int d = 0, start = -1;
				List<Tok> val = new List<Tok>();
				for (; i < t.Count; i++)
				{
					if (t[i].IsP("(")) d++; else if (t[i].IsP(")")) d--;
					if (d == 0 && t[i].IsP(",")) { i++; break; }
					if (start >= 0) val.Add(t[i]);
					else if (d == 0 && t[i].IsP("=")) start = i;
				}
				// Values keep the type SQLite gives them; SQL Server converts them to the declared
				// type, so DECLARE @i int = 2.7 holds 2 there but 2.7 here.
				f.Vars[name] = val.Count > 0 ? Scalar("SELECT " + Sql.Join(Sql.Translate(val, this)), f) : null;
			}
		}

		bool ExecStatement(List<Tok> t, Frame f, byte done)
		{
			int i = 1;
			if (i < t.Count && t[i].IsP("("))
			{
				// EXEC ('sql') / EXEC (@sql)
				string sql = Convert.ToString(Scalar("SELECT " + Sql.Join(Sql.Translate(t.Skip(1).ToList(), this)), f), Inv);
				RunInner(sql, new Frame(), done);
				return true;
			}
			string retVar = null;
			if (t[i].Kind == K.Var && i + 1 < t.Count && t[i + 1].IsP("=")) { retVar = t[i].Text; i += 2; }
			string name = t[i].Name;
			i++;
			while (i + 1 < t.Count && t[i].IsP(".")) { name = t[i + 1].Name; i += 2; }
			List<KeyValuePair<string, object>> ps = new List<KeyValuePair<string, object>>();
			while (i < t.Count)
			{
				string pn = "";
				if (t[i].Kind == K.Var && i + 1 < t.Count && t[i + 1].IsP("=")) { pn = t[i].Text; i += 2; }
				List<Tok> val = new List<Tok>();
				int d = 0;
				for (; i < t.Count; i++)
				{
					if (t[i].IsP("(")) d++; else if (t[i].IsP(")")) d--;
					if (d == 0 && t[i].IsP(",")) { i++; break; }
					// OUTPUT and OUT are dropped, so a procedure called by EXEC never writes back
					// to the caller's variables as it would in SQL Server.
					if (!(t[i].Is("OUTPUT") || t[i].Is("OUT"))) val.Add(t[i]);
				}
				ps.Add(new KeyValuePair<string, object>(pn, Scalar("SELECT " + Sql.Join(Sql.Translate(val, this)), f)));
			}
			if (name.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
			{
				Frame g = new Frame { InProc = true };
				foreach (var p in ps.Skip(2)) g.Vars[p.Key] = p.Value;
				RunInner(ps.Count > 0 ? Convert.ToString(ps[0].Value, Inv) : "", g, done);
				return true;
			}
			int? rv;
			CallProc(name, ps, out rv);
			if (retVar != null) f.Vars[retVar] = (long)(rv ?? 0);
			return true;
		}

		void RunInner(string sql, Frame f, byte done)
		{
			List<List<Tok>> stmts = Sql.Split(Sql.Lex(sql));
			int i = 0;
			while (i < stmts.Count) if (!Exec(Parse(stmts, ref i), f, done)) break;
		}

		/// <summary>Calls a stored procedure kept by CREATE PROCEDURE, its parameters by name or place.</summary>
		bool CallProc(string name, List<KeyValuePair<string, object>> args, out int? ret)
		{
			ret = null;
			string text = Catalog.ProcText(this, name);
			if (text == null) throw new TsqlError(2812, "Could not find stored procedure '" + name + "'.");
			List<Tok> t = Sql.Lex(text);
			int i = t.FindIndex(x => x.Is("PROC") || x.Is("PROCEDURE")) + 1;
			while (i + 1 < t.Count && t[i + 1].IsP(".")) i += 2;
			i++;
			Frame f = new Frame { InProc = true };
			List<string> order = new List<string>();
			int depth = 0;
			Dictionary<string, List<Tok>> defaults = new Dictionary<string, List<Tok>>(StringComparer.OrdinalIgnoreCase);
			string cur = null; List<Tok> def = null;
			for (; i < t.Count; i++)
			{
				Tok x = t[i];
				if (depth == 0 && x.Is("AS")) { i++; break; }
				if (depth == 0 && x.Is("WITH")) { i++; continue; }
				if (x.IsP("(")) depth++; else if (x.IsP(")")) depth--;
				if (x.Kind == K.Var && (cur == null || depth <= 1 && (t[i - 1].IsP(",") || t[i - 1].IsP("(")))) { cur = x.Text; order.Add(cur); def = null; continue; }
				if (depth == 0 && x.IsP(",")) { cur = null; def = null; continue; }
				if (cur != null && depth <= 1 && x.IsP("=") && def == null) { def = new List<Tok>(); defaults[cur] = def; continue; }
				if (def != null && !(x.Is("OUTPUT") || x.Is("OUT") || x.Is("READONLY") || (depth == 0 && x.IsP(")")))) def.Add(x);
			}
			for (int p = 0; p < args.Count; p++)
			{
				string pn = args[p].Key;
				if (pn == "") { if (p >= order.Count) throw new TsqlError(8144, "Procedure or function " + name + " has too many arguments specified."); pn = order[p]; }
				f.Vars[pn] = args[p].Value;
			}
			foreach (string p in order)
				if (!f.Vars.ContainsKey(p))
				{
					if (!defaults.ContainsKey(p)) throw new TsqlError(201, "Procedure or function '" + name + "' expects parameter '" + p + "', which was not supplied.");
					f.Vars[p] = Scalar("SELECT " + Sql.Join(Sql.Translate(defaults[p], this)), f);
				}
			List<List<Tok>> stmts = Sql.Split(t.Skip(i).ToList());
			int s = 0;
			while (s < stmts.Count) if (!Exec(Parse(stmts, ref s), f, 0xFF)) break;
			ret = f.Return;
			return true;
		}
		#endregion

		#region SQLite
		void Run(string sql, Frame f) { List<Col> c; List<object[]> r; Run(sql, f, out c, out r); }

		/// <summary>Hands one statement to SQLite; returns the rows it changed, and the columns and rows it gave.</summary>
		public long Run(string sql, Frame f, out List<Col> cols, out List<object[]> rows)
		{
			cols = new List<Col>(); rows = new List<object[]>();
			sqlite3_stmt st;
			string tail;
			if (Trace == "1") Console.Error.WriteLine("[" + Spid + "] " + sql);
			else if (!string.IsNullOrEmpty(Trace)) lock (Srv) File.AppendAllText(Trace, "[" + Spid + "] " + sql + "\n");
			int rc = raw.sqlite3_prepare_v2(_h, sql, out st, out tail);
			if (rc != raw.SQLITE_OK) throw SqliteError(raw.sqlite3_errmsg(_h).utf8_to_string());
			try
			{
				if (st == null || st.IsInvalid) return 0;
				int np = raw.sqlite3_bind_parameter_count(st);
				for (int i = 1; i <= np; i++)
				{
					string pn = raw.sqlite3_bind_parameter_name(st, i).utf8_to_string();
					object v;
					if (pn == null || !f.Vars.TryGetValue(pn, out v)) throw new TsqlError(137, "Must declare the scalar variable \"" + pn + "\".", 15, 2);
					if (v == null || v is DBNull) raw.sqlite3_bind_null(st, i);
					else if (v is long) raw.sqlite3_bind_int64(st, i, (long)v);
					else if (v is int || v is short || v is byte || v is bool) raw.sqlite3_bind_int64(st, i, Convert.ToInt64(v));
					else if (v is double) raw.sqlite3_bind_double(st, i, (double)v);
					else if (v is byte[]) raw.sqlite3_bind_blob(st, i, (byte[])v);
					else raw.sqlite3_bind_text(st, i, Convert.ToString(v, Inv));
				}
				int n = raw.sqlite3_column_count(st);
				string[] decl = new string[n], names = new string[n];
				for (int i = 0; i < n; i++)
				{
					names[i] = raw.sqlite3_column_name(st, i).utf8_to_string() ?? "";
					decl[i] = raw.sqlite3_column_decltype(st, i).utf8_to_string();
				}
				while (true)
				{
					rc = raw.sqlite3_step(st);
					if (rc == raw.SQLITE_DONE) break;
					if (rc != raw.SQLITE_ROW) throw SqliteError(raw.sqlite3_errmsg(_h).utf8_to_string());
					object[] row = new object[n];
					for (int i = 0; i < n; i++)
						switch (raw.sqlite3_column_type(st, i))
						{
							case raw.SQLITE_INTEGER: row[i] = raw.sqlite3_column_int64(st, i); break;
							case raw.SQLITE_FLOAT: row[i] = raw.sqlite3_column_double(st, i); break;
							case raw.SQLITE_TEXT: row[i] = raw.sqlite3_column_text(st, i).utf8_to_string(); break;
							case raw.SQLITE_BLOB: row[i] = raw.sqlite3_column_blob(st, i).ToArray(); break;
						}
					rows.Add(row);
				}
				for (int i = 0; i < n; i++) cols.Add(Catalog.ColumnFor(names[i], decl[i], rows, i));
				return raw.sqlite3_changes(_h);
			}
			finally { if (st != null) raw.sqlite3_finalize(st); }
		}

		static TsqlError SqliteError(string m)
		{
			System.Text.RegularExpressions.Match x;
			if ((x = System.Text.RegularExpressions.Regex.Match(m, "no such table: (?:\\w+\\.)?(.+)")).Success) return new TsqlError(208, "Invalid object name '" + x.Groups[1].Value + "'.");
			if ((x = System.Text.RegularExpressions.Regex.Match(m, "no such column: (.+)")).Success) return new TsqlError(207, "Invalid column name '" + x.Groups[1].Value + "'.");
			if ((x = System.Text.RegularExpressions.Regex.Match(m, "near \"(.*)\": syntax error")).Success) return new TsqlError(102, "Incorrect syntax near '" + x.Groups[1].Value + "'.", 15);
			if ((x = System.Text.RegularExpressions.Regex.Match(m, "(?:table|view|index) (.+) already exists")).Success) return new TsqlError(2714, "There is already an object named '" + x.Groups[1].Value.Trim('"', '[', ']') + "' in the database.");
			if ((x = System.Text.RegularExpressions.Regex.Match(m, "NOT NULL constraint failed: (\\w+)\\.(\\w+)")).Success) return new TsqlError(515, "Cannot insert the value NULL into column '" + x.Groups[2].Value + "', table '" + x.Groups[1].Value + "'; column does not allow nulls. INSERT fails.");
			// Every UNIQUE failure is reported as a primary key violation, without the constraint
			// name or duplicate key value that SQL Server's message gives.
			if ((x = System.Text.RegularExpressions.Regex.Match(m, "UNIQUE constraint failed: (\\w+)")).Success) return new TsqlError(2627, "Violation of PRIMARY KEY constraint. Cannot insert duplicate key in object 'dbo." + x.Groups[1].Value + "'.", 14);
			if ((x = System.Text.RegularExpressions.Regex.Match(m, "no such function: (\\w+)")).Success) return new TsqlError(195, "'" + x.Groups[1].Value + "' is not a recognized built-in function name.", 15);
			return new TsqlError(50000, m);
		}
		#endregion
	}
}
