/*
 * Describes one column-backed property of a generated data class. It carries the same column
 * schema fields and derived SQL text as CField, plus validation switches and messages, virtual and
 * static flags, visibility and accessor text, and flags marking the column as conditional on
 * update, delete or load. Each instance also owns a Hashtable of nested CProperty objects keyed by
 * their Name, which is filled through the string indexer and emptied with Clear. The nested table
 * is separate from the instance's own fields. SizeFormated sends the type name and sizes through
 * the private GetSQLSize to build the SQL size suffix.
 */
using System;
using System.ComponentModel;
using System.Data.SqlClient;

namespace RUNTIME.DATABASE
{
    public class CProperty : RUNTIME.DATABASE.ICProperty, RUNTIME.DATABASE.ICField
    {
        private string _name;
        private string _alias;
        private bool _primary;
        private bool _identity;
        private bool _allowNull;
        private string _formulaFunction;
        private string _datatypeName;
        private Type _datatype;
        private int _length;
        private int _precision;
        private int _scale;
        private int _seed;
        private int _increament;
        private string _default;
        private string _defaultNoBracket;
        private string _messageValidateEmptyString;
        private string _messageValidateStringLength;
        private bool _validateEmptyString;
        private bool _validateStringLength;
        private bool _virtualProperty = false;
        private bool _staticProperty = false;
        private bool _conditionalFieldOnUpdate = false;
        private bool _conditionalFieldOnDelete = false;
        private bool _conditionalFieldOnLoad = false;
        /// <summary>
        /// Nested properties keyed by each child's Name. Only the indexer setter adds entries, so
        /// every stored value is a CProperty and the cast in the getter holds.
        /// </summary>
        private System.Collections.Hashtable _tableField = new System.Collections.Hashtable();

        /// <summary>
        /// Default text values. The DefaultValue attributes on Visibility and Accessibility repeat
        /// them.
        /// </summary>
        private string _visibility = "public";
        private string _accessibility = "get;set";

        public CProperty()
        {
        }

        #region Property Method

        /// <summary>
        /// The getter returns null for a name that is not in the table, because a Hashtable lookup
        /// of a missing key yields null.
        /// </summary>
        public CProperty this[string propertyName]
        {
            get { return (CProperty)_tableField[propertyName]; }
            // Ignores the index argument and uses the assigned value's own Name as the key.
            // Assigning a property under a different name therefore stores it under its Name, and
            // assigning the same Name twice replaces the earlier entry instead of throwing on a
            // duplicate Add. A null value, or one whose Name is null, throws.
            set
            {
                CProperty pro = value;
                if (_tableField.ContainsKey(pro.Name))
                    _tableField[pro.Name] = pro;
                else
                    _tableField.Add(pro.Name, pro);
            }
        }

        /// <summary>
        /// Empties only the nested table. This property's own schema and validation settings stay
        /// as they are.
        /// </summary>
        public void Clear()
        {
            _tableField.Clear();
        }
        #endregion

        public bool VirtualProperty
        {
            get { return _virtualProperty; }
            set { _virtualProperty = value; }
        }

        public bool StaticProperty
        {
            get { return _staticProperty; }
            set { _staticProperty = value; }
        }

        public bool ValidateEmptyString
        {
            get { return _validateEmptyString; }
            set { _validateEmptyString = value; }
        }

        public bool ValidateStringLength
        {
            get { return _validateStringLength; }
            set { _validateStringLength = value; }
        }

        public string MessageValidateEmptyString
        {
            get { return _messageValidateEmptyString; }
            set { _messageValidateEmptyString = value; }
        }

        public string MessageValidateStringLength
        {
            get { return _messageValidateStringLength; }
            set { _messageValidateStringLength = value; }
        }

        /// <summary>
        /// DefaultValueAttribute does not set the value itself; the field initializer does that.
        /// The attribute tells designers and serializers that "public" counts as unchanged.
        /// </summary>
        [DefaultValue("public")]
        public string Visibility
        {
            get { return _visibility; }
            set { _visibility = value; }
        }
        /// <summary>
        /// Matches the "get;set" field initializer in the same way, for designers and serializers.
        /// </summary>
        [DefaultValue("get;set")]
        public string Accessibility
        {
            get { return _accessibility; }
            set { _accessibility = value; }
        }

