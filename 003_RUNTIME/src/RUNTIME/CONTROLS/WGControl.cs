using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using C1.Win.C1Input;

namespace RUNTIME.CONTROLS {
	#region EVRETIANumericTextbox

	/// <summary>
	/// Description for EVRETIANumericTextbox.
	/// </summary>
	public class EVRETIANumericTextbox : C1.Win.C1Input.C1NumericEdit {
		#region Constants
		/// <summary>
		/// Negative values appear in parentheses and zero as a plain 0. For example, -1234.25 shows
		/// as (1,234.25) under a comma-grouping culture, and as (1,234) with NUMERIC_INTEGER.
		/// </summary>
		private const string NUMERIC_DECIMAL = "#,###,###,###,##0.00;(#,###,###,###,##0.00);0;0";
		private const string NUMERIC_INTEGER = "#,###,###,###,##0;(#,###,###,###,##0);0;0";
		#endregion

		#region Fields
		private bool _allowDecimal = true;
		#endregion

		public EVRETIANumericTextbox() {
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.SuspendLayout();
			// 
			// EVRETIANumericTextbox
			// 
			this.Font = new System.Drawing.Font("Tahoma", 8F);
			this.Size = new System.Drawing.Size(192, 20);
			this.Value = 0;
			this.NullText = "0";
			this.VisibleButtons = DropDownControlButtonFlags.None;
			this.FormatType = FormatTypeEnum.CustomFormat;
			this.CustomFormat = NUMERIC_DECIMAL;
			this.TextAlign = HorizontalAlignment.Right;
			this.VerticalAlign = VerticalAlignEnum.Middle;
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.EVRETIANumericTextbox_KeyDown);
			this.ResumeLayout();
			this.Invalidate();
		}
		#endregion

		#region Hide Property
		public new System.Drawing.Size Size { get { return base.Size;	} set { base.Size = value;	} }
		public new Font Font {
			get { return base.Font; }
			set { base.Font = value; }
		}
		[DefaultValue(0)]
		public new object Value {
			get { return base.Value; }
			set { base.Value = value; }
		}
		[DefaultValue("0")]
		public new string NullText {
			get { return base.NullText; }
			set { base.NullText = value; }
		}
		[DefaultValue(DropDownControlButtonFlags.None)]
		public new DropDownControlButtonFlags VisibleButtons {
			get { return base.VisibleButtons; }
			set { base.VisibleButtons = value; }
		}
		[DefaultValue(FormatTypeEnum.CustomFormat)]
		public new FormatTypeEnum FormatType {
			get { return base.FormatType; }
			set { base.FormatType = value; }
		}
		/// <summary>
		/// The DefaultValue must equal the format set in InitializeComponent, or the designer will
		/// serialize it.
		/// </summary>
		[DefaultValue(NUMERIC_DECIMAL)]
		public new string CustomFormat {
			get { return base.CustomFormat; }
			set { base.CustomFormat = value; }
		}
		[DefaultValue(HorizontalAlignment.Right)]
		public new HorizontalAlignment TextAlign {
			get { return base.TextAlign; }
			set { base.TextAlign = value; }
		}
		[DefaultValue(VerticalAlignEnum.Middle)]
		public new VerticalAlignEnum VerticalAlign {
			get { return base.VerticalAlign; }
			set { base.VerticalAlign = value; }
		}
		#endregion

		#region Properties
		/// <summary>
		/// Mengatur format CustomFormat agar menggunakan atau tidak menggunakan desimal.
		/// </summary>
		[Category("Additional"), Description("Auto format Custom Format to remove or using decimal formats."), DefaultValue(true)] 
		public bool AllowDecimal {
			get { return _allowDecimal; }
			// Setting this overwrites CustomFormat and drops any custom format set earlier.
			// Setting CustomFormat directly afterwards does not update this flag.
			set {
				_allowDecimal = value;
				if(_allowDecimal) CustomFormat = NUMERIC_DECIMAL;
				else CustomFormat = NUMERIC_INTEGER;
			}
		}
		#endregion

