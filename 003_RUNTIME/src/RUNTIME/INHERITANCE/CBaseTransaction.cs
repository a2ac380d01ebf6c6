namespace RUNTIME.INHERITANCE
{
	using System;
	using System.Collections;
	using System.Windows.Forms;
    using OleDB = System.Data.OleDb;
    using Sql = System.Data.SqlClient;
    using DATABASE;
    using BROWSE;
    

    /// <summary>
    /// Base for a record saved to one master table. Subclasses supply MasterTable and
    /// FieldsAssignable; Save inserts one row and, when TrackHistory is on, one trans_hist row
    /// linked to it.
    /// </summary>
    public class CBaseTransaction
    {
        /// <summary>
        /// Save sets this to the identity of the inserted row. Delete uses it to find the matching
        /// history row.
        /// </summary>
        long row_id_;
        private System.Data.SqlClient.SqlTransaction _transaction = null;
        /// <summary>
        /// Stays -1 until assigned. It is written to trans_hist.th_tt_idx and used to match that
        /// row on Delete.
        /// </summary>
        private long transactionIndex_ = -1;
        private string table_name_ = "";
        private long currentPeriodID_ = 0;
        private bool trackHistory_ = false;
        private CDataSource _dataSource = new CDataSource();
		public CBaseTransaction()
		{

		}

        public virtual long TransactionIndex
        {
            set { transactionIndex_ = value; }
            get { return transactionIndex_; }
        }

        public virtual ArrayList FieldsAssignable
        {
            // Save loops over this list, so a subclass that calls Save must override it with a
            // non-null list.
            get { return null; }
        }

        public virtual long Row_ID
        {
            set { row_id_ = value; }
            get { return row_id_; }
        }

        public virtual CDataSource DataSource
        {
            get { return _dataSource; }
        }

        public virtual string MasterTable
        {
            set { table_name_ = value; }
            get { return table_name_; }
        }

        public System.Data.SqlClient.SqlTransaction Transaction
        {
            set { _transaction = value; }
            get { return _transaction; }
        }
        
        public System.Data.SqlClient.SqlCommand Command
        {
            get 
            {
                // Each read builds a new command. A caller that needs several statements in one
                // transaction must keep and reuse one command.
                System.Data.SqlClient.SqlCommand command = new System.Data.SqlClient.SqlCommand();

                // Check if there's an existing transaction
                if (_transaction != null)
                    command.Transaction = this.Transaction;
                
                return command;
            }
        }

        public long CurrentPeriodID
        {
            set { currentPeriodID_ = value; }
            get { return currentPeriodID_; }
        }

        public bool TrackHistory
        {
            set { trackHistory_ = value; }
            get { return trackHistory_; }
        }

        /// <summary>
        /// Method that save a record on the database. if needed, transaction log is also written to database
        /// </summary>
        /// <returns></returns>
        public virtual bool Save()
        {
            // Insert command
            string table = MasterTable;

            // The identity select runs in the same batch, so ExecuteScalar returns the id created
            // by this insert. For fields Name and Qty the text becomes "insert into [tbl]
            // ([Name],[Qty]) values (@Name,@Qty)" followed by the select.
            string query = "insert into [{0}] ({1}) values ({2})";
            query += "\r\n";
            query += "select scope_identity()";

            string fields = "";
            string values = "";

            ArrayList fields_assignable = new ArrayList();
            fields_assignable = this.FieldsAssignable;

            // This one command is reused for the history insert, so both statements run under the
            // same transaction, if one is set.
            System.Data.SqlClient.SqlCommand command = Command;

            // Loop thru fields
            foreach (CSQLComponent component in fields_assignable)
            {
                // if field is for conditional or conditional conjunction, then skip
                if (component.IsConditional || component.IsConditionalConjunction)
                    continue;

                // The parameter name comes from the field name, so the placeholder and the column
                // always match.
                string param = "@" + component.FieldName;

                // A comma goes only before the second and later entries, giving "[A],[B]" with no
                // leading comma.
                fields = fields + ((fields != "") ? "," : "") + "[" + component.FieldName + "]";
                values = values + ((values != "") ? "," : "") + param;

                // Add paramters to the command
                command.Parameters.Add(param, component.Value);
            }
            
            // Format query
            query = String.Format(query, table, fields, values);

            // Inject connection and query to the SqlCommand
            command.Connection = CConnection.SQLConnection;
            // The result passes through CRuntime.IsNull and its text is parsed as long. The value
            // is stored because the history row and Delete both depend on it.
            command.CommandText = query;

            // Execute command
            row_id_ = long.Parse(CRuntime.IsNull(command.ExecuteScalar(), typeof(long)).ToString());

            // Check if there's a need to track the history of this transaction
            if (TrackHistory == true)
            {
                // insert records to trans_hist table
                query = "insert into [trans_hist] ([th_tt_idx],[th_cur_per_row_id], [th_trans_row_id])";
                query += "values (@th_tt_idx, @th_cur_per_row_id, @th_trans_row_id)";

                // Prepare array list that holds the CSQLComponent objects
                // Clean paramters section
                ArrayList components =  new ArrayList();
                
                // Prepare data
                components.Add(new CSQLComponent("th_tt_idx", TransactionIndex));
                components.Add(new CSQLComponent("th_cur_per_row_id", CurrentPeriodID));
                // This uses the id just returned by the insert, so the history row must be written
                // after it.
                components.Add(new CSQLComponent("th_trans_row_id", row_id_));

                // Assign command parameters
                command.Parameters.Clear();

                // Loop thru items in arraylist
                foreach (CSQLComponent item in components)
                {
                    // Ignore component that has Conditional and ConditionalConjunction property assigned
                    if (item.IsConditional || item.IsConditionalConjunction)
                        continue;

                    // prepare parameters
                    string _param = "@" + item.FieldName;

                    // Add to parameterized sql command
                    command.Parameters.Add(_param, item.Value);
                }

                // Format query
                command.CommandText = query;
                
                // issue insert command
                command.ExecuteNonQuery();
                
            }

            // Return true on success
            return true;
        }

        /// <summary>
        /// method that updates a record on database. if needed, transaction log is also written to database
        /// </summary>
        /// <returns></returns>
        public virtual bool Update()
        {
            // By default nothing is written and success is reported. Subclasses override this to
            // do real work.
            return true;
        }

        /// <summary>
        /// Delete transaction info from database
        /// </summary>
        /// <returns></returns>
        public virtual bool Delete()
        {
            // Only trans_hist rows are removed here and the master row is left alone. With
            // TrackHistory off, nothing runs and true is still returned.
            string query = "";

            System.Data.SqlClient.SqlCommand command = Command;

            // Check if we have need to track history of this record
            if (TrackHistory == true)
            {
                // Delete change history
                query = "delete from [trans_hist] ";
                // {0} is replaced by the condition text built below from the components.
                query += "where {0}";

                // Clean paramters section
                ArrayList components =  new ArrayList();
                
                // Prepare data
                components.Add(new CSQLComponent("th_tt_idx", TransactionIndex, "="));
                // Conjunction entries put AND between the three equality conditions. These are the
                // same three keys Save writes.
                components.Add(new CSQLComponent("AND"));
                components.Add(new CSQLComponent("th_cur_per_row_id", CurrentPeriodID, "="));
                components.Add(new CSQLComponent("AND"));
                components.Add(new CSQLComponent("th_trans_row_id", Row_ID, "="));

                // Assign where conditions
                command.Parameters.Clear();

                // Format the delete query
                string where_condition = "";

                // Loop thru items in arraylist
                foreach (CSQLComponent item in components)
                {
                    // This is built for every item but used only for conditional ones.
                    string _param = "@" + item.FieldName;

                    // Check if conditional, then parameterized it
                    if (item.IsConditional == true)
                    {
                        // Format query
                        where_condition += String.Format("[{0}]", item.FieldName) + item.ConditionalOperator + _param;

                        command.Parameters.Add(_param, item.Value);
                    }
                    // else if conditional conjunction, just assign its operator
                    else if (item.IsConditionalConjunction == true)
                        where_condition = where_condition + ((where_condition != "") ? " " : "") + item.ConditionalConjunction;
                }

                // Inject connection and query to the SqlCommand
                command.Connection = CConnection.SQLConnection;
                command.CommandText = String.Format(query, where_condition);

                // Issue delete command
                command.ExecuteNonQuery();
            }

            return true;
        }

        /// <summary>
        /// Load transaction info from database
        /// </summary>
        /// <returns></returns>
        public virtual bool Load()
        {
            // By default nothing is read and success is reported.
            return true;
        }


        /// <summary>
        /// Method that needs to be overridden. Returns the browser for this transaction
        /// </summary>
        /// <param name="connection"></param>
        /// <returns></returns>
        public virtual FormBrowse GetBrowser(System.Data.SqlClient.SqlConnection connection)
        {
            // Default return
            return null;
        }
		
	}

    public class CColumn
    {
        public Type DataType
        {
            set { _data_type = value; }
            get { return _data_type; }
        }

        public string Format
        {
            set { _format = value; }
            get { return _format; }
        }

        public string Name
        {
            set { _name = value; }
            get { return _name; }
        }

        public string Caption
        {
            set { _caption = value; }
            get { return _caption; }
        }

        public bool Visible
        {
            set { _visible = value; }
            get { return _visible; }
        }

        public bool AllowEditing
        {
            set { _allow_editing = value; }
            get { return _allow_editing; }
        }

        private Type _data_type = typeof(object);
        private string _format = "";
        private string _name = "";
        private string _caption = "";
        private bool _visible = true;
        private bool _allow_editing = true;

        public CColumn()
        {

        }

        public CColumn(string name, string caption, Type dataType, string format, bool visible, bool allowEditing)
        {
            Name = name;
            Caption = caption;
            DataType = dataType;
            Format = format;
            Visible = visible;
            AllowEditing = allowEditing;
        }

        /// <summary>
        /// The caption defaults to the column name.
        /// </summary>
        public CColumn(string name, Type dataType, string format, bool visible, bool allowEditing)
            : this(name, name, dataType, format, visible, allowEditing)
        {

        }
        public CColumn(string name, Type dataType, bool visible, bool allowEditing)
            : this(name, name, dataType, "", visible, allowEditing)
        {
            // This replaces the empty format passed down the chain with one derived from the data
            // type.
            Format = GetFormat(dataType);
        }
        public CColumn(string name, Type dataType, bool visible)
            : this(name, dataType, visible, true)
        {
        }

        /// <summary>
        /// The order (name, bool, Type) keeps this overload apart from (name, Type, bool).
        /// </summary>
        public CColumn(string name, bool allowEditing, Type dataType)
            : this(name, dataType, true, allowEditing)
        {
        }

        public CColumn(string name, Type dataType)
            : this(name, dataType, true, true)
        {
        }

        /// <summary>
        /// A long or int 1234567 shows as "1,234,567" and a decimal 1234.5 as "1,234.50". Any other
        /// type gets an empty format.
        /// </summary>
        private string GetFormat(Type value)
        {
            if (value.Equals(typeof(DateTime)))
                return "dd MMM yyyy HH:mm:ss";
            else if (value.Equals(typeof(decimal)))
                return "#,##0.00";
            else if (value.Equals(typeof(long)) || value.Equals(typeof(int)))
                return "#,##0"	;
            else
                return "";
        }
    }
}
