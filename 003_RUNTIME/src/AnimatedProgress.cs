/*
 * Shows a small fixed dialog, centred on screen, whose only content is a status label that fills
 * the client area and starts as "Loading ...". Callers change the text through Message while doing
 * long work on the UI thread.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using RUNTIME.CONTROLS;

namespace RUNTIME
{
	public class AnimatedProgress : System.Windows.Forms.Form
	{
		private RUNTIME.CONTROLS.EVRETIALabel lblMessage;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public AnimatedProgress()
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AnimatedProgress));
			this.lblMessage = new RUNTIME.CONTROLS.EVRETIALabel();
			this.SuspendLayout();
			// 
			// lblMessage
			// 
			this.lblMessage.AutoSize = false;
			this.lblMessage.BackColor = System.Drawing.SystemColors.Control;
			this.lblMessage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblMessage.Font = new System.Drawing.Font("Tahoma", 8F);
			this.lblMessage.Location = new System.Drawing.Point(5, 5);
			this.lblMessage.Name = "lblMessage";
			this.lblMessage.Size = new System.Drawing.Size(303, 37);
			this.lblMessage.TabIndex = 1;
			this.lblMessage.Text = "Loading ...";
			this.lblMessage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// AnimatedProgress
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(313, 47);
			this.ControlBox = false;
			this.Controls.Add(this.lblMessage);
			this.DockPadding.All = 5;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AnimatedProgress";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.ResumeLayout(false);
		}
		#endregion

		public string Message{
			set{
				this.lblMessage.Text = value;
				// Pumps pending window messages so the new text paints at once even though the
				// caller is blocking the UI thread; other queued events can also run here.
				System.Windows.Forms.Application.DoEvents();
			}
			get{
				return this.lblMessage.Text;
			}
		}

	}
}
