/*
 * Enums for a detail form's mode and for the indexes of detail and browse toolbar buttons.
 */
namespace RUNTIME.INHERITANCE
{
	public enum enmFormDetailMode
	{
		WGENew,
		WGEEdit
	}

	// nilai harus sama dengan Tag tombol toolbar
	public enum enmDetailButtonIndex
	{
		WGESave = 0,
		WGEUpdate = 1,
		WGEClose = 2,
		/// <summary>
		/// Numbering continues from 2, so WGESaveClose is 3 and WGENew is 6.
		/// </summary>
		WGESaveClose,
		WGESaveNew,
		WGERefresh,
		WGENew
	}

	public enum enmBrowseButtonIndex
	{
		WGESearch = 0,
		WGENew = 1,
		WGEEdit = 2,
		WGEDelete = 3,
		WGEClose = 4,
		WGERefresh = 5
	}
}
