/*
 * Manages one ODBC connection, opened by DSN name, together with at most one current transaction.
 * Static helpers take an instance and call CheckConnection, which opens or reopens the connection
 * as needed. Each helper then builds a command bound to that connection and its current
 * transaction, adds the parameters and runs it as a non-query, a scalar read or a DataSet fill.
 * Shorter overloads fill in CommandType.Text, null parameters or table index 0. Select2Table goes
 * through Select2TableCollection and Select2DataSet.
 */
using System;
using System.Data;
using System.Data.Odbc;
using System.Data.OleDb;
using System.Windows.Forms;

namespace RUNTIME.DATABASE
{
	/// <summary>
	/// Summary description for Connection.
	/// </summary>
	public class COdbcConnection
	{
        private OdbcConnection _conn=null;
        /// <summary>
        /// Set by BeginTrans and cleared by CommitTrans, Rollback and Connect. Every helper passes
        /// it to its command, so statements run inside the transaction while it is set.
        /// </summary>
        private OdbcTransaction _trans=null;
        private string _dsnName="";

        public COdbcConnection()
        {
        }
        
        /// <summary>
        /// Only stores the DSN name; no connection is opened until Connect or the first
        /// CheckConnection.
        /// </summary>
        public COdbcConnection(string DSN)
        {
            _dsnName = DSN;
        }

        /// <summary>
        /// The setter replaces the connection but leaves _trans as it is.
        /// </summary>
        public OdbcConnection Connection
        {
            get { return _conn; }
            set { _conn = value; }
        }
        public OdbcTransaction ActiveTransaction
        {
            get { return _trans; }
            set { _trans = value; }
        }
        
        public bool Connect(string DSN)
        {
            _dsnName = DSN;
            return Connect();
        }

        /// <summary>
        /// Builds the string from the stored name, e.g. "Sales" becomes "DSN=Sales". It closes any
        /// previous connection that is not already Closed and drops its transaction reference
        /// before opening a fresh one. Failures are written to the console and reported as false
        /// rather than thrown, so on failure _conn may hold a new connection that never opened.
        /// </summary>
        public bool Connect()
        {
            try
            {
                string connectString = "DSN="+_dsnName; 
                if (_conn != null)
                {
                    if (_conn.State != ConnectionState.Closed)
                        _conn.Close();
                    _conn = null;
                    _trans = null;
                }

                _conn = new OdbcConnection();
                _conn.ConnectionString = connectString;
                _conn.Open();
                return true;
            }
            catch (Exception e)
            {
                Console.Write(e);
                return false;
            }
        }
        /// <summary>
        /// Closes the connection but keeps the _conn and _trans references; a later CheckConnection
        /// sees the Closed state and reconnects through Connect.
        /// </summary>
        public void Close()
        {
            if (_conn == null)
                return;
            _conn.Close();
        }

        /// <summary>
        /// Reflects only the _trans field, so this is true from BeginTrans until CommitTrans or
        /// Rollback.
        /// </summary>
        public bool isInTransaction()
        {
            return !(_trans==null);
        }
        public void BeginTrans()
        {
            // Makes sure BeginTransaction runs on an open connection; if connecting fails, this
            // throws InvalidOperationException instead. Calling BeginTrans again overwrites any
            // transaction already held in _trans.
            CheckConnection();
            _trans = _conn.BeginTransaction();
        }
        public void CommitTrans()
        {
            if (_trans == null)
                return;
            _trans.Commit();
            // Clearing the field sends later helper commands outside any transaction and makes
            // isInTransaction return false.
            _trans = null;

        }
        public void Rollback()
        {
            // With no active transaction this does nothing and does not throw.
            if (_trans == null)
                return ;
            _trans.Rollback();
            _trans = null;
        }

        public void CheckConnection()
        {
            // Connect runs only when the connection is null or Closed, because && short-circuits.
            // Any other state passes unchanged.
            if ((_conn == null || _conn.State == ConnectionState.Closed) && !Connect())
                throw new InvalidOperationException("Cannot connect to DSN " + _dsnName);
        }

        #region ---- Execute Reader  -----
        public static int Execute(COdbcConnection conn, CommandType cmdType, string sql, params OdbcParameter[] parameters)
        {
            conn.CheckConnection();
            using (OdbcCommand cmd = new OdbcCommand(sql, conn.Connection, conn.ActiveTransaction))
            {
                cmd.CommandType = cmdType;
                if (parameters != null)
                {
                    // Parameters are added in array order. The ODBC provider binds them by
                    // position to ? markers in the SQL, so that order must match the markers.
                    foreach (OdbcParameter parameter in parameters)
                        cmd.Parameters.Add(parameter);
                }
                // Returns the count that ExecuteNonQuery reports. The command is disposed, but the
                // connection stays open for later calls.
                return cmd.ExecuteNonQuery();
            }
        }
        public static int Execute(COdbcConnection conn, string sql, params OdbcParameter[] parameters)
        { return Execute(conn,CommandType.Text, sql, parameters); }
        public static int Execute(COdbcConnection conn, CommandType cmdType, string sql)
        { return Execute(conn,cmdType, sql, null); }
        /// <summary>
        /// Passing null as the params array leaves it null, and the core overload skips adding
        /// parameters.
        /// </summary>
        public static int Execute(COdbcConnection conn, string sql)
        { return Execute(conn, sql, null); }
        #endregion

