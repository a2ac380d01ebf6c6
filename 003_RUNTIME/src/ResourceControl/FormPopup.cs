/*
 * Shows a borderless popup just below a control or a screen rectangle. It moves the popup sideways
 * to keep it in the working area and above the anchor when there is no room below. It closes
 * itself when it loses activation unless AutoClose is false.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace RUNTIME.INHERITANCE
{
	/// <summary>
	/// Summary description for FormPopup.
	/// </summary>
	public class FormPopup : System.Windows.Forms.Form
	{

		/// <summary>
		/// Setting this to false keeps the popup open after it loses activation.
		/// </summary>
		[DefaultValue(true)]
		public bool AutoClose
		{
			get {return _autoClose;}
			set {_autoClose = value;}
		}

		private System.ComponentModel.Container components = null;
		private bool _autoClose = true;

		public FormPopup()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			// 
			// FormPopup
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(292, 189);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.KeyPreview = true;
			this.Name = "FormPopup";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Deactivate += new System.EventHandler(this.FormPopup_Deactivate);
		}
		#endregion

		public void showPopup(Control bindingControl)
		{
			// The client area is converted to screen coordinates because a top-level form's
			// Location is in screen space.
			Rectangle rectangle = bindingControl.RectangleToScreen(bindingControl.ClientRectangle);

			Point posisi = new Point(rectangle.X, rectangle.Y + bindingControl.Height);
			Location = getLocationToWorkingArea(posisi, rectangle);
			Show();
		}

		public void showPopup(Rectangle rectangle)
		{
			Point posisi = new Point(rectangle.X, rectangle.Y + rectangle.Height);
			Location = getLocationToWorkingArea(posisi, rectangle);
			Show();
		}

		/// <summary>
		/// Example: a 300-pixel-wide popup at X=1100 with the working area's right edge at 1280
		/// moves to X=980. With the bottom edge at 1000, a 200-pixel-high popup and an anchor at
		/// Y=850 with height 20, Y starts at 870 and flips to 870-200-20=650, which ends exactly at
		/// the anchor's top. The top edge is not checked.
		/// </summary>
		private Point getLocationToWorkingArea(Point location, Rectangle rectangle)
		{
			//adjust horizontal
			if(location.X < SystemInformation.WorkingArea.Left)
				location.X = SystemInformation.WorkingArea.Left;
			else if(location.X + this.Width > SystemInformation.WorkingArea.Right)
				location.X = SystemInformation.WorkingArea.Right - this.Width;

			//adjust vertical
			if(location.Y + this.Height > SystemInformation.WorkingArea.Bottom)
				location.Y = location.Y - Height - rectangle.Height;

			return location;
		}

		private void FormPopup_Deactivate(object sender, System.EventArgs e)
		{
			if(AutoClose)
				Close();
		}
	}
}
