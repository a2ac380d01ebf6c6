// Stand-in for Microsoft SQL Server: the TDS wire format (packets, LOGIN7, RPC parameters, result tokens)
// as System.Data.SqlClient and FreeTDS speak it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using System.Numerics;
using System.Text;

namespace SqlServer
{
	/// <summary>Packets in and out of one TCP connection.</summary>
	class TdsStream
	{
		readonly NetworkStream _net;
		public int PacketSize = 4096;
		public byte LastStatus;

		public TdsStream(NetworkStream net) { _net = net; }

		/// <summary>Reads one whole message (all packets up to end-of-message); null when the client has gone.</summary>
		public byte[] Read(out byte type)
		{
			type = 0;
			MemoryStream ms = new MemoryStream();
			bool first = true;
			while (true)
			{
				byte[] head = ReadExact(8);
				if (head == null) return null;
				if (first) { type = head[0]; LastStatus = head[1]; first = false; }
				int len = (head[2] << 8) | head[3];
				byte[] body = ReadExact(len - 8);
				if (body == null) return null;
				ms.Write(body, 0, body.Length);
				if ((head[1] & 1) != 0) return ms.ToArray();
			}
		}

		byte[] ReadExact(int n)
		{
			byte[] b = new byte[n];
			int got = 0;
			while (got < n)
			{
				int r;
				try { r = _net.Read(b, got, n - got); } catch (IOException) { return null; }
				if (r <= 0) return null;
				got += r;
			}
			return b;
		}

		public void Write(byte type, byte[] data)
		{
			int max = PacketSize - 8, pos = 0;
			byte id = 1;
			do
			{
				int n = Math.Min(max, data.Length - pos);
				byte[] p = new byte[n + 8];
				p[0] = type;
				p[1] = (byte)(pos + n >= data.Length ? 1 : 0);
				p[2] = (byte)((n + 8) >> 8);
				p[3] = (byte)(n + 8);
				p[6] = id++;
				Buffer.BlockCopy(data, pos, p, 8, n);
				_net.Write(p, 0, p.Length);
				pos += n;
			} while (pos < data.Length);
			_net.Flush();
		}
	}

	/// <summary>Reads the little-endian fields of a client message.</summary>
	class TdsReader
	{
		readonly byte[] _b;
		public int Pos;
		public TdsReader(byte[] b) { _b = b; }
		public bool End { get { return Pos >= _b.Length; } }
		public byte Byte() { return _b[Pos++]; }
		public ushort UShort() { ushort v = BitConverter.ToUInt16(_b, Pos); Pos += 2; return v; }
		public int Int() { int v = BitConverter.ToInt32(_b, Pos); Pos += 4; return v; }
		public long Long() { long v = BitConverter.ToInt64(_b, Pos); Pos += 8; return v; }
		public byte[] Bytes(int n) { byte[] r = new byte[n]; Buffer.BlockCopy(_b, Pos, r, 0, n); Pos += n; return r; }
		public string Unicode(int chars) { string s = Encoding.Unicode.GetString(_b, Pos, chars * 2); Pos += chars * 2; return s; }
		public string BVarChar() { return Unicode(Byte()); }

		/// <summary>Skips the ALL_HEADERS block that starts SQL batch, RPC and transaction requests (TDS 7.2 and later).</summary>
		public void SkipAllHeaders()
		{
			int total = BitConverter.ToInt32(_b, Pos);
			if (total >= 4 && total <= _b.Length - Pos && total < 1024) Pos += total;
		}

