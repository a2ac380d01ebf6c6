/*
 * Lets the user build a numeric filter: a condition is picked from a combo filled from CFilter's
 * numeric condition table, and the panel shows a single value box, a lower and upper bound, or a
 * list of values to match. Each condition change goes through RefreshSelected, which hides all
 * input panels, shows the ones the condition needs and marks the parent tab's title.
 * CriteriaDescription and GetCriteriaValue turn the current inputs into text through CFilter.
 * SelectedValues and SetCriteriaValue save and restore those inputs as rows of a one-column table.
 * The control must sit directly on a TabPage and have FilterMapping set before a condition is
 * chosen, because SetFilterSigned casts Parent and reads the mapping.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using C1.Win.C1Input;
using COMPONENT.CONTROLS;
using System.Data;
using RUNTIME.CONTROLS;

namespace RUNTIME.Filter
{
	public class PanelFilterNumeric : System.Windows.Forms.UserControl, IFilter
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
		private C1.Win.C1Input.C1NumericEdit txtNumericValue;
		private System.Windows.Forms.Panel panelBetween;
		private C1.Win.C1Input.C1NumericEdit txtNumericValue2;
		private RUNTIME.CONTROLS.EVRETIALabel evretiaLabel1;
		private FilterMapping _filterMapping;

		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Shared by every read of SelectedValues, which clears and refills this same DataSet, so a
		/// DataSet returned earlier shows the newest values.
		/// </summary>
		private DataSet _selectedValues = new DataSet("values");
		public PanelFilterNumeric()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// The table name must match the lookups in SelectedValues and SetCriteriaValue; the
			// single column holds each value in row order.
			DataTable _tableValues = new DataTable("values_table");
			_tableValues.Columns.Add("value",typeof(object));
			_selectedValues.Tables.Add(_tableValues);
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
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
			this.panelEqual = new System.Windows.Forms.Panel();
			this.txtNumericValue = new C1.Win.C1Input.C1NumericEdit();
			this.panelOneOf = new System.Windows.Forms.Panel();
			this.btnRemoveOneOf = new COMPONENT.CONTROLS.EVRETIAButton();
			this.btnAddOneOf = new COMPONENT.CONTROLS.EVRETIAButton();
			this.lstOneOf = new System.Windows.Forms.ListBox();
			this.evretiaButton1 = new COMPONENT.CONTROLS.EVRETIAButton();
			this.panelBetween = new System.Windows.Forms.Panel();
			this.txtNumericValue2 = new C1.Win.C1Input.C1NumericEdit();
			this.evretiaLabel1 = new RUNTIME.CONTROLS.EVRETIALabel();
			this.panel1.SuspendLayout();
			this.panelEqual.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.txtNumericValue)).BeginInit();
			this.panelOneOf.SuspendLayout();
			this.panelBetween.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.txtNumericValue2)).BeginInit();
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
			this.panel1.Controls.Add(this.cmbCondition);
			this.panel1.Controls.Add(this.label1);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.DockPadding.Bottom = 3;
			this.panel1.Location = new System.Drawing.Point(0, 2);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(394, 24);
			this.panel1.TabIndex = 2;
			// 
			// panelEqual
			// 
			this.panelEqual.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.panelEqual.Controls.Add(this.txtNumericValue);
			this.panelEqual.Location = new System.Drawing.Point(0, 26);
			this.panelEqual.Name = "panelEqual";
			this.panelEqual.Size = new System.Drawing.Size(394, 21);
			this.panelEqual.TabIndex = 3;
			this.panelEqual.Visible = false;
			// 
			// txtNumericValue
			// 
			this.txtNumericValue.DisableOnNoData = false;
			this.txtNumericValue.Location = new System.Drawing.Point(59, 0);
			this.txtNumericValue.Name = "txtNumericValue";
			this.txtNumericValue.Size = new System.Drawing.Size(327, 20);
			this.txtNumericValue.TabIndex = 8;
			this.txtNumericValue.Tag = null;
			this.txtNumericValue.Value = new decimal(new int[] {
																  0,
																  0,
																  0,
																  0});
			this.txtNumericValue.VerticalAlign = C1.Win.C1Input.VerticalAlignEnum.Center;
			this.txtNumericValue.VisibleButtons = C1.Win.C1Input.DropDownControlButtonFlags.None;
			// 
			// panelOneOf
			// 
			this.panelOneOf.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.panelOneOf.Controls.Add(this.btnRemoveOneOf);
			this.panelOneOf.Controls.Add(this.btnAddOneOf);
			this.panelOneOf.Controls.Add(this.lstOneOf);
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
			this.lstOneOf.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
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
			this.panelBetween.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.panelBetween.Controls.Add(this.txtNumericValue2);
			this.panelBetween.Controls.Add(this.evretiaLabel1);
			this.panelBetween.Location = new System.Drawing.Point(0, 47);
			this.panelBetween.Name = "panelBetween";
			this.panelBetween.Size = new System.Drawing.Size(394, 43);
			this.panelBetween.TabIndex = 5;
			this.panelBetween.Visible = false;
			// 
			// txtNumericValue2
			// 
			this.txtNumericValue2.DisableOnNoData = false;
			this.txtNumericValue2.Location = new System.Drawing.Point(59, 21);
			this.txtNumericValue2.Name = "txtNumericValue2";
			this.txtNumericValue2.Size = new System.Drawing.Size(327, 20);
			this.txtNumericValue2.TabIndex = 8;
			this.txtNumericValue2.Tag = null;
			this.txtNumericValue2.Value = new decimal(new int[] {
																	0,
																	0,
																	0,
																	0});
			this.txtNumericValue2.VerticalAlign = C1.Win.C1Input.VerticalAlignEnum.Center;
			this.txtNumericValue2.VisibleButtons = C1.Win.C1Input.DropDownControlButtonFlags.None;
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
			// PanelFilterNumeric
			// 
			this.Controls.Add(this.panelBetween);
			this.Controls.Add(this.panelOneOf);
			this.Controls.Add(this.panelEqual);
			this.Controls.Add(this.panel1);
			this.DockPadding.Top = 2;
			this.Name = "PanelFilterNumeric";
			this.Size = new System.Drawing.Size(394, 193);
			this.Load += new System.EventHandler(this.PanelFilterNumeric_Load);
			this.panel1.ResumeLayout(false);
			this.panelEqual.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.txtNumericValue)).EndInit();
			this.panelOneOf.ResumeLayout(false);
			this.panelBetween.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.txtNumericValue2)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
		public FilterMapping FilterMapping 
		{
			get{return _filterMapping;}
			set{_filterMapping = value;}
		}
		private void PanelFilterNumeric_Load(object sender, System.EventArgs e)
		{
			if (this.DesignMode) return;
			CFilter _Filter = new CFilter();
			cmbCondition.DataSource = _Filter.NumericTableCondition;
			cmbCondition.DisplayMember = "text";
			// With "index" as the value member, SelectedValue carries the condition number that
			// RefreshSelected checks for Byte and SelectedCondition casts to FilterCondition.
			cmbCondition.ValueMember = "index";
			ClearPanels();
		}
	
		private void cmbCondition_SelectedValueChanged(object sender, System.EventArgs e)
		{
			RefreshSelected();
		}
		private void RefreshSelected()
		{
			ClearPanels();
			// Leaves every panel hidden when SelectedValue is not a Byte, for example while the
			// combo has no data source yet.
			if (!(cmbCondition.SelectedValue is Byte)) return;
			FilterCondition _fcSelected = SelectedCondition;

			// The single box stays visible for every condition except AnyValue: OneOf uses it as
			// the entry field for Add, and Between uses it as the lower bound, with panelBetween
			// placed below it.
			panelEqual.Visible = true;
			switch(_fcSelected)
			{
				case FilterCondition.OneOf:case FilterCondition.NotOneOf:
					panelOneOf.Visible = true;
					break;
				case FilterCondition.Between:case FilterCondition.NotBetween:
					panelBetween.Visible = true;
					
					// Se o valor da segunda expressao de min e max for zero, gera excessao.
					object _value2 = txtNumericValue2.Value;
					// A missing or zero upper bound takes the lower bound, so a lower bound of 5
					// with an upper of 0 becomes the range 5 AND 5.
					if (_value2 == null || _value2 == DBNull.Value || Convert.ToDecimal(_value2) == 0)
						txtNumericValue2.Value = txtNumericValue.Value;

					break;
				case FilterCondition.AnyValue:
					panelEqual.Visible = false;
					break;
			}
			SetFilterSigned(_fcSelected);
		}
		private void btnAddOneOf_Click(object sender, System.EventArgs e)
		{
			if (txtNumericValue.ValueIsDbNull) return;
			// Contains compares with Equals, so a value already in the list is not added twice.
			if (lstOneOf.Items.Contains(txtNumericValue.Value)) return;
			lstOneOf.Items.Add(txtNumericValue.Value);
			txtNumericValue.Focus();
		}
		private void btnRemoveOneOf_Click(object sender, System.EventArgs e)
		{
			if (lstOneOf.SelectedItem == null) txtNumericValue.Focus();
			else
			{
				// The selection is copied first, because removing items from the list while
				// looping over SelectedItems would change that collection during the loop.
				ArrayList _CollectionItems = new ArrayList();
				foreach (Object _Item in lstOneOf.SelectedItems)
					_CollectionItems.Add(_Item);
			
				foreach (Object _Item in _CollectionItems)
					lstOneOf.Items.Remove(_Item);
			}
			ValidateButtonRemoveOneOf();
		}
		private void lstOneOf_Enter(object sender, System.EventArgs e)
		{
			ValidateButtonRemoveOneOf();
		}
		private void ClearPanels()
		{
			panelEqual.Visible = false;
			panelBetween.Visible = false;
			panelOneOf.Visible = false;
		}
		private void ValidateButtonRemoveOneOf()
		{
			// Enabled whenever the list has any item, selected or not; a click with nothing
			// selected only moves focus to the value box.
			btnRemoveOneOf.Enabled = !(lstOneOf.Items.Count == 0);
		}
		private void SetFilterSigned(FilterCondition selectedValue)
		{
			TabPage _tabPage = (TabPage)this.Parent;
			// The "* " prefix on the tab title shows that this field has an active condition.
			if (selectedValue != FilterCondition.AnyValue)
				_tabPage.Text = "* " + _filterMapping.AliasFieldName;
			else 
				_tabPage.Text = _filterMapping.AliasFieldName;
		}
		#region IFilter Members

		public void Reset()
		{
			// Choosing the first row raises SelectedValueChanged when the index changes, which
			// refreshes the panels; the condition it selects depends on the order of CFilter's
			// table.
			cmbCondition.SelectedIndex = 0;
		}

		public FilterCondition SelectedCondition 
		{ 
			get
			{
				// The "0" prefix lets a null SelectedValue parse as 0, while a byte 3 gives "03",
				// which parses to 3.
				Byte _indexCondition = Byte.Parse("0" + cmbCondition.SelectedValue);
				FilterCondition _filterCondition = (FilterCondition)_indexCondition;
				return _filterCondition;
			}
		}

		#endregion

		public string CriteriaDescription
		{
			get 
			{
				CFilter _CFilter = new CFilter();
				if (SelectedCondition == FilterCondition.Between 
					|| SelectedCondition == FilterCondition.NotBetween)
					return _CFilter.GetCriteria(_filterMapping.AliasFieldName,SelectedCondition,txtNumericValue.Value + " AND " + txtNumericValue2.Value);

				// Se operador for oneOf ou notOneOf, pega todos os valores digitados.
				else if (SelectedCondition == FilterCondition.OneOf
					|| SelectedCondition == FilterCondition.NotOneOf)
				{
					string _oneOfSeparated="";
					for (int i=0;i<lstOneOf.Items.Count;i++)
					{
						object _oneOfValue = lstOneOf.Items[i];
						// Separators go only between items, so 1, 2 and 3 become "1, 2, 3", which
						// is then wrapped in parentheses.
						_oneOfSeparated += (i<lstOneOf.Items.Count-1)?_oneOfValue + ", ":_oneOfValue;
					}
					return _CFilter.GetCriteria(_filterMapping.AliasFieldName,SelectedCondition, "(" + _oneOfSeparated + ")");
				}
				else
					return _CFilter.GetCriteria(_filterMapping.AliasFieldName,SelectedCondition,txtNumericValue.Value);
			}
		}
		
		public string GetCriteriaValue(Boolean aliasedField, Boolean aliasedTable)
		{
			CFilter _CFilter = new CFilter();
			if (SelectedCondition == FilterCondition.Between 
				|| SelectedCondition == FilterCondition.NotBetween)
				return _CFilter.GetValue(_filterMapping,SelectedCondition,aliasedField, aliasedTable, txtNumericValue.Value + " AND " + txtNumericValue2.Value);
			else if (SelectedCondition == FilterCondition.OneOf
				|| SelectedCondition == FilterCondition.NotOneOf)
			{
				String _OneOf = "";
				for (int i=0;i<lstOneOf.Items.Count;i++)
				{
					object _oneOfValue = lstOneOf.Items[i];
					// Each list item becomes its own EqualTo or NotEqualTo criterion. For NotOneOf
					// with items 1 and 2, the result is "not 1 AND not 2". An empty list returns
					// an empty string.
					Boolean _isOneOf = (SelectedCondition == FilterCondition.OneOf); // true senao false
					_OneOf += _CFilter.GetValue(_filterMapping,_isOneOf?FilterCondition.EqualTo:FilterCondition.NotEqualTo, aliasedField, aliasedTable, _oneOfValue);
					_OneOf += (i<lstOneOf.Items.Count-1)?(_isOneOf?" OR ":" AND "):""; // Se for OneOf usa OR caso contrario usa AND
				}
				return _OneOf;
			}
			else
				return _CFilter.GetValue(_filterMapping,SelectedCondition,aliasedField, aliasedTable, txtNumericValue.Value);
		}

		public void SetCondition(FilterCondition filterCondition)
		{
			// The cast to byte matches the Byte values in the index column. RefreshSelected is
			// called directly because setting the same value again raises no change event.
			cmbCondition.SelectedValue = (byte)filterCondition;
			RefreshSelected();
		}

		public void SetCriteriaValue(FilterCondition filterCondition,object values)
		{
			SetCondition(filterCondition);
			DataSet _myDataSet = (DataSet)values;
			// If the data is missing, the condition stays set and the inputs keep their old
			// values.
			if (!CRuntime.IsValidDataSet(_myDataSet)) return;

			DataTable _DataTable = _myDataSet.Tables["values_table"];
			if (!CRuntime.IsValidDataTable(_DataTable)) return;
			if (SelectedCondition == FilterCondition.Between 
				|| SelectedCondition == FilterCondition.NotBetween)
			{
				// Range data needs at least two rows, lower bound first and upper bound second, in
				// the order SelectedValues writes them.
				this.txtNumericValue.Value = _DataTable.Rows[0][0];
				this.txtNumericValue2.Value = _DataTable.Rows[1][0];
			}
			else if (SelectedCondition == FilterCondition.OneOf
				|| SelectedCondition == FilterCondition.NotOneOf)
			{
				// Clearing first makes the restored list replace the current items rather than add
				// to them.
				lstOneOf.Items.Clear();
				for (int i=0;i<_DataTable.Rows.Count;i++)
					lstOneOf.Items.Add(_DataTable.Rows[i][0]);
			}else
				this.txtNumericValue.Value = _DataTable.Rows[0][0];
		}

		public object SelectedValues
		{
			get 
			{
				DataTable _DataTable = _selectedValues.Tables["values_table"];
				_DataTable.Clear();
				if (SelectedCondition == FilterCondition.Between 
					|| SelectedCondition == FilterCondition.NotBetween)
				{
					_DataTable.Rows.Add(new Object[]{txtNumericValue.Value});
					_DataTable.Rows.Add(new Object[]{txtNumericValue2.Value});
				}
				else if (SelectedCondition == FilterCondition.OneOf 
						|| SelectedCondition == FilterCondition.NotOneOf)
				{
					for (int i=0;i<lstOneOf.Items.Count;i++)
						_DataTable.Rows.Add(new Object[]{lstOneOf.Items[i]});
				}else
					_DataTable.Rows.Add(new Object[]{txtNumericValue.Value});
				
				return _selectedValues;
			}
		}

		public object[] Reserved 
		{
			get
			{
				// Always returns null, and assignments are ignored.
				return null;
			}
			set
			{
			}
		}
	}
}
