/*
 * A Label preset to 8-point Tahoma, AutoSize on and middle-left alignment. The DefaultValue
 * attributes on AutoSize and TextAlign match those presets, so the designer serializes those
 * properties only when they are changed.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace RUNTIME.CONTROLS
{
    [DefaultPropertyAttribute("Text")]
    public class EVRETIALabel : Label
    {
        public EVRETIALabel()
            : base()
        {
            InitializeComponent();
        }

        public System.Drawing.Font Font
        {
            get { return base.Font; }
            set { base.Font = value; }
        }

        [DefaultValue(true)]
        public bool AutoSize
        {
            get { return base.AutoSize; }
            set { base.AutoSize = value; }
        }

        [DefaultValue(ContentAlignment.MiddleLeft)]
        public ContentAlignment TextAlign
        {
            get { return base.TextAlign; }
            set { base.TextAlign = value; }
        }


        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.SuspendLayout();

            //Font
            this.Font = new System.Drawing.Font("Tahoma", 8F);
            this.AutoSize = true;
            this.TextAlign = ContentAlignment.MiddleLeft;
            this.Invalidate();
            this.ResumeLayout(true);
            this.ResumeLayout(true);        
        }

       
       

    }

}
