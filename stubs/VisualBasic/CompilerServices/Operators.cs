// Stand-in for Microsoft.VisualBasic.CompilerServices.Operators (Visual Basic runtime): only CompareString,
// the string comparison behind VB's = and <> on strings, which PrinterFunction calls.
using System;
using System.Globalization;

namespace Microsoft.VisualBasic.CompilerServices
{
	public sealed class Operators
	{
		private Operators()
		{
		}

		// -1, 0 or 1. Nothing counts as the empty string; TextCompare compares by the current culture ignoring case,
		// width and kana type (Option Compare Text), otherwise by character codes (Option Compare Binary).
		public static int CompareString(string Left, string Right, bool TextCompare)
		{
			if (Left == null) Left = "";
			if (Right == null) Right = "";
			int result;
			if (TextCompare)
				result = CultureInfo.CurrentCulture.CompareInfo.Compare(Left, Right, CompareOptions.IgnoreCase | CompareOptions.IgnoreWidth | CompareOptions.IgnoreKanaType);
			else
				result = string.CompareOrdinal(Left, Right);
			return Math.Sign(result);
		}
	}
}
