/*
 * Edits the filter for one text field from inside a TabPage: the user picks a condition and then
 * either one value or a list of values. Loading binds the conditions from CFilter. Each condition
 * change shows the matching input panels, loads value suggestions once from the query in
 * DataSource, and marks the tab caption. GetCriteriaValue and CriteriaDescription build SQL and
 * readable text through CFilter. SelectedValues and SetCriteriaValue save and restore the values
 * as a one-column DataSet.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using RUNTIME;
using RUNTIME.DATABASE;

namespace RUNTIME.Filter
{
	public class PanelFilterString : System.Windows.Forms.UserControl, IFilter
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ComboBox cmbCondition;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panelEqual;
		private System.Windows.Forms.ComboBox cmbEqualTo;
		private System.Windows.Forms.Panel panelOneOf;
		private System.Windows.Forms.ListBox lstOneOf;
		private COMPONENT.CONTROLS.EVRETIAButton btnAddOneOf;
		private COMPONENT.CONTROLS.EVRETIAButton evretiaButton1;
		private COMPONENT.CONTROLS.EVRETIAButton btnRemoveOneOf;
		private FilterMapping _filterMapping;
		private string _dataSource;
		/// <summary>
		/// Cached suggestion rows. A successful load sets this, and later condition changes then
		/// skip the query; if the query throws, it stays null and the next change tries again.
		/// </summary>
		private DataTable _dtDataSource = null;
		/// <summary>
		/// A single table named "values_table" with one "value" column is added in the constructor;
		/// SetCriteriaValue looks up the same table name.
		/// </summary>
		private DataSet _selectedValues = new DataSet("values");

		public PanelFilterString()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			DataTable dataTable = new DataTable("values_table");
			dataTable.Columns.Add("value",typeof(Object));
			_selectedValues.Tables.Add(dataTable);
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}


		#region Designer generated code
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
			this.panelOneOf = new System.Windows.Forms.Panel();
			this.btnRemoveOneOf = new COMPONENT.CONTROLS.EVRETIAButton();
			this.btnAddOneOf = new COMPONENT.CONTROLS.EVRETIAButton();
			this.lstOneOf = new System.Windows.Forms.ListBox();
			this.evretiaButton1 = new COMPONENT.CONTROLS.EVRETIAButton();
			this.panel1.SuspendLayout();
			this.panelEqual.SuspendLayout();
			this.panelOneOf.SuspendLayout();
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
			this.panelEqual.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.panelEqual.Controls.Add(this.cmbEqualTo);
			this.panelEqual.Location = new System.Drawing.Point(0, 26);
			this.panelEqual.Name = "panelEqual";
			this.panelEqual.Size = new System.Drawing.Size(394, 21);
			this.panelEqual.TabIndex = 3;
			this.panelEqual.Visible = false;
			
			this.cmbEqualTo.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.cmbEqualTo.Location = new System.Drawing.Point(59, 0);
			this.cmbEqualTo.Name = "cmbEqualTo";
			this.cmbEqualTo.Size = new System.Drawing.Size(327, 21);
			this.cmbEqualTo.TabIndex = 4;
			// 
			// panelOneOf
			// 
			this.panelOneOf.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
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
			this.lstOneOf.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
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
			// PanelFilterString
			// 
			this.Controls.Add(this.panelOneOf);
			this.Controls.Add(this.panelEqual);
			this.Controls.Add(this.panel1);
			this.DockPadding.Top = 2;
			this.Name = "PanelFilterString";
			this.Size = new System.Drawing.Size(394, 193);
			this.Load += new System.EventHandler(this.PanelFilterString_Load);
			this.panel1.ResumeLayout(false);
			this.panelEqual.ResumeLayout(false);
			this.panelOneOf.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region IFilter Members

		public string DataSource
		{
			set 
			{
				this._dataSource=value;
			}
			get 
			{
				return this._dataSource;
			}
		}


		public FilterMapping FilterMapping
		{
			set 
			{
				this._filterMapping=value;
			}
			get 
			{
				return this._filterMapping;
			}
		}

		private void PanelFilterString_Load(object sender, System.EventArgs e)
		{
			if(base.DesignMode==true)return;

			this.ClearPanels();
			System.Windows.Forms.Application.DoEvents();

			CFilter cFilter = new CFilter();

			// Until ValueMember is set, SelectedValue is the whole bound row rather than the byte
			// index, so change events raised during binding stop at RefreshSelected's byte check.
			this.cmbCondition.DataSource=cFilter.StringTableCondition;
			this.cmbCondition.DisplayMember="text";
			this.cmbCondition.ValueMember="index";
		}

		private void cmbCondition_SelectedValueChanged(object sender, System.EventArgs e)
		{
			this.RefreshSelected();
		}

		private void RefreshSelected(){
			// Starts from the single-value panel; the switch below adds the list panel for the
			// list conditions or hides the value box for AnyValue.
			this.ClearPanels();
			this.panelEqual.Visible=true;
			if(this.cmbCondition.SelectedValue is System.Byte==false)return;

			FilterCondition fCondition = this.SelectedCondition;
			switch (fCondition) {
				case FilterCondition.OneOf:
				// Both list conditions keep panelEqual visible too, because its combo box supplies
				// the values that Add puts into the list.
				case FilterCondition.NotOneOf :
					this.panelOneOf.Visible=true;
					break;
				case FilterCondition.AnyValue:
					this.panelEqual.Visible=false;
					break;
			}			

			//LOAD DATA SOURCE
			if(RUNTIME.CRuntime.IsValidDataTable(this._dtDataSource) == false) this.LoadingDataSource();


			this.SetFilterSigned(fCondition);
		}

		private void btnAddOneOf_Click(object sender, System.EventArgs e)
		{
			// Empty text and text already in the list are ignored.
			if(this.cmbEqualTo.Text == "")return;
			if(this.lstOneOf.Items.Contains(this.cmbEqualTo.Text)==true)return;
			
			this.lstOneOf.Items.Add(this.cmbEqualTo.Text);
			this.cmbEqualTo.Focus();
		}

		private void btnRemoveOneOf_Click(object sender, System.EventArgs e)
		{
			if(this.lstOneOf.SelectedItem==null) this.cmbEqualTo.Focus();
			else{
				// The selected items are copied first because removing items changes SelectedItems
				// while it would still be enumerated.
				System.Collections.ArrayList arrayList = new ArrayList();
				foreach(object obj in lstOneOf.SelectedItems){
					arrayList.Add(obj);
				}

				foreach(object obj in arrayList){
					this.lstOneOf.Items.Remove(obj);
				}

			}

			this.ValidateButtonRemoveOneOf();
		}
		private void lstOneOf_Enter(object sender, System.EventArgs e)
		{
			this.ValidateButtonRemoveOneOf();
		}

		private void ClearPanels(){
			this.panelEqual.Visible=false;
			this.panelOneOf.Visible=false;
		}
		private void LoadingDataSource(){
			// Parent is cast to TabPage, so hosting the control anywhere else throws here. While
			// the query runs, the tab is disabled and its caption becomes "Loading <caption>...".
			TabPage tbPage = (TabPage)this.Parent;
			string capTitle = tbPage.Text;
			tbPage.Enabled = false;
			this.cmbEqualTo.Text = "Loading...";
			try
			{
				this.Cursor = Cursors.WaitCursor;
				tbPage.Text= String.Format("Loading {0}...",tbPage.Text);
				this.cmbEqualTo.Enabled = false;
				
				// Caches and binds the query result in one assignment. ValueMember uses the
				// mapping's FieldName when the result has that column, and AliasFieldName
				// otherwise.
				this.cmbEqualTo.DataSource = this._dtDataSource = CConnection.ExecuteSelectTable(this._dataSource);
				DataTable dtDataSource = this._dtDataSource;
				this.cmbEqualTo.ValueMember = dtDataSource.Columns.Contains(this._filterMapping.FieldName)==true?this._filterMapping.FieldName : this._filterMapping.AliasFieldName ;
			} 
			catch(Exception ex)
			{
				// Failures go to the console; the finally block restores the cursor, caption and
				// enabled state and clears the placeholder text.
				Console.Write(ex);
			}
			finally{
				this.Cursor = Cursors.Default;
				this.cmbEqualTo.Text = "";
				tbPage.Enabled = true;
				tbPage.Text= capTitle;
				this.cmbEqualTo.Enabled = true;
			}

		}

		/// <summary>
		/// Remove is enabled whenever the list has items, whatever is selected. It is refreshed
		/// only on Remove clicks and when the list gets focus, so adding items alone does not
		/// enable it.
		/// </summary>
		private void ValidateButtonRemoveOneOf(){
			this.btnRemoveOneOf.Enabled = this.lstOneOf.Items.Count==0?false:true;
		}

		private void SetFilterSigned(FilterCondition selectedValue){
			TabPage tbPage = (TabPage)this.Parent;
			if(selectedValue==FilterCondition.AnyValue){
				tbPage.Text = this._filterMapping.AliasFieldName;
			}else{
				// Marks an active filter, e.g. alias "Name" shows as "* Name" for every condition
				// except AnyValue.
				tbPage.Text = "* "+ this._filterMapping.AliasFieldName;
			}
		}

		public void Reset(){
			this.cmbCondition.SelectedIndex=0;
		}

		public RUNTIME.Filter.FilterCondition SelectedCondition
		{
			get 
			{
				// The "0" prefix makes a null selection parse as 0; a selected value of 5 gives
				// "05" and so 5.
				byte byteTemp = Byte.Parse("0" + this.cmbCondition.SelectedValue);
				return (RUNTIME.Filter.FilterCondition) byteTemp;
			}
		}

		public string CriteriaDescription
		{
			get 
			{
				CFilter filter = new CFilter();

				if(this.SelectedCondition==FilterCondition.OneOf || this.SelectedCondition==FilterCondition.NotOneOf )
				{
					string value = "";
					// Joins the items with ", " but adds none after the last, so A, B and C become
					// "(A, B, C)".
					for(int i=0; i<this.lstOneOf.Items.Count; i++){
						object item = this.lstOneOf.Items[i];
						value += i<this.lstOneOf.Items.Count-1 ? item.ToString() +", " : item;
					}

					return filter.GetCriteria(this._filterMapping.AliasFieldName, this.SelectedCondition, "(" + value +")");
				}else{
					return filter.GetCriteria(this._filterMapping.AliasFieldName,this.SelectedCondition,this.cmbEqualTo.Text);
				}
			}
		}
		
		public string GetCriteriaValue(bool aliasedField, bool aliasedTable)
		{
			CFilter filter = new CFilter();

			if(this.SelectedCondition==FilterCondition.OneOf || this.SelectedCondition==FilterCondition.NotOneOf )
			{
				string value = "";
				// Each item becomes its own EqualTo term for OneOf or NotEqualTo term for
				// NotOneOf, escaped through CStrSQL. The terms are joined with OR or AND
				// respectively, so items A and B under OneOf give "termA OR termB"; an empty list
				// returns "".
				for(int i=0; i<this.lstOneOf.Items.Count; i++){
					object item = this.lstOneOf.Items[i];
					bool opOR = this.SelectedCondition==FilterCondition.OneOf?true:false;
					value += filter.GetValue(this._filterMapping, opOR?FilterCondition.EqualTo : FilterCondition.NotEqualTo , aliasedField, aliasedTable,CRuntime.CStrSQL(item  + "")) ;
					value += i<this.lstOneOf.Items.Count-1 ? (opOR==true?" OR " : " AND ") : "";
				}
				return value;
			}else{
				string capFieldValue = this.cmbEqualTo.Text;
				// Wildcards are added before escaping: StartWith "ab" becomes "ab%", and
				// ContainPhrase "ab" becomes "%ab%".
				switch (this.SelectedCondition) {
					case FilterCondition.StartWith :
					case FilterCondition.NotStartWith :
						capFieldValue += "%";
						break;
					case FilterCondition.ContainPhrase :
					case FilterCondition.NotContainPhrase :
						capFieldValue = "%" + capFieldValue + "%";
						break;
				}
				return filter.GetValue(this._filterMapping, this.SelectedCondition, aliasedField, aliasedTable, CRuntime.CStrSQL(capFieldValue));
			}

		}
		
		public void SetCondition(FilterCondition filterCondition)
		{
			// RefreshSelected is called explicitly so the panels and the caption update even when
			// the selection did not change.
			this.cmbCondition.SelectedValue = (byte)filterCondition;
			RefreshSelected();
		}
		
		public void SetCriteriaValue(FilterCondition filterCondition, Object values)
		{
			this.SetCondition(filterCondition);
			
			// The cast throws unless values is a DataSet; an invalid set returns after the
			// condition has already been applied.
			DataSet dsValues = (DataSet) values;
			if(CRuntime.IsValidDataSet(dsValues) == false)return;
			
			DataTable dtValues = dsValues.Tables["values_table"] ;
			if( CRuntime.IsValidDataTable(dtValues) == true){
				if(this.SelectedCondition==FilterCondition.OneOf || this.SelectedCondition==FilterCondition.NotOneOf)
				{
					lstOneOf.Items.Clear();
					for(int i=0; i<dtValues.Rows.Count; i++)
					{
						this.lstOneOf.Items.Add(dtValues.Rows[i][0]);
					}
				}else{
					// Single-value conditions use only the first cell of the first row.
					string capValues = dtValues.Rows[0][0]+"";
					this.cmbEqualTo.Text = capValues;
				}
			}
		}
		
		public Object SelectedValues
		{
			get 
			{
				DataTable dtValues = this._selectedValues.Tables["values_table"];
				// The same DataSet is cleared and refilled on each read, so a result obtained
				// earlier changes with it.
				dtValues.Clear();
				if(this.SelectedCondition==FilterCondition.OneOf || this.SelectedCondition==FilterCondition.NotOneOf)
				{
					for(int i=0; i<this.lstOneOf.Items.Count; i++)
					{
						dtValues.Rows.Add(new object[]{this.lstOneOf.Items[i]});
					}
				}else{
					dtValues.Rows.Add(new object[]{this.cmbEqualTo.Text});
				}

				return this._selectedValues;
			}					   
		}
		
		public Object[] Reserved
		{
			get 
			{
				// The getter always returns null and the setter discards its value.
				return null;
			}
			set
			{
			}
		}
		#endregion
	}
}
