/*
 * A Button that defaults to system flat style, a 95×23 size and an 8pt Tahoma font. FlatStyle,
 * Size and Font are redeclared only to forward to the base class; the DefaultValue attribute tells
 * the designer that System is the default FlatStyle.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.ComponentModel;

namespace COMPONENT.CONTROLS
{
    [DefaultProperty("Text")]
    public class EVRETIAButton : System.Windows.Forms.Button
    {
        public EVRETIAButton()
        {
            InitializeComponent();
        }

        [DefaultValue(FlatStyle.System)]
        public new System.Windows.Forms.FlatStyle FlatStyle
        {
            get { return base.FlatStyle; }
            set { base.FlatStyle = value; }
        }

        public new System.Drawing.Size Size
        {
            get { return base.Size; }
            set { base.Size = value; }
        }

        public new System.Drawing.Font Font
        {
            get { return base.Font; }
            set { base.Font = value; }
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.SuspendLayout();

            this.FlatStyle = FlatStyle.System;
            this.Size = new Size(95,23);
            this.Font = new Font("Tahoma",8);

            this.Invalidate();
            this.ResumeLayout(true);
            this.ResumeLayout(true);
        }
    }
}
