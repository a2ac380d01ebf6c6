/*
 * A caption bar that fills its client area with a horizontal SteelBlue-to-WhiteSmoke gradient and
 * writes Caption in bold Tahoma at LeftMargin pixels from the left, centred vertically. Drawing
 * goes through CreateGraphics in DrawGradient, which then calls DrawText. It is triggered on Load,
 * Paint and Resize and whenever Caption or LeftMargin is set.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace RUNTIME.CONTROLS
{
    [DefaultProperty("Caption")]
    public class EVRETIALabelGradient : System.Windows.Forms.UserControl
    {
        private string _text = "";
        private int _leftMargin = 10;

        [Category("Additional")]
        public string Caption
        {
            get { return _text; }
            // Setting redraws at once rather than invalidating.
            set{ _text = value; DrawGradient(); }
        }

        [Category("Additional")]
        [DefaultValue(10)]
        public int LeftMargin
        {
            get { return _leftMargin; }
            set { _leftMargin = value; DrawGradient(); }
        }

        [DefaultValue(false)]
        public bool TabStop
        {
            get { return base.TabStop; }
            set { base.TabStop = value; }
        }

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public EVRETIALabelGradient()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

   
        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.Font = new System.Drawing.Font("Tahoma", 8.25f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.ForeColor = System.Drawing.Color.White;
            this.Name = "EVRETIALabelGradient";


            this.TabStop = false;
            this.Size = new System.Drawing.Size(150, 31);
            this.Resize += new System.EventHandler(this.EVRETIALabelGradient_Resize);
            this.Load += new System.EventHandler(this.EVRETIALabelGradient_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.EVRETIALabelGradient_Paint);
        }
        #endregion


        private void DrawGradient()
        {
            try
            {
                // Draws on a fresh Graphics instead of the Paint event's one, filling the whole
                // client rectangle each time; drawing errors go to the console.
                using (Graphics g = this.CreateGraphics())
                using (Brush brush = new LinearGradientBrush(this.ClientRectangle, Color.SteelBlue, Color.WhiteSmoke, LinearGradientMode.Horizontal))
                {
                    g.FillRectangle(brush, this.ClientRectangle);
                    // Text is drawn after the fill so it sits on top of the gradient.
                    DrawText();
                }
            }
            catch (Exception exc)
            {
                Console.Write(exc);
            }
        }

        private void DrawText()
        {
            try
            {
                // The White-to-White gradient brush paints solid white, so ForeColor does not
                // affect the text colour.
                using (Graphics g = this.CreateGraphics())
                using (Brush b = new LinearGradientBrush(this.ClientRectangle, Color.White, Color.White, LinearGradientMode.Horizontal))
                using (System.Drawing.StringFormat f = new StringFormat())
                {
                    Size textSize = g.MeasureString(_text, Font).ToSize();

                    // Locate
                    System.Drawing.Rectangle r = ClientRectangle;
                    // X is LeftMargin, and Y centres the measured text height with integer
                    // division; for example, height 31 and text height 14 give (31-14)/2 = 8.
                    r.Location = new Point(_leftMargin, (r.Height - textSize.Height) / 2);

                    // Draw string to screen.
                    g.DrawString(_text, this.Font, b, r, f);
                }
            }
            catch (Exception exc)
            {
                Console.Write(exc);
            }
        }

        private void EVRETIALabelGradient_Load(object sender, EventArgs e)
        {
            this.DrawGradient();
        }

        private void EVRETIALabelGradient_Paint(object sender, PaintEventArgs e)
        {
            // Paint redraws through DrawGradient as well, so the output matches what Load and
            // Resize produce.
            this.DrawGradient();
        }

        private void EVRETIALabelGradient_Resize(object sender, EventArgs e)
        {
            this.DrawGradient();
        }
    }
}
