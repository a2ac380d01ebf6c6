/*
 * Runs the query in SQLDataSource on ActiveConnection and keeps the filled DataSet in Result.
 * RefreshDataSourceAction replaces Result and then raises OnRefreshDataSource, so listeners read
 * the new data. PrimaryKey and HiddenFields are stored for consumers and are not used here.
 */
using System.Data;
using System.Data.SqlClient;

namespace RUNTIME.BROWSE
{
    public class CDataSource
    {
        private string _sql_datasource = "";
        private string _primary_key = "";
        private string[] _hidden_fields = null;

        private SqlConnection _sqlConnection;
        private DataSet _dataSet = null;

        #region Event OnRefreshDataSource

        public delegate void RefreshDataSourceEventHandler();
        public event RefreshDataSourceEventHandler OnRefreshDataSource;

        #endregion

        public CDataSource() { }

        public string SQLDataSource
        {
            get => _sql_datasource;
            set => _sql_datasource = value;
        }

        public string PrimaryKey
        {
            get => _primary_key;
            set => _primary_key = value;
        }

        public string[] HiddenFields
        {
            get => _hidden_fields;
            set => _hidden_fields = value;
        }

        public SqlConnection ActiveConnection
        {
            get => _sqlConnection;
            set => _sqlConnection = value;            
        }

        public DataSet Result
        {
            get => _dataSet;
        }

        private DataSet LoadDataSource()
        {
            // Both the adapter and its SelectCommand are disposed after use; Fill opens a closed
            // connection itself and closes it again afterwards.
            using (SqlDataAdapter sqlDataAdapter = new SqlDataAdapter(SQLDataSource, ActiveConnection))
            using (sqlDataAdapter.SelectCommand)
            {
                DataSet ds = new DataSet();
                sqlDataAdapter.Fill(ds);
                return ds;
            }
        }

        public void RefreshDataSourceAction()
        {
            // If the query throws, Result keeps its previous value and the event is not raised.
            _dataSet = LoadDataSource();
            OnRefreshDataSource?.Invoke();
        }
    }
}