        public bool ConditionalFieldOnUpdate
        {
            get { return _conditionalFieldOnUpdate; }
            set { _conditionalFieldOnUpdate = value; }
        }

        public bool ConditionalFieldOnDelete
        {
            get { return _conditionalFieldOnDelete; }
            set { _conditionalFieldOnDelete = value; }
        }

        public bool ConditionalFieldOnLoad
        {
            get { return _conditionalFieldOnLoad; }
            set { _conditionalFieldOnLoad = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Wraps the raw name in brackets without escaping, so "Order Date" gives "[Order Date]"
        /// and a null name gives "[]".
        /// </summary>
        public string NameBracket
        { get { return string.Format("[{0}]", _name); } }

        public string Alias
        {
            get { return _alias; }
            set { _alias = value; }
        }

        public string AliasBracket
        { get { return string.Format("[{0}]", _alias); } }

        public bool Primary
        {
            get { return _primary; }
            set { _primary = value; }
        }

        public string FormulaFunction
        {
            get { return _formulaFunction; }
            set { _formulaFunction = value; }
        }

        public Type Datatype
        {
            get { return _datatype; }
            set { _datatype = value; }
        }

        public bool Identity
        {
            get { return _identity; }
            set { _identity = value; }
        }

        public bool AllowNull
        {
            get { return _allowNull; }
            set { _allowNull = value; }
        }

        /// <summary>
        /// Derived flag with no setter. It is true only when FormulaFunction is neither null nor
        /// empty.
        /// </summary>
        public bool Formula
        { get { return !string.IsNullOrEmpty(_formulaFunction); } }

        public int Length
        {
            get { return _length; }
            set { _length = value; }
        }

        public int Precision
        {
            get { return _precision; }
            set { _precision = value; }
        }

        public int Scale
        {
            get { return _scale; }
            set { _scale = value; }
        }

        public int Seed
        {
            get { return _seed; }
            set { _seed = value; }
        }

        public int Increament
        {
            get { return _increament; }
            set { _increament = value; }
        }

        public string Default
        {
            get { return _default; }
            set { _default = value; }
        }

        public string DataTypeName
        {
            get { return _datatypeName; }
            set { _datatypeName = value; }
        }

        /// <summary>
        /// Rebuilt from the current fields on every read, so later changes to Length, Precision or
        /// Scale show up immediately. For example, "char" with Length 10 gives "(10)".
        /// </summary>
        public string SizeFormated
        {
            get { return GetSQLSize(_datatypeName, _length.ToString(), _precision.ToString(), _scale.ToString()); }
        }

        public string NameWithoutSpace
        {
            // Requires Name to be set, because Replace on a null string throws.
            get { return _name.Replace(" ", "_"); }
        }

        public string NameVariable
        {
            // Prefixes the underscored name with "@", so "Unit Price" gives "@Unit_Price".
            get { return string.Format("@{0}", NameWithoutSpace); }
        }

        public string DefaultNoBracket
        {
            get { return _defaultNoBracket; }
            set { _defaultNoBracket = value; }
        }

        /// <summary>
        /// Receives the sizes as text so it can compare the length directly with "-1". The type
        /// name match is case-sensitive.
        /// </summary>
        private string GetSQLSize(string SQLDataTypeName, string length, string precision, string scale)
        {
            try
            {
                // A null type name matches no case and falls to the default, returning "".
                switch (SQLDataTypeName)
                {
                    case "char":
                    case "nchar":
                    case "nvarchar":
                    case "sysname":
                    case "varchar":
                        // "-1" becomes "max", so "nvarchar" with Length -1 yields "(max)".
                        return string.Format("({0})", length == "-1" ? "max" : length);

                    case "decimal":
                    case "numeric":
                        // Precision comes before scale: Precision 10 and Scale 4 give "(10,4)".
                        return string.Format("({0},{1})", precision, scale);

                    default:
                        // Types without a size suffix, such as "int" or "datetime", return an
                        // empty string.
                        return "";

                }
            }
            catch (Exception e)
            {
                // Exceptions are passed to CRuntime.MsgError, and the property reads as an empty
                // suffix instead of throwing.
                RUNTIME.CRuntime.MsgError(e);
                return "";
            }
        }
    }
}
