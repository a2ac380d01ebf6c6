/*
 * Entry point that does nothing, since Main has an empty body.
 */
using System;
using System.Windows.Forms;

namespace RUNTIME.INHERITANCE
{
	public class MAIN
	{
		public MAIN()
		{
		}

		/// <summary>
		/// STAThread runs the main thread in a single-threaded apartment, as Windows Forms
		/// requires.
		/// </summary>
		[STAThreadAttribute()]
		static void Main() {

			
		}
	}
}
