using System;
using System.Reflection;
using System.Windows.Forms;

namespace Tests {
	// Message boxes and private fields of the forms under test (Mono's MessageBoxForm keeps its text in msgbox_text).
	static class Dialogs {
		/// <summary>
		/// Only fields declared on the object's own type are found. A base-class private field
		/// gives null, and GetValue then throws.
		/// </summary>
		public static object Field(object o, string name) {
			return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
		}

		public static string Click(Form f, string button, DialogResult answer = DialogResult.OK) {
			return Message(() => ((Button)Field(f, button)).PerformClick(), answer);
		}

		// Runs act, answers each message box CRuntime shows (Mono's MessageBoxForm) and returns the last message, or null.
		public static string Message(Action act, DialogResult answer = DialogResult.OK) {
			string text = null;
			// This is a Windows Forms timer, so it ticks on the UI thread inside the message box's
			// modal loop while act is blocked.
			Timer t = new Timer();
			t.Interval = 50;
			t.Tick += delegate {
				foreach (Form box in Application.OpenForms)
					if (box.GetType().Name == "MessageBoxForm" && box.Visible) {
						text = (string)Field(box, "msgbox_text");
						// Setting DialogResult closes the modal box. Only one box is answered per
						// tick.
						box.DialogResult = answer;
						break;
					}
			};
			t.Start();
			// The timer stops even if act throws, so no later box gets answered by it.
			try { act(); } finally { t.Stop(); t.Dispose(); }
			return text;
		}
	}
}
