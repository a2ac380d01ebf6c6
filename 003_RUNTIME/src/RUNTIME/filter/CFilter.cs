/*
 * Defines filter conditions and the per-type lookup tables a filter UI can bind to, and turns a
 * chosen condition plus values into either readable text or a SQL condition fragment. The CFilter
 * constructor fills each condition table by walking the FilterCondition values and keeping a range
 * of them. It uses GetConditionAlias for the display text and GetConditionSQLOperator for the
 * operator. GetCriteria builds the readable sentence, while GetValue uses a FilterMapping to
 * qualify the column as [source].[field] before appending the operator and values.
 */
using System;
using System.Windows.Forms;
using System.Data;

using C1.Win.C1FlexGrid;

namespace RUNTIME.Filter
{
	/// <summary>
	/// The numeric values matter because the constructor picks the conditions for each data type by
	/// comparing these byte values, so inserting or reordering members changes what each table
	/// offers. AnyValue is 0, NotContainPhrase is 8, and the comparison conditions run from
	/// LessThan (9) to NotBetween (14).
	/// </summary>
	public enum FilterCondition : byte
	{
		AnyValue, EqualTo, NotEqualTo, OneOf, NotOneOf,
		StartWith, NotStartWith, ContainPhrase, NotContainPhrase,
		LessThan,LessOrEqualTo, GreaterThan, GreaterOrEqualTo, Between, NotBetween
	};

	/// <summary>
	/// Plain record for one filterable field, as produced by CDataSourceFilter; GetValue reads the
	/// alias fields when the caller asks for aliased names.
	/// </summary>
	public class FilterMapping
	{
		public string FieldName = "";
		public string AliasFieldName = "";
		public string SourceStatement = "";
		public string AliasSourceStatement = "";
		public bool IsTable = false;
		public FilterDataType DataType = FilterDataType.FilterUnknown;
	}

	public class CFilter
	{
		/// <summary>
		/// Each condition table has the columns index (the FilterCondition byte, primary key), text
		/// and sqlOperator.
		/// </summary>
		private DataTable _stringTableCondition = new DataTable();
		private DataTable _numericTableCondition = new DataTable();
		private DataTable _datetimeTableCondition = new DataTable();
		/// <summary>
		/// Holds the date, time and date-time display choices with their .NET format strings rather
		/// than conditions.
		/// </summary>
		private DataTable _datetimeTableType = new DataTable();
		private DataTable _booleanTableCondition = new DataTable();
		/// <summary>
		/// Keyed by the bool value itself, with a display text for each of true and false.
		/// </summary>
		private DataTable _booleanTableValue = new DataTable();

		public DataTable StringTableCondition { get { return _stringTableCondition; } }
		public DataTable NumericTableCondition { get { return _numericTableCondition; } }
		public DataTable DatetimeTableCondition { get { return _datetimeTableCondition; } }
		public DataTable BooleanTableCondition { get { return _booleanTableCondition; } }
		public DataTable BooleanTableValue { get { return _booleanTableValue; } }
		public DataTable DatetimeTableType { get { return _datetimeTableType; } }

