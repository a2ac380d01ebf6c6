/*
 * Asks the user for one line or a block of text in a modal dialog and hands back what was typed.
 * The constructors and the instance ShowInput overloads fill in the prompt, caption and default
 * text. The static Show overloads build a dialog, show it, dispose it and return the text.
 * Overloads without a title fall back to "Input", and those without a prompt use a fixed default
 * prompt.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using COMPONENT.CONTROLS;
using RUNTIME.CONTROLS;

namespace RUNTIME
{
	/// <summary>
	/// Summary description for InputBox.
	/// </summary>
	public class InputBox : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Panel panelButtons;
		private COMPONENT.CONTROLS.EVRETIAButton btnOK;
		private COMPONENT.CONTROLS.EVRETIAButton btnCancel;
		private System.Windows.Forms.Panel panelInput;
		private RUNTIME.CONTROLS.EVRETIALabel lblDescription;
		private RUNTIME.CONTROLS.EVRETIATextbox txtInput;
		public string Message{
			set{
				this.lblDescription.Text = value;
			}
		}

		public string Title{
			set{
				this.Text = value;
			}
		}

		public string Value{
			set{
				this.txtInput.Text = value;
			}
			get{
				return this.txtInput.Text;
			}
		}

		/// <summary>
		/// Turning multiline on adds a vertical scrollbar and clears AcceptButton, so Enter inserts
		/// a newline instead of closing with OK. It also makes the form 100 pixels taller, and it
		/// does so again on each true assignment. Setting it to false undoes none of this.
		/// </summary>
		public bool Multiline{
			set{
				txtInput.Multiline = value;
				if(!value) return;
				txtInput.ScrollBars = ScrollBars.Vertical;
				this.AcceptButton = null;
				this.Height += 100;
			}
			get{
				return txtInput.Multiline;
			}
		}
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public InputBox()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		public InputBox(string Message):this(){
			this.lblDescription.Text = Message;
		}

		public InputBox(string Message, string Title):this(Message){
			this.Text = Title;
		}

		public InputBox(string Message, string Title, string DefaultValue):this(Message, Title){
			this.txtInput.Text = DefaultValue;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblDescription = new RUNTIME.CONTROLS.EVRETIALabel();
			this.panelButtons = new System.Windows.Forms.Panel();
			this.btnCancel = new COMPONENT.CONTROLS.EVRETIAButton();
			this.btnOK = new COMPONENT.CONTROLS.EVRETIAButton();
			this.panelInput = new System.Windows.Forms.Panel();
			this.txtInput = new RUNTIME.CONTROLS.EVRETIATextbox();
			this.panelButtons.SuspendLayout();
			this.panelInput.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblDescription
			// 
			this.lblDescription.AutoSize = false;
			this.lblDescription.BackColor = System.Drawing.SystemColors.Control;
			this.lblDescription.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblDescription.Font = new System.Drawing.Font("Tahoma", 8F);
			this.lblDescription.Location = new System.Drawing.Point(5, 5);
			this.lblDescription.Name = "lblDescription";
			this.lblDescription.Size = new System.Drawing.Size(371, 70);
			this.lblDescription.TabIndex = 0;
			this.lblDescription.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			// 
			// panelButtons
			// 
			this.panelButtons.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.panelButtons.Controls.Add(this.btnCancel);
			this.panelButtons.Controls.Add(this.btnOK);
			this.panelButtons.Location = new System.Drawing.Point(5, 95);
			this.panelButtons.Name = "panelButtons";
			this.panelButtons.Size = new System.Drawing.Size(371, 26);
			this.panelButtons.TabIndex = 1;
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Font = new System.Drawing.Font("Tahoma", 8F);
			this.btnCancel.Location = new System.Drawing.Point(296, 3);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(73, 23);
			this.btnCancel.TabIndex = 1;
			this.btnCancel.Text = "&Cancel";
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Font = new System.Drawing.Font("Tahoma", 8F);
			this.btnOK.Location = new System.Drawing.Point(216, 3);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(73, 23);
			this.btnOK.TabIndex = 0;
			this.btnOK.Text = "&OK";
			// 
			// panelInput
			// 
			this.panelInput.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)));
			this.panelInput.Controls.Add(this.txtInput);
			this.panelInput.Location = new System.Drawing.Point(5, 75);
			this.panelInput.Name = "panelInput";
			this.panelInput.Size = new System.Drawing.Size(371, 20);
			this.panelInput.TabIndex = 0;
			// 
			// txtInput
			// 
			this.txtInput.Dock = System.Windows.Forms.DockStyle.Fill;
			this.txtInput.Font = new System.Drawing.Font("Tahoma", 8F);
			this.txtInput.Location = new System.Drawing.Point(0, 0);
			this.txtInput.Name = "txtInput";
			this.txtInput.SelectionLine = 0;
			this.txtInput.Size = new System.Drawing.Size(371, 20);
			this.txtInput.TabIndex = 0;
			this.txtInput.Text = "";
			this.txtInput.Enter += new System.EventHandler(this.txtInput_Enter);
			// 
			// InputBox
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(381, 126);
			this.ControlBox = false;
			this.Controls.Add(this.panelButtons);
			this.Controls.Add(this.panelInput);
			this.Controls.Add(this.lblDescription);
			this.DockPadding.All = 5;
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.KeyPreview = true;
			this.Name = "InputBox";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Input";
			this.panelButtons.ResumeLayout(false);
			this.panelInput.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		/// <summary>
		/// Selects the whole text on focus so that typing replaces a default value; any exception
		/// is written to the console and ignored.
		/// </summary>
		private void txtInput_Enter(object sender, System.EventArgs e)
		{
			try{
				this.txtInput.SelectAll();
			}catch(Exception ex){
				Console.Write(ex);
			}
		}
		public DialogResult ShowInput(){
			return ShowInput("Please fill any value :");
		}
		public DialogResult ShowInput(string Message){
			return ShowInput(Message, "Input");
		}
		/// <summary>
		/// Concatenating onto an empty string turns a null default into an empty box and formats
		/// other objects with ToString.
		/// </summary>
		public DialogResult ShowInput(string Message, object DefaultValue){
			return ShowInput(Message, "Input", "" + DefaultValue);
		}
		public DialogResult ShowInput(string Message, string Title){
			return ShowInput(Message, Title, "");
		}
		/// <summary>
		/// Returns the dialog result rather than the text; read Value afterwards to get what was
		/// entered.
		/// </summary>
		public DialogResult ShowInput(string Message, string Title, string DefaultValue){
			this.lblDescription.Text = Message;
			this.Text = Title;
			this.txtInput.Text = DefaultValue;
			this.txtInput.Focus();
			return this.ShowDialog();
		}
		public static string Show(){
			return Show("Please fill any value :");
		}
		public static string Show(string Message){
			return Show(Message, "Input");
		}

		public static string Show(string Message, object DefaultValue){
			return Show(Message, "Input", "" + DefaultValue);
		}

		public static string Show(string Message, string Title){
			return Show(Message, Title, "");
		}
		
		/// <summary>
		/// Value is read inside the using block, before the form is disposed. Any result other than
		/// OK, including Cancel or Escape through CancelButton, yields null.
		/// </summary>
		public static string Show(string Message, string Title, string DefaultValue){
			using(InputBox giBox = new InputBox(Message, Title, DefaultValue)){
				if(giBox.ShowDialog()==DialogResult.OK){
					return giBox.Value;
				}
			}
			return null;
		}

		public static string Show(string Message, string Title, string DefaultValue, bool Multiline){
			using(InputBox giBox = new InputBox(Message, Title, DefaultValue)){
				// Multiline is applied before ShowDialog, so the extra height and the removed
				// AcceptButton are in place when the dialog appears.
				giBox.Multiline = Multiline;
				if(giBox.ShowDialog()==DialogResult.OK){
					return giBox.Value;
				}
			}
			return null;
		}

		public static string Show(string Message, string Title, bool Multiline){
			return Show(Message, Title, "", Multiline);
		}

		public static string Show(string Message, object DefaultValue, bool Multiline){
			return Show(Message, "Input", "" + DefaultValue, Multiline);
		}

		public static string Show(string Message, bool Multiline){
			return Show(Message, "Input", Multiline);
		}

		public static string Show(bool Multiline){
			return Show("Please fill any value :", Multiline);
		}
	}
}
