using System;

namespace RUNTIME.Filter
{
	/// <summary>
	/// FilterUnknown fields are given no panel in FormFilter.
	/// </summary>
	public enum FilterDataType : byte
	{
		FilterString, FilterNumeric, FilterDateTime, FilterBoolean, FilterUnknown
	};

	/// <summary>
	/// Interface yang diimplementasikan oleh semua panel filter.
	/// </summary>
	public interface IFilter
	{
		FilterMapping FilterMapping { get; set; }
		FilterCondition SelectedCondition { get; }
		string CriteriaDescription { get; }
		object SelectedValues { get; }
		/// <summary>
		/// Panel-specific extra state saved under "reserved" in the selected-value XML. The date
		/// panel keeps its type index here.
		/// </summary>
		object[] Reserved { get; set; }
		void Reset();
		string GetCriteriaValue(bool aliasedField, bool aliasedTable);
		void SetCondition(FilterCondition filterCondition);
		void SetCriteriaValue(FilterCondition filterCondition, object values);
	}
}
