/*
 * A GroupBox preset to the System flat style and 8-point Tahoma; the DefaultValue on FlatStyle
 * matches that preset, so the designer does not write it out.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace COMPONENT.CONTROLS
{
    public class EVRETIAFrame : GroupBox
    {

        public EVRETIAFrame()
            : base()
        {
            InitializeComponent();
        }

        [DefaultValue(FlatStyle.System)]
        public FlatStyle FlatStyle
        {
            get { return base.FlatStyle; }
            set { base.FlatStyle = value; }
        }

        public System.Drawing.Font Font
        {
            get { return base.Font; }
            set { base.Font = value; }
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.SuspendLayout();

            this.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.Font = new System.Drawing.Font("Tahoma", 8F);

            this.Invalidate();
            this.ResumeLayout(true);
            this.ResumeLayout(true);        
        }

    }

}
