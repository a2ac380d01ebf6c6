/*
 * Holds one piece of an SQL condition: either a field name with a value and an optional comparison
 * operator, or a standalone conjunction. The constructors keep these two cases apart, so a
 * component built with a field never carries a conjunction, and a conjunction component has no
 * field, value or operator.
 */
using RUNTIME;

namespace RUNTIME
{
	/// <summary>
	/// Summary description for CSQLComponent.
	/// </summary>
	public class CSQLComponent {

		#region Properties

		public string FieldName{
			get {
				return _fieldName;
			}
			set {
				_fieldName = value;
			}
		}
		public object Value{
			get {
				return _value;
			}
			set {
				_value = value;
			}
		}

		/// <summary>
		/// True only when an operator string was supplied. The two-argument constructor passes
		/// null, so it yields false.
		/// </summary>
		public bool IsConditional{
			get {
				return (ConditionalOperator != null);
			}
		}
		public string ConditionalOperator{
			get {
				return _conditionalOperator;
			}
			set {
				_conditionalOperator = value;
			}
		}
		public bool IsConditionalConjunction {
			get {
				return (ConditionalConjunction != null);
			}
		}
		public string ConditionalConjunction{
			get {
				return _conditionalConjunction;
			}
			set {
				_conditionalConjunction = value;
			}
		}

		#endregion

		#region Constructors
		public CSQLComponent(string fieldname, object value, string conditionalOperator) {
				FieldName = fieldname;
				Value = value;
				ConditionalOperator = conditionalOperator;
				ConditionalConjunction = null;
		}
		public CSQLComponent(string fieldname, object value) : this(fieldname, value, null) { }
		/// <summary>
		/// Builds a conjunction-only component: IsConditional is false and IsConditionalConjunction
		/// is true, unless null is passed as the conjunction.
		/// </summary>
		public CSQLComponent(string conjunction) {
			FieldName = null;
			Value = null;
			ConditionalOperator = null;
			ConditionalConjunction = conjunction;
		}
		#endregion

		#region Fields

		/// <summary>
		/// The empty default is overwritten by every constructor, and the conjunction constructor
		/// sets it to null.
		/// </summary>
		private string _fieldName = "";
		private object _value;
		private string _conditionalOperator = null;
		private string _conditionalConjunction = null;		
		#endregion

	}
}
