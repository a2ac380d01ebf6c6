/*
 * Builds the SQL text for a browse list from a base query plus an optional row limit, two WHERE
 * conditions and an ORDER BY. It also keeps an ordered list of key column names with no
 * duplicates. BrowseScriptEncapsulated wraps the base query as a derived table named [main], and
 * BrowseScriptComplete appends the conditions and sort to that wrapper, so condition and sort text
 * refer to the columns the base query returns. Keys added as primary move to the front, where
 * PrimaryKey reads them.
 */
using System;
using System.Data;
using System.Collections;
using System.Windows.Forms;
using System.Security.Cryptography;

namespace RUNTIME.BROWSE
{
    public class CBrowse : IBrowse
    {
        private string _BrowseScript = "";
        private DataSet _DataSource = null;
        private string _MaxRow = "*";
        private string _ConditionFixed = "";
        private string _ConditionAdditional = "";
        private string _SortBy = "";
        private ArrayList _Keys = new ArrayList();

        public CBrowse()
        {
        }

        public CBrowse(string BrowseScript) => Bind(BrowseScript);

        public CBrowse(string BrowseScript, params string[] keys) => Bind(BrowseScript, keys);

        public virtual DataSet DataSource
        {
            get => _DataSource;
        }

        public virtual string BrowseScript
        {
            get => _BrowseScript;
            set => _BrowseScript = value;
        }

        public string BrowseScriptEncapsulated
        {
            get
            {
                string PLACEHOLDER = "$MAX_ROW$";
                // Example: BrowseScript "SELECT * FROM T" with MaxRow "50" gives "SELECT TOP 50 *
                // FROM (SELECT * FROM T) [main]"; with "*" the placeholder becomes just "*".
                string sql = "SELECT " + PLACEHOLDER + " FROM (" + _BrowseScript + ") [main]";
                if (_MaxRow == "*") return sql.Replace(PLACEHOLDER, _MaxRow);
                else return sql.Replace(PLACEHOLDER, "TOP " + _MaxRow + " *");
            }
        }

        public string BrowseScriptComplete
        {
            get
            {
                string script = BrowseScriptEncapsulated;

                string whereClause = "";
                // Fixed and additional conditions are each wrapped in parentheses and joined by
                // AND when both are set, e.g. "A=1" and "B=2" give " WHERE (A=1) AND (B=2)"; with
                // only the additional one set the result is " WHERE (B=2)".
                whereClause += _ConditionFixed != "" ? " WHERE (" + _ConditionFixed + ")" : "";
                if (whereClause != "") whereClause += _ConditionAdditional != "" ? " AND (" + _ConditionAdditional + ")" : "";
                else whereClause += _ConditionAdditional != "" ? " WHERE (" + _ConditionAdditional + ")" : "";

                string orderByClause = "";
                orderByClause += _SortBy != "" ? " ORDER BY " + _SortBy : "";

                return (script + whereClause + orderByClause).Trim();
            }
        }

        public virtual string MaxRow
        {
            get => _MaxRow;
            set
            {
                // Blank input, "*" and any text CRuntime.IsNumeric rejects all store "*", meaning
                // no TOP limit; other values are stored trimmed.
                string t = value;
                t = t.Trim();
                if (t == "" || t == "*") t = "*";
                else if (!CRuntime.IsNumeric(t)) t = "*";
                _MaxRow = t;
            }
        }

        public string ConditionFixed
        {
            get => _ConditionFixed;
            set => _ConditionFixed = value;
        }

        public string ConditionAdditional
        {
            get => _ConditionAdditional;
            set => _ConditionAdditional = value;
        }

        public string SortBy
        {
            get => _SortBy;
            set => _SortBy = value;
        }

        public string[] Keys
        {
            get => (string[])_Keys.ToArray(typeof(string));
        }

        public string PrimaryKey
        {
            get
            {
                if (_Keys.Count > 0) return _Keys[0].ToString();
                else return "";
            }
        }

        public virtual void Bind(string BrowseScript) => _BrowseScript = BrowseScript;

        /// <summary>
        /// These keys are added to any already present, because binding a new script does not clear
        /// the list.
        /// </summary>
        public virtual void Bind(string BrowseScript, params string[] keys)
        {
            Bind(BrowseScript);
            AddKey(keys);
        }

        public virtual object GetValue(string alias) => null;

        public virtual void AddKey(string key) => AddKey(key, false);

        public virtual void AddKey(string key, bool primary)
        {
            // Removing first keeps the key listed once and moves an existing key to index 0, the
            // slot PrimaryKey reads.
            if (primary)
            {
                _Keys.Remove(key);
                _Keys.Insert(0, key);
            }
            else if (!_Keys.Contains(key)) _Keys.Add(key);
        }

        public virtual void AddKey(params string[] keys)
        {
            foreach (string x in keys) AddKey(x);
        }
    }
}
