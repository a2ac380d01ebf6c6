/*
 * Generates SQL Server scripts and C# source text for one database table from that table's column
 * metadata. Column rows come from the metadata query that CConnection builds for the table name.
 * They are turned into CField or CProperty arrays, cached in private fields and loaded lazily on
 * first property access. Each script method reads Fields, builds parameter, column and condition
 * lists in column order, and joins a drop-if-exists script, the BatchDelimiter and a CREATE
 * script. GetTableClass reads FieldsWithDataType instead, because the emitted C# needs a CLR type
 * for each column, and it fills one shared argument array for a chain of composite format
 * templates.
 */
using System;
using System.Collections;
using System.Data;
using RUNTIME.DATABASE;
using System.Text;

namespace RUNTIME.DATABASE
{
	public class CTable
	{
		// Fields
		private string _name;
		private string _databaseName;
		/// <summary>
		/// Shared by Fields and FieldsWithDataType, so whichever loads first decides whether the
		/// cached fields carry CLR types; both setters write here too.
		/// </summary>
		private CField[] _fields;
		/// <summary>
		/// Cache behind Properties and PropertiesWithDataType, filled like the field cache but with
		/// the conditional flags set from the primary key.
		/// </summary>
		private CProperty[] _properties;
		private string _alias;
		/// <summary>
		/// Emitted on its own line between each drop script and its CREATE script; when left null,
		/// string.Format writes it as an empty string, which leaves an empty line there.
		/// </summary>
		private string _batchDelimiter;

		/// <summary>
		/// Composite formats whose {0} receives NameWithoutSpace when a generator gets a null or
		/// empty name; for table "Order Items" the insert pattern yields "usp_insOrder_Items", and
		/// a pattern without {0} gives every table the same name.
		/// </summary>
		private string _udfPrefixPattern = "udf_{0}";
		private string _uspSelectPrefixPattern = "usp_sel{0}";
		private string _uspInsertPrefixPattern = "usp_ins{0}";
		private string _uspUpdatePrefixPattern = "usp_upd{0}";
		private string _uspDeletePrefixPattern = "usp_del{0}";

		// Constructors
		public CTable()
		{
		}

		public CTable(string Name) : this()
		{
			this.Name = Name;
		}

