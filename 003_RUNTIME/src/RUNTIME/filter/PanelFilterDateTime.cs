/*
 * Provides a filter panel for a date/time field that builds SQL criteria text, a readable
 * description and a saved value set from the chosen condition and date type. On Load the condition
 * and type combos are bound to CFilter tables, and each condition change runs RefreshSelected,
 * which shows the panels the condition needs and marks the parent tab. The user either edits one
 * or two date pickers or collects dates in the _oneOf table through the Add/Remove buttons.
 * GetCriteriaValue, CriteriaDescription and SelectedValues read that state, and SetCriteriaValue
 * writes a saved state back. The cmbType selection decides whether dates are compared as formatted
 * strings, as whole days or as exact instants.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using RUNTIME;


namespace RUNTIME.Filter
{
	/// <summary>
	/// Panel de filtro para campos de fecha y hora.
	/// </summary>
	public class PanelFilterDateTime : System.Windows.Forms.UserControl, IFilter
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ComboBox cmbCondition;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panelEqual;
		private System.Windows.Forms.Panel panelOneOf;
		private System.Windows.Forms.ListBox lstOneOf;
		private COMPONENT.CONTROLS.EVRETIAButton btnAddOneOf;
		private COMPONENT.CONTROLS.EVRETIAButton evretiaButton1;
		private COMPONENT.CONTROLS.EVRETIAButton btnRemoveOneOf;
		private System.Windows.Forms.Panel panelBetween;
		private RUNTIME.CONTROLS.EVRETIALabel evretiaLabel1;
		private System.Windows.Forms.DateTimePicker txtDate;
		private System.Windows.Forms.DateTimePicker txtDate2;
		private System.Windows.Forms.ComboBox cmbType;
		private FilterMapping _filterMapping;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Backs the "one of" list: the "value" column holds each DateTime and is the primary key,
		/// so Rows.Find rejects duplicates; "display" holds the text formatted with the type
		/// selected at the time it was added.
		/// </summary>
		private DataTable _oneOf= new DataTable();
		/// <summary>
		/// Reused by every SelectedValues call, which clears and refills its single "values_table",
		/// so a caller holding an earlier result sees it change.
		/// </summary>
		private DataSet _selectedValues = new DataSet("values");
		public PanelFilterDateTime()
		{
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			InitializeComponent();
			DataTable valuesTable = new DataTable("values_table");
			valuesTable.Columns.Add("value",typeof(object));
			_selectedValues.Tables.Add(valuesTable);
			// The primary key must be set before rows are added, because btnAddOneOf_Click and
			// btnRemoveOneOf_Click look rows up by value.
			this._oneOf.PrimaryKey = new DataColumn[]{this._oneOf.Columns.Add("value",typeof(object))};
			this._oneOf.Columns.Add("display",typeof(string));
			lstOneOf.DataSource = this._oneOf;
			lstOneOf.DisplayMember = "display";
			lstOneOf.ValueMember = "value";
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.cmbCondition = new System.Windows.Forms.ComboBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this.cmbType = new System.Windows.Forms.ComboBox();
			this.panelEqual = new System.Windows.Forms.Panel();
			this.txtDate = new System.Windows.Forms.DateTimePicker();
			this.panelOneOf = new System.Windows.Forms.Panel();
			this.btnRemoveOneOf = new COMPONENT.CONTROLS.EVRETIAButton();
			this.btnAddOneOf = new COMPONENT.CONTROLS.EVRETIAButton();
			this.lstOneOf = new System.Windows.Forms.ListBox();
			this.evretiaButton1 = new COMPONENT.CONTROLS.EVRETIAButton();
			this.panelBetween = new System.Windows.Forms.Panel();
			this.txtDate2 = new System.Windows.Forms.DateTimePicker();
			this.evretiaLabel1 = new RUNTIME.CONTROLS.EVRETIALabel();
			this.panel1.SuspendLayout();
			this.panelEqual.SuspendLayout();
			this.panelOneOf.SuspendLayout();
			this.panelBetween.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Dock = System.Windows.Forms.DockStyle.Left;
			this.label1.Location = new System.Drawing.Point(0, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(59, 21);
			this.label1.TabIndex = 0;
			this.label1.Text = "Condition :";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cmbCondition
			// 
			this.cmbCondition.Dock = System.Windows.Forms.DockStyle.Left;
			this.cmbCondition.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbCondition.Location = new System.Drawing.Point(59, 0);
			this.cmbCondition.Name = "cmbCondition";
			this.cmbCondition.Size = new System.Drawing.Size(211, 21);
			this.cmbCondition.TabIndex = 1;
			this.cmbCondition.SelectedValueChanged += new System.EventHandler(this.cmbCondition_SelectedValueChanged);
			// 
			// panel1
			// 
			this.panel1.Controls.AddRange(new System.Windows.Forms.Control[] {
																			  this.cmbType,
																			  this.cmbCondition,
																			  this.label1});
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.DockPadding.Bottom = 3;
			this.panel1.Location = new System.Drawing.Point(0, 2);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(394, 24);
			this.panel1.TabIndex = 2;
			// 
			// cmbType
			// 
			this.cmbType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbType.Location = new System.Drawing.Point(273, 0);
			this.cmbType.Name = "cmbType";
			this.cmbType.Size = new System.Drawing.Size(118, 21);
			this.cmbType.TabIndex = 3;
			this.cmbType.SelectedIndexChanged += new System.EventHandler(this.cmbType_SelectedIndexChanged);
			// 
			// panelEqual
			// 
			this.panelEqual.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.panelEqual.Controls.AddRange(new System.Windows.Forms.Control[] {
																					  this.txtDate});
			this.panelEqual.Location = new System.Drawing.Point(0, 26);
			this.panelEqual.Name = "panelEqual";
			this.panelEqual.Size = new System.Drawing.Size(394, 21);
			this.panelEqual.TabIndex = 3;
			this.panelEqual.Visible = false;
			// 
			// txtDate
			// 
			this.txtDate.CustomFormat = "ddd, dd MMM yyyy HH:mm:ss";
			this.txtDate.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.txtDate.Location = new System.Drawing.Point(59, 0);
			this.txtDate.Name = "txtDate";
			this.txtDate.Size = new System.Drawing.Size(211, 20);
			this.txtDate.TabIndex = 9;
			this.txtDate.Validating += new System.ComponentModel.CancelEventHandler(this.txtDate_Validating);
			// 
			// panelOneOf
			// 
			this.panelOneOf.Anchor = (System.Windows.Forms.AnchorStyles)(((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.panelOneOf.Controls.AddRange(new System.Windows.Forms.Control[] {
																					 this.btnRemoveOneOf,
																					 this.btnAddOneOf,
																					 this.lstOneOf});
			this.panelOneOf.Location = new System.Drawing.Point(0, 47);
			this.panelOneOf.Name = "panelOneOf";
			this.panelOneOf.Size = new System.Drawing.Size(394, 143);
			this.panelOneOf.TabIndex = 4;
			this.panelOneOf.Visible = false;
			// 
			// btnRemoveOneOf
			// 
			this.btnRemoveOneOf.Enabled = false;
			this.btnRemoveOneOf.Font = new System.Drawing.Font("Tahoma", 8F);
			this.btnRemoveOneOf.Location = new System.Drawing.Point(133, 4);
			this.btnRemoveOneOf.Name = "btnRemoveOneOf";
			this.btnRemoveOneOf.Size = new System.Drawing.Size(72, 23);
			this.btnRemoveOneOf.TabIndex = 7;
			this.btnRemoveOneOf.Text = "&Remove...";
			this.btnRemoveOneOf.Click += new System.EventHandler(this.btnRemoveOneOf_Click);
			// 
			// btnAddOneOf
			// 
			this.btnAddOneOf.Font = new System.Drawing.Font("Tahoma", 8F);
			this.btnAddOneOf.Location = new System.Drawing.Point(59, 4);
			this.btnAddOneOf.Name = "btnAddOneOf";
			this.btnAddOneOf.Size = new System.Drawing.Size(72, 23);
			this.btnAddOneOf.TabIndex = 6;
			this.btnAddOneOf.Text = "&Add...";
			this.btnAddOneOf.Click += new System.EventHandler(this.btnAddOneOf_Click);
			// 
			// lstOneOf
			// 
			this.lstOneOf.Anchor = (System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.lstOneOf.Location = new System.Drawing.Point(59, 28);
			this.lstOneOf.Name = "lstOneOf";
			this.lstOneOf.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
			this.lstOneOf.Size = new System.Drawing.Size(327, 108);
			this.lstOneOf.TabIndex = 5;
			this.lstOneOf.Enter += new System.EventHandler(this.lstOneOf_Enter);
			// 
			// evretiaButton1
			// 
			this.evretiaButton1.Font = new System.Drawing.Font("Tahoma", 8F);
			this.evretiaButton1.Location = new System.Drawing.Point(0, 0);
			this.evretiaButton1.Name = "evretiaButton1";
			this.evretiaButton1.Size = new System.Drawing.Size(95, 23);
			this.evretiaButton1.TabIndex = 0;
			// 
			// panelBetween
			// 
			this.panelBetween.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.panelBetween.Controls.AddRange(new System.Windows.Forms.Control[] {
																					   this.txtDate2,
																					   this.evretiaLabel1});
			this.panelBetween.Location = new System.Drawing.Point(0, 47);
			this.panelBetween.Name = "panelBetween";
			this.panelBetween.Size = new System.Drawing.Size(394, 43);
			this.panelBetween.TabIndex = 5;
			this.panelBetween.Visible = false;
			// 
			// txtDate2
			// 
			this.txtDate2.CustomFormat = "ddd, dd MMM yyyy HH:mm:ss";
			this.txtDate2.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.txtDate2.Location = new System.Drawing.Point(59, 21);
			this.txtDate2.Name = "txtDate2";
			this.txtDate2.Size = new System.Drawing.Size(211, 20);
			this.txtDate2.TabIndex = 10;
			// 
			// evretiaLabel1
			// 
			this.evretiaLabel1.Font = new System.Drawing.Font("Tahoma", 8F);
			this.evretiaLabel1.Location = new System.Drawing.Point(59, 3);
			this.evretiaLabel1.Name = "evretiaLabel1";
			this.evretiaLabel1.Size = new System.Drawing.Size(25, 16);
			this.evretiaLabel1.TabIndex = 6;
			this.evretiaLabel1.Text = "AND";
			// 
			// PanelFilterDateTime
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		   this.panelBetween,
																		   this.panelOneOf,
																		   this.panelEqual,
																		   this.panel1});
			this.DockPadding.Top = 2;
			this.Name = "PanelFilterDateTime";
			this.Size = new System.Drawing.Size(394, 193);
			this.Load += new System.EventHandler(this.PanelFilterDateTime_Load);
			this.panel1.ResumeLayout(false);
			this.panelEqual.ResumeLayout(false);
			this.panelOneOf.ResumeLayout(false);
			this.panelBetween.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
		/// <summary>
		/// Referncia al Mapping para este filtro
		/// </summary>
		public FilterMapping FilterMapping
		{
			set
			{
				_filterMapping = value;
			}
			get
			{
				return _filterMapping;
			}
		}

		private void PanelFilterDateTime_Load(object sender, System.EventArgs e)
		{
			// Skips data binding in the designer, where the CFilter tables would otherwise be
			// loaded.
			if (DesignMode) return;

			CFilter filter = new CFilter();
			// The condition list comes from the numeric condition table; its "index" values arrive
			// as Byte, which RefreshSelected checks for.
			cmbCondition.DataSource = filter.NumericTableCondition;
			cmbCondition.DisplayMember = "text";
			cmbCondition.ValueMember = "index";

			cmbType.DataSource = filter.DatetimeTableType;
			cmbType.DisplayMember = "text";
			cmbType.ValueMember = "index";

			ClearPanels();

			// Starts the range at today 00:00:00; ShowDateMidnight then sets the second picker to
			// 23:59:00 of the same day.
			this.txtDate.Value = new DateTime(DateTime.Now.Year,DateTime.Now.Month,DateTime.Now.Day,0,0,0);
			this.ShowDateMidnight();			

			// Runs after binding cmbType, because GetFormat returns an empty format while
			// ValueMember is still unset.
			SetFormat();
		}

		private void cmbCondition_SelectedValueChanged(object sender, System.EventArgs e)
		{
			RefreshSelected();
		}

		private void RefreshSelected()
		{
			// Hides every panel first, so only the ones chosen below end up visible.
			ClearPanels();

			// While the combo is being rebound, SelectedValue can be a DataRowView or null instead
			// of a Byte; the method returns with all panels hidden.
			if (!(this.cmbCondition.SelectedValue is Byte)) return;  // Esto pasa cuando se refresca la grilla

			FilterCondition condition = SelectedCondition;

			// The first date picker is shown for every condition except AnyValue; OneOf and
			// Between add their panels beneath it.
			this.panelEqual.Visible = true;

			switch (condition)
			{
				case FilterCondition.OneOf:
				case FilterCondition.NotOneOf:
					this.panelOneOf.Visible = true;	
					break;
				case FilterCondition.Between:
				case FilterCondition.NotBetween:
					this.panelBetween.Visible = true;
					break;
				case FilterCondition.AnyValue:
					this.panelEqual.Visible = false;
					break;
				case FilterCondition.EqualTo:
				case FilterCondition.NotEqualTo:
					break;
			}

			SetFilterSigned(condition);
		}

		/// <summary>
		/// Valida que no se repita el valor dentro de la lista de OneOf
		/// </summary>
		private void btnAddOneOf_Click(object sender, System.EventArgs e)
		{
			// Builds the display text with the current type's format before the duplicate check.
			object text = this.txtDate.Value.ToString(GetFormat());

			// Duplicates are compared by the full DateTime, so two times on the same day count as
			// different entries even when the display format hides the time.
			if (_oneOf.Rows.Find(txtDate.Value) != null) return ;

			_oneOf.Rows.Add(new object[]{txtDate.Value, text});

			this.txtDate.Focus();
		}

		private void btnRemoveOneOf_Click(object sender, System.EventArgs e)
		{
			if (this.lstOneOf.SelectedItem == null)
				txtDate.Focus();				
			else
			{
				// Copies the selection first, because removing rows from the bound table changes
				// SelectedItems while it is being enumerated.
				System.Collections.ArrayList toremove = new System.Collections.ArrayList() ;

				foreach (object obj in lstOneOf.SelectedItems)
					toremove.Add(obj);

				foreach (object obj in toremove)
				{
					if (!(obj is DataRowView)) continue;

					DataRowView odr = (DataRowView)obj;

					DataRow row = _oneOf.Rows.Find(odr["value"]);
					if (row == null) continue;
					_oneOf.Rows.Remove(row);
				}
			}
			// Enables Remove only while the list still holds entries, whether or not anything is
			// selected.
			this.ValidateButtonRemoveOneOf();
		}

		private void lstOneOf_Enter(object sender, System.EventArgs e)
		{
			this.ValidateButtonRemoveOneOf();
		}

		#region Date stuffs
		private void txtDate_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// If the second date is earlier than the first, e.g. first 5 May 10:00 and second 4
			// May, the second is reset to 5 May 23:59:00.
			TimeSpan ts = this.txtDate2.Value.Subtract(this.txtDate.Value);
			if (ts.TotalDays < 0) this.ShowDateMidnight();
		}

		private void cmbType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.SetFormat();
			// Existing entries were formatted and compared under the old type, so the list is
			// emptied when the type changes.
			_oneOf.Rows.Clear();
		}
		#endregion

		#region Local Panel Utilities
		private void ClearPanels()
		{
			this.panelEqual.Visible = false;
			this.panelBetween.Visible = false;
			this.panelOneOf.Visible = false;
		}

		private void ValidateButtonRemoveOneOf()
		{
			this.btnRemoveOneOf.Enabled = (this.lstOneOf.Items.Count != 0); 
		}

		private void ShowDateMidnight()
		{
			// Keeps the date of the first picker and sets the time to 23:59:00.
			this.txtDate2.Value = new DateTime(txtDate.Value.Year,txtDate.Value.Month,txtDate.Value.Day,23,59,0);
		}
		
		private void SetFilterSigned(FilterCondition selectedValue)
		{			
			// Requires this panel to be placed directly on a TabPage; any other parent fails the
			// cast.
			TabPage tabPage = (TabPage)this.Parent;			

			// A leading "* " on the tab text marks a field that has an active condition; AnyValue
			// restores the plain alias name.
			if (selectedValue != FilterCondition.AnyValue)
				tabPage.Text = "* "+ this._filterMapping.AliasFieldName;
			else
				tabPage.Text = this._filterMapping.AliasFieldName;
		}
		#endregion

		/// <summary>
		/// Devuelve el formato para convertir la fecha en valor y en texto.
		/// </summary>
		/// <returns></returns>
		private string GetFormat()
		{
			// Returns an empty format before Load has bound cmbType.
			if (this.cmbType.ValueMember == "")
				return "";

			CFilter filtro = new CFilter();
			DataTable format = filtro.DatetimeTableType;
			DataRow selrow = format.Rows.Find(this.cmbType.SelectedValue);

			// Appending "" turns a DBNull format into an empty string.
			return selrow["format"]+"";
		}

		/// <summary>
		/// Setea el formato para el
		/// </summary>
		private void SetFormat()
		{

			this.txtDate.CustomFormat = GetFormat();
			this.txtDate2.CustomFormat = GetFormat();			
		}

		#region IFilter Members

		public void Reset()
		{
			// Index 0 of each combo is taken as the default condition and type.
			cmbCondition.SelectedIndex = 0;
			cmbType.SelectedIndex = 0;
		}

		public FilterCondition SelectedCondition
		{
			get
			{
				// The "0" prefix turns a null SelectedValue into "0", giving condition value 0; a
				// selected value of 3 becomes "03" and parses to 3.
				byte condition = byte.Parse("0"+cmbCondition.SelectedValue);
				FilterCondition x = (FilterCondition) condition ;
				return x;
			}
		}

		public string CriteriaDescription
		{
			get
			{
				CFilter filter = new CFilter();
				if (SelectedCondition == FilterCondition.Between ||
					SelectedCondition == FilterCondition.NotBetween)
					return filter.GetCriteria(this._filterMapping.AliasFieldName,
						SelectedCondition,
						this.txtDate.Value.ToString(this.GetFormat())+" AND "+this.txtDate2.Value.ToString(this.GetFormat()));
				else
					if(SelectedCondition == FilterCondition.OneOf ||
					   SelectedCondition == FilterCondition.NotOneOf)
				{
					// Joins display texts with ", " except after the last entry; entries a and b
					// give "(a, b)".
					string values = "";
					for (int x = 0;x<this._oneOf.Rows.Count ; x++)
					{
						object val = this._oneOf.Rows[x]["display"];
						values +=  (x < this._oneOf.Rows.Count -1 ? val+", " : val );
					}
					return filter.GetCriteria(this._filterMapping.AliasFieldName,
						SelectedCondition,
						"("+values+")");
				}else
					return filter.GetCriteria(this._filterMapping.AliasFieldName,
					SelectedCondition,
					this.txtDate.Value.ToString(this.GetFormat()));
			}
		}

		public string GetCriteriaValue(bool aliasedField, bool aliasedTable)
		{
			// Returns an empty criterion until Load has bound cmbType.
			if (cmbType.ValueMember == "")
				return "";

			int type = int.Parse("0"+cmbType.SelectedValue);
			CFilter filter = new CFilter();
			if (SelectedCondition == FilterCondition.Between || 
				SelectedCondition == FilterCondition.NotBetween)
				return GetBetween(this.txtDate.Value,this.txtDate2.Value,type,aliasedField,aliasedTable,(SelectedCondition == FilterCondition.NotBetween));
			else if(SelectedCondition == FilterCondition.OneOf ||
				SelectedCondition == FilterCondition.NotOneOf)
			{
				// NotOneOf negates each per-date range and joins them with AND; OneOf joins
				// positive ranges with OR.
				bool flag = SelectedCondition == FilterCondition.NotOneOf;
				string val = "";
				for (int x = 0;x<this._oneOf.Rows.Count ; x++)
				{
					object dat = this._oneOf.Rows[x]["value"];
					// Each list date becomes its own range from the date to itself; with two dates
					// and OneOf the result is "(range1) OR (range2)".
					val += string.Format("({0})",
						GetBetween(
						(DateTime) dat,(DateTime)dat, type,
						aliasedField,aliasedTable,
						flag));

					val += ( x < this._oneOf.Rows.Count -1 ? (flag ? " AND " : " OR ") : "" );
				}
				return val;
			}
			
			switch(type)
			{
				// Type 1 compares the field with the date formatted as text by GetFormat, not as a
				// date value.
				case 1:
					return filter.GetValue(this._filterMapping,
						SelectedCondition,
						aliasedField,
						aliasedTable,
						CRuntime.CStrSQL(this.txtDate.Value.ToString(this.GetFormat())));
				// Type 0 treats the picked value as a whole day, widening each comparison to the
				// day's first or last second.
				case 0:
					switch(this.SelectedCondition)
					{
						// Equality becomes a range from 00:00:00 to 23:59:59 of the picked day.
						case FilterCondition.EqualTo:							
							return GetBetween(this.txtDate.Value, this.txtDate.Value,type, aliasedField,aliasedTable, false);							
						case FilterCondition.NotEqualTo:							
							return GetBetween(this.txtDate.Value, this.txtDate.Value,type, aliasedField,aliasedTable, true);							
						// Comparing against 23:59:59 leaves the whole picked day out of "greater
						// than".
						case FilterCondition.GreaterThan:
							return filter.GetValue(this._filterMapping,
								this.SelectedCondition,
								aliasedField,
								aliasedTable,
								CRuntime.CDateSQL(new DateTime(this.txtDate.Value.Year,txtDate.Value.Month,txtDate.Value.Day,23,59,59)));
						// Comparing from 00:00:00 includes the whole picked day.
						case FilterCondition.GreaterOrEqualTo:
							string betw = "";
							betw = filter.GetValue(this._filterMapping,
								this.SelectedCondition,
								aliasedField,
								aliasedTable,
								CRuntime.CDateSQL(new DateTime(this.txtDate.Value.Year,txtDate.Value.Month,txtDate.Value.Day,0,0,0)));
							
							betw = string.Format("{0}",betw );
							return betw;
						// Comparing against 00:00:00 leaves the whole picked day out of "less
						// than".
						case FilterCondition.LessThan:
							return filter.GetValue(_filterMapping,
								this.SelectedCondition,
								aliasedField,
								aliasedTable,
								CRuntime.CDateSQL(new DateTime(this.txtDate.Value.Year,txtDate.Value.Month,txtDate.Value.Day,0,0,0)));						
						// Comparing against 23:59:59 includes the whole picked day.
						case FilterCondition.LessOrEqualTo:
							string betw2 = "";
							betw2 = filter.GetValue(this._filterMapping,
								this.SelectedCondition,
								aliasedField,
								aliasedTable,
								CRuntime.CDateSQL(new DateTime(this.txtDate.Value.Year,txtDate.Value.Month,txtDate.Value.Day,23,59,59)));

							betw2 = string.Format("{0}",betw2);
							return betw2;							
						default:
							return filter.GetValue(this._filterMapping,
								this.SelectedCondition,
								aliasedField,
								aliasedTable,
								CRuntime.CDateSQL(new DateTime(this.txtDate.Value.Year,txtDate.Value.Month,txtDate.Value.Day,0,0,0)));						
					}
				// Any other type compares with the exact picked date and time.
				default: 									
					return filter.GetValue(this._filterMapping,
						SelectedCondition,
						aliasedField,
						aliasedTable,
						CRuntime.CDateSQL(this.txtDate.Value));
			}
		}

		/// <summary>
		/// Arma el filter para between o para la fecha exacta de un DateTime
		/// </summary>
		/// <param name="date1"></param>
		/// <param name="date2"></param>
		/// <param name="type"></param>
		/// <param name="aliasedField"></param>
		/// <param name="aliasedTable"></param>
		/// <param name="notBetween"></param>
		/// <returns></returns>
		private string GetBetween(DateTime date1,DateTime date2,int type, bool aliasedField,bool aliasedTable, bool notBetween)
		{
			// The condition passed on is always Between or NotBetween; only the bounds depend on
			// the type.
			CFilter filter = new CFilter();
			switch (type)
			{
				case 1:
					return filter.GetValue(this._filterMapping,
						(notBetween ? FilterCondition.NotBetween : FilterCondition.Between),
						aliasedField,
						aliasedTable,
						CRuntime.CStrSQL(date1.ToString(GetFormat()))+ 
						" AND " +
						CRuntime.CStrSQL(date2.ToString(GetFormat())));
				// For type 0 the range is stretched to whole days: date1 at 00:00:00 through date2
				// at 23:59:59.
				case 0:
					return filter.GetValue(this._filterMapping,
						(notBetween ? FilterCondition.NotBetween : FilterCondition.Between),
						aliasedField,
						aliasedTable,
						CRuntime.CDateSQL(new DateTime(date1.Year,date1.Month,date1.Day,0,0,0))+ 
						" AND " +
						CRuntime.CDateSQL(new DateTime(date2.Year,date2.Month,date2.Day,23,59,59)));
				default: 
					return filter.GetValue(this._filterMapping,
						(notBetween ? FilterCondition.NotBetween : FilterCondition.Between),
						aliasedField,
						aliasedTable,
						CRuntime.CDateSQL(date1)+ 
						" AND " +
						CRuntime.CDateSQL(date2));
			}
		}

		public void SetCondition(FilterCondition filterCondition)
		{
			// Selecting a value in the combo fires SelectedValueChanged as well, but
			// RefreshSelected is called again here so the panels also update when the value is
			// already selected.
			cmbCondition.SelectedValue = (byte)filterCondition;
			RefreshSelected();
		}

		public void SetCriteriaValue(FilterCondition filterCondition, object values)
		{
			SetCondition(filterCondition);
			// Reserved is read from the current cmbType selection, so this keeps the type already
			// chosen; the Reserved setter is the path for restoring a saved type.
			if (CRuntime.IsValidArray(this.Reserved))
				this.cmbType.SelectedValue = byte.Parse("0"+this.Reserved[0]);


			// Expects the DataSet shape that SelectedValues produces, with a "values_table" whose
			// first column holds the values.
			DataSet vals = (DataSet)values;
			if (!CRuntime.IsValidDataSet(vals)) return ;

			DataTable filtervalsonly = vals.Tables["values_table"];
			if (CRuntime.IsValidDataTable(filtervalsonly))
				if (this.SelectedCondition == FilterCondition.Between ||
					this.SelectedCondition == FilterCondition.NotBetween)
				{
					// Between needs at least two rows: row 0 is the lower bound and row 1 the
					// upper bound.
					this.txtDate.Value = DateTime.Parse(filtervalsonly.Rows[0][0]+"");
					this.txtDate2.Value = DateTime.Parse(filtervalsonly.Rows[1][0]+"");
				}
				else if (this.SelectedCondition == FilterCondition.OneOf ||
					this.SelectedCondition == FilterCondition.NotOneOf)
				{
					// Replaces the whole list, rebuilding the display text with the type now
					// selected.
					this._oneOf.Rows.Clear();
					for (int x=0;x<filtervalsonly.Rows.Count;x++)
					{				
						DateTime fecha = DateTime.Parse(filtervalsonly.Rows[x][0]+"");
						object text = fecha.ToString(GetFormat());

						this._oneOf.Rows.Add(new object[]{fecha, text});
					}
				}
				else
					this.txtDate.Value = DateTime.Parse(filtervalsonly.Rows[0][0]+"");
		}
		
		public object SelectedValues
		{
			get
			{
				DataTable datatable = this._selectedValues.Tables["values_table"];
				datatable.Clear();
				int x;
			
				if (this.SelectedCondition == FilterCondition.Between ||
					this.SelectedCondition == FilterCondition.NotBetween)
				{
					// Between stores the two picker values in order, which SetCriteriaValue reads
					// back as rows 0 and 1.
					datatable.Rows.Add(new object[]{this.txtDate.Value});
					datatable.Rows.Add(new object[]{this.txtDate2.Value});
				}
				else if(this.SelectedCondition == FilterCondition.OneOf ||
						this.SelectedCondition == FilterCondition.NotOneOf)
				{
					for (x = 0;x<this._oneOf.Rows.Count ; x++)
						datatable.Rows.Add(new object[]{_oneOf.Rows[x]["value"]});				
				}
				else
					switch(int.Parse("0"+this.cmbType.SelectedValue))
					{
						case 1:
							// Type 1 stores the formatted text instead of a DateTime, so
							// SetCriteriaValue must parse that text back into a date.
							datatable.Rows.Add(new object[]{this.txtDate.Value.ToString(GetFormat())});
							break;
						case 0:
							// Type 0 stores only the date part, at midnight.
							datatable.Rows.Add(new object[]{new DateTime(this.txtDate.Value.Year,this.txtDate.Value.Month,this.txtDate.Value.Day,0,0,0)});
							break;
						default:
							datatable.Rows.Add(new object[]{this.txtDate.Value});
							break;
					}
						
				return this._selectedValues;
			}
		}

		public object[] Reserved
		{
			get
			{
				// Returns a single-element array holding the type index, with the "0" prefix
				// turning a null selection into 0.
				object[] val = new object[]{int.Parse("0"+this.cmbType.SelectedValue)};
				return val;
			}
			set
			{
				object[] reserved = value;
				// Only the first element is used, parsed as a byte to match the combo's value
				// type.
				if (CRuntime.IsValidArray(reserved))
					this.cmbType.SelectedValue = byte.Parse("0"+reserved[0]);
			}
		}
		#endregion
	}
}
