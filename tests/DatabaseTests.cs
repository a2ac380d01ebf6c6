/*
 * Tests that RUNTIME's connection layer connects, queries, runs GO-separated batches, procedures,
 * catalog lists and transactions against SQL Server. xUnit builds a new instance for each test, so
 * the constructor hands Script to the shared fixture before every test. The tests then expect
 * exactly the three customer rows Script inserts. Counts such as 3, and the next identity 4,
 * follow from that. Tests connect either through ConnectSql, which names the database in one call,
 * or through UseSales, which connects to the server and then switches database. Both assert
 * success, so a failed connection stops a test at its cause.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using RUNTIME;
using RUNTIME.DATABASE;
using RUNTIME.INHERITANCE;
using Xunit;

namespace Tests {
	/// <summary>R4-R8: RUNTIME's database jobs against the SQL Server stand-in.</summary>
	[Collection("SqlServer")]
	public class DatabaseTests {
		/// <summary>
		/// Batches are split on GO lines. The three inserts take identities 1, 2 and 3, so the next
		/// insert gets 4. Citra has a null joined date, and her credit falls to the column default
		/// 0. The trans_hist columns are bigint, which is why the history test compares long
		/// values.
		/// </summary>
		const string Script = @"
CREATE TABLE [dbo].[customer] (
	[cust_id] [int] IDENTITY (1, 1) NOT NULL ,
	[name] [nvarchar] (50) NOT NULL ,
	[joined] [datetime] NULL ,
	[credit] [money] NULL DEFAULT (0),
	CONSTRAINT [PK_customer] PRIMARY KEY CLUSTERED ([cust_id]) ON [PRIMARY]
) ON [PRIMARY]
GO
CREATE TABLE [trans_hist] ([th_row_id] int IDENTITY(1,1) PRIMARY KEY, [th_tt_idx] bigint, [th_cur_per_row_id] bigint, [th_trans_row_id] bigint)
GO
CREATE VIEW v_customer AS SELECT name, credit FROM customer
GO
CREATE PROCEDURE usp_customer_since @since datetime AS
SELECT name FROM customer WHERE joined >= @since ORDER BY name
GO
CREATE FUNCTION udf_double (@x int) RETURNS int AS BEGIN RETURN @x * 2 END
GO
INSERT INTO customer (name, joined, credit) VALUES ('Ani', '2007.03.01 08:00:00', 150.25)
INSERT INTO customer (name, joined, credit) VALUES ('Budi', '2008.11.20 17:30:00', 0)
INSERT INTO customer (name) VALUES ('Citra')
";
		/// <summary>
		/// Shared across the "SqlServer" collection; it supplies the server, credentials, DSNs and
		/// database creation.
		/// </summary>
		readonly SqlServerFixture db;

		public DatabaseTests(SqlServerFixture db) {
			this.db = db;
			db.CreateDatabase("sales", Script);
		}

		void ConnectSql() { Assert.True(CConnection.ConnectSQL(db.Server, db.User, db.Password, "sales")); }

		void UseSales() {
			Assert.True(CConnection.Connect2Server(db.Server, db.User, db.Password));
			Assert.True(CConnection.UseDatabase("sales", false));
		}

		/// <summary>
		/// Appending "" turns each cell, DBNull included, into a string and keeps row order, so
		/// results compare as ordered arrays.
		/// </summary>
		static string[] Names(DataTable t, string column) { return t.Rows.Cast<DataRow>().Select(r => r[column] + "").ToArray(); }

		[Fact]
		public void ConnectSqlSelectsTopRowWithItsTypes() {
			ConnectSql();
			// With no ORDER BY, the top row is whichever the server returns first; the test
			// expects Ani, the first inserted row.
			DataTable t = CConnection.ExecuteSelectTable("select top 1 * from (select * from customer)[main]");
			Assert.Equal(1, t.Rows.Count);
			Assert.Equal("Ani", t.Rows[0]["name"]);
			Assert.Equal(new DateTime(2007, 3, 1, 8, 0, 0), t.Rows[0]["joined"]);
			// The money column comes back as decimal, so 150.25m must match exactly.
			Assert.Equal(150.25m, t.Rows[0]["credit"]);
			Assert.Equal(typeof(int), t.Columns["cust_id"].DataType);
		}

		[Fact]
		public void ConnectOdbcSelectsTopRows() {
			// The ODBC path must give the same rows and a DateTime-typed joined column as the
			// SqlClient path.
			Assert.True(CConnection.ConnectODBC(db.Dsn("sales")));
			DataTable t = CConnection.ExecuteSelectTable("select top 2 * from (select * from customer)[main]");
			Assert.Equal(new[] { "Ani", "Budi" }, Names(t, "name"));
			Assert.Equal(typeof(DateTime), t.Columns["joined"].DataType);
			// a COdbcConnection given its DSN connects on its first query
			COdbcConnection odbc = new COdbcConnection(db.Dsn("sales"));
			Assert.Equal(3, COdbcConnection.SelectScalar(odbc, "select count(*) from customer"));
			Assert.Equal(3, COdbcConnection.Select2Table(new COdbcConnection(db.Dsn("sales")), "select * from customer").Rows.Count);
		}

		[Fact]
		public void ExecuteBatchRunsEachPartBetweenGo() {
			UseSales();
			// Both inserts sit in the second part after the first GO, so seeing BDG and JKT proves
			// every part ran; ORDER BY puts BDG first.
			Assert.True(CConnection.ExecuteBatch("CREATE TABLE region (code varchar(5), name varchar(30))\r\nGO\r\nINSERT INTO region VALUES ('JKT', 'Jakarta')\r\nINSERT INTO region VALUES ('BDG', 'Bandung')\r\nGO\r\n", "GO"));
			Assert.Equal(new[] { "BDG", "JKT" }, Names(CConnection.ExecuteWithParameter("select code from region order by code").Tables[0], "code"));
		}

		[Fact]
		public void ExecuteWithParameterComparesDates() {
			UseSales();
			// Only Budi (2008-11-20) is on or after 2008-01-01; Ani joined in 2007 and Citra's
			// null date fails the comparison.
			DataSet ds = CConnection.ExecuteWithParameter("select name from customer where joined >= @since", new SqlParameter("@since", new DateTime(2008, 1, 1)));
			Assert.Equal(new[] { "Budi" }, Names(ds.Tables[0], "name"));
		}

		[Fact]
		public void ExecuteSPRunsACreatedProcedure() {
			UseSales();
			// Since 2007-01-01 both Ani and Budi qualify, Citra's null date does not, and the
			// procedure orders by name.
			DataTable t = CConnection.ExecuteSPTable("usp_customer_since", new SqlParameter("@since", new DateTime(2007, 1, 1)));
			Assert.Equal(new[] { "Ani", "Budi" }, Names(t, "name"));
			// parameters held by another command's collection
			SqlCommand holder = new SqlCommand();
			// A SqlParameter may belong to only one SqlParameterCollection at a time, so passing
			// another command's collection checks that both calls can still use these parameters.
			holder.Parameters.AddWithValue("@since", new DateTime(2008, 1, 1));
			Assert.Equal(new[] { "Budi" }, Names(CConnection.ExecuteSPTable("usp_customer_since", holder.Parameters), "name"));
			Assert.Equal(new[] { "Budi" }, Names(CConnection.ExecuteWithParameter("select name from customer where joined >= @since", holder.Parameters).Tables[0], "name"));
		}

		[Fact]
		public void RolledBackTransactionsLeaveNoRow() {
			ConnectSql();
			CConnection.BeginTransaction();
			// The insert and the count run in one batch inside the open transaction, so the
			// uncommitted Dewi row is counted: 3 + 1 = 4.
			Assert.Equal(4, CConnection.ExecuteSelectTable("insert into customer (name) values ('Dewi')\r\nselect count(*) from customer").Rows[0][0]);
			CConnection.CloseTransaction(false);
			// The BeginTrans/CloseTrans pair is checked separately, on a connection made by
			// UseSales.
			UseSales();
			CConnection.BeginTrans();
			CConnection.ExecuteBatch("insert into customer (name) values ('Eka')", "GO");
			CConnection.CloseTrans(false);
			// Still 3 rows, so neither Dewi nor Eka survived their rollbacks.
			Assert.Equal(3, CConnection.ExecuteSelectTable("select * from customer").Rows.Count);
			// a save that throws is rolled back; a commit on a lost connection says so and ends the transaction
			using(RuntimeTests.FR f = new RuntimeTests.FR()) {
				// The handler inserts Fitri and then throws; the message shown is answered with
				// OK, and the count that follows must stay 3.
				f.SaveData += delegate { CConnection.ExecuteBatch("insert into customer (name) values ('Fitri')", "GO"); throw new InvalidOperationException("save failed"); };
				f.Show();
				RuntimeTests.Answer(DialogResult.OK, delegate { f.Press(RuntimeTests.Field<ToolBarButton>(f, "toolBarButtonSaveClose")); });
			}
			Assert.Equal(3, CConnection.ExecuteWithParameter("select * from customer").Tables[0].Rows.Count);
			CConnection.BeginTrans();
			// Closing the SqlConnection under the open transaction makes the commit fail:
			// CloseTrans(true) returns false after its message is answered.
			CConnection.SQLConnection.Close();
			RuntimeTests.Answer(DialogResult.OK, delegate { Assert.False(CConnection.CloseTrans(true)); });
			// The connection was closed above, so the test reconnects before checking that no row
			// was added.
			UseSales();
			Assert.Equal(3, CConnection.ExecuteWithParameter("select * from customer").Tables[0].Rows.Count);
		}

		[Fact]
		public void CatalogListsNameTheDatabaseObjects() {
			UseSales();
			Assert.Contains("sales", Names(CConnection.GetDatabaseLists().Tables[0], "name"));
			// Only the two tables from Script are expected, in name order.
			Assert.Equal(new[] { "customer", "trans_hist" }, Names(CConnection.GetTableLists("sales").Tables[0], "name"));
			Assert.Equal(new[] { "v_customer" }, Names(CConnection.GetViewLists("sales").Tables[0], "name"));
			Assert.Equal(new[] { "usp_customer_since" }, Names(CConnection.GetStoredProcedureLists("sales").Tables[0], "name"));
			Assert.Equal(new[] { "udf_double" }, Names(CConnection.GetFunctionLists("sales").Tables[0], "name"));
		}

		[Fact]
		public void CTableReadsFieldsAndItsInsertProcedureRuns() {
			ConnectSql();
			CTable table = new CTable("customer");
			table.BatchDelimiter = "GO";
			CField[] f = table.Fields;
			Assert.Equal(new[] { "cust_id", "name", "joined", "credit" }, f.Select(x => x.Name));
			Assert.True(f[0].Identity && f[0].Primary && f[0].Seed == 1);
			Assert.Equal("nvarchar", f[1].DataTypeName);
			// nvarchar(50) reports 100, its length in bytes at two bytes per character.
			Assert.Equal(100, f[1].Length);
			Assert.False(f[1].AllowNull);
			// The default is kept as the server's expression text "(0)", not as a number.
			Assert.Equal("(0)", f[3].Default);
			UseSales();
			// The generated script is run as a GO batch; it must create usp_inscustomer, whose
			// parameters leave out the identity cust_id.
			Assert.True(CConnection.ExecuteBatch(table.GetInsertSP(null), "GO"));
			CConnection.ExecuteSP("usp_inscustomer", new SqlParameter("@name", "Fajar"), new SqlParameter("@joined", DBNull.Value), new SqlParameter("@credit", 5m));
			// credit = 5 matches only Fajar, since the other rows hold 150.25, 0 and 0.
			Assert.Equal(new[] { "Fajar" }, Names(CConnection.ExecuteWithParameter("select name from customer where credit = 5").Tables[0], "name"));
			// the table class, after Fields: its Save/Update pass the parameters the procedures declare; a byte array is cast
			table.DatabaseName = "sales";
			// The regex captures each "@name" written as SqlParameter("@x",_ in the generated
			// class; the identity column must not appear.
			Assert.Equal(new[] { "@name", "@joined", "@credit" },
				Regex.Matches(table.GetTableClass(), "SqlParameter\\(\"(@\\w+)\",_").Cast<Match>().Select(m => m.Groups[1].Value));
			Assert.True(CConnection.ExecuteBatch("CREATE TABLE doc (doc_id int PRIMARY KEY, body image NULL)", "GO"));
			// An image column must be assigned through a Byte[] cast in the generated class.
			Assert.Contains("Target.body = (Byte[])Data[\"body\"]", new CTable("doc") { DatabaseName = "sales" }.GetTableClass());
		}

		/// <summary>
		/// Supplies name and credit as the assignable fields that Save writes into MasterTable.
		/// </summary>
		class CustomerTransaction : CBaseTransaction {
			public override ArrayList FieldsAssignable {
				get { return new ArrayList { new CSQLComponent("name", "Gita"), new CSQLComponent("credit", 20m) }; }
			}
		}

		[Fact]
		public void SaveReturnsTheNewIdentityAndDeleteClearsItsHistory() {
			UseSales();
			CustomerTransaction t = new CustomerTransaction { MasterTable = "customer", TrackHistory = true, TransactionIndex = 7, CurrentPeriodID = 3 };
			Assert.True(t.Save());
			// Script used identities 1 to 3, so the saved row gets 4.
			Assert.Equal(4, t.Row_ID);
			DataRow h = CConnection.ExecuteWithParameter("select * from trans_hist").Tables[0].Rows.Cast<DataRow>().Single();
			// The history columns are bigint, so the expected values are longs; boxed ints would
			// not compare equal.
			Assert.Equal(new object[] { 7L, 3L, 4L }, new[] { h["th_tt_idx"], h["th_cur_per_row_id"], h["th_trans_row_id"] });
			Assert.True(t.Delete());
			Assert.Equal(0, CConnection.ExecuteWithParameter("select * from trans_hist").Tables[0].Rows.Count);
		}

		[Fact]
		public void RefusedLoginDoesNotConnect() {
			Assert.False(CConnection.ConnectSQL(db.Server, db.User, "wrong", "sales"));
		}

		[Fact]
		public void UnknownDatabaseIsRefused() {
			Assert.False(CConnection.ConnectSQL(db.Server, db.User, db.Password, "nosuchdb"));
			UseSales();
			Assert.False(CConnection.UseDatabase("nosuchdb", false));
		}
	}
}
