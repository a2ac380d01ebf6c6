/*
 * Provides a boolean filter panel: the user picks a condition in one drop-down and, unless it is
 * AnyValue, a true/false value in a second drop-down that is shown only then. Condition changes,
 * whether from the user or from SetCondition, run RefreshSelected. RefreshSelected toggles the
 * value panel and prefixes the host tab's caption with "* " while a condition other than AnyValue
 * is active. CriteriaDescription, GetCriteriaValue and SelectedValues read the current choice and
 * pass it to CFilter. FilterMapping must be set before a condition is chosen, since its alias name
 * feeds the caption and the criteria.
 */
namespace RUNTIME.Filter
{
	/// <summary>
	/// Summary description for PanelFilterBoolean.
	/// </summary>
	public class PanelFilterBoolean : System.Windows.Forms.UserControl, IFilter
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ComboBox cmbCondition;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panelEqual;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private COMPONENT.CONTROLS.EVRETIAButton evretiaButton1;
		private FilterMapping _filterMapping;
        private System.Windows.Forms.ComboBox cmbEqualTo;
		/// <summary>
		/// Reused by SelectedValues: one "value" column with at most one row, refilled on every
		/// read, so a caller holding an earlier reference sees the newest value.
		/// </summary>
		private System.Data.DataTable _selectedValues = new System.Data.DataTable();

