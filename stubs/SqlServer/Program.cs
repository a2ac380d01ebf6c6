// Stand-in for Microsoft SQL Server: a small TDS server on 127.0.0.1 keeping each database as an SQLite file.
//   SqlServer <port> <login> <password> <data folder>          serve (port 0: any free port, printed on start)
//   SqlServer --script <data folder> <database> <file.sql>     make (or replace) a database from a T-SQL script, GO between batches
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace SqlServer
{
	/// <summary>
	/// Serves TDS on the loopback address with one background thread per connection, and keeps each
	/// database as an SQLite file in a single folder. The script mode instead builds one database
	/// from GO-separated batches and then exits.
	/// </summary>
	class Server
	{
		public string Login, Password, Folder, Name = "SQLSTANDIN";
		int _spid = 50;

		public Server(string login, string password, string folder)
		{
			Login = login; Password = password; Folder = Path.GetFullPath(folder);
			Directory.CreateDirectory(Folder);
			if (!File.Exists(PathOf("master"))) CreateDatabase("master");
		}

		/// <summary>The file of a database; null for a name that can't be a file name.</summary>
		public string PathOf(string db)
		{
			if (string.IsNullOrEmpty(db) || db.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || db.StartsWith(".")) return null;
			return Path.Combine(Folder, db + ".db");
		}

		public List<string> Databases()
		{
			return Directory.GetFiles(Folder, "*.db").Select(Path.GetFileNameWithoutExtension).OrderBy(x => x == "master" ? "" : x, StringComparer.OrdinalIgnoreCase).ToList();
		}

		/// <summary>
		/// Ids follow the sorted file names with master as 1, so they shift as databases are made
		/// or dropped; SQL Server keeps fixed ids, with tempdb as 2.
		/// </summary>
		public object DatabaseId(string db)
		{
			int i = Databases().FindIndex(x => x.Equals(db, StringComparison.OrdinalIgnoreCase));
			return i < 0 ? null : (object)(long)(i + 1);
		}

		public void CreateDatabase(string db)
		{
			string p = PathOf(db);
			if (p == null) throw new TsqlError(102, "Incorrect syntax near '" + db + "'.", 15);
			if (File.Exists(p)) throw new TsqlError(1801, "Database '" + db + "' already exists. Choose a different database name.");
			using (var c = new Microsoft.Data.Sqlite.SqliteConnection("Data Source=" + p + ";Pooling=False")) { c.Open(); }
		}

		public void DropDatabase(string db)
		{
			string p = PathOf(db);
			// Dropping master gives error 3701 here, while SQL Server refuses it with a separate
			// message for system databases.
			if (p == null || !File.Exists(p) || db.Equals("master", StringComparison.OrdinalIgnoreCase))
				throw new TsqlError(3701, "Cannot drop the database '" + db + "', because it does not exist or you do not have permission.", 11);
			File.Delete(p);
		}

		public int NextSpid() { return Interlocked.Increment(ref _spid); }
	}

	static class Program
	{
		static int Main(string[] args)
		{
			if (args.Length == 4 && args[0] == "--script") return Script(args[1], args[2], args[3]);
			int port;
			if (args.Length != 4 || !int.TryParse(args[0], out port))
			{
				Console.Error.WriteLine("usage: SqlServer <port> <login> <password> <data folder>\n       SqlServer --script <data folder> <database> <file.sql>");
				return 2;
			}
			Server srv = new Server(args[1], args[2], args[3]);
			TcpListener l = new TcpListener(IPAddress.Loopback, port);
			l.Start();
			Console.WriteLine("SQL Server stand-in listening on 127.0.0.1," + ((IPEndPoint)l.LocalEndpoint).Port + " data " + srv.Folder);
			while (true)
			{
				TcpClient c = l.AcceptTcpClient();
				c.NoDelay = true;
				new Thread(() => Serve(srv, c)) { IsBackground = true }.Start();
			}
		}

		/// <summary>Makes (or replaces) a database from a script, batches split at GO lines.</summary>
		static int Script(string folder, string db, string file)
		{
			Server srv = new Server("", "", folder);
			using (Session s = new Session(srv, 1))
			{
				s.Use("master");
				if (srv.PathOf(db) != null && File.Exists(srv.PathOf(db))) srv.DropDatabase(db);
				srv.CreateDatabase(db);
				s.Use(db);
				// Only a bare GO line splits batches; sqlcmd also takes a repeat count after GO,
				// which this pattern does not match.
				foreach (string batch in Regex.Split(File.ReadAllText(file), @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
				{
					if (batch.Trim() == "") continue;
					s.LastError = null;
					s.Batch(batch);
					s.W.Take();
					if (s.LastError != null) { Console.Error.WriteLine("Msg " + s.LastError.Number + ": " + s.LastError.Message); return 1; }
				}
			}
			Console.WriteLine("database " + db + " made in " + srv.Folder);
			return 0;
		}

		static void Serve(Server srv, TcpClient client)
		{
			using (client)
			using (Session s = new Session(srv, srv.NextSpid()))
			{
				TdsStream io = new TdsStream(client.GetStream());
				try
				{
					byte type;
					byte[] msg = io.Read(out type);
					if (msg == null) return;
					if (type == 0x12)
					{
						io.Write(0x04, Prelogin());
						msg = io.Read(out type);
						if (msg == null) return;
					}
					if (type != 0x10 || !Login(srv, s, io, msg)) return;
					while ((msg = io.Read(out type)) != null)
					{
						TdsReader r = new TdsReader(msg);
						try
						{
							if ((io.LastStatus & 0x18) != 0) s.Reset((io.LastStatus & 0x10) != 0);
							switch (type)
							{
								case 0x01:
									if (s.W.Wide) r.SkipAllHeaders();
									s.Batch(Encoding.Unicode.GetString(msg, r.Pos, msg.Length - r.Pos));
									break;
								case 0x03:
									if (s.W.Wide) r.SkipAllHeaders();
									s.Rpc(r);
									break;
								case 0x0E:
									r.SkipAllHeaders();
									s.TransactionRequest(r);
									break;
								case 0x06:
									s.W.Done(0xFD, TokenWriter.DoneAttn, 0, 0);
									break;
								default:
									throw new TsqlError(8009, "Packet type " + type + " is not supported.");
							}
						}
						catch (TsqlError e)
						{
							s.Error(e);
							s.W.Done(0xFD, TokenWriter.DoneError, 0, 0);
						}
						catch (Exception e) when (!(e is IOException))
						{
							s.Error(new TsqlError(50000, e.Message));
							s.W.Done(0xFD, TokenWriter.DoneError, 0, 0);
						}
						io.Write(0x04, s.W.Take());
					}
				}
				catch (IOException) { }
				catch (SocketException) { }
			}
		}

		static byte[] Prelogin()
		{
			// VERSION, ENCRYPTION (not supported), INSTOPT, THREADID, MARS
			byte[][] opts = { new byte[] { 11, 0, 0x0C, 0x38, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[4], new byte[] { 0 } };
			MemoryStream ms = new MemoryStream();
			int off = opts.Length * 5 + 1;
			for (int i = 0; i < opts.Length; i++)
			{
				ms.WriteByte((byte)i); ms.WriteByte((byte)(off >> 8)); ms.WriteByte((byte)off);
				ms.WriteByte(0); ms.WriteByte((byte)opts[i].Length);
				off += opts[i].Length;
			}
			ms.WriteByte(0xFF);
			foreach (byte[] o in opts) ms.Write(o, 0, o.Length);
			return ms.ToArray();
		}

		/// <summary>LOGIN7: the one login and password this stand-in was started with, and the login's database.</summary>
		static bool Login(Server srv, Session s, TdsStream io, byte[] m)
		{
			Func<int, string> field = at =>
			{
				int off = BitConverter.ToUInt16(m, at), len = BitConverter.ToUInt16(m, at + 2);
				return Encoding.Unicode.GetString(m, off, len * 2);
			};
			uint version = BitConverter.ToUInt32(m, 4);
			int packet = BitConverter.ToInt32(m, 8);
			string user = field(40);
			int poff = BitConverter.ToUInt16(m, 44), plen = BitConverter.ToUInt16(m, 46);
			byte[] pw = new byte[plen * 2];
			for (int i = 0; i < pw.Length; i++) { byte b = (byte)(m[poff + i] ^ 0xA5); pw[i] = (byte)((b << 4) | (b >> 4)); }
			string password = Encoding.Unicode.GetString(pw);
			string db = field(68);
			if (db == "") db = "master";
			s.W.Wide = version >= 0x72000000;
			if (packet >= 512 && packet <= 32767) io.PacketSize = packet;
			TokenWriter w = s.W;
			if (!user.Equals(srv.Login, StringComparison.OrdinalIgnoreCase) || password != srv.Password)
			{
				w.Message(true, 18456, 1, 14, "Login failed for user '" + user + "'.", srv.Name, "");
				w.Done(0xFD, TokenWriter.DoneError, 0, 0);
				io.Write(0x04, w.Take());
				return false;
			}
			try { s.Use(db); }
			catch (TsqlError)
			{
				w.Message(true, 4060, 1, 11, "Cannot open database \"" + db + "\" requested by the login. The login failed.", srv.Name, "");
				w.Message(true, 18456, 1, 14, "Login failed for user '" + user + "'.", srv.Name, "");
				w.Done(0xFD, TokenWriter.DoneError, 0, 0);
				io.Write(0x04, w.Take());
				return false;
			}
			s.LoginDb = s.Db;
			w.EnvChange(1, s.Db, "master");
			w.Message(false, 5701, 2, 0, "Changed database context to '" + s.Db + "'.", srv.Name, "");
			w.EnvChangeBin(7, TokenWriter.Collation, new byte[0]);
			w.EnvChange(2, "us_english", "");
			w.LoginAck(Math.Min(version, 0x74000004u));
			w.EnvChange(4, io.PacketSize.ToString(), io.PacketSize.ToString());
			w.Done(0xFD, 0, 0, 0);
			io.Write(0x04, w.Take());
			return true;
		}
	}
}