		#region Events
		/// <summary>
		/// Return is consumed and turned into Tab so focus moves to the next control. Other keys
		/// pass through unchanged.
		/// </summary>
		private void EVRETIANumericTextbox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e) {
			EVRETIANumericTextbox textbox = sender as EVRETIANumericTextbox;
			if(textbox != null) {
				if(e.KeyCode != Keys.Return) return;
				e.Handled = true;
				SendKeys.Send("{Tab}");
			}
		}
		#endregion
	}

	#endregion

	#region EVRETIATextbox

	/// <summary>
	/// Description for EVRETIATextbox.
	/// </summary>
	[DefaultProperty("Text")]
	public partial class EVRETIATextbox : System.Windows.Forms.TextBox {
		public EVRETIATextbox() {
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			ApplyMultiline();
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		
		private void InitializeComponent() {
			this.SuspendLayout();
			this.SuspendLayout();
			// 
			// WG_Textbox
			// 

			this.Font = new System.Drawing.Font("Tahoma", 8F);
			this.Size = new System.Drawing.Size(192, 20);
			this.MaxLength = _maxLength;
			// 
			// WG_Textbox
			// 
			this.Enter += new System.EventHandler(this.EVRETIATextbox_Enter);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.WG_Textbox_KeyDown);
			this.Invalidate();
			this.ResumeLayout(true);
			this.ResumeLayout(true);
		}
		#endregion

		#region Events
		/// <summary>
		/// A selection made directly in Enter can be reset by the mouse click that gave focus, so
		/// it is deferred.
		/// </summary>
		private void EVRETIATextbox_Enter(object sender, System.EventArgs e) {
			// SelectAll sesudah Enter selesai, di thread UI
			this.BeginInvoke(new MethodInvoker(this.Highlight));
		}
		#endregion

		#region Hide Property
		/// <summary>
		/// Hide Property Size and ubah visibilitas nya.
		/// </summary>
		public new System.Drawing.Size Size { get { return base.Size;	} set { base.Size = value;	} }
		#endregion

		#region Additional Property
		/// <summary>
		/// Mengatur maksimum jumlah karakter yang bisa di-input pada textbox.
		/// </summary>
		[DefaultValue(0)]
		public new int MaxLength {
			get {return _maxLength;}
			// The getter returns the stored field, so changes made through base.MaxLength are not
			// reflected. 0 means no limit.
			set {
				_maxLength = value;
				base.MaxLength = _maxLength;
			}
		}
		public new Font Font {
			get { return base.Font; }
			set { base.Font = value; }
		}
		public new bool Multiline {
			get { return base.Multiline; }
			// Setting true adds a vertical scrollbar only when none is set; setting false does not
			// remove it.
			set {
				base.Multiline = value;
				_multiline = value;
				ApplyMultiline();
			}
		}

		/// <summary>
		/// With no selection and non-empty text, returns the whole caret line in multiline mode, or
		/// the whole text otherwise. Example: "ab\ncd" with the caret at 4 gives Lines[1] = "cd".
		/// </summary>
		public string SelectedOrCursorText {
			get {
				string s = this.SelectedText;
				int selstart = SelectionStart;
				int sellen = SelectionLength;

				if((sellen == 0) && ((Text.Length != 0))) {
					if(this.Multiline) {
						string temp = this.Text.Substring(0, selstart);
						string[] term = temp.Split('\n');
						s = this.Lines[(term.Length - 1)];
					}else {
						s = this.Text;
					}
				}
				return s;
			}
		}

		/// <summary>
		/// Mendapatkan selalu nomor line dari cursor aktif yang berada pada textbox.
		/// </summary>
		public int SelectionLine {
			// The line index is the number of '\n' before the caret; it is always 0 when Multiline
			// is off.
			get {
				int i = 0;
				int selstart = SelectionStart;
				if(this.Multiline) {
					string temp = this.Text.Substring(0, selstart);
					string[] term = temp.Split('\n');
					i = (term.Length - 1);
				}
				return i;

			}set {
				int line = value;
				//Jangan di eksekusi apabila TextBox belum di-Multiline.
				if(!this.Multiline) return;

				//Jika line yang di-check lebih besar dari jumlah line yang ada pada textbox, abaikan.
				if((line > -1) && (this.Created) && (line < this.Lines.Length)) {
					string[] lines = new string[(line + 1)];
					Array.Copy(this.Lines, lines, (line + 1));
					int idx = string.Join("\n", lines).Length + line;
					if(idx > -1) this.Select(idx, 0);
					this.ScrollToCaret();
				}
			}
		}
		#endregion

		#region Fields
		bool _multiline = false;
		int _maxLength = 0;
		#endregion

		/// <summary>
		/// Only fills in a scrollbar when none was chosen; an explicit ScrollBars value is never
		/// changed.
		/// </summary>
		private void ApplyMultiline() { if(_multiline && this.ScrollBars == ScrollBars.None) this.ScrollBars = ScrollBars.Vertical; }
		private void Highlight() { this.SelectAll(); }
	}

	#endregion

	#region EVRETIAPassword

	/// <summary>
	/// Description for EVRETIAPassword.
	/// </summary>
	[DefaultProperty("Text")]
	public class EVRETIAPassword:EVRETIATextbox {
		/// <summary>
		/// The base constructor runs first, so the font and size set here replace the ones from
		/// EVRETIATextbox. The Enter and KeyDown handlers the base attached stay attached.
		/// </summary>
		public EVRETIAPassword() {
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		
		private void InitializeComponent() {
			this.SuspendLayout();
			this.SuspendLayout();
			// 
			// EVRETIAPassword
			// 
			this.Font = new System.Drawing.Font("Symbol", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(2)));
			this.PasswordChar = '·';
			this.Size = new System.Drawing.Size(192, 20);
			this.Invalidate();
			this.ResumeLayout(true);
			this.ResumeLayout(true);
		}
		#endregion
		#region Hide Property
		/// <summary>
		/// Hide Property Size dan ubah visibilitas nya.
		/// </summary>
		[DefaultValue('w')]
		public new char PasswordChar {
			get { return base.PasswordChar;}
			set { base.PasswordChar = value; }
		}
		public new System.Drawing.Size Size { get { return base.Size;	} set { base.Size = value;	} }
		public new Font Font {
			get { return base.Font; }
			set { base.Font = value; }
		}
		#endregion
	}

	#endregion
}
