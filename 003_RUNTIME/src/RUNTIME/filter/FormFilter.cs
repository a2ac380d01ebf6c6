/*
 * Filter dialog that builds one tab per FilterMapping of the assigned CDataSourceFilter, each
 * holding a panel implementing IFilter chosen by the mapping's data type. Criteria text and the
 * SQL condition are built by joining the panels whose condition is not AnyValue. Chosen filters
 * round-trip as XML: SelectedValueXML writes fields, values and reserved entries, and
 * SetSelectedValueXML stores a string that the Load event applies. DataSource must therefore be
 * set, and the XML supplied, before the form is shown.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace RUNTIME.Filter
{
	/// <summary>
	/// Dialog filter: satu tab untuk setiap FilterMapping pada DataSource,
	/// berisi panel filter sesuai tipe datanya.
	/// </summary>
	public class FormFilter : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TabControl tabFilter;
		private System.Windows.Forms.Panel panelButton;
		private COMPONENT.CONTROLS.EVRETIAButton btnOK;
		private COMPONENT.CONTROLS.EVRETIAButton btnCancel;
		private System.ComponentModel.Container components = null;
		private CDataSourceFilter _dataSource;
		/// <summary>
		/// Read only by LoadSelectedValue at Load, so a value set after the form has loaded is not
		/// applied.
		/// </summary>
		private string _selectedValueXML = "";

		public FormFilter()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.tabFilter = new System.Windows.Forms.TabControl();
			this.panelButton = new System.Windows.Forms.Panel();
			this.btnOK = new COMPONENT.CONTROLS.EVRETIAButton();
			this.btnCancel = new COMPONENT.CONTROLS.EVRETIAButton();
			this.panelButton.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabFilter
			// 
			this.tabFilter.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabFilter.Location = new System.Drawing.Point(4, 4);
			this.tabFilter.Name = "tabFilter";
			this.tabFilter.SelectedIndex = 0;
			this.tabFilter.Size = new System.Drawing.Size(410, 225);
			this.tabFilter.TabIndex = 0;
			// 
			// panelButton
			// 
			this.panelButton.Controls.Add(this.btnCancel);
			this.panelButton.Controls.Add(this.btnOK);
			this.panelButton.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelButton.Location = new System.Drawing.Point(4, 229);
			this.panelButton.Name = "panelButton";
			this.panelButton.Size = new System.Drawing.Size(410, 31);
			this.panelButton.TabIndex = 1;
			// 
			// btnOK
			// 
			this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Font = new System.Drawing.Font("Tahoma", 8F);
			this.btnOK.Location = new System.Drawing.Point(254, 6);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 0;
			this.btnOK.Text = "&OK";
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Font = new System.Drawing.Font("Tahoma", 8F);
			this.btnCancel.Location = new System.Drawing.Point(335, 6);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 1;
			this.btnCancel.Text = "&Cancel";
			// 
			// FormFilter
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(418, 264);
			this.Controls.Add(this.tabFilter);
			this.Controls.Add(this.panelButton);
			this.DockPadding.All = 4;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormFilter";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Filter";
			this.Load += new System.EventHandler(this.FormFilter_Load);
			this.panelButton.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		public string Caption
		{
			get { return this.Text; }
			set { this.Text = value; }
		}

		public CDataSourceFilter DataSource
		{
			get { return this._dataSource; }
			set
			{
				this._dataSource = value;
				// Every assignment rebuilds all tabs, discarding what was chosen in the previous
				// panels.
				this.CreatePanels();
			}
		}

		/// <summary>
		/// Membuat satu tab untuk setiap FilterMapping, berisi panel sesuai DataType-nya.
		/// </summary>
		private void CreatePanels()
		{
			this.tabFilter.TabPages.Clear();
			FilterMapping[] mappings = this._dataSource == null ? null : this._dataSource.FilterMapping;
			// A null data source or a mapping array rejected by CRuntime.IsValidArray leaves the
			// dialog with no tabs.
			if (!CRuntime.IsValidArray(mappings)) return;

			foreach (FilterMapping mapping in mappings)
			{
				Control panel;
				switch (mapping.DataType)
				{
					case FilterDataType.FilterString:
						PanelFilterString panelString = new PanelFilterString();
						// Only string panels get a query, which lists the field's distinct values.
						panelString.DataSource = GetDistinctValueQuery(mapping);
						panel = panelString;
						break;
					case FilterDataType.FilterNumeric:
						panel = new PanelFilterNumeric();
						break;
					case FilterDataType.FilterDateTime:
						panel = new PanelFilterDateTime();
						break;
					case FilterDataType.FilterBoolean:
						panel = new PanelFilterBoolean();
						break;
					// Mappings of any other data type get no tab at all.
					default:
						continue;
				}
				((IFilter)panel).FilterMapping = mapping;

				// The panel must be the tab's first control, because Filters and LoadSelectedValue
				// read Controls[0].
				TabPage tabPage = new TabPage(mapping.AliasFieldName);
				tabPage.Controls.Add(panel);
				this.tabFilter.TabPages.Add(tabPage);
			}
		}

		/// <summary>
		/// Query untuk daftar nilai (distinct) sebuah field dari sumbernya:
		/// tabel itu sendiri bila IsTable, selain itu statement sebagai subquery.
		/// </summary>
		private static string GetDistinctValueQuery(FilterMapping mapping)
		{
			// Example: IsTable, SourceStatement "Customer", alias "c", field "Name" gives "select
			// distinct [c].[Name] from [Customer] [c] order by [c].[Name]"; when not IsTable,
			// "select * from X" becomes the subquery "(select * from X) [c]".
			string source = mapping.IsTable ? "[" + mapping.SourceStatement + "]" : "(" + mapping.SourceStatement + ")";
			return string.Format("select distinct [{0}].[{1}] from {2} [{0}] order by [{0}].[{1}]",
				mapping.AliasSourceStatement, mapping.FieldName, source);
		}

		private IFilter[] Filters
		{
			get
			{
				ArrayList filters = new ArrayList();
				foreach (TabPage tabPage in this.tabFilter.TabPages)
					filters.Add(tabPage.Controls[0]);
				// The panels come back in tab order.
				return (IFilter[])filters.ToArray(typeof(IFilter));
			}
		}

		public string CriteriaDescription
		{
			get
			{
				string description = "";
				foreach (IFilter filter in this.Filters)
				{
					if (filter.SelectedCondition == FilterCondition.AnyValue) continue;
					// Descriptions are trimmed and joined by CRLF; the result is empty when every
					// panel is AnyValue.
					description += (description == "" ? "" : "\r\n") + filter.CriteriaDescription.Trim();
				}
				return description;
			}
		}

		public string GetCriteriaValue(bool aliasedField, bool aliasedTable, string conjunction)
		{
			string criteria = "";
			foreach (IFilter filter in this.Filters)
			{
				if (filter.SelectedCondition == FilterCondition.AnyValue) continue;
				string value = filter.GetCriteriaValue(aliasedField, aliasedTable).Trim();
				if (value == "") continue;
				// Each value is bracketed and the conjunction goes only between values, so "a=1"
				// and "b=2" with "and" give "(a=1) and (b=2)". Empty values are skipped, leaving
				// no dangling conjunction.
				criteria += (criteria == "" ? "" : " " + conjunction + " ") + "(" + value + ")";
			}
			return criteria;
		}

		#region Selected Value XML
		private static DataSet CreateSelectedValueDataSet()
		{
			DataSet dataSet = new DataSet("filter");
			DataTable fields = dataSet.Tables.Add("fields");
			// fieldName is the key, so two panels with the same FieldName would raise a constraint
			// error when the XML is built.
			fields.PrimaryKey = new DataColumn[] { fields.Columns.Add("fieldName", typeof(string)) };
			fields.Columns.Add("condition", typeof(byte));

			foreach (string tableName in new string[] { "values", "reserved" })
			{
				DataTable table = dataSet.Tables.Add(tableName);
				table.Columns.Add("fieldName", typeof(string));
				table.Columns.Add("value", typeof(object));
				// Nested relations write each field's values and reserved entries inside that
				// field's element.
				dataSet.Relations.Add("fields_" + tableName, fields.Columns["fieldName"], table.Columns["fieldName"]).Nested = true;
			}
			return dataSet;
		}

		/// <summary>
		/// Field, kondisi, nilai terpilih dan nilai reserved dari setiap panel yang kondisinya diisi.
		/// </summary>
		public string SelectedValueXML
		{
			get
			{
				DataSet dataSet = CreateSelectedValueDataSet();
				foreach (IFilter filter in this.Filters)
				{
					if (filter.SelectedCondition == FilterCondition.AnyValue) continue;
					string fieldName = filter.FilterMapping.FieldName;
					// The condition is stored as a byte and cast back to FilterCondition in
					// LoadSelectedValue.
					dataSet.Tables["fields"].Rows.Add(fieldName, (byte)filter.SelectedCondition);

					object values = filter.SelectedValues;
					// A panel returns either a DataTable or a DataSet holding "values_table"; only
					// the first column of each row is saved.
					DataTable valuesTable = values is DataSet ? ((DataSet)values).Tables["values_table"] : (DataTable)values;
					foreach (DataRow row in valuesTable.Rows)
						dataSet.Tables["values"].Rows.Add(fieldName, row[0]);

					if (CRuntime.IsValidArray(filter.Reserved))
						foreach (object reserved in filter.Reserved)
							dataSet.Tables["reserved"].Rows.Add(fieldName, reserved);
				}
				return CRuntime.GetXMLFromDataSet(dataSet);
			}
		}

		public void SetSelectedValueXML(string selectedValueXML)
		{
			this._selectedValueXML = selectedValueXML;
		}

		private void FormFilter_Load(object sender, System.EventArgs e)
		{
			this.LoadSelectedValue();
		}

		/// <summary>
		/// Mengembalikan filter yang tersimpan ke panel-panelnya. Panel baru mengisi
		/// dirinya (Load) saat tab-nya tampil, jadi tab tersebut dipilih lebih dulu.
		/// </summary>
		private void LoadSelectedValue()
		{
			// When the stored XML does not yield a DataSet that CRuntime.IsValidDataSet accepts,
			// nothing is restored.
			DataSet dataSet = CRuntime.GetDataSetFromXML(this._selectedValueXML);
			if (!CRuntime.IsValidDataSet(dataSet)) return;

			foreach (TabPage tabPage in this.tabFilter.TabPages)
			{
				IFilter filter = (IFilter)tabPage.Controls[0];
				// Panels whose field is absent from the saved XML keep their defaults.
				DataRow row = dataSet.Tables["fields"].Rows.Find(filter.FilterMapping.FieldName);
				if (row == null) continue;

				this.tabFilter.SelectedTab = tabPage;

				ArrayList reserved = new ArrayList();
				foreach (DataRow child in row.GetChildRows("fields_reserved"))
					reserved.Add(child["value"]);
				// Reserved values are restored before SetCriteriaValue, which receives the values.
				filter.Reserved = reserved.ToArray();

				// Rebuilt in the shape the panel itself returns, either a lone DataTable or a
				// DataSet containing "values_table", matching how SelectedValueXML reads it.
				DataSet values = new DataSet("values");
				DataTable valuesTable = values.Tables.Add("values_table");
				valuesTable.Columns.Add("value", typeof(object));
				foreach (DataRow child in row.GetChildRows("fields_values"))
					valuesTable.Rows.Add(new object[] { child["value"] });

				filter.SetCriteriaValue((FilterCondition)(byte)row["condition"],
					filter.SelectedValues is DataTable ? (object)valuesTable : values);
			}
			// After restoring, the first tab is shown again, whichever tab the loop selected last.
			this.tabFilter.SelectedIndex = 0;
		}
		#endregion
	}
}