        #region---- Execute Select -------
        public static object SelectScalar(COdbcConnection conn, CommandType cmdType, string sql, params OdbcParameter[] parameters)
        {
            conn.CheckConnection();
            using (OdbcCommand cmd = new OdbcCommand(sql, conn.Connection,conn.ActiveTransaction))
            {
                cmd.CommandType = cmdType;
                if (parameters != null)
                {
                    foreach (OdbcParameter parameter in parameters)
                        cmd.Parameters.Add(parameter);
                }
                // Returns the first column of the first row, or null when the query yields no
                // rows.
                return cmd.ExecuteScalar();
            }
        }
        public static object SelectScalar(COdbcConnection conn, string sql, params OdbcParameter[] parameters)
        { return SelectScalar(conn, CommandType.Text, sql, parameters); }
        public static object SelectScalar(COdbcConnection conn, CommandType cmdType, string sql)
        { return SelectScalar(conn, cmdType, sql, null); }
        public static object SelectScalar(COdbcConnection conn, string sql)
        { return SelectScalar(conn, sql, null); }

        public static DataSet Select2DataSet(COdbcConnection conn, CommandType cmdType, string sql, params OdbcParameter[] parameters)
        {
            conn.CheckConnection();
            using (OdbcCommand cmd = new OdbcCommand(sql, conn.Connection,conn.ActiveTransaction))
            using (OdbcDataAdapter da = new OdbcDataAdapter(cmd))
            {
                cmd.CommandType = cmdType;
                if (parameters != null)
                {
                    foreach (OdbcParameter parameter in parameters)
                        cmd.Parameters.Add(parameter);
                }
                DataSet ds = new DataSet();
                // Fill adds one DataTable per result set returned by the command. The finished
                // DataSet no longer depends on the disposed command or adapter.
                da.Fill(ds);
                return ds;
            }
        }
        public static DataSet Select2DataSet(COdbcConnection conn, string sql, params OdbcParameter[] parameters)
        { return Select2DataSet(conn, CommandType.Text, sql, parameters); }
        public static DataSet Select2DataSet(COdbcConnection conn, CommandType cmdType, string sql)
        { return Select2DataSet(conn, cmdType, sql, null); }
        public static DataSet Select2DataSet(COdbcConnection conn, string sql)
        { return Select2DataSet(conn, sql, null); }

        public static DataTableCollection Select2TableCollection(COdbcConnection conn, CommandType cmdType, string sql, params OdbcParameter[] parameters)
        {
            DataSet ds = Select2DataSet(conn, cmdType, sql, parameters);
            // Returns null, not an empty collection, whenever CRuntime.IsValidDataSet rejects the
            // result.
            if(CRuntime.IsValidDataSet(ds))
                return ds.Tables;
            return null;
        }
        public static DataTableCollection Select2TableCollection(COdbcConnection conn, string sql, params OdbcParameter[] parameters)
        {
            DataSet ds = Select2DataSet(conn, sql,parameters);
            if (CRuntime.IsValidDataSet(ds))
                return ds.Tables;
            return null;
        }
        public static DataTableCollection Select2TableCollection(COdbcConnection conn, CommandType cmdType, string sql)
        {
            DataSet ds = Select2DataSet(conn, cmdType, sql);
            if (CRuntime.IsValidDataSet(ds))
                return ds.Tables;
            return null;
        }
        public static DataTableCollection Select2TableCollection(COdbcConnection conn,string sql)
        {
            DataSet ds = Select2DataSet(conn, sql);
            if (CRuntime.IsValidDataSet(ds))
                return ds.Tables;
            return null;
        }
        public static DataTable Select2Table(COdbcConnection conn, CommandType cmdType, int index, string sql, params OdbcParameter[] parameters)
        {
            DataTableCollection tc = Select2TableCollection(conn, cmdType, sql, parameters);
            // A null collection gives a null table. An index past the returned tables makes the
            // indexer throw rather than return null.
            if (tc != null)
                return tc[index];
            return null;
        }
        public static DataTable Select2Table(COdbcConnection conn, int index, string sql, params OdbcParameter[] parameters)
        {
            DataTableCollection tc = Select2TableCollection(conn, sql, parameters);
            if (tc != null)
                return tc[index];
            return null;
        }
        public static DataTable Select2Table(COdbcConnection conn, CommandType cmdType, int index, string sql)
        { return Select2Table(conn, cmdType, index, sql, null); }
        public static DataTable Select2Table(COdbcConnection conn, int index, string sql)
        { return Select2Table(conn, index, sql, null); }

        public static DataTable Select2Table(COdbcConnection conn, CommandType cmdType, string sql, params OdbcParameter[] parameters)
        { return Select2Table(conn, cmdType, 0, sql, parameters); }
        public static DataTable Select2Table(COdbcConnection conn, string sql, params OdbcParameter[] parameters)
        { return Select2Table(conn, 0, sql, parameters); }

        public static DataTable Select2Table(COdbcConnection conn, CommandType cmdType, string sql)
        {
            return Select2Table(conn, cmdType, 0, sql, null);
        }
        public static DataTable Select2Table(COdbcConnection conn, string sql)
        { return Select2Table(conn, 0, sql, null); }

        #endregion
    }
}