		public PanelFilterBoolean()
		{
			InitializeComponent();
			_selectedValues.Columns.Add("value", typeof(object));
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
			this.cmbEqualTo = new System.Windows.Forms.ComboBox();
			this.evretiaButton1 = new COMPONENT.CONTROLS.EVRETIAButton();
			this.panel1.SuspendLayout();
			this.panelEqual.SuspendLayout();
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
			this.panelEqual.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.panelEqual.Controls.Add(this.cmbEqualTo);
			this.panelEqual.Location = new System.Drawing.Point(0, 26);
			this.panelEqual.Name = "panelEqual";
			this.panelEqual.Size = new System.Drawing.Size(394, 21);
			this.panelEqual.TabIndex = 3;
			this.panelEqual.Visible = false;
			// 
			// cmbEqualTo
			// 
			this.cmbEqualTo.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.cmbEqualTo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbEqualTo.Location = new System.Drawing.Point(59, 0);
			this.cmbEqualTo.Name = "cmbEqualTo";
			this.cmbEqualTo.Size = new System.Drawing.Size(327, 21);
			this.cmbEqualTo.TabIndex = 5;
			// 
			// evretiaButton1
			// 
			this.evretiaButton1.Font = new System.Drawing.Font("Tahoma", 8F);
			this.evretiaButton1.Location = new System.Drawing.Point(0, 0);
			this.evretiaButton1.Name = "evretiaButton1";
			this.evretiaButton1.Size = new System.Drawing.Size(95, 23);
			this.evretiaButton1.TabIndex = 0;
			// 
			// PanelFilterBoolean
			// 
			this.Controls.Add(this.panelEqual);
			this.Controls.Add(this.panel1);
			this.DockPadding.Top = 2;
			this.Name = "PanelFilterBoolean";
			this.Size = new System.Drawing.Size(394, 193);
			this.Load += new System.EventHandler(this.PanelFilterBoolean_Load);
			this.panel1.ResumeLayout(false);
			this.panelEqual.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region IFiltro Members

		public FilterMapping FilterMapping
		{
			get
			{ 
				return _filterMapping; 
			}
			set
			{ 
				_filterMapping = value; 
			}
		}

		private void PanelFilterBoolean_Load(object sender, System.EventArgs e)
		{
			// In the designer the two combos stay unbound and empty.
			if (DesignMode)
			{
				return;
			}

			CFilter cfilter = new CFilter();

			cmbCondition.DataSource = cfilter.BooleanTableCondition;
			cmbCondition.DisplayMember = "text";
			cmbCondition.ValueMember = "index";

			cmbEqualTo.DataSource = new CFilter().BooleanTableValue;
			cmbEqualTo.DisplayMember = "display";
			cmbEqualTo.ValueMember = "value";

			// Hides the value panel after binding, even if binding events already showed it.
			ClearPanels();
		}

		private void cmbCondition_SelectedValueChanged(object sender, System.EventArgs e)
		{
			RefreshSelected();
		}

		private void RefreshSelected()
		{
			ClearPanels();

			// Acts only once SelectedValue holds a byte; otherwise the value panel simply stays
			// hidden.
			if (cmbCondition.SelectedValue is byte)
			{
				FilterCondition condition = this.SelectedCondition;

                panelEqual.Visible = true;
                switch (condition)
                {
                    case FilterCondition.AnyValue:
                        panelEqual.Visible = false;
                        break;
                }

				SetFilterSigned(condition);
			}

		}


		private void ClearPanels()
		{
			panelEqual.Visible = false;
		}

		private void SetFilterSigned(FilterCondition selectedValue)
		{
			// The cast requires this control to sit directly on a TabPage; the caption is the
			// mapping's alias, prefixed with "* " while the filter is active.
			System.Windows.Forms.TabPage tab = (System.Windows.Forms.TabPage)Parent;

			if (selectedValue != FilterCondition.AnyValue)
			{
				tab.Text = "* " + _filterMapping.AliasFieldName;
			}
			else
			{
				tab.Text = _filterMapping.AliasFieldName;
			}
		}

		public void Reset()
		{
			cmbCondition.SelectedIndex = 0;
		}

		public FilterCondition SelectedCondition
		{
			get	
			{
				// Prefixing "0" makes a null selection parse as 0, while a byte 2 becomes "02" and
				// parses to 2.
				byte valor = byte.Parse("0" + this.cmbCondition.SelectedValue);
				return  (FilterCondition)valor;
			}
		}

		public string CriteriaDescription
		{
			get
			{
				CFilter filter = new CFilter();

                return filter.GetCriteria(_filterMapping.AliasFieldName, this.SelectedCondition, this.cmbEqualTo.Text);
			}
		}

		public string GetCriteriaValue(bool aliasedField, bool aliasedTable)
		{
			CFilter cfilter = new CFilter();

            // Unboxes the value combo's selection, so it must hold a bool: true maps to NotEqualTo
            // and false to EqualTo, and that condition is passed to GetValue.
            FilterCondition condition = (bool)this.cmbEqualTo.SelectedValue == true? FilterCondition.NotEqualTo : FilterCondition.EqualTo;

			return cfilter.GetValue( _filterMapping, condition, aliasedField, aliasedTable, 0 );
		}

		public void SetCondition(FilterCondition filterCondition)
		{
			// A byte is assigned because RefreshSelected only reacts to byte values, and
			// RefreshSelected is then called explicitly to update the panel and caption.
			cmbCondition.SelectedValue = (byte)filterCondition;
			RefreshSelected();
		}

		public void SetCriteriaValue(FilterCondition filterCondition, object values)
		{
			System.Data.DataTable valuesTable = (System.Data.DataTable)values;

			// Only a valid table changes anything, and the first cell of its first row becomes the
			// selected value.
			if ( CRuntime.IsValidDataTable(valuesTable) )
			{
				SetCondition( filterCondition );
                this.cmbEqualTo.SelectedValue = valuesTable.Rows[0][0];
			}
		}

		public object SelectedValues
		{
			get
			{
				_selectedValues.Clear();
                _selectedValues.Rows.Add(new object[] { cmbEqualTo.SelectedValue });
				return _selectedValues;
			}
		}

		/// <summary>
		/// Unused by this filter: the getter returns null and the setter ignores assignments.
		/// </summary>
		public object[] Reserved
		{
			get
			{
				return null;
			}
			set
			{
			}
		}
		#endregion
	}
}