		/// <summary>Reads a TYPE_INFO and the value after it (RPC parameters), as a value SQLite can bind.</summary>
		public object TypedValue()
		{
			byte t = Byte();
			switch (t)
			{
				case 0x1F: return null;                                          // NULLTYPE
				case 0x30: return (long)Byte();                                  // INT1
				case 0x32: return (long)Byte();                                  // BIT
				case 0x34: return (long)(short)UShort();                         // INT2
				case 0x38: return (long)Int();                                   // INT4
				case 0x7F: return Long();                                        // INT8
				case 0x3B: { float f = BitConverter.ToSingle(_b, Pos); Pos += 4; return (double)f; }
				case 0x3E: { double d = BitConverter.ToDouble(_b, Pos); Pos += 8; return d; }
				case 0x3C: return Money(8);
				case 0x7A: return Money(4);
				case 0x3D: return DateTime4or8(8);
				case 0x3A: return DateTime4or8(4);
				case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: case 0x24:
					{
						Byte();                                                  // max length
						int n = Byte();
						if (n == 0) return null;
						switch (t)
						{
							case 0x26: return n == 1 ? Byte() : n == 2 ? (short)UShort() : n == 4 ? Int() : Long();
							case 0x68: return (long)Byte();
							case 0x6D: if (n == 4) { float f = BitConverter.ToSingle(_b, Pos); Pos += 4; return (double)f; }
								{ double d = BitConverter.ToDouble(_b, Pos); Pos += 8; return d; }
							case 0x6E: return Money(n);
							case 0x6F: return DateTime4or8(n);
							default: return new Guid(Bytes(16)).ToString().ToUpperInvariant();
						}
					}
				case 0x6A: case 0x6C:                                            // DECIMALN / NUMERICN
					{
						Byte(); Byte(); int scale = Byte();
						int n = Byte();
						if (n == 0) return null;
						bool pos = Byte() == 1;
						BigInteger m = new BigInteger(Bytes(n - 1), true);
						decimal v = (decimal)m;
						for (int i = 0; i < scale; i++) v /= 10;
						// DECIMAL and NUMERIC parameters arrive as a double, so digits beyond
						// double precision are lost, unlike SQL Server, which keeps the exact
						// value.
						return (double)(pos ? v : -v);
					}
				case 0x28:                                                       // DATE
					{
						int n = Byte(); if (n == 0) return null;
						return Sql.FormatDate(new DateTime(1, 1, 1).AddDays(Int3()));
					}
				case 0x29: case 0x2A: case 0x2B:                                 // TIME, DATETIME2, DATETIMEOFFSET
					{
						int scale = Byte(); int n = Byte(); if (n == 0) return null;
						int tl = n - (t == 0x29 ? 0 : 3) - (t == 0x2B ? 2 : 0);
						long ticks = 0;
						for (int i = 0; i < tl; i++) ticks |= (long)Byte() << (8 * i);
						for (int i = scale; i < 7; i++) ticks *= 10;
						if (t == 0x29) return new TimeSpan(ticks).ToString();
						DateTime d = new DateTime(1, 1, 1).AddDays(Int3()).AddTicks(ticks);
						// The two offset bytes are skipped, so a DATETIMEOFFSET is kept as its UTC
						// time with no offset, unlike SQL Server, which keeps the offset with the
						// value.
						if (t == 0x2B) Pos += 2;
						return Sql.FormatDate(d);
					}
				case 0xA7: case 0xAF: case 0xE7: case 0xEF: case 0xA5: case 0xAD:
					{
						int max = UShort();
						bool text = t != 0xA5 && t != 0xAD;
						// The collation is read and ignored, and varchar and text data are always
						// decoded as Latin-1 by Decode. SQL Server instead uses the code page of
						// the collation that the client sent.
						if (text) Bytes(5);                                      // collation
						byte[] data;
						if (max == 0xFFFF) data = Plp();
						else { int n = UShort(); data = n == 0xFFFF ? null : Bytes(n); }
						return Decode(t, data);
					}
				case 0x23: case 0x63: case 0x22:                                 // TEXT, NTEXT, IMAGE
					{
						Int();
						if (t != 0x22) Bytes(5);
						int n = Int();
						return Decode(t, n < 0 ? null : Bytes(n));
					}
				default:
					throw new TsqlError(8009, "The incoming tabular data stream (TDS) remote procedure call (RPC) protocol stream is incorrect. Type 0x" + t.ToString("X2") + " is not supported.");
			}
		}

		int Int3() { int v = _b[Pos] | (_b[Pos + 1] << 8) | (_b[Pos + 2] << 16); Pos += 3; return v; }

		object Money(int n)
		{
			long v = n == 4 ? Int() : ((long)Int() << 32) | (uint)Int();
			// Money parameters also become a double, so they can lose the exact four-decimal value
			// that SQL Server keeps.
			return (double)(v / 10000m);
		}

		object DateTime4or8(int n)
		{
			DateTime d;
			if (n == 4) { int days = UShort(); int mins = UShort(); d = new DateTime(1900, 1, 1).AddDays(days).AddMinutes(mins); }
			else { int days = Int(); uint ticks = (uint)Int(); d = new DateTime(1900, 1, 1).AddDays(days).AddMilliseconds(Math.Round(ticks * 10 / 3.0)); }
			return Sql.FormatDate(d);
		}

		byte[] Plp()
		{
			long total = Long();
			if (total == -1) return null;
			MemoryStream ms = new MemoryStream();
			while (true)
			{
				int n = Int();
				if (n == 0) break;
				ms.Write(_b, Pos, n); Pos += n;
			}
			return ms.ToArray();
		}

