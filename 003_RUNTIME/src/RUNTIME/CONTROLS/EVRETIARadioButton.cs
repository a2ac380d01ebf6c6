using System.ComponentModel;
using System.Windows.Forms;

namespace RUNTIME.CONTROLS {
	/// <summary>
	/// Summary description for EVRETIARadioButton.
	/// </summary>
	public class EVRETIARadioButton : System.Windows.Forms.RadioButton {
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// InitializeComponent sets FlatStyle to System, which matches the DefaultValue declared on
		/// FlatStyle below.
		/// </summary>
		public EVRETIARadioButton() {
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if(disposing) {
				if(components != null) components.Dispose();				
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			this.FlatStyle = System.Windows.Forms.FlatStyle.System;

		}
		#endregion
		#region Hide Property
		/// <summary>
		/// Hide Property FlatStyle dan ubah visibilitasnya.
		/// </summary>
		[DefaultValue(FlatStyle.System)]
		public new FlatStyle FlatStyle {
			// Redeclared only to carry DefaultValue(System), so the designer does not serialize
			// the value the constructor already sets. Keep the attribute and InitializeComponent
			// in step.
			get { return base.FlatStyle;}
			set { base.FlatStyle = value; }
		}
		#endregion
	}
}
