// Stand-in for Microsoft.VisualBasic.Strings (Visual Basic runtime): only Space, which PrinterFunction calls.
using System;

namespace Microsoft.VisualBasic
{
	public static class Strings
	{
		// A string of Number spaces.
		public static string Space(int Number)
		{
			if (Number < 0)
				throw new ArgumentException("Argument 'Number' must be greater or equal to zero.", "Number");
			return new string(' ', Number);
		}
	}
}
