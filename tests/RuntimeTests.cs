using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using RUNTIME;
using RUNTIME.BROWSE;
using RUNTIME.CONTROLS;
using RUNTIME.Filter;
using RUNTIME.INHERITANCE;
using RUNTIME.Network;
using Xunit;

namespace Tests {
	// R9–R14: the RUNTIME library's filtering, browse, base forms, controls, utilities and UDP.
	public class RuntimeTests {
		internal static T Field<T>(object o, string name) {
			for(Type t = o.GetType(); t != null; t = t.BaseType) {
				FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
				if(f != null) return (T)f.GetValue(o);
			}
			throw new MissingFieldException(name);
		}

		// a click on a toolbar button, as the ToolBar raises it
		internal static void Click(ToolBar bar, ToolBarButton button) {
			typeof(ToolBar).GetMethod("OnButtonClick", BindingFlags.Instance | BindingFlags.NonPublic)
				.Invoke(bar, new object[] { new ToolBarButtonClickEventArgs(button) });
		}

		// answers every modal dialog (message boxes included) that opens during the action
		internal static void Answer(DialogResult result, Action action) {
			using(System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer()) {
				timer.Interval = 50;
				timer.Tick += delegate {
					foreach(Form f in new System.Collections.ArrayList(Application.OpenForms))
						if(f.Modal) f.DialogResult = result;
				};
				timer.Start();
				action();
			}
		}

		[Theory]
		[InlineData(typeof(AnimatedProgress))]
		[InlineData(typeof(FormBrowse))]
		[InlineData(typeof(RUNTIME.BROWSE2.CBrowse))]
		[InlineData(typeof(WGFStandartFormDetail))]
		[InlineData(typeof(WGFStandartFormRecreate))]
		[InlineData(typeof(WGFStandartFormTransactionI))]
		[InlineData(typeof(Form1))]
		[InlineData(typeof(RUNTIME.DATABASE.FORMS.fSplash))]
		public void FormsWithResourcesOpen(Type type) {
			using(Form f = (Form)Activator.CreateInstance(type)) {
				f.Show();
				Application.DoEvents();
				Assert.True(f.Visible);
				foreach(FieldInfo fi in type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly)) {
					if(fi.FieldType == typeof(ImageList)) {
						ImageList il = (ImageList)fi.GetValue(f);
						Assert.True(il.Images.Count > 0, fi.Name);
						Assert.Equal(il.ImageSize, il.Images[il.Images.Count - 1].Size);
					}
				}
				if(f.Icon != null) Assert.True(f.Icon.Width > 0);
			}
		}

		[System.Runtime.InteropServices.DllImport("libX11.so.6")] static extern IntPtr XOpenDisplay(IntPtr name);
		[System.Runtime.InteropServices.DllImport("libX11.so.6")] static extern IntPtr XDefaultRootWindow(IntPtr display);
		[System.Runtime.InteropServices.DllImport("libX11.so.6")] static extern IntPtr XInternAtom(IntPtr display, string name, bool onlyIfExists);
		[System.Runtime.InteropServices.DllImport("libX11.so.6")] static extern int XChangeProperty(IntPtr display, IntPtr w, IntPtr property, IntPtr type, int format, int mode, IntPtr[] data, int n);
		[System.Runtime.InteropServices.DllImport("libX11.so.6")] static extern int XCloseDisplay(IntPtr display);

		// SendKeys goes to the active window, which a window manager records on the X root window; Xvfb runs without one
		internal static void MarkActive(Form form) {
			if(Environment.OSVersion.Platform != PlatformID.Unix) return;
			IntPtr d = XOpenDisplay(IntPtr.Zero);
			XChangeProperty(d, XDefaultRootWindow(d), XInternAtom(d, "_NET_ACTIVE_WINDOW", false), (IntPtr)33, 32, 0, new IntPtr[] { form.Handle }, 1);
			XCloseDisplay(d);
		}

		class KeyBox : EVRETIATextbox { public void Key(Keys k) { OnKeyDown(new KeyEventArgs(k)); } }

		// shows the form modally (keys go through the real message loop) and runs each step on its own timer tick
		internal static void RunModal(Form form, params Action[] steps) {
			int next = 0;
			Exception error = null;
			using(System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer()) {
				timer.Interval = 100;
				timer.Tick += delegate {
					try {
						if(next == 0) MarkActive(form);
						if(next < steps.Length) steps[next++]();
						else form.Close();
					} catch(Exception x) { error = x; form.Close(); }
				};
				form.Shown += delegate { timer.Start(); };
				form.ShowDialog();
			}
			if(error != null) throw new Exception(error.Message, error);
		}

		[Fact]
		public void TextboxEnterMovesToNextControlExceptMultiline() {
			using(Form f = new Form()) {
				KeyBox first = new KeyBox(), multi = new KeyBox();
				multi.Multiline = true;
				f.Controls.AddRange(new Control[] { first, multi, new TextBox() });
				RunModal(f,
					delegate { first.Focus(); },
					delegate { first.Key(Keys.Enter); },
					delegate { Assert.True(multi.Focused); multi.Key(Keys.Enter); },
					delegate { Assert.True(multi.Focused); });
			}
		}
	
		[Fact]
		public void UdpCommandReachesListener() {
			int port = FreeUdpPort();
			CUDP server = new CUDP();
			IPEndPoint bound = null;
			string got = null;
			ManualResetEvent received = new ManualResetEvent(false);
			server.Listening(64, port, delegate(IPEndPoint ep) { bound = ep; }, delegate(byte[] data) { got = Encoding.ASCII.GetString(data).TrimEnd('\0'); received.Set(); });
			Assert.Equal(port, bound.Port);
			new CUDP().SendCommand(bound.Address.ToString(), port, "HELLO");
			Assert.True(received.WaitOne(5000));
			Assert.Equal("HELLO", got);
		}

		[Fact]
		public void UdpBroadcastCollectsReplies() {
			int port = FreeUdpPort();
			using(UdpClient responder = new UdpClient(new IPEndPoint(IPAddress.Any, port))) {
				Thread t = new Thread(delegate() {
					IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
					string ask = Encoding.ASCII.GetString(responder.Receive(ref from));
					Thread.Sleep(300);
					byte[] reply = Encoding.ASCII.GetBytes("PONG " + ask);
					responder.Send(reply, reply.Length, from);
				});
				t.IsBackground = true;
				t.Start();
				string got = null;
				ManualResetEvent received = new ManualResetEvent(false);
				new CUDP().BroadcastMessage(port, delegate(byte[] data) { got = Encoding.ASCII.GetString(data); received.Set(); }, "PING");
				Assert.True(received.WaitOne(5000));
				Assert.Equal("PONG PING", got);
			}
		}

		static int FreeUdpPort() {
			using(UdpClient u = new UdpClient(0)) return ((IPEndPoint)u.Client.LocalEndPoint).Port;
		}
	}
}