		static object Decode(byte t, byte[] data)
		{
			if (data == null) return null;
			if (t == 0xE7 || t == 0xEF || t == 0x63) return Encoding.Unicode.GetString(data);
			if (t == 0xA7 || t == 0xAF || t == 0x23) return Encoding.Latin1.GetString(data);
			return data;
		}
	}

	/// <summary>SQL Server error raised while running a request.</summary>
	class TsqlError : Exception
	{
		public int Number; public byte Class; public byte State;
		public TsqlError(int number, string message, byte cls = 16, byte state = 1) : base(message) { Number = number; Class = cls; State = state; }
	}

	/// <summary>One column of a result set as it goes on the wire.</summary>
	class Col
	{
		public string Name;
		public byte Type;       // 0x26 INTN, 0x68 BITN, 0x6D FLTN, 0x6E MONEYN, 0x6F DATETIMN, 0x6A DECIMALN, 0xE7 NVARCHAR, 0xA5 VARBINARY
		public int Size;        // INTN: 1/2/4/8; NVARCHAR/VARBINARY: max bytes, 0xFFFF for (max)
		public byte Precision, Scale;
	}

	/// <summary>Builds the token stream of a server reply.</summary>
	class TokenWriter
	{
		public MemoryStream Buf = new MemoryStream();
		public bool Wide = true;   // TDS 7.2+: 8-byte DONE row counts, 4-byte ERROR line numbers, ULONG user types
		public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };   // SQL_Latin1_General_CP1_CI_AS

		public void B(byte v) { Buf.WriteByte(v); }
		public void U16(int v) { B((byte)v); B((byte)(v >> 8)); }
		public void I32(int v) { U16(v & 0xFFFF); U16((v >> 16) & 0xFFFF); }
		public void I64(long v) { I32((int)v); I32((int)(v >> 32)); }
		public void Raw(byte[] b) { Buf.Write(b, 0, b.Length); }
		public void BVar(string s) { s = s ?? ""; B((byte)s.Length); Raw(Encoding.Unicode.GetBytes(s)); }
		public void UsVar(string s) { s = s ?? ""; U16(s.Length); Raw(Encoding.Unicode.GetBytes(s)); }

		public byte[] Take() { byte[] r = Buf.ToArray(); Buf = new MemoryStream(); return r; }

		// token with a USHORT length before its body
		void Sized(byte token, Action<TokenWriter> body)
		{
			TokenWriter t = new TokenWriter { Wide = Wide };
			body(t);
			byte[] b = t.Buf.ToArray();
			B(token); U16(b.Length); Raw(b);
		}

		public void EnvChange(byte type, string now, string before)
		{
			Sized(0xE3, t => { t.B(type); t.BVar(now); t.BVar(before); });
		}

		public void EnvChangeBin(byte type, byte[] now, byte[] before)
		{
			Sized(0xE3, t => { t.B(type); t.B((byte)now.Length); t.Raw(now); t.B((byte)before.Length); t.Raw(before); });
		}

		public void LoginAck(uint tdsVersion)
		{
			Sized(0xAD, t =>
			{
				t.B(1);
				t.B((byte)(tdsVersion >> 24)); t.B((byte)(tdsVersion >> 16)); t.B((byte)(tdsVersion >> 8)); t.B((byte)tdsVersion);
				t.BVar("Microsoft SQL Server");
				t.B(11); t.B(0); t.B(0x0C); t.B(0x38);   // 11.0.3128
			});
		}

		public void Message(bool error, int number, byte state, byte cls, string text, string server, string proc)
		{
			Sized(error ? (byte)0xAA : (byte)0xAB, t =>
			{
				t.I32(number); t.B(state); t.B(cls); t.UsVar(text); t.BVar(server); t.BVar(proc);
				// The line number is always 1 here, unlike SQL Server, which reports the line of
				// the failing statement in the batch.
				if (Wide) t.I32(1); else t.U16(1);
			});
		}

		public const int DoneMore = 0x01, DoneError = 0x02, DoneInXact = 0x04, DoneCount = 0x10, DoneAttn = 0x20;

		public void Done(byte token, int status, int curCmd, long rows)
		{
			B(token); U16(status); U16(curCmd);
			if (Wide) I64(rows); else I32((int)rows);
		}

		public void ReturnStatus(int v) { B(0x79); I32(v); }

		/// <summary>RETURNVALUE of an int output parameter.</summary>
		public void ReturnValue(string name, int v)
		{
			B(0xAC); U16(0); BVar(name); B(1);
			if (Wide) I32(0); else U16(0);
			U16(0); B(0x26); B(4); B(4); I32(v);
		}