		public CFilter()
		{
			//StringTableCondition
			//------------------------------------------------	
			StringTableCondition.PrimaryKey = new DataColumn[] {
				StringTableCondition.Columns.Add("index", typeof(byte))
			};
			StringTableCondition.Columns.Add("text", typeof(string));
			StringTableCondition.Columns.Add("sqlOperator", typeof(string));

			StringTableCondition.Rows.Clear();
			foreach (byte condition in System.Enum.GetValues(typeof(FilterCondition)))
			{
				// Text fields keep values 0 to 8, AnyValue through NotContainPhrase.
				if (condition > (byte)FilterCondition.NotContainPhrase) continue;
				StringTableCondition.Rows.Add(
					condition,
					GetConditionAlias((FilterCondition)condition),
					GetConditionSQLOperator((FilterCondition)condition)
				); 
			}

			//NumericTableCondition
			//------------------------------------------------
			NumericTableCondition.PrimaryKey = new DataColumn[] {
				NumericTableCondition.Columns.Add("index", typeof(byte))
			};
			NumericTableCondition.Columns.Add("text", typeof(string));
			NumericTableCondition.Columns.Add("sqlOperator", typeof(string));

			NumericTableCondition.Rows.Clear();
			foreach (byte condition in System.Enum.GetValues(typeof(FilterCondition)))
			{
				// Skips 5 to 8, the LIKE-based text conditions, so numbers keep 0 to 4 and 9 to
				// 14; for example, OneOf (3) stays and StartWith (5) is dropped.
				if ((condition > (byte)FilterCondition.NotOneOf) && (condition<(byte)FilterCondition.LessThan)) continue;
				NumericTableCondition.Rows.Add(
					condition,
					GetConditionAlias((FilterCondition)condition),
					GetConditionSQLOperator((FilterCondition)condition)
				);
			}

			//DatetimeTableCondition
			//------------------------------------------------
			DatetimeTableCondition.PrimaryKey = new DataColumn[] {
				DatetimeTableCondition.Columns.Add("index", typeof(byte))
			};
			DatetimeTableCondition.Columns.Add("text", typeof(string));
			DatetimeTableCondition.Columns.Add("sqlOperator", typeof(string));

			DatetimeTableCondition.Rows.Clear();
			foreach (byte condition in System.Enum.GetValues(typeof(FilterCondition)))
			{
				// Dates use the same range as numbers, so they have no LIKE-based conditions.
				if ((condition > (byte)FilterCondition.NotOneOf) && (condition < (byte)FilterCondition.LessThan)) continue;
				DatetimeTableCondition.Rows.Add(
					condition,
					GetConditionAlias((FilterCondition)condition),
					GetConditionSQLOperator((FilterCondition)condition)
				);
			}

			//DatetimeTableType
			//------------------------------------------------
			DatetimeTableType.PrimaryKey = new DataColumn[] {
				DatetimeTableType.Columns.Add("index", typeof(byte))
			};
			DatetimeTableType.Columns.Add("text", typeof(string));
			DatetimeTableType.Columns.Add("format", typeof(string));

			DatetimeTableType.Rows.Clear();
			// The index values 0 to 2 are fixed here and are not FilterCondition values.
			DatetimeTableType.Rows.Add(0, "Date", "dddd, dd MMMM yyyy");
			DatetimeTableType.Rows.Add(1, "Time", "HH:mm:ss");
			DatetimeTableType.Rows.Add(2, "Date Time", "ddd, dd MMMM yyyy HH:mm:ss");

			//BooleanTableCondition
			//------------------------------------------------
			BooleanTableCondition.PrimaryKey = new DataColumn[] {
				BooleanTableCondition.Columns.Add("index", typeof(byte))
			};
			BooleanTableCondition.Columns.Add("text", typeof(string));
			BooleanTableCondition.Columns.Add("sqlOperator", typeof(string));

			BooleanTableCondition.Rows.Clear();
			foreach (byte condition in System.Enum.GetValues(typeof(FilterCondition)))
			{
				// Booleans keep only AnyValue and EqualTo.
				if (condition > (byte)FilterCondition.EqualTo) continue;
				BooleanTableCondition.Rows.Add(
					condition,
					GetConditionAlias((FilterCondition)condition),
					GetConditionSQLOperator((FilterCondition)condition)
				);
			}

			//BooleanTableValue
			//------------------------------------------------
			BooleanTableValue.PrimaryKey = new DataColumn[] { 
				BooleanTableValue.Columns.Add("value", typeof(bool))
			};
			BooleanTableValue.Columns.Add("display", typeof(string));

			BooleanTableValue.Rows.Clear();
			BooleanTableValue.Rows.Add(true, "Yes/True");
			BooleanTableValue.Rows.Add(false, "No/False");
		}

		/// <summary>
		/// Supplies the text column of the condition tables and the wording used by GetCriteria; an
		/// unlisted value gives an empty string.
		/// </summary>
		public string GetConditionAlias(FilterCondition filterCondition)
		{
			switch (filterCondition)
			{
				case FilterCondition.AnyValue:			return "any value";
				case FilterCondition.EqualTo:           return "equal to";
				case FilterCondition.NotEqualTo:        return "not equal to";
				case FilterCondition.StartWith:         return "start with";
				case FilterCondition.NotStartWith:      return "not start with";
				case FilterCondition.ContainPhrase:     return "containing word or phrase";
				case FilterCondition.NotContainPhrase:  return "not containing word or phrase";
				case FilterCondition.OneOf:             return "one of";
				case FilterCondition.NotOneOf:          return "not one of";
				case FilterCondition.Between:           return "between";
				case FilterCondition.NotBetween:        return "not between";
				case FilterCondition.GreaterThan:       return "greater than";
				case FilterCondition.GreaterOrEqualTo:  return "greater than or equal to";
				case FilterCondition.LessThan:          return "less than";
				case FilterCondition.LessOrEqualTo:     return "less than or equal to";
				default:								return "";
			}
		}

