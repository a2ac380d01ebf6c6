/*
 * A dialog that edits the name and SQL text of a DataRow handed in through MasterQuery. The row
 * must be set before showing, since the setter fills the text boxes from its "name" and
 * "sql_query" columns. OK writes the edited values back into that same row, so the caller sees the
 * change in its own DataRow. Cancel closes without touching the row.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using RUNTIME;

namespace db2Text {
	/// <summary>
	/// Dialog untuk membuat atau mengubah query (nama dan SQL) pada baris MasterQuery.
	/// </summary>
	public class FQuery : RUNTIME.INHERITANCE.Form2 {
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txtName;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox txtQuery;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		private DataRow _masterQuery;

		public FQuery() {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		public DataRow MasterQuery {
			get { return _masterQuery; }
			set {
				_masterQuery = value;
				// Concatenating with "" turns a null or DBNull column value into empty text.
				this.txtName.Text = _masterQuery["name"] + "";
				this.txtQuery.Text = _masterQuery["sql_query"] + "";
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.label1 = new System.Windows.Forms.Label();
			this.txtName = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.txtQuery = new System.Windows.Forms.TextBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.panelForm.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelForm
			// 
			this.panelForm.Controls.Add(this.btnCancel);
			this.panelForm.Controls.Add(this.btnOK);
			this.panelForm.Controls.Add(this.txtQuery);
			this.panelForm.Controls.Add(this.label2);
			this.panelForm.Controls.Add(this.txtName);
			this.panelForm.Controls.Add(this.label1);
			this.panelForm.Name = "panelForm";
			this.panelForm.Size = new System.Drawing.Size(450, 300);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label1.Location = new System.Drawing.Point(10, 13);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(40, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "Name :";
			// 
			// txtName
			// 
			this.txtName.Location = new System.Drawing.Point(80, 10);
			this.txtName.MaxLength = 100;
			this.txtName.Name = "txtName";
			this.txtName.Size = new System.Drawing.Size(360, 20);
			this.txtName.TabIndex = 1;
			this.txtName.Text = "";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label2.Location = new System.Drawing.Point(10, 40);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(60, 16);
			this.label2.TabIndex = 2;
			this.label2.Text = "SQL Query :";
			// 
			// txtQuery
			// 
			this.txtQuery.AcceptsReturn = true;
			this.txtQuery.AcceptsTab = true;
			this.txtQuery.Font = new System.Drawing.Font("Courier New", 9F);
			this.txtQuery.Location = new System.Drawing.Point(10, 60);
			this.txtQuery.Multiline = true;
			this.txtQuery.Name = "txtQuery";
			this.txtQuery.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.txtQuery.Size = new System.Drawing.Size(430, 195);
			this.txtQuery.TabIndex = 3;
			this.txtQuery.Text = "";
			this.txtQuery.WordWrap = false;
			// 
			// btnOK
			// 
			this.btnOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnOK.Location = new System.Drawing.Point(274, 265);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(80, 25);
			this.btnOK.TabIndex = 4;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnCancel.Location = new System.Drawing.Point(360, 265);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(80, 25);
			this.btnCancel.TabIndex = 5;
			this.btnCancel.Text = "Cancel";
			// 
			// FQuery
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(450, 300);
			this.MinimizeBox = false;
			this.Name = "FQuery";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Query";
			this.panelForm.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void btnOK_Click(object sender, System.EventArgs e) {
			// Only the name is required; an empty SQL text is accepted. On a blank name the dialog
			// stays open with the focus on the name box.
			if (this.txtName.Text.Trim() == "") {
				CRuntime.MsgWarning("Please fill the query's name.");
				this.txtName.Focus();
				return;
			}

			_masterQuery["name"] = this.txtName.Text.Trim();
			_masterQuery["sql_query"] = this.txtQuery.Text;
			this.DialogResult = DialogResult.OK;
		}
	}
}
