/*
 * Provides a base form with a designer-visible AllowResize switch and Escape-to-close handling. It
 * also supplies a shared tooltip component for derived forms.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace RUNTIME.INHERITANCE
{
	public class WGFStandartFormII : System.Windows.Forms.Form
	{
		#region Properties

		[
		DefaultValue(true),
		Description("Mengijinkan Resize dan Maximize."),
		Category("Additional")
		]
		public bool AllowResize
		{
			get{return _allowResize;}
			set
			{
				_allowResize = value;
				// Resizing and maximizing are tied together: false hides the maximize box and
				// fixes the border to FixedSingle.
				this.MaximizeBox = _allowResize;
				if (_allowResize)
					this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
				else
					this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
				this.Invalidate();
			}
		}
		private bool _allowResize = true;

		#endregion

		#region Fields
		protected System.Windows.Forms.ToolTip toolTipForm;

		private System.ComponentModel.IContainer components = null;
		#endregion

		#region Constructor
		public WGFStandartFormII()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}
		#endregion

		#region Dispose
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
		#endregion

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.toolTipForm = new System.Windows.Forms.ToolTip(this.components);
			this.toolTipForm.ShowAlways = true;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.ClientSize = new System.Drawing.Size(788, 483);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.KeyPreview = true;
			this.Name = "WGFStandartForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "FormTitle";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.WGFStandartForm_KeyDown);
		}
		#endregion

		#region Private Method

		/// <summary>
		/// KeyPreview is set in InitializeComponent, so this runs before child controls see the
		/// key; Escape closes the form whichever control has focus.
		/// </summary>
		private void WGFStandartForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			switch(e.KeyCode)
			{
				case Keys.Escape:
					e.Handled = true;
					this.Close();
					break;
			}		
		}
		#endregion
	}
}
