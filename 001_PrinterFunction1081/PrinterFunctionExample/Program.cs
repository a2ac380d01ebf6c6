using System;
using System.Drawing.Printing;

namespace PrinterFunctionExample
{
	// Lists a printer's paper forms (GetPaperFormIDCollection), then each form's ID by its name (GetPaperFormID)
	// and the name again from that ID (GetPaperName).
	// Usage: PrinterFunctionExample.exe "printer name" [paper name]
	class Program
	{
		static int Main(string[] args)
		{
			if (args.Length < 1)
			{
				Console.WriteLine("Usage: PrinterFunctionExample \"printer name\" [paper name]");
				return 1;
			}
			string printer = args[0];

			PrinterSettings.PaperSizeCollection forms = PrinterFunction.PrinterFunction.GetPaperFormIDCollection(printer);
			if (forms == null)
			{
				Console.WriteLine("GetPaperFormIDCollection(\"{0}\"): null (printer not found)", printer);
				return 2;
			}
			Console.WriteLine("GetPaperFormIDCollection(\"{0}\"): {1} forms", printer, forms.Count);
			foreach (PaperSize form in forms)
			{
				int id = PrinterFunction.PrinterFunction.GetPaperFormID(printer, form.PaperName);
				Console.WriteLine("  {0} x {1}  {2}  GetPaperFormID: {3}  GetPaperName: {4}",
					form.Width, form.Height, form.PaperName, id, PrinterFunction.PrinterFunction.GetPaperName(printer, id));
			}
			if (args.Length > 1)
				Console.WriteLine("GetPaperFormID(\"{0}\", \"{1}\"): {2}", printer, args[1], PrinterFunction.PrinterFunction.GetPaperFormID(printer, args[1]));
			return 0;
		}
	}
}
