/*
 * In a single-line textbox Enter is consumed and sent on as a Tab keystroke, moving focus to the
 * next control; multiline boxes keep Enter.
 */
using System.Windows.Forms;

namespace RUNTIME.CONTROLS {
	public partial class EVRETIATextbox {
		#region Events
		private void WG_Textbox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e) {
			EVRETIATextbox textbox = sender as EVRETIATextbox;
			if(textbox != null && !textbox.Multiline) {
				if(e.KeyCode != Keys.Return) return;
				e.Handled = true;
				SendKeys.Send("{Tab}");
			}
		}
		#endregion
	}
}
