// Stand-in for Microsoft SQL Server: reads T-SQL text into statements and changes the parts SQLite can't read.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServer
{
	enum K { Word, Quoted, Str, Num, Punct, Var }

	class Tok
	{
		public K Kind;
		public string Text;     // as written (strings and quoted names with their quotes)
		public string Pre = ""; // white space and comments before it
		public Tok(K kind, string text, string pre) { Kind = kind; Text = text; Pre = pre; }
		public string Name { get { return Kind == K.Quoted ? Text.Substring(1, Text.Length - 2).Replace("]]", "]").Replace("\"\"", "\"") : Text; } }
		public bool Is(string word) { return Kind == K.Word && string.Equals(Text, word, StringComparison.OrdinalIgnoreCase); }
		public bool IsP(string p) { return Kind == K.Punct && Text == p; }
		public string StrValue { get { return Text.Substring(1, Text.Length - 2).Replace("''", "'"); } }
		public override string ToString() { return Text; }
	}

	static class Sql
	{
		static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

		public static string FormatDate(DateTime d)
		{
			return d.ToString(d.Millisecond == 0 ? "yyyy-MM-dd HH:mm:ss" : "yyyy-MM-dd HH:mm:ss.fff", Inv);
		}

		public static DateTime ParseDate(object v)
		{
			if (v is string)
			{
				string d = ((string)v).Trim();
				if (d.Length >= 10) d = d.Substring(0, 10).Replace('.', '-') + d.Substring(10);
				return DateTime.Parse(d, Inv, DateTimeStyles.AllowWhiteSpaces);
			}
			if (v is double) return DateTime.FromOADate((double)v - 2);
			if (v is long) return new DateTime(1900, 1, 1).AddDays((long)v);
			throw new FormatException();
		}

		public static readonly Regex Canonical = new Regex(@"^\d{4}-\d{2}-\d{2} \d{2}:\d{2}:\d{2}(\.\d{3})?$");
		static readonly Regex DateLit = new Regex(@"^(\d{4})[.\-/](\d{2})[.\-/](\d{2})(?:[ T](\d{2}):(\d{2})(?::(\d{2})(\.\d{1,3})?)?)?$");

		/// <summary>'yyyy.MM.dd HH:mm:ss' (CRuntime.CDateSQL) and ISO dates become the one form dates are kept in.</summary>
		public static string DateLiteral(string s)
		{
			Match m = DateLit.Match(s);
			if (!m.Success) return null;
			string r = m.Groups[1].Value + "-" + m.Groups[2].Value + "-" + m.Groups[3].Value + " "
				+ (m.Groups[4].Success ? m.Groups[4].Value + ":" + m.Groups[5].Value + ":" + (m.Groups[6].Success ? m.Groups[6].Value : "00") : "00:00:00");
			if (m.Groups[7].Success && m.Groups[7].Value.TrimEnd('0') != ".") r += m.Groups[7].Value.PadRight(4, '0');
			return r;
		}

		public static List<Tok> Lex(string s)
		{
			List<Tok> r = new List<Tok>();
			StringBuilder pre = new StringBuilder();
			int i = 0, n = s.Length;
			while (i < n)
			{
				char c = s[i];
				if (char.IsWhiteSpace(c)) { pre.Append(c); i++; continue; }
				if (c == '-' && i + 1 < n && s[i + 1] == '-') { int e = s.IndexOf('\n', i); if (e < 0) e = n; pre.Append(' '); i = e; continue; }
				if (c == '/' && i + 1 < n && s[i + 1] == '*') { int e = s.IndexOf("*/", i + 2, StringComparison.Ordinal); i = e < 0 ? n : e + 2; pre.Append(' '); continue; }
				int st = i;
				K kind;
				if (c == '\'' || ((c == 'N' || c == 'n') && i + 1 < n && s[i + 1] == '\''))
				{
					if (c != '\'') i++;
					int b = i; i++;
					while (i < n) { if (s[i] == '\'') { if (i + 1 < n && s[i + 1] == '\'') i += 2; else break; } else i++; }
					i = Math.Min(i + 1, n);
					r.Add(new Tok(K.Str, s.Substring(b, i - b), pre.ToString())); pre.Clear();
					continue;
				}
				if (c == '[') { int e = i + 1; while (e < n && !(s[e] == ']' && !(e + 1 < n && s[e + 1] == ']'))) e += s[e] == ']' ? 2 : 1; i = Math.Min(e + 1, n); kind = K.Quoted; }
				else if (c == '"') { int e = s.IndexOf('"', i + 1); i = e < 0 ? n : e + 1; kind = K.Quoted; }
				else if (char.IsDigit(c) || (c == '.' && i + 1 < n && char.IsDigit(s[i + 1])))
				{
					if (c == '0' && i + 1 < n && (s[i + 1] == 'x' || s[i + 1] == 'X')) { i += 2; while (i < n && Uri.IsHexDigit(s[i])) i++; }
					else
					{
						while (i < n && (char.IsDigit(s[i]) || s[i] == '.')) i++;
						if (i + 1 < n && (s[i] == 'e' || s[i] == 'E') && (char.IsDigit(s[i + 1]) || s[i + 1] == '+' || s[i + 1] == '-')) { i += 2; while (i < n && char.IsDigit(s[i])) i++; }
					}
					kind = K.Num;
				}
				else if (char.IsLetter(c) || c == '_' || c == '#' || c == '@')
				{
					i++;
					while (i < n && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || s[i] == '#' || s[i] == '@' || s[i] == '$')) i++;
					kind = c == '@' ? K.Var : K.Word;
				}
				else
				{
					i++;
					if (i < n && ((c == '<' && (s[i] == '>' || s[i] == '=')) || (c == '>' && s[i] == '=') || (c == '!' && (s[i] == '=' || s[i] == '<' || s[i] == '>')))) i++;
					kind = K.Punct;
				}
				r.Add(new Tok(kind, s.Substring(st, i - st), pre.ToString())); pre.Clear();
			}
			return r;
		}

		public static string Join(IEnumerable<Tok> toks)
		{
			StringBuilder sb = new StringBuilder();
			foreach (Tok t in toks)
			{
				if (sb.Length > 0) sb.Append(t.Pre.Length == 0 && IsWordChar(sb[sb.Length - 1]) && IsWordChar(t.Text[0]) ? " " : t.Pre);
				sb.Append(t.Text);
			}
			return sb.ToString();
		}

		static bool IsWordChar(char c) { return char.IsLetterOrDigit(c) || c == '_' || c == '@' || c == '#'; }

		static readonly HashSet<string> StmtStart = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
		{ "SELECT", "INSERT", "UPDATE", "DELETE", "CREATE", "DROP", "ALTER", "IF", "ELSE", "BEGIN", "END", "DECLARE", "SET",
		  "EXEC", "EXECUTE", "USE", "RETURN", "PRINT", "TRUNCATE", "COMMIT", "ROLLBACK", "WHILE", "RAISERROR", "GRANT", "SAVE" };

		/// <summary>Cuts a batch into statements: T-SQL needs no ';' between them, a statement starts at its first keyword.</summary>
		public static List<List<Tok>> Split(List<Tok> toks)
		{
			List<List<Tok>> r = new List<List<Tok>>();
			List<Tok> cur = new List<Tok>();
			int depth = 0, cases = 0;
			bool rest = false;
			for (int i = 0; i < toks.Count; i++)
			{
				Tok t = toks[i];
				if (!rest && depth == 0)
				{
					if (t.IsP(";")) { if (cur.Count > 0) r.Add(cur); cur = new List<Tok>(); cases = 0; continue; }
					if (t.Kind == K.Word && cases == 0 && StmtStart.Contains(t.Text) && cur.Count > 0 && Starts(cur, t, i > 0 ? toks[i - 1] : null))
					{
						r.Add(cur); cur = new List<Tok>();
					}
					if (t.Is("CASE")) cases++;
					else if (t.Is("END") && cases > 0) cases--;
				}
				if (t.IsP("(")) depth++;
				else if (t.IsP(")")) depth--;
				cur.Add(t);
				if (!rest && cur.Count >= 2 && (cur[0].Is("CREATE") || cur[0].Is("ALTER")))
				{
					Tok k = cur[cur.Count - 1];
					if (k.Is("PROC") || k.Is("PROCEDURE") || k.Is("FUNCTION") || k.Is("VIEW") || k.Is("TRIGGER")) rest = true;
				}
			}
			if (cur.Count > 0) r.Add(cur);
			return r;
		}

		// is this keyword the start of a new statement, given the statement so far?
		static bool Starts(List<Tok> cur, Tok t, Tok prev)
		{
			Tok first = cur[0];
			if (first.Is("BEGIN") && cur.Count == 1 && (t.Is("TRAN") || t.Is("TRANSACTION"))) return false;
			if ((first.Is("COMMIT") || first.Is("ROLLBACK") || first.Is("SAVE")) && cur.Count == 1) return false;
			if (t.Is("SELECT"))
			{
				if (prev != null && (prev.Is("UNION") || prev.Is("ALL") || prev.Is("EXCEPT") || prev.Is("INTERSECT"))) return false;
				if (first.Is("INSERT") && !cur.Any(x => x.Is("VALUES") || x.Is("SELECT"))) return false;
			}
			if (first.Is("WITH") && prev != null && prev.IsP(")")) return false;
			if (t.Is("SET") && first.Is("UPDATE") && !cur.Any(x => x.Is("SET"))) return false;
			if (t.Is("DELETE") || t.Is("UPDATE"))
				if (prev != null && prev.Is("ON")) return false;
			return true;
		}

		/// <summary>Changes one statement's T-SQL into SQLite's: TOP, db..table, dbo., N'', ISNULL, CONVERT, @@ values, table hints, date literals.</summary>
		public static List<Tok> Translate(List<Tok> src, Session s)
		{
			List<Tok> t = new List<Tok>(src.Select(x => new Tok(x.Kind, x.Text, x.Pre)));
			// dbo.x, [dbo].[x], db.dbo.x: one schema only
			for (int i = 0; i + 1 < t.Count; i++)
				if ((t[i].Kind == K.Word || t[i].Kind == K.Quoted) && t[i].Name.Equals("dbo", StringComparison.OrdinalIgnoreCase) && t[i + 1].IsP("."))
				{
					if (i > 0 && t[i - 1].IsP(".")) t.RemoveAt(i);
					else { string pre = t[i].Pre; t.RemoveRange(i, 2); if (i < t.Count) t[i].Pre = pre; }
					i--;
				}
			for (int i = 0; i < t.Count; i++)
			{
				Tok x = t[i];
				if (x.Kind == K.Str)
				{
					if (x.Text[0] != '\'') x.Text = x.Text.Substring(1);
					string d = DateLiteral(x.StrValue);
					if (d != null) x.Text = "'" + d + "'";
				}
				else if (x.Kind == K.Var && x.Text.StartsWith("@@"))
				{
					string v;
					switch (x.Text.ToUpperInvariant())
					{
						case "@@IDENTITY": v = "last_insert_rowid()"; break;
						case "@@ROWCOUNT": v = s.RowCount.ToString(Inv); break;
						case "@@TRANCOUNT": v = s.TranCount.ToString(Inv); break;
						// @@ERROR is always 0 here, unlike SQL Server, where it holds the error
						// number of the last statement that ran.
						case "@@ERROR": v = "0"; break;
						case "@@SPID": v = s.Spid.ToString(Inv); break;
						case "@@VERSION": v = "'Microsoft SQL Server 2012 (stand-in over SQLite)'"; break;
						case "@@SERVERNAME": v = "'" + Environment.MachineName + "'"; break;
						// Any other @@ function gives NULL here, where SQL Server returns that
						// function's value.
						default: v = "NULL"; break;
					}
					x.Kind = K.Num; x.Text = v;
				}
				else if (x.Kind == K.Word || x.Kind == K.Quoted)
				{
					// db..table: the current database, master's catalog, or another database attached to this connection
					if (i + 3 < t.Count && t[i + 1].IsP(".") && t[i + 2].IsP(".") && (t[i + 3].Kind == K.Word || t[i + 3].Kind == K.Quoted))
					{
						string schema = s.SchemaFor(x.Name, t[i + 3].Name);
						t.RemoveRange(i, 3);
						if (schema == null) t[i].Pre = x.Pre;
						else { t[i].Pre = ""; t.Insert(i, new Tok(K.Punct, ".", "")); t.Insert(i, new Tok(K.Quoted, "[" + schema + "]", x.Pre)); i += 2; }
						continue;
					}
					if (x.Kind != K.Word) continue;
					if (x.Text.StartsWith("#")) { x.Kind = K.Quoted; x.Text = "[" + x.Text + "]"; continue; }   // #temp tables
					bool call = i + 1 < t.Count && t[i + 1].IsP("(");
					if (x.Is("ISNULL") && call) x.Text = "IFNULL";
					else if (x.Is("CONVERT") && call)
					{
						// CONVERT(type[(n[,m])], expr[, style]) -> __convert('type', expr)
						int j = i + 2, d = 0;
						StringBuilder type = new StringBuilder();
						while (j < t.Count && !(d == 0 && t[j].IsP(","))) { if (t[j].IsP("(")) d++; else if (t[j].IsP(")")) d--; type.Append(t[j].Name); j++; }
						if (j < t.Count)
						{
							t.RemoveRange(i + 2, j - (i + 2));
							t.Insert(i + 2, new Tok(K.Str, "'" + type.ToString().Replace("'", "''") + "'", ""));
							x.Text = "__convert";
						}
					}
					else if (x.Is("TOP") && i > 0 && (t[i - 1].Is("SELECT") || t[i - 1].Is("DISTINCT") || t[i - 1].Is("ALL")))
					{
						// SELECT TOP n ... -> SELECT ... LIMIT n, at the end of that SELECT's own parentheses
						List<Tok> count = new List<Tok>();
						int j = i + 1;
						if (j < t.Count && t[j].IsP("(")) { int d = 0; do { if (t[j].IsP("(")) d++; else if (t[j].IsP(")")) d--; count.Add(t[j]); j++; } while (j < t.Count && d > 0); }
						else if (j < t.Count) { count.Add(t[j]); j++; }
						bool percent = j < t.Count && t[j].Is("PERCENT");
						if (percent) j++;
						if (j < t.Count && t[j].Is("WITH") && j + 1 < t.Count && t[j + 1].Is("TIES")) j += 2;
						string pre = x.Pre;
						t.RemoveRange(i, j - i);
						if (i < t.Count) t[i].Pre = pre;
						int e = i, depth = 0;
						while (e < t.Count) { if (t[e].IsP("(")) depth++; else if (t[e].IsP(")")) { if (depth == 0) break; depth--; } e++; }
						// With PERCENT no LIMIT is added, so every row comes back, unlike SQL
						// Server, which returns only that share of the rows. WITH TIES is dropped
						// too, so rows that tie with the last one are not added as SQL Server
						// would add them.
						if (!percent)
						{
							t.Insert(e, new Tok(K.Word, "LIMIT", " "));
							foreach (Tok c in count) { c.Pre = c == count[0] ? " " : c.Pre; t.Insert(++e, c); }
						}
						i--;
					}
					else if (x.Is("WITH") && call && i + 2 < t.Count && Hints.Contains(t[i + 2].Text))
					{
						// Table hints are dropped and have no effect on locking, unlike SQL
						// Server, which honours them. An INDEX hint likewise does not choose an
						// index here.
						int j = i + 1, d = 0;
						do { if (t[j].IsP("(")) d++; else if (t[j].IsP(")")) d--; j++; } while (j < t.Count && d > 0);
						t.RemoveRange(i, j - i); i--;
					}
				}
			}
			// system tables are filled from the schema just before a statement reads them
			foreach (bool dbs in new[] { false, true })
				if (t.Any(x => (x.Kind == K.Word || x.Kind == K.Quoted) && Catalog.IsSystemTable(x.Name) && x.Name.Equals("sysdatabases", StringComparison.OrdinalIgnoreCase) == dbs))
					Catalog.Refresh(s, dbs);
			// INSERT t (...) / DELETE t WHERE: T-SQL may leave out INTO / FROM
			if (t.Count > 1 && t[0].Is("INSERT") && !t[1].Is("INTO") && !t[1].Is("OR")) t.Insert(1, new Tok(K.Word, "INTO", " "));
			if (t.Count > 1 && t[0].Is("DELETE") && !t[1].Is("FROM")) t.Insert(1, new Tok(K.Word, "FROM", " "));
			return t;
		}

		static readonly HashSet<string> Hints = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
		{ "NOLOCK", "READUNCOMMITTED", "ROWLOCK", "UPDLOCK", "HOLDLOCK", "READPAST", "TABLOCK", "TABLOCKX", "PAGLOCK", "XLOCK", "NOWAIT", "INDEX", "SERIALIZABLE", "REPEATABLEREAD", "READCOMMITTED" };

		public class Identity { public string Column, Type; public long Seed, Incr; }

		/// <summary>CREATE TABLE in T-SQL form: IDENTITY becomes an AUTOINCREMENT key, string columns compare without case as SQL Server's default collation does, file-group clauses go.</summary>
		public static List<Tok> CreateTable(List<Tok> t, out string table, out Identity identity)
		{
			identity = null;
			int open = t.FindIndex(x => x.IsP("("));
			table = t[open - 1].Name;
			int close = open, d = 0;
			for (; close < t.Count; close++) { if (t[close].IsP("(")) d++; else if (t[close].IsP(")") && --d == 0) break; }
			List<List<Tok>> defs = new List<List<Tok>>();
			List<Tok> cur = new List<Tok>();
			d = 0;
			for (int i = open + 1; i < close; i++)
			{
				if (t[i].IsP("(")) d++; else if (t[i].IsP(")")) d--;
				if (d == 0 && t[i].IsP(",")) { defs.Add(cur); cur = new List<Tok>(); continue; }
				cur.Add(t[i]);
			}
			defs.Add(cur);
			List<string> pk = null; int pkDef = -1;
			bool inlinePk = false;
			for (int k = 0; k < defs.Count; k++)
			{
				List<Tok> c = defs[k];
				c.RemoveAll(x => x.Is("CLUSTERED") || x.Is("NONCLUSTERED") || x.Is("ROWGUIDCOL"));
				RemoveSeq(c, "NOT", "FOR", "REPLICATION");
				for (int j = 0; j + 1 < c.Count; j++)
					if (c[j].Is("ON") && (c[j + 1].Kind == K.Quoted || c[j + 1].Kind == K.Word) && !c[j + 1].Is("DELETE") && !c[j + 1].Is("UPDATE") && !c[j + 1].Is("CONFLICT"))
						c.RemoveRange(j--, 2);
				if (c.Count == 0) continue;
				if (c[0].Is("CONSTRAINT") || c[0].Is("PRIMARY") || c[0].Is("UNIQUE") || c[0].Is("FOREIGN") || c[0].Is("CHECK"))
				{
					int p = c.FindIndex(x => x.Is("PRIMARY"));
					if (p >= 0) { pk = c.Skip(p + 2).Where(x => x.Kind == K.Word || x.Kind == K.Quoted).Where(x => !x.Is("ASC") && !x.Is("DESC")).Select(x => x.Name).ToList(); pkDef = k; }
					continue;
				}
				if (c.Count > 1 && (c[1].Kind == K.Quoted || c[1].Kind == K.Word) && !c[1].Is("AS"))
				{
					string type = c[1].Name.ToLowerInvariant();
					c[1] = new Tok(K.Word, type, c[1].Pre);
					if (c.Count > 4 && c[2].IsP("(") && c[3].Is("max")) c[3] = new Tok(K.Num, "-1", "");
					int id = c.FindIndex(x => x.Is("IDENTITY"));
					if (id >= 0)
					{
						identity = new Identity { Column = c[0].Name, Type = type, Seed = 1, Incr = 1 };
						int end = id + 1;
						if (end < c.Count && c[end].IsP("("))
						{
							List<Tok> args = new List<Tok>();
							while (end < c.Count && !c[end].IsP(")")) args.Add(c[end++]);
							end++;
							List<Tok> nums = args.Where(x => x.Kind == K.Num).ToList();
							if (nums.Count == 2) { identity.Seed = long.Parse(nums[0].Text, Inv); identity.Incr = long.Parse(nums[1].Text, Inv); }
						}
						c.RemoveRange(id, end - id);
					}
					if (c.Any(x => x.Is("PRIMARY")) && identity != null && identity.Column == c[0].Name) inlinePk = true;
					if (type.Contains("char") || type.Contains("text") || type == "sysname")
					{
						int co = c.FindIndex(x => x.Is("COLLATE"));
						// An explicit COLLATE is replaced by NOCASE, so even a case-sensitive
						// collation compares without case here, unlike SQL Server.
						if (co >= 0) c[co + 1] = new Tok(K.Word, "NOCASE", " ");
						else c.Insert(TypeEnd(c), new Tok(K.Word, "COLLATE NOCASE", " "));
					}
				}
			}
			if (identity != null)
			{
				bool key = inlinePk || pk == null || (pk.Count == 1 && pk[0].Equals(identity.Column, StringComparison.OrdinalIgnoreCase));
				if (key)
				{
					string col = identity.Column;
					List<Tok> c = defs.First(x => x.Count > 0 && x[0].Name == col);
					int p = c.FindIndex(x => x.Is("PRIMARY"));
					if (p >= 0) c.RemoveRange(p, p + 1 < c.Count && c[p + 1].Is("KEY") ? 2 : 1);
					c.RemoveRange(1, TypeEnd(c) - 1);
					c.Insert(1, new Tok(K.Word, "INTEGER PRIMARY KEY AUTOINCREMENT", " "));
					if (pkDef >= 0 && !inlinePk) defs[pkDef].Clear();
				}
			}
			List<Tok> r = t.Take(open + 1).ToList();
			bool firstDef = true;
			foreach (List<Tok> c in defs)
			{
				if (c.Count == 0) continue;
				if (!firstDef) r.Add(new Tok(K.Punct, ",", ""));
				r.AddRange(c); firstDef = false;
			}
			r.Add(new Tok(K.Punct, ")", " "));
			return r;
		}

		// index after a column definition's type name and its (n[,m])
		static int TypeEnd(List<Tok> c)
		{
			int i = 2;
			if (i < c.Count && c[i].IsP("(")) { while (i < c.Count && !c[i].IsP(")")) i++; i++; }
			return Math.Min(i, c.Count);
		}

		static void RemoveSeq(List<Tok> c, params string[] words)
		{
			for (int i = 0; i + words.Length <= c.Count; i++)
			{
				bool m = true;
				for (int j = 0; j < words.Length && m; j++) m = c[i + j].Is(words[j]);
				if (m) { c.RemoveRange(i, words.Length); i--; }
			}
		}
	}
}
