/*
 * Collects field-to-source mappings for filtering in a private DataTable and hands them out as
 * FilterMapping objects. Callers register fields through the AddFilter overloads, which all end in
 * the six-argument form that appends one row. The FilterMapping property then converts every row
 * on each read. ToFilterDataType is a separate static helper that maps a CLR type to the
 * FilterDataType a field should use.
 */
using System;
using System.Collections;
using System.Data;

namespace RUNTIME.Filter
{
    public class CDataSourceFilter
    {
		/// <summary>
		/// Holds one row per registered field; fieldName is the primary key, so adding the same
		/// field name twice makes Rows.Add throw.
		/// </summary>
		private DataTable _mapping = new DataTable();

		public FilterMapping[] FilterMapping
		{
			// Builds a new array on every read, in row insertion order, and returns null rather
			// than an empty array when CRuntime.IsValidDataTable rejects the table.
			get { 
				if(CRuntime.IsValidDataTable(_mapping))
				{
					ArrayList array = new ArrayList();
					foreach (DataRow row in _mapping.Rows)
						array.Add(ToFilterMapping(row));
					return (FilterMapping[])array.ToArray(typeof(FilterMapping));
				}
				return null;
			}
		}
        public CDataSourceFilter()
        {
			_mapping.PrimaryKey = new DataColumn[] { _mapping.Columns.Add("fieldName", typeof(string)) };
			_mapping.Columns.Add("alias", typeof(string));
			_mapping.Columns.Add("sourceStatement", typeof(string));
			_mapping.Columns.Add("sourceStatementAlias", typeof(string));
			_mapping.Columns.Add("isTable", typeof(bool));
			_mapping.Columns.Add("dataType", typeof(FilterDataType));
        }

		/// <summary>
		/// The shorter overloads fill the gaps: alias defaults to the field name, the source alias
		/// to the table name, isTable to true and the type to FilterString.
		/// </summary>
		public void AddFilter(string fieldName, string tableName)												{ AddFilter(fieldName, fieldName, tableName, tableName, true, FilterDataType.FilterString); }
		public void AddFilter(string fieldName, string alias, string tableName)									{ AddFilter(fieldName, alias, tableName, tableName, true, FilterDataType.FilterString); }
		public void AddFilter(string fieldName, string alias, string tableName, string tableAlias)				{ AddFilter(fieldName, alias, tableName, tableAlias, true, FilterDataType.FilterString); }
		
		public void AddFilter(string fieldName, string tableName, FilterDataType dataType)						{ AddFilter(fieldName, fieldName, tableName, tableName, true, dataType); }
		public void AddFilter(string fieldName, string alias, string tableName, FilterDataType dataType)		{ AddFilter(fieldName, alias, tableName, tableName, true, dataType); }
		public void AddFilter(string fieldName, string alias, string tableName, string tableAlias, FilterDataType dataType) 
		{ 
			AddFilter(fieldName, alias, tableName, tableAlias, true, dataType);  
		}
		public void AddFilter(string fieldName, string alias, string dataSourceStatement, string sourceStatementAlias, bool isTable, FilterDataType dataType)
		{
			// Values are positional and must follow the column order set in the constructor.
			_mapping.Rows.Add(fieldName, alias, dataSourceStatement, sourceStatementAlias, isTable, dataType);
		}

		private FilterMapping ToFilterMapping(DataRow row)
		{
			return new FilterMapping
			{
				FieldName = row["fieldName"].ToString(),
				AliasFieldName = row["alias"].ToString(),
				SourceStatement = row["sourceStatement"].ToString(),
				AliasSourceStatement = row["sourceStatementAlias"].ToString(),
				IsTable = (bool)row["isTable"],
				DataType = (FilterDataType)row["dataType"]
			};
		}

		/// <summary>
		/// DateTime, string and bool are checked first because the value-type test would also catch
		/// DateTime and bool; any other value type, such as int or decimal, becomes FilterNumeric,
		/// and any other reference type becomes FilterUnknown.
		/// </summary>
		public static FilterDataType ToFilterDataType(Type type)
		{
			if (type.Equals(typeof(DateTime))) return FilterDataType.FilterDateTime;
			if (type.Equals(typeof(string))) return FilterDataType.FilterString;
			if (type.Equals(typeof(bool))) return FilterDataType.FilterBoolean;
			if (type.IsValueType) return FilterDataType.FilterNumeric;
			return FilterDataType.FilterUnknown;
		}
    }
}