		public void ColMetadata(List<Col> cols)
		{
			B(0x81); U16(cols.Count);
			foreach (Col c in cols)
			{
				if (Wide) I32(0); else U16(0);
				// Every column is reported as nullable, unlike SQL Server, which sends each
				// column's real nullability.
				U16(0x0009);                                 // nullable, updateable unknown
				B(c.Type);
				switch (c.Type)
				{
					case 0x6A: B(17); B(c.Precision); B(c.Scale); break;
					case 0xE7: U16(c.Size); Raw(Collation); break;
					case 0xA5: U16(c.Size); break;
					default: B((byte)c.Size); break;
				}
				BVar(c.Name);
			}
		}

		/// <summary>Writes one value of a ROW token in the column's wire type (null when the value can't be read as that type).</summary>
		public void Value(Col c, object v)
		{
			try
			{
				if (v != null) { ValueCore(c, v); return; }
			}
			catch (FormatException) { }
			catch (OverflowException) { }
			catch (InvalidCastException) { }
			// A value that cannot be converted to the column's type is sent as NULL without a
			// message, unlike SQL Server, which ends the statement with a conversion error.
			switch (c.Type)
			{
				case 0xE7: case 0xA5: if (c.Size == 0xFFFF) I64(-1); else U16(0xFFFF); break;
				default: B(0); break;
			}
		}

		void ValueCore(Col c, object v)
		{
			CultureInfo inv = CultureInfo.InvariantCulture;
			switch (c.Type)
			{
				case 0x26:
					{
						long l = v is string ? long.Parse(((string)v).Trim(), inv) : v is double ? (long)Math.Round((double)v) : Convert.ToInt64(v, inv);
						if (c.Size == 4) { int x = checked((int)l); B(4); I32(x); }
						else if (c.Size == 2) { short x = checked((short)l); B(2); U16(x); }
						else if (c.Size == 1) { byte x = checked((byte)l); B(1); B(x); }
						else { B(8); I64(l); }
						break;
					}
				case 0x68:
					{
						bool b = v is string ? (((string)v).Trim() == "1" || ((string)v).Trim().ToLowerInvariant() == "true") : Convert.ToDouble(v, inv) != 0;
						B(1); B((byte)(b ? 1 : 0)); break;
					}
				case 0x6D:
					{
						double d = v is string ? double.Parse((string)v, inv) : Convert.ToDouble(v, inv);
						B(8); Raw(BitConverter.GetBytes(d)); break;
					}
				case 0x6E:
					{
						decimal m = ToDecimal(v);
						long l = (long)decimal.Round(m * 10000m);
						B(8); I32((int)(l >> 32)); I32((int)l); break;
					}
				case 0x6A:
					{
						decimal m = decimal.Round(ToDecimal(v), c.Scale, MidpointRounding.AwayFromZero);
						bool pos = m >= 0;
						if (!pos) m = -m;
						for (int i = 0; i < c.Scale; i++) m *= 10;
						byte[] mag = new BigInteger(m).ToByteArray(true, false);
						byte[] x = new byte[16];
						Buffer.BlockCopy(mag, 0, x, 0, Math.Min(16, mag.Length));
						B(17); B((byte)(pos ? 1 : 0)); Raw(x); break;
					}
				case 0x6F:
					{
						DateTime d = Sql.ParseDate(v);
						DateTime b = new DateTime(1900, 1, 1);
						int days = (int)Math.Floor((d - b).TotalDays);
						int ticks = (int)Math.Round((d - b.AddDays(days)).TotalMilliseconds * 0.3);
						if (ticks >= 25920000) { days++; ticks = 0; }
						B(8); I32(days); I32(ticks); break;
					}
				case 0xE7:
					{
						string s = v is string ? (string)v : v is double ? ((double)v).ToString("R", inv) : v is byte[] ? Encoding.UTF8.GetString((byte[])v) : Convert.ToString(v, inv);
						byte[] b = Encoding.Unicode.GetBytes(s);
						if (c.Size == 0xFFFF) Plp(b); else { U16(b.Length); Raw(b); }
						break;
					}
				case 0xA5:
					{
						byte[] b = v is byte[] ? (byte[])v : Encoding.UTF8.GetBytes(Convert.ToString(v, inv));
						if (c.Size == 0xFFFF) Plp(b); else { U16(b.Length); Raw(b); }
						break;
					}
			}
		}

		void Plp(byte[] b)
		{
			I64(b.Length);
			if (b.Length > 0) { I32(b.Length); Raw(b); }
			I32(0);
		}

		static decimal ToDecimal(object v)
		{
			if (v is string) return decimal.Parse((string)v, NumberStyles.Float, CultureInfo.InvariantCulture);
			if (v is double) return (decimal)(double)v;
			return Convert.ToDecimal(v, CultureInfo.InvariantCulture);
		}
	}
}
