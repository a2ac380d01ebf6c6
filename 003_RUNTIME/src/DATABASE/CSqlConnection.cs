/*
 * Wraps one SqlConnection and at most one open SqlTransaction. Connect builds a SQL-authentication
 * connection string from its four arguments and opens it, reporting failure by returning false
 * after writing the exception to the console. BeginTrans stores the transaction, and CommitTrans
 * or Rollback finish and clear it. Select2DataSet runs its query inside the current transaction
 * when there is one.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace RUNTIME.DATABASE
{
	/// <summary>
	/// Koneksi SQL Server (pasangan COdbcConnection) untuk CConnection.ConnectSQL.
	/// </summary>
	public class CSqlConnection
	{
        private SqlConnection _conn=null;
        private SqlTransaction _trans=null;

        public CSqlConnection()
        {
        }

        public bool Connect(string server, string user, string password, string database)
        {
            try
            {
                SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
                // Concatenating with "" turns a null argument into an empty string before it
                // reaches the builder.
                builder.DataSource = "" + server;
                builder.UserID = "" + user;
                builder.Password = "" + password;
                builder.InitialCatalog = "" + database;

                _conn = new SqlConnection();
                _conn.ConnectionString = builder.ConnectionString;
                _conn.Open();
                return true;
            }
            catch (Exception e)
            {
                Console.Write(e);
                return false;
            }
        }
        public void Close()
        {
            if (_conn == null)
                return;
            _conn.Close();
        }

        public bool isInTransaction()
        {
            // True from BeginTrans until CommitTrans or Rollback clears the field.
            return !(_trans==null);
        }
        public void BeginTrans()
        {
            // Needs a connection opened by a successful Connect.
            _trans = _conn.BeginTransaction();
        }
        public void CommitTrans()
        {
            if (_trans == null)
                return;
            _trans.Commit();
            _trans = null;
        }
        public void Rollback()
        {
            if (_trans == null)
                return ;
            _trans.Rollback();
            _trans = null;
        }

        public static DataSet Select2DataSet(CSqlConnection conn, string sql)
        {
            // Passing the current transaction enlists the command in it; when _trans is null the
            // command runs outside any transaction.
            SqlCommand cmd = new SqlCommand(sql, conn._conn, conn._trans);
            SqlDataAdapter da = new SqlDataAdapter(cmd);
            DataSet ds = new DataSet();
            // Each result set of the batch becomes its own table in the returned DataSet.
            da.Fill(ds);
            return ds;
        }
    }
}
