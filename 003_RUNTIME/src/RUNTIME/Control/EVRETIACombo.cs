/*
 * A ComboBox preset to a 95×23 size and 8-point Tahoma font, whose KeyDown handler turns Enter
 * into a Tab so that pressing Enter moves focus to the next control in tab order.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace COMPONENT.CONTROLS
{
  [DefaultProperty("Text")]
  public class EVRETIACombo : ComboBox
    {
  
        public EVRETIACombo()
        {
         InitializeComponent();

        }

        public System.Drawing.Size Size { 
   get { return base.Size;  }
    set 
      {base.Size = value; } }

      public System.Drawing.Font Font
        {
            get { return base.Font; }
            set 
                {
                        base.Font = value;
                }
        }

      private void InitializeComponent()
        {
            this.SuspendLayout();
            this.SuspendLayout();

            this.Size = new System.Drawing.Size(95, 23);
            this.Font = new System.Drawing.Font("Tahoma", 8F);
            this.Invalidate();

            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.WG_Combo_KeyDown);

            this.ResumeLayout(true);
            this.ResumeLayout(true);        
        }

      private void WG_Combo_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            ComboBox cmb = sender as ComboBox;
            if (cmb != null && e.Handled == false)
            {
                Keys k = e.KeyCode;
                switch (k)
                {
                    
                    // Marking the key handled first stops the combo's own Enter processing, and
                    // SendKeys then sends a Tab keystroke to the active window, which moves focus
                    // on.
                    case Keys.Enter: e.Handled = true; SendKeys.Send("{Tab}"); break;
                    
                };  

            }

        }
    }



    

}
