/*
 * Checks paper-form lookups for one printer against an INI-style file. Each test instance writes a
 * fresh temp file and Dispose clears the variable and deletes the file. In the file, a section
 * headed by a printer's name lists that printer's forms as width and height pairs.
 */
using System;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using Xunit;
using PF = PrinterFunction.PrinterFunction;

namespace Tests {
	// P1-P3 through the print-spooler stand-in (stubs/winspool), fed a settings file named by WINSPOOL_PRINTERS.
	public class PrinterFunctionTests : IDisposable {
		const string Printer = "Office Laser";
		readonly string settings = Path.GetTempFileName();

		public PrinterFunctionTests() {
			// Tabloid sits only under [Other], so the named printer has three forms, in the order
			// Letter, A4, Envelope #10; the line starting with ';' is a comment.
			File.WriteAllText(settings, "; test printers\n[Other]\nTabloid = 279400, 431800\n[" + Printer + "]\nLetter = 215900, 279400\nA4 = 210000, 297000\nEnvelope #10 = 104775, 241300\n");
			Environment.SetEnvironmentVariable("WINSPOOL_PRINTERS", settings);
		}

		public void Dispose() {
			Environment.SetEnvironmentVariable("WINSPOOL_PRINTERS", null);
			File.Delete(settings);
		}

		[Fact]
		public void FormCollectionHoldsEachFormWithItsSize() {
			PrinterSettings.PaperSizeCollection forms = PF.GetPaperFormIDCollection(Printer);
			// Letter's 215900 x 279400 (215.9 x 279.4 mm, so 8.5 x 11 in) must read back as 850 x
			// 1100.
			Assert.Equal(3, forms.Count);
			// PaperSize holds hundredths of an inch.
			Assert.Equal(new[] { "Letter:850x1100", "A4:827x1169", "Envelope #10:412x950" },
				new[] { forms[0], forms[1], forms[2] }.Select(f => f.PaperName + ":" + f.Width + "x" + f.Height));
		}

		[Fact]
		public void FormIDIsThePlaceOfTheNamedForm() {
			// IDs count from 1 in file order, so the third form in the section gives 3.
			Assert.Equal(3, PF.GetPaperFormID(Printer, "Envelope #10"));
		}

		[Fact]
		public void PaperNameComesFromFormID() {
			Assert.Equal("A4", PF.GetPaperName(Printer, 2));
		}

		[Fact]
		public void UnknownPaperGivesMinusOneAndUnknownIDGivesUnknownPaperSize() {
			// Forms listed under another printer's section are not found for this one.
			Assert.Equal(-1, PF.GetPaperFormID(Printer, "Tabloid"));
			// Name matching is case-sensitive: 'letter' does not match 'Letter'.
			Assert.Equal(-1, PF.GetPaperFormID(Printer, "letter"));
			// ID 4 lies past the three forms.
			Assert.Equal("Unknown Paper Size", PF.GetPaperName(Printer, 4));
		}

		[Fact]
		public void UnknownPrinterGivesNullZeroAndUnknownPaperSize() {
			Assert.Null(PF.GetPaperFormIDCollection("No Such Printer"));
			// For an unknown printer the ID is 0, unlike the -1 returned for an unknown paper on a
			// known printer.
			Assert.Equal(0, PF.GetPaperFormID("No Such Printer", "Letter"));
			Assert.Equal("Unknown Paper Size", PF.GetPaperName("No Such Printer", 1));
		}
	}
}