		/// <summary>
		/// Operators carry their own surrounding spaces so they can be placed between operands as
		/// they are. StartWith and ContainPhrase share LIKE, as do their negations, so the
		/// difference between them has to lie in the pattern value passed along. AnyValue gives an
		/// empty operator because it places no restriction.
		/// </summary>
		public string GetConditionSQLOperator(FilterCondition filterCondition)
		{
			switch (filterCondition)
			{
				case FilterCondition.AnyValue:			return "";
				case FilterCondition.EqualTo:           return " = ";
				case FilterCondition.NotEqualTo:        return " <> ";
				case FilterCondition.StartWith:         return " LIKE ";
				case FilterCondition.NotStartWith:      return " NOT LIKE ";
				case FilterCondition.ContainPhrase:     return " LIKE ";
				case FilterCondition.NotContainPhrase:  return " NOT LIKE ";
				case FilterCondition.OneOf:             return " IN ";
				case FilterCondition.NotOneOf:          return " NOT IN ";
				case FilterCondition.Between:           return " BETWEEN ";
				case FilterCondition.NotBetween:        return " NOT BETWEEN ";
				case FilterCondition.GreaterThan:       return " > ";
				case FilterCondition.GreaterOrEqualTo:  return " >= ";
				case FilterCondition.LessThan:          return " < ";
				case FilterCondition.LessOrEqualTo:     return " <= ";
				default:								return "";
			}
		}

		/// <summary>
		/// Builds human-readable criteria, not SQL. With two or more values they are listed
		/// comma-separated, so ("Price", Between, 10, 20) gives "[Price] is between 10, 20 ", while
		/// a single value gives "[Price] is equal to 10 ".
		/// </summary>
		public string GetCriteria(string fieldAlias, FilterCondition condition, params object[] values)
		{
			// AnyValue or an empty value list produces no text at all.
			if (condition == FilterCondition.AnyValue) return "";
			if (values.Length == 0) return "";

			if (values.Length == 1)
				return string.Format("[{0}] is {1} {2} ", fieldAlias, GetConditionAlias(condition), values[0]);
			else
			{
				string aliasValues = string.Format("[{0}] is {1} ", fieldAlias, GetConditionAlias(condition));
				for (int index = 0; index < values.Length; index++)
				{
					// Every value except the last is followed by a comma, and the last by a single
					// space.
					aliasValues += string.Format((index < (values.Length - 1)) ? "{0}, " : "{0} ", values[index]);
				}
				return aliasValues;
			}
		}

		/// <summary>
		/// Produces a SQL condition for one field. aliasedField picks AliasFieldName over
		/// FieldName, aliasedTable picks AliasSourceStatement over SourceStatement, and the pair is
		/// bracketed as [source].[field]. Values are written as their ToString text, with no
		/// quoting added.
		/// </summary>
		public string GetValue(FilterMapping filterMapping, FilterCondition condition, bool aliasedField, bool aliasedTable, params object[] values)
		{
			if (condition == FilterCondition.AnyValue) return "";
			if (values.Length == 0) return "";

			string fieldName = aliasedField ? filterMapping.AliasFieldName : filterMapping.FieldName;
			fieldName = string.Format("[{0}].[{1}]", aliasedTable ? filterMapping.AliasSourceStatement : filterMapping.SourceStatement, fieldName);
			// Between uses the first two values: mapping Orders/Price with (Between, 10, 20) gives
			// "[Orders].[Price]  BETWEEN  10 AND 20 ", and any values past the second are ignored.
			if (values.Length > 1 && (condition == FilterCondition.Between || condition == FilterCondition.NotBetween))
				return string.Format("{0} {1} {2} AND {3} ", fieldName, GetConditionSQLOperator(condition), values[0], values[1]);
			// Lists all values in parentheses, so (OneOf, 1, 2, 3) gives "[Orders].[Price]  IN
			// (1, 2, 3) ".
			if (values.Length > 1 && (condition == FilterCondition.OneOf || condition == FilterCondition.NotOneOf))
				return string.Format("{0} {1} ({2}) ", fieldName, GetConditionSQLOperator(condition), string.Join(", ", values));
			// Every other case uses only the first value, and any extra values are ignored.
			return string.Format("{0} {1} {2} ", fieldName, GetConditionSQLOperator(condition), values[0]); 
		}
	}
}