		// Get Put Properties
		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				_name = value;
			}
		}
		/// <summary>
		/// Used as the table reference in the generated SELECT, INSERT, UPDATE and DELETE
		/// statements; "Order Items" becomes "[Order Items]".
		/// </summary>
		public string NameBracket
		{
			get
			{
				return string.Format("[{0}]",_name);
			}
		}
		/// <summary>
		/// Only spaces become underscores, so "Order Items" gives "Order_Items"; this names default
		/// procedures and functions, the UDF return variable and the generated C# class, and a null
		/// Name makes it throw NullReferenceException.
		/// </summary>
		public string NameWithoutSpace
		{
			get
			{
				return _name.Replace(" ","_");
			}
		}

		public string DatabaseName
		{
			get
			{
				return _databaseName;
			}
			set
			{
				_databaseName = value;
			}
		}
		public string DatabaseNameBracket
		{
			get
			{
				return string.Format("[{0}]",_databaseName);
			}
		}
		/// <summary>
		/// Becomes the namespace of the class emitted by GetTableClass, with spaces turned into
		/// underscores as in NameWithoutSpace.
		/// </summary>
		public string DatabaseNameWithoutSpace
		{
			get
			{
				return _databaseName.Replace(" ","_");
			}
		}

		/// <summary>
		/// GetTableClass does not read these patterns, so the procedure names called by its
		/// generated C# keep the fixed usp_ins, usp_upd and usp_del prefixes whatever is set here.
		/// </summary>
		public string USPSelectPrefixPattern
		{
			get
			{
				return _uspSelectPrefixPattern;
			}
			set
			{
				_uspSelectPrefixPattern = value;
			}
		}
		public string USPInsertPrefixPattern
		{
			get
			{
				return _uspInsertPrefixPattern;
			}
			set
			{
				_uspInsertPrefixPattern = value;
			}
		}
		public string USPUpdatePrefixPattern
		{
			get
			{
				return _uspUpdatePrefixPattern;
			}
			set
			{
				_uspUpdatePrefixPattern = value;
			}
		}
		public string USPDeletePrefixPattern
		{
			get
			{
				return _uspDeletePrefixPattern;
			}
			set
			{
				_uspDeletePrefixPattern = value;
			}
		}
		public string UDFPrefixPattern
		{
			get
			{
				return _udfPrefixPattern;
			}
			set
			{
				_udfPrefixPattern = value;
			}
		}

		public string Alias
		{
			get
			{
				return _alias;
			}
			set
			{
				_alias = value;
			}
		}
		public string AliasBracket
		{
			get
			{
				return string.Format("[{0}]",_alias);
			}
		}
		/// <summary>
		/// Loads column metadata on first read and again whenever the cache is empty, so a table
		/// that returns no column rows is queried on every access; GetFields without the flag
		/// assigns no Datatype.
		/// </summary>
		public CField[] Fields
		{
			get
			{
				if (_fields==null || _fields.Length==0) GetFields();
				return _fields;
			}
			set
			{
				_fields = value; 
			}
		}
		/// <summary>
		/// Reloads with CLR types when the cache is empty or its first entry lacks a Datatype; only
		/// the first entry is checked, and because the cache is shared, later reads of Fields
		/// return these typed entries.
		/// </summary>
		public CField[] FieldsWithDataType
		{
			get
			{
				if (_fields==null || _fields.Length==0 || _fields[0].Datatype==null) GetFields(true);
				return _fields;
			}
			set
			{
				_fields = value; 
			}
		}
		/// <summary>
		/// Lazy like Fields, but builds CProperty entries whose conditional flags follow the
		/// primary key.
		/// </summary>
		public CProperty[] Properties
		{
			get
			{
				if (_properties==null || _properties.Length==0) GetProperties();
				return _properties;
			}
			set
			{
				_properties = value; 
			}
		}
		/// <summary>
		/// Same check as FieldsWithDataType, applied to the first cached property only.
		/// </summary>
		public CProperty[] PropertiesWithDataType
		{
			get
			{
				if (_properties==null || _properties.Length==0 || _properties[0].Datatype==null) GetProperties(true);
				return _properties;
			}
			set
			{
				_properties = value; 
			}
		}
		public string BatchDelimiter
		{
			get
			{
				return _batchDelimiter;
			}
			set
			{
				_batchDelimiter = value;
			}
		}

		// Class Fuctions
		private void GetFields()
		{
			GetFields(false);
		}
		/// <summary>
		/// Maps each metadata row to a CField in query order; with GetDataType set it runs one
		/// extra query per column to learn that column's CLR type, so a table with N columns costs
		/// N+1 queries.
		/// </summary>
		private void GetFields(bool GetDataType)
		{
			string sql = CConnection.GetTableFieldsQuery(_name);
			DataRowCollection rows = CConnection.ExecuteSelectTable(sql).Rows;
			ArrayList fields = new ArrayList();
			if (rows!=null)
			{
				for (int i=0;i<rows.Count;i++)
				{
					CField field = new CField();
					DataRow row = rows[i];
					field.Name = row["ColumnName"] + "";
					// A flag counts as true only when its text parses to exactly 1; a DBNull here
					// or in any numeric column below concatenates to an empty string, which
					// int.Parse rejects with FormatException.
					field.Primary = int.Parse(row["isPrimary"] + "")==1 ? true : false;
					field.Identity = int.Parse(row["isIdentity"] + "")==1 ? true : false;
					field.AllowNull = int.Parse(row["isAllowNull"] + "")==1 ? true : false;
					// Formula and type name text are stored as strings, with DBNull becoming an
					// empty string rather than null.
					field.FormulaFunction = row["formula"] + "";
					field.DataTypeName = row["DataTypeName"] + "";
					field.Length = int.Parse(row["Size"]+"");
					field.Precision = int.Parse(row["Precision"]+"");
					field.Scale = int.Parse(row["Scale"]+"");
					field.Seed = int.Parse(row["seed"]+"");
					field.Increament = int.Parse(row["increament"]+"");
					field.Default = row["Default"]+"";

					if (GetDataType)
					{
						// Selecting one row of a single quoted column lets the type come from the
						// returned column schema rather than from row values; column "Qty" of
						// table "Order Items" gives "SELECT TOP 1 [Qty] FROM [Order Items]".
						sql = "SELECT TOP 1 {0} FROM {1}";
						sql = string.Format(sql,QuoteIdentifier(field.Name),QuoteIdentifier(_name));
						DataTable sampleTable = CConnection.ExecuteSelectTable(sql);
						// When no table or no columns come back, Datatype is not assigned, and an
						// untyped first field makes FieldsWithDataType query again on its next
						// read.
						if (sampleTable!=null && sampleTable.Columns.Count>0) field.Datatype = sampleTable.Columns[0].DataType;
					}

					// Strips one outer pair of parentheses when the default starts with "(" and
					// ends with ")": "(0)" gives "0" and "((getdate()))" gives "(getdate())"; the
					// empty-string test short-circuits first, so Substring never runs on an empty
					// default.
					if (field.Default!="" && field.Default.Substring(0,1).Equals("(") & field.Default.Substring(field.Default.Length-1,1).Equals(")")) field.DefaultNoBracket = field.Default.Substring(1,field.Default.Length-2);

					fields.Add(field);
				}
			}
			// An empty result leaves a zero-length array, which Fields treats as not loaded.
			_fields = (CField[])fields.ToArray(typeof(CField));
		}

		private void GetProperties()
		{
			GetProperties(false);
		}
		/// <summary>
		/// Mirrors GetFields column by column, so a change to the metadata mapping has to be made
		/// in both methods.
		/// </summary>
		private void GetProperties(bool GetDataType)
		{
			string sql = CConnection.GetTableFieldsQuery(_name);
			DataRowCollection rows = CConnection.ExecuteSelectTable(sql).Rows;
			ArrayList properties = new ArrayList();
			if (rows!=null)
			{
				for (int i=0;i<rows.Count;i++)
				{
					CProperty property = new CProperty();
					DataRow row = rows[i];
					property.Name = row["ColumnName"] + "";
					property.Primary = int.Parse(row["isPrimary"] + "")==1 ? true : false;
					property.Identity = int.Parse(row["isIdentity"] + "")==1 ? true : false;
					property.AllowNull = int.Parse(row["isAllowNull"] + "")==1 ? true : false;
					property.FormulaFunction = row["formula"] + "";
					property.DataTypeName = row["DataTypeName"] + "";
					property.Length = int.Parse(row["Size"]+"");
					property.Precision = int.Parse(row["Precision"]+"");
					property.Scale = int.Parse(row["Scale"]+"");
					property.Seed = int.Parse(row["seed"]+"");
					property.Increament = int.Parse(row["increament"]+"");
					property.Default = row["Default"]+"";

					//attributes for generating table class
					property.ConditionalFieldOnDelete = property.Primary ;
					// Update and load are keyed on primary columns the same way, so a table
					// without a primary key gets all three flags false on every property.
					property.ConditionalFieldOnUpdate = property.Primary ;
					property.ConditionalFieldOnLoad = property.Primary ;

					if (GetDataType)
					{
						sql = "SELECT TOP 1 {0} FROM {1}";
						sql = string.Format(sql,QuoteIdentifier(property.Name),QuoteIdentifier(_name));
						DataTable sampleTable = CConnection.ExecuteSelectTable(sql);
						if (sampleTable!=null && sampleTable.Columns.Count>0) property.Datatype = sampleTable.Columns[0].DataType;
					}

					if (property.Default!="" && property.Default.Substring(0,1).Equals("(") & property.Default.Substring(property.Default.Length-1,1).Equals(")")) property.DefaultNoBracket = property.Default.Substring(1,property.Default.Length-2);

					properties.Add(property);
				}
			}
			_properties = (CProperty[])properties.ToArray(typeof(CProperty));
		}

		/// <summary>
		/// Brackets a name and doubles each "]" so it cannot end the identifier early: "a]b"
		/// becomes "[a]]b]", and null becomes "[]".
		/// </summary>
		private static string QuoteIdentifier(string identifier)
		{
			return "[" + (identifier ?? "").Replace("]","]]") + "]";
		}

		// sql functions
		public string GetSelectSP(string SPName)
		{
			// make temporary name, if there is no specific name
			string spName = SPName==null || SPName=="" ? string.Format(_uspSelectPrefixPattern,NameWithoutSpace) : SPName;
			string result = "";

			// Checking sysobjects with OBJECTPROPERTY IsProcedure lets the script run repeatedly,
			// removing an existing dbo procedure of that name before the CREATE.
			string dropDef = "IF EXISTS (SELECT * FROM dbo.sysobjects WHERE id = object_id(N'[dbo].[{0}]') AND OBJECTPROPERTY(id, N'IsProcedure') = 1)\r\nDROP PROCEDURE [dbo].[{0}]";
			dropDef = string.Format(dropDef,spName);

			// Slots are the procedure name, the parameter lines, the SELECT and the WHERE block.
			string createDef = "CREATE PROCEDURE [{0}]\r\n{1}\r\nAS\r\nBEGIN\r\n{2}\r\n{3}\r\nEND";
			CField[] fields = this.Fields;
			ArrayList varDefList = new ArrayList();
			ArrayList columnList = new ArrayList();
			ArrayList whereList = new ArrayList();
			// Every column contributes a parameter, a select-list entry and an equality condition,
			// so the three lists stay in column order.
			foreach (CField field in fields)
			{
				varDefList.Add(string.Format("{0} [{1}] {2}", field.NameVariable, field.DataTypeName, field.SizeFormated));
				columnList.Add(string.Format("{0}",field.NameBracket));
				whereList.Add(string.Format("{0} = {1}",field.NameBracket,field.NameVariable));
			}
			string spParamDefs = "";
			foreach (string spParamDef in varDefList)
			{
				// Each parameter line is prefixed with "--\t", so the whole list lands in SQL
				// comments and the procedure as created takes no parameters; the comma is placed
				// before the next item, leaving no trailing comma.
				spParamDefs += spParamDefs!="" ? ",\r\n" : "";
				spParamDefs += "--\t";
				spParamDefs += spParamDef.Trim();
			}
			string columns = "";
			foreach (string col in columnList)
			{
				columns += columns!="" ? ",\r\n" : "";
				columns += "\t";
				columns += string.Format("{0}",col.Trim());
			}
			// Wraps the column lines into "SELECT ... FROM [Table]", the only active statement in
			// the body.
			columns = string.Format("SELECT\r\n{0}\r\nFROM\r\n\t{1}",columns,NameBracket);
			// On the first pass both tests see an empty string and add "--\t"; on later passes
			// both see text and add a line break plus "--\tAND", so conditions read "--\t[Id] =
			// ..." then "--\tAND[Name] = ...", all commented under "--WHERE".
			string where = "";
			foreach (string whereItem in whereList)
			{
				where += where!="" ? "\r\n" : "";
				where += where!="" ? "--\tAND" : "--\t";
				where += string.Format("{0}",whereItem.Trim());
			}
			where = string.Format("--WHERE\r\n{0}",where);
			createDef = string.Format(createDef,spName,spParamDefs,columns,where);

			string format = "{0}\r\n{1}\r\n\r\n{2}";
			// Joins the drop script, BatchDelimiter, an empty line and the CREATE script; Trim
			// removes whitespace left at either end.
			result = string.Format(format,dropDef,BatchDelimiter,createDef);
				
			return result.Trim();
		}
		/// <summary>
		/// Builds an insert procedure whose parameter lines are active, unlike the select script's.
		/// </summary>
		public string GetInsertSP(string SPName)
		{
			string spName = SPName==null || SPName=="" ? string.Format(_uspInsertPrefixPattern,NameWithoutSpace) : SPName;
			string result = "";

			string dropDef = "IF EXISTS (SELECT * FROM dbo.sysobjects WHERE id = object_id(N'[dbo].[{0}]') AND OBJECTPROPERTY(id, N'IsProcedure') = 1)\r\nDROP PROCEDURE [dbo].[{0}]";
			dropDef = string.Format(dropDef,spName);

			string insertDef = "INSERT INTO\r\n\t{0}\r\n(\r\n{1}\r\n)\r\nVALUES\r\n(\r\n{2}\r\n)";
			string createDef = "CREATE PROCEDURE [{0}]\r\n{1}\r\nAS\r\nBEGIN\r\n{2}\r\nEND";
			CField[] fields = this.Fields;
			ArrayList varDefList = new ArrayList();
			ArrayList columnList = new ArrayList();
			ArrayList valueList = new ArrayList();
			foreach (CField field in fields)
			{
				// The same skip for all three lists keeps column k matched with value k; with only
				// identity or formula fields, the column and value lists are empty.
				if (field.Identity || field.Formula) continue;
				varDefList.Add(string.Format("{0} [{1}] {2}", field.NameVariable, field.DataTypeName, field.SizeFormated));
				columnList.Add(string.Format("{0}", field.NameBracket, field.DataTypeName, field.SizeFormated));
				valueList.Add(string.Format("{0}", field.NameVariable));
			}

			string spParamDefs = "";
			foreach (string spParamDef in varDefList)
			{
				spParamDefs += spParamDefs!="" ? ",\r\n" : "";
				spParamDefs += "\t";
				spParamDefs += spParamDef.Trim();
			}
			string columns = "";
			foreach (string col in columnList)
			{
				columns += columns!="" ? ",\r\n" : "";
				columns += "\t";
				columns += col.Trim();
			}
			string values = "";
			foreach (string val in valueList)
			{
				values += values!="" ? ",\r\n" : "";
				values += "\t";
				values += string.Format("{0}",val.Trim());
			}
			// The INSERT is filled first and then placed as the procedure body.
			insertDef = string.Format(insertDef,NameBracket,columns,values);
			createDef = string.Format(createDef,spName,spParamDefs,insertDef);

			string format = "{0}\r\n{1}\r\n\r\n{2}";
			result = string.Format(format,dropDef,BatchDelimiter,createDef);
				
			return result.Trim();
		}
		/// <summary>
		/// Builds an update procedure with two parameter sets: a commented-out "_old" copy of every
		/// column for the optional WHERE, and active new-value parameters for the writable columns.
		/// </summary>
		public string GetUpdateSP(string SPName)
		{
			// make temporary name, if there is no specific name
			string spName = SPName==null || SPName=="" ? string.Format(_uspUpdatePrefixPattern,NameWithoutSpace) : SPName;
			string result = "";

			string dropDef = "IF EXISTS (SELECT * FROM dbo.sysobjects WHERE id = object_id(N'[dbo].[{0}]') AND OBJECTPROPERTY(id, N'IsProcedure') = 1)\r\nDROP PROCEDURE [dbo].[{0}]";
			dropDef = string.Format(dropDef,spName);

			string updateDef = "UPDATE\r\n\t{0}\r\nSET\r\n{1}\r\n{2}";
			string createDef = "CREATE PROCEDURE [{0}]\r\n{1}\r\nAS\r\nBEGIN\r\n{2}\r\nEND";
			CField[] fields = this.Fields;
			ArrayList varDefList = new ArrayList();
			ArrayList columnList = new ArrayList();
			ArrayList varDefList2 = new ArrayList();
			ArrayList whereList2 = new ArrayList();
			foreach (CField field in fields)
			{
				// Only non-identity, non-formula columns are set and take a new-value parameter,
				// while every column, identity included, gets an "_old" parameter and condition.
				if (!(field.Identity || field.Formula))
				{
					varDefList.Add(string.Format("{0} [{1}] {2}", field.NameVariable, field.DataTypeName, field.SizeFormated));
					columnList.Add(string.Format("{0} = {1}",field.NameBracket,field.NameVariable));
				}
				// The "_old" suffix is appended to the field's variable name, keeping old and new
				// parameter names apart.
				varDefList2.Add(string.Format("{0}_old [{1}] {2}", field.NameVariable, field.DataTypeName, field.SizeFormated));
				whereList2.Add(string.Format("{0} = {1}_old",field.NameBracket,field.NameVariable));
			}
			string spParamDefs = "";
			foreach (string spParamDef in varDefList2)
			{
				spParamDefs += spParamDefs!="" ? ",\r\n" : "";
				spParamDefs += "--\t";
				spParamDefs += spParamDef.Trim();
			}
			string spParamDefs2 = "";
			foreach (string spParamDef2 in varDefList)
			{
				spParamDefs2 += spParamDefs2!="" ? ",\r\n" : "";
				spParamDefs2 += "\t";
				spParamDefs2 += spParamDef2.Trim();
			}
			// The comma joining the two sets lands at the end of the last commented "_old" line,
			// so it falls inside the comment and the active parameters start cleanly on the next
			// line; with no fields, no comma is added.
			spParamDefs += spParamDefs.Trim()!="" ? "," : "";
			spParamDefs += "\r\n";
			spParamDefs += spParamDefs2;
			string whereSet = "";
			foreach (string where in whereList2)
			{
				whereSet += whereSet!="" ? "\r\n" : "";
				whereSet += whereSet!="" ? "--\tAND" : "--\t";
				whereSet += string.Format("{0}",where.Trim());
			}
			// As in the select script, the WHERE block is commented, so the UPDATE as emitted
			// carries no active condition.
			whereSet = string.Format("--WHERE\r\n{0}",whereSet);
			string columns = "";
			foreach (string col in columnList)
			{
				columns += columns!="" ? ",\r\n" : "";
				columns += "\t";
				columns += string.Format("{0}",col.Trim());
			}

			// If every column is identity or formula, the SET list is empty and the emitted UPDATE
			// has no assignments.
			updateDef = string.Format(updateDef,NameBracket,columns,whereSet);
			createDef = string.Format(createDef,spName,spParamDefs,updateDef);

			string format = "{0}\r\n{1}\r\n\r\n{2}";
			result = string.Format(format,dropDef,BatchDelimiter,createDef);
				
			return result.Trim();
		}
		/// <summary>
		/// Builds a delete procedure; every parameter line and the WHERE block are emitted behind
		/// "--", so the active body is just DELETE FROM the bracketed table.
		/// </summary>
		public string GetDeleteSP(string SPName)
		{
			// make temporary name, if there is no specific name
			string spName = SPName==null || SPName=="" ? string.Format(_uspDeletePrefixPattern,NameWithoutSpace) : SPName;
			string result = "";

			string dropDef = "IF EXISTS (SELECT * FROM dbo.sysobjects WHERE id = object_id(N'[dbo].[{0}]') AND OBJECTPROPERTY(id, N'IsProcedure') = 1)\r\nDROP PROCEDURE [dbo].[{0}]";
			dropDef = string.Format(dropDef,spName);

			string deleteDef = "DELETE FROM\r\n\t{0}\r\n{1}";
			string createDef = "CREATE PROCEDURE [{0}]\r\n{1}\r\nAS\r\nBEGIN\r\n{2}\r\nEND";
			CField[] fields = this.Fields;
			ArrayList varDefList = new ArrayList();
			ArrayList whereList = new ArrayList();
			foreach (CField field in fields)
			{
				varDefList.Add(string.Format("{0} [{1}] {2}", field.NameVariable, field.DataTypeName, field.SizeFormated));
				whereList.Add(string.Format("{0} = {1}",field.NameBracket,field.NameVariable));
			}
			string spParamDefs = "";
			foreach (string spParamDef in varDefList)
			{
				spParamDefs += spParamDefs!="" ? ",\r\n" : "";
				spParamDefs += "--\t";
				spParamDefs += spParamDef.Trim();
			}
			string whereSet = "";
			foreach (string where in whereList)
			{
				whereSet += whereSet!="" ? "\r\n" : "";
				whereSet += whereSet!="" ? "--\tAND" : "--\t";
				whereSet += string.Format("{0}",where.Trim());
			}
			whereSet = string.Format("--WHERE\r\n{0}",whereSet);
			deleteDef = string.Format(deleteDef,NameBracket,whereSet);
			createDef = string.Format(createDef,spName,spParamDefs,deleteDef);

			string format = "{0}\r\n{1}\r\n\r\n{2}";
			result = string.Format(format,dropDef,BatchDelimiter,createDef);
				
			return result.Trim();
		}

		/// <summary>
		/// Builds an inline table-valued function with RETURNS TABLE followed by RETURN and one
		/// SELECT of all columns; the parameter lines inside the parentheses are commented out, so
		/// the function takes no arguments as emitted.
		/// </summary>
		public string GetSelectUDFReturnTable(string FunctionName)
		{
			// make temporary name, if there is no specific name
			string funcName = FunctionName==null || FunctionName=="" ? string.Format(_udfPrefixPattern,NameWithoutSpace) : FunctionName;
			string result = "";

			// The drop test matches scalar, inline and multi-statement function types (FN, IF,
			// TF), so an existing dbo function of any of these kinds under that name is dropped
			// first.
			string dropDef = "IF EXISTS (SELECT * FROM dbo.sysobjects WHERE id = object_id(N'[dbo].[{0}]') AND xtype IN (N'FN', N'IF', N'TF'))\r\nDROP FUNCTION [dbo].[{0}]";
			dropDef = string.Format(dropDef,funcName);

			string createDef = "CREATE FUNCTION [{0}]\r\n(\r\n{1}\r\n)\r\nRETURNS TABLE\r\nRETURN\r\n{2}\r\n{3}";
			CField[] fields = this.Fields;
			ArrayList varDefList = new ArrayList();
			ArrayList columnList = new ArrayList();
			ArrayList whereList = new ArrayList();
			foreach (CField field in fields)
			{
				varDefList.Add(string.Format("{0} [{1}] {2}", field.NameVariable, field.DataTypeName, field.SizeFormated));
				columnList.Add(string.Format("{0}",field.NameBracket));
				whereList.Add(string.Format("{0} = {1}",field.NameBracket,field.NameVariable));
			}
			string spParamDefs = "";
			foreach (string spParamDef in varDefList)
			{
				spParamDefs += spParamDefs!="" ? ",\r\n" : "";
				spParamDefs += "--\t";
				spParamDefs += spParamDef.Trim();
			}
			string columns = "";
			foreach (string col in columnList)
			{
				columns += columns!="" ? ",\r\n" : "";
				columns += "\t";
				columns += string.Format("{0}",col.Trim());
			}
			columns = string.Format("SELECT\r\n{0}\r\nFROM\r\n\t{1}",columns,NameBracket);
			string where = "";
			foreach (string whereItem in whereList)
			{
				where += where!="" ? "\r\n" : "";
				where += where!="" ? "--\tAND" : "--\t";
				where += string.Format("{0}",whereItem.Trim());
			}
			where = string.Format("--WHERE\r\n{0}",where);
			createDef = string.Format(createDef,funcName,spParamDefs,columns,where);

			string format = "{0}\r\n{1}\r\n\r\n{2}";
			result = string.Format(format,dropDef,BatchDelimiter,createDef);
				
			return result.Trim();
		}
		/// <summary>
		/// Builds a multi-statement table-valued function that declares its result table column by
		/// column, inserts the SELECT into it and returns.
		/// </summary>
		public string GetSelectUDFReturnTableSpecific(string FunctionName)
		{
			// make temporary name, if there is no specific name
			string funcName = FunctionName==null || FunctionName=="" ? string.Format(_udfPrefixPattern,NameWithoutSpace) : FunctionName;
			string result = "";

			// Names the returned table variable after the table, so "Order Items" gives
			// "@Order_Items_return"; the template uses it twice, after RETURNS and after INSERT.
			string returnName = "@" + NameWithoutSpace + "_return";

			string dropDef = "IF EXISTS (SELECT * FROM dbo.sysobjects WHERE id = object_id(N'[dbo].[{0}]') AND xtype IN (N'FN', N'IF', N'TF'))\r\nDROP FUNCTION [dbo].[{0}]";
			dropDef = string.Format(dropDef,funcName);

			string createDef = "CREATE FUNCTION [{0}]\r\n(\r\n{1}\r\n)\r\nRETURNS {2} TABLE\r\n(\r\n{3}\r\n)\r\nAS\r\nBEGIN\r\nINSERT\r\n\t{2}\r\n{4}\r\n{5}\r\nRETURN\r\nEND";
			CField[] fields = this.Fields;
			ArrayList varDefList = new ArrayList();
			ArrayList varDefList2 = new ArrayList();
			ArrayList columnList = new ArrayList();
			ArrayList whereList = new ArrayList();
			foreach (CField field in fields)
			{
				varDefList.Add(string.Format("{0} [{1}] {2}", field.NameVariable, field.DataTypeName, field.SizeFormated));
				// The return table is declared with bracketed column names and the same type and
				// size text as the parameters, and these lines stay active, unlike the parameter
				// lines.
				varDefList2.Add(string.Format("{0} [{1}] {2}", field.NameBracket, field.DataTypeName, field.SizeFormated));
				columnList.Add(string.Format("{0}",field.NameBracket));
				whereList.Add(string.Format("{0} = {1}",field.NameBracket,field.NameVariable));
			}
			string spParamDefs = "";
			foreach (string spParamDef in varDefList)
			{
				spParamDefs += spParamDefs!="" ? ",\r\n" : "";
				spParamDefs += "--\t";
				spParamDefs += spParamDef.Trim();
			}
			string spParamDefs2 = "";
			foreach (string spParamDef in varDefList2)
			{
				spParamDefs2 += spParamDefs2!="" ? ",\r\n" : "";
				spParamDefs2 += "\t";
				spParamDefs2 += spParamDef.Trim();
			}
			string columns = "";
			foreach (string col in columnList)
			{
				columns += columns!="" ? ",\r\n" : "";
				columns += "\t";
				columns += string.Format("{0}",col.Trim());
			}
			columns = string.Format("SELECT\r\n{0}\r\nFROM\r\n\t{1}",columns,NameBracket);
			string where = "";
			foreach (string whereItem in whereList)
			{
				where += where!="" ? "\r\n" : "";
				where += where!="" ? "--\tAND" : "--\t";
				where += string.Format("{0}",whereItem.Trim());
			}
			where = string.Format("--WHERE\r\n{0}",where);
			// Slot order is name, commented parameters, return variable, return-table columns,
			// SELECT and commented WHERE.
			createDef = string.Format(createDef,funcName,spParamDefs,returnName,spParamDefs2,columns,where);

			string format = "{0}\r\n{1}\r\n\r\n{2}";
			result = string.Format(format,dropDef,BatchDelimiter,createDef);
				
			return result.Trim();
		}

		/// <summary>
		/// Emits C# source for a class named after the table plus "Base", in a namespace taken from
		/// DatabaseNameWithoutSpace. The class has a field and property per column, an extra "_old"
		/// pair per primary column, and methods that call stored procedures through CConnection.
		/// </summary>
		public string GetTableClass()
		{
			CField[] fields = this.FieldsWithDataType;
			// Braces are passed as arguments {0} and {1} because a literal brace in a composite
			// format string would be read as a placeholder.
			string brcOpen = "{";
			string brcClose = "}";
			string endStatement = ";\r\n";
			string quote = "\"";
			string oldVar = "_old";



			StringBuilder stringBuilder = new StringBuilder();



			string classFormat = "namespace {6}\r\n{0}\r\n#region Using\r\nusing System{7}using System.Collections{7}using System.Data.SqlClient{7}using System.Data{7}using RUNTIME.DATABASE{7}#endregion\r\npublic class {4}Base\r\n{0}\r\n#region Constructor\r\npublic {4}Base()\r\n{0}\r\n{1}\r\n#endregion\r\n\r\n{5}{1}\r\n{1}\r\n";



			StringBuilder localVariablesStringBuilder = new StringBuilder();
			string eachLocalVariablesFormat = "private {2} _{3}{7}";
			string eachLocalVariablesFormatWithOldValue = "private {2} _{3}{9}{7}";



			StringBuilder propertiesStringBuilder = new StringBuilder();
			string putGetPropertyFormat = "public {2} {3}\r\n{0}\r\nget{0} return _{3}; {1}\r\nset{0} _{3} = value; {1}\r\n{1}\r\n";
			string putGetPropertyFormatWithOldValue = "public {2} {3}{9}\r\n{0}\r\nget{0} return _{3}{9}; {1}\r\nset{0} _{3}{9} = value; {1}\r\n{1}\r\n";



			StringBuilder methodsStringBuilder = new StringBuilder();
			string methodsFormat = "#region Methods\r\n{0}\r\n#endregion\r\n";



			StringBuilder sqlParametersSSBuilder = new StringBuilder();
			string sqlParametersFormat = "private SqlParameter[] SQLParameters()\r\n{0}\r\nArrayList __parameters = new ArrayList(){7}{5}return (SqlParameter[])__parameters.ToArray(typeof(SqlParameter)){7}{1}\r\n";
			StringBuilder sqlSPParametersSSBuilder = new StringBuilder();
			// Parameter names come from the column name without spaces and values from the private
			// field, so column "Unit Price" is sent as "@Unit_Price" from "_Unit_Price".
			string sqlSPParametersFormat = "__parameters.Add(new SqlParameter({8}@{3}{8},_{3})){7}";



			StringBuilder assignToObjectSSBuilder = new StringBuilder();
			string assignToObjectFormat = "private static void AssignToObject({4} Target, DataRow Data)\r\n{0}\r\n{5}{1}\r\n";
			StringBuilder assignToObjectEachSSBuilder = new StringBuilder();
			string assignToObjectEachFormat = "if (Data[{8}{3}{8}] is {2})\r\nTarget.{3} = {2}.Parse(Data[{8}{3}{8}] + {8}{8}){7}";
			string assignToObjectEachStringFormat = "if (Data[{8}{3}{8}] is {2})\r\nTarget.{3} = (Data[{8}{3}{8}] + {8}{8}){7}";
			string assignToObjectEachFormatWithOldValue = "if (Data[{8}{3}{8}] is {2})\r\nTarget.{3}{9} = {2}.Parse(Data[{8}{3}{8}] + {8}{8}){7}";
			string assignToObjectEachStringFormatWithOldValue = "if (Data[{8}{3}{8}] is {2})\r\nTarget.{3}{9} = (Data[{8}{3}{8}] + {8}{8}){7}";
			string assignToObjectEachArrayFormat = "if (Data[{8}{3}{8}] is {2})\r\nTarget.{3} = ({2})Data[{8}{3}{8}]{7}";
			string assignToObjectEachArrayFormatWithOldValue = "if (Data[{8}{3}{8}] is {2})\r\nTarget.{3}{9} = ({2})Data[{8}{3}{8}]{7}";



			StringBuilder loadAllTableSSBuilder = new StringBuilder();
			// LoadAll calls a procedure named usp_la plus the table name and LoadByPrimary one
			// named usp_lk plus the table name; neither name is built from the prefix pattern
			// properties.
			string loadAllTableFormat = "public static DataTable LoadAll_DataTable()\r\n{0}\r\nstring __sql = {8}usp_la{4}{8}{7}return CConnection.ExecuteSPTable(__sql,null){7}{1}\r\n";
			StringBuilder loadAllClassArraySSBuilder = new StringBuilder();
			string loadAllClassArrayFormat = "public static {4}[] LoadAll_ClassArray()\r\n{0}\r\nDataTable __table = LoadAll_DataTable(){7}ArrayList __{4}s = new ArrayList(){7}foreach (DataRow __dataRow in __table.Rows)\r\n{0}\r\n{4} __{4} = new {4}(){7}AssignToObject(__{4},__dataRow){7}__{4}s.Add(__{4}){7}{1}\r\nreturn ({4}[])__{4}s.ToArray(typeof({4})){7}{1}\r\n";



			StringBuilder loadPrimarySSBuilder = new StringBuilder();
			string loadPrimaryFormat = "{2} {3}";
			StringBuilder loadPrimaryParameterSSBuilder = new StringBuilder();
			string loadPrimaryParameterFormat = "__parameters.Add(new SqlParameter({8}@{3}{8},{3})){7}";
			StringBuilder loadPrimarySqlParameterSSBuilder = new StringBuilder();
			string loadPrimarySqlParameterFormat = "ArrayList __parameters = new ArrayList(){7}{5}SqlParameter[] __sqlParameters = (SqlParameter[])__parameters.ToArray(typeof(SqlParameter)){7}";

			// Load sql as DataTable by primary
			StringBuilder loadByPrimaryDataTableSSBuilder = new StringBuilder();
			string loadByPrimaryDataTableFormat = "public static DataTable LoadByPrimary_DataTable({10})\r\n{0}\r\nstring __sql = {8}usp_lk{4}{8}{7}{5}return CConnection.ExecuteSPTable(__sql,__sqlParameters){7}{1}\r\n";
			StringBuilder loadPrimaryArgumentSSBuilder = new StringBuilder();
			string loadPrimaryArgumentFormat = "{3}";
			// Load sql as Class by primary
			StringBuilder loadByPrimaryClassSSBuilder = new StringBuilder();
			string loadByPrimaryClassFormat = "public static {4} LoadByPrimary_Class({10}){0}\r\nDataTable __table = LoadByPrimary_DataTable({11}){7}if (__table==null | __table.Rows.Count == 0) return null{7}DataRow __dataRow = __table.Rows[0]{7}{4} __{4} = new {4}(){7}AssignToObject(__{4},__dataRow){7}return __{4}{7}{1}\r\n";



			StringBuilder deleteSSBuilder = new StringBuilder();
			string deleteFormat ="public static bool Delete({10})\r\n{0}\r\ntry\r\n{0}\r\nstring __sql = {8}usp_del{4}{8}{7}{5}CConnection.ExecuteSPTable(__sql,__sqlParameters){7}return true{7}{1}\r\ncatch (Exception e)\r\n{0}\r\nthrow e{7}{1}\r\n{1}\r\n";
			StringBuilder insertSSBuilder = new StringBuilder();
			string insertFormat ="public bool Save()\r\n{0}\r\ntry\r\n{0}\r\nstring __sql = {8}usp_ins{4}{8}{7}CConnection.ExecuteSPTable(__sql,this.SQLParameters()){7}return true{7}{1}\r\ncatch (Exception e)\r\n{0}\r\nthrow e{7}{1}\r\n{1}\r\n";
			StringBuilder updateSSBuilder = new StringBuilder();
			string updateFormat ="public bool Update()\r\n{0}\r\ntry\r\n{0}\r\nstring __sql = {8}usp_upd{4}{8}{7}CConnection.ExecuteSPTable(__sql,this.SQLParameters()){7}return true{7}{1}\r\ncatch (Exception e)\r\n{0}\r\nthrow e{7}{1}\r\n{1}\r\n";

			StringBuilder isExistSSBuilder = new StringBuilder();
			// IsExist loads the whole row through LoadByPrimary_Class and reports whether it came
			// back non-null, which happens when the key query returns no rows.
			string isExistFormat = "public static bool IsExist({10})\r\n{0}\r\nreturn (LoadByPrimary_Class({11})!=null){7}{1}\r\n";



			string tempString = "";



			// Argument array shared by all templates: 0 and 1 are braces, 2 the column's CLR type
			// name, 3 the column name without spaces, 4 the table name without spaces, 5 a slot
			// for nested text, 6 the namespace, 7 ";" plus a line break, 8 a double quote, 9
			// "_old", 10 the key parameter list and 11 the key argument list.
			object[] format = null;



			// Generating Loop
			foreach (CField field in fields)
			{
				// Rebuilt for each column so that slots 2 and 3 describe that column;
				// Datatype.Name gives short names such as "Int32", "String" or "Byte[]", which
				// resolve under the generated using System, and a field without a Datatype throws
				// NullReferenceException here.
				format = new object[]{brcOpen,brcClose,field.Datatype.Name,field.NameWithoutSpace,NameWithoutSpace,"",DatabaseNameWithoutSpace,endStatement,quote,oldVar,"", ""};

				// Column "Unit Price" of type decimal yields "private Decimal _Unit_Price;" and a
				// matching get/set property "Unit_Price".
				localVariablesStringBuilder.AppendFormat(eachLocalVariablesFormat,format);
				propertiesStringBuilder.AppendFormat(putGetPropertyFormat,format);

				//NOT IDENTITY, NOT FORMULA: THE PARAMETERS THE INSERT AND UPDATE PROCEDURES DECLARE
				if (!field.Identity && !field.Formula) sqlSPParametersSSBuilder.AppendFormat(sqlSPParametersFormat,format);

				// Strings are copied by concatenating with "", array types such as Byte[] are cast
				// directly, and other types are re-parsed from their text with Type.Parse; each
				// assignment is guarded by an "is" test, so DBNull values are skipped.
				if (field.Datatype==typeof(string)) assignToObjectEachSSBuilder.AppendFormat(assignToObjectEachStringFormat,format); else if (field.Datatype.IsArray) assignToObjectEachSSBuilder.AppendFormat(assignToObjectEachArrayFormat,format); else assignToObjectEachSSBuilder.AppendFormat(assignToObjectEachFormat,format);

				// Primary columns also feed the key parameter list, the argument list and the key
				// SqlParameters, plus an "_old" field, property and assignment read from the same
				// column.
				if (field.Primary)
				{
					// The ", " separator is added only when the builder already holds text, so
					// keys Id (Int32) and Code (String) give "Int32 Id, String Code" here and "Id,
					// Code" in the argument list.
					tempString = (loadPrimarySSBuilder.Length>0 ? ", " : "") + loadPrimaryFormat;
					loadPrimarySSBuilder.AppendFormat(tempString,format);

					tempString = (loadPrimaryArgumentSSBuilder.Length>0 ? ", " : "") + loadPrimaryArgumentFormat;
					loadPrimaryArgumentSSBuilder.AppendFormat(tempString,format);

					localVariablesStringBuilder.AppendFormat(eachLocalVariablesFormatWithOldValue,format);
					propertiesStringBuilder.AppendFormat(putGetPropertyFormatWithOldValue,format);
					loadPrimaryParameterSSBuilder.AppendFormat(loadPrimaryParameterFormat,format);
					if (field.Datatype==typeof(string)) assignToObjectEachSSBuilder.AppendFormat(assignToObjectEachStringFormatWithOldValue,format); else if (field.Datatype.IsArray) assignToObjectEachSSBuilder.AppendFormat(assignToObjectEachArrayFormatWithOldValue,format); else assignToObjectEachSSBuilder.AppendFormat(assignToObjectEachFormatWithOldValue,format);
				}
			}

			// Slot 5 is reused for each template's body, so each AppendFormat below must run right
			// after slot 5 is set for it; slots 2 and 3 still hold the last column, but no
			// table-level template reads them. With no columns the loop never runs, format stays
			// null and this line throws NullReferenceException.
			format[5] = sqlSPParametersSSBuilder.ToString();
			sqlParametersSSBuilder.AppendFormat(sqlParametersFormat,format);

			format[5] = assignToObjectEachSSBuilder.ToString();
			assignToObjectSSBuilder.AppendFormat(assignToObjectFormat,format);

			// The LoadAll templates read no slot 5, so their place in the sequence does not depend
			// on its contents.
			loadAllTableSSBuilder.AppendFormat(loadAllTableFormat,format);
			loadAllClassArraySSBuilder.AppendFormat(loadAllClassArrayFormat,format);

			// The key SqlParameter lines are first wrapped into an array-building block, and that
			// block then becomes slot 5 for LoadByPrimary_DataTable and Delete.
			format[5] = loadPrimaryParameterSSBuilder.ToString();
			loadPrimarySqlParameterSSBuilder.AppendFormat(loadPrimarySqlParameterFormat,format);
			format[5] = loadPrimarySqlParameterSSBuilder.ToString();

			// Slots 10 and 11 carry the key parameter and argument lists into the load, exists and
			// delete signatures; with no primary column both are empty and these methods take no
			// arguments.
			format[10] = loadPrimarySSBuilder.ToString();
			format[11] = loadPrimaryArgumentSSBuilder.ToString();
			loadByPrimaryDataTableSSBuilder.AppendFormat(loadByPrimaryDataTableFormat,format);
			loadByPrimaryClassSSBuilder.AppendFormat(loadByPrimaryClassFormat,format);

			isExistSSBuilder.AppendFormat(isExistFormat,format);

			deleteSSBuilder.AppendFormat(deleteFormat,format);
			// Save and Update call usp_ins and usp_upd plus the table name, which matches
			// GetInsertSP and GetUpdateSP output only while their patterns keep the default
			// prefixes.
			insertSSBuilder.AppendFormat(insertFormat,format);
			updateSSBuilder.AppendFormat(updateFormat,format);



			// Region markers are added after the loop so that they wrap the finished member text
			// once.
			localVariablesStringBuilder.Insert(0,"#region Class Variables\r\n");
			localVariablesStringBuilder.Append("#endregion\r\n\r\n");

			propertiesStringBuilder.Insert(0,"#region Properties\r\n");
			propertiesStringBuilder.Append("#endregion\r\n\r\n");

			// Fixes the order of methods in the output: SQLParameters, AssignToObject, IsExist,
			// Save, Update, Delete, the two LoadAll methods and the two LoadByPrimary methods.
			methodsStringBuilder.AppendFormat(methodsFormat ,
				sqlParametersSSBuilder.ToString()+
				assignToObjectSSBuilder.ToString()+
				isExistSSBuilder.ToString()+
				insertSSBuilder.ToString()+
				updateSSBuilder.ToString()+
				deleteSSBuilder.ToString()+
				loadAllTableSSBuilder.ToString()+
				loadAllClassArraySSBuilder.ToString()+
				loadByPrimaryDataTableSSBuilder.ToString()+
				loadByPrimaryClassSSBuilder.ToString() );
			
			// The class body is fields, then properties, then methods, and it goes into slot 5 of
			// the outer namespace and class template.
			tempString = localVariablesStringBuilder.ToString() + propertiesStringBuilder.ToString() + methodsStringBuilder.ToString();

			format[5] = tempString;
			// After the members, classFormat closes the class and then the namespace with two {1}
			// braces; the returned source has no indentation.
			tempString = stringBuilder.AppendFormat(classFormat, format).ToString();

			return tempString;
		}
	}
}
