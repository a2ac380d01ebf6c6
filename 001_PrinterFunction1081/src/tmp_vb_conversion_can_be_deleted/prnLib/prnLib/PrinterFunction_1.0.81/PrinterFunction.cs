using System;
using System.Drawing.Printing;
using System.Runtime.InteropServices;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace PrinterFunction
{
	public class PrinterFunction
	{

		[DllImport("winspool.drv", EntryPoint = "OpenPrinterA", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
		public static extern bool OpenPrinter([MarshalAs(UnmanagedType.VBByRefStr)] ref string pPrinterName, ref IntPtr phPrinter, IntPtr pDefault);

		[DllImport("winspool.drv", EntryPoint = "ClosePrinter", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
		public static extern bool ClosePrinter(IntPtr hPrinter);

		[DllImport("winspool.drv", EntryPoint = "EnumFormsA", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
		public static extern bool EnumForms(IntPtr hPrinter, int Level, ref int pForm, int cbBuf, ref int pcbNeeded, ref int pcReturned);

		[DllImport("kernel32.dll", EntryPoint = "lstrcpyA", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
		public static extern int StrCpy([MarshalAs(UnmanagedType.VBByRefStr)] ref string lpString1, int lpString2);

		[DllImport("kernel32.dll", EntryPoint = "lstrlenA", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
		public static extern int StrLen(int lpString);

		public static PrinterSettings.PaperSizeCollection GetPaperFormIDCollection(string PrinterName)
		{
			PaperSize[] Forms = default;
			int[] Buffer = default;
			int pcbNeeded = default;
			IntPtr hPrinter = default;
			int pcReturned = 0;
			int i = default;
			string PaperNameString;
			IntPtr hDevMode;

			IntPtr argpDefault = new IntPtr(0);
			hDevMode = argpDefault;

			if (OpenPrinter(ref PrinterName, ref hPrinter, hDevMode))
			{
				Buffer = new int[2];
				EnumForms(hPrinter, 1, ref Buffer[0], 0, ref pcbNeeded, ref pcReturned);
				Buffer = new int[pcbNeeded + 1];
				EnumForms(hPrinter, 1, ref Buffer[0], pcbNeeded, ref pcbNeeded, ref pcReturned);

				Forms = new System.Drawing.Printing.PaperSize[pcReturned - 1 + 1];
				for (i = 0; i <= pcReturned - 1; i++)
				{
					Forms[i] = new System.Drawing.Printing.PaperSize("", 0, 0);
					Forms[i].PaperName = Strings.Space(StrLen(Buffer[8 * i + 1]));
					PaperNameString = Forms[i].PaperName;
					StrCpy(ref PaperNameString, Buffer[8 * i + 1]); // Copy the first one to the string
					Forms[i].PaperName = PaperNameString;

					Forms[i].Width = (int)(Math.Round(PrinterUnitConvert.Convert(Buffer[8 * i + 2] / 10.0d, PrinterUnit.HundredthsOfAMillimeter, PrinterUnit.Display)));
					Forms[i].Height = (int)(Math.Round(PrinterUnitConvert.Convert(Buffer[8 * i + 3] / 10.0d, PrinterUnit.HundredthsOfAMillimeter, PrinterUnit.Display)));
				}

				ClosePrinter(hPrinter);
				return new PrinterSettings.PaperSizeCollection(Forms);
			}

			return null;
		}

		public static int GetPaperFormID(string PrinterName, string PaperName)
		{
			int[] Buffer = default;
			int pcbNeeded = default;
			IntPtr hPrinter = default;
			int pcReturned = 0;
			int i = default;
			PaperSize Forms;
			string PaperNameString;

			IntPtr argpDefault = new IntPtr(0);
			IntPtr hDevMode = argpDefault;

			if (OpenPrinter(ref PrinterName, ref hPrinter, hDevMode))
			{
				Buffer = new int[2];
				EnumForms(hPrinter, 1, ref Buffer[0], 0, ref pcbNeeded, ref pcReturned);
				Buffer = new int[pcbNeeded + 1];
				EnumForms(hPrinter, 1, ref Buffer[0], pcbNeeded, ref pcbNeeded, ref pcReturned);

				for (i = 0; i <= pcReturned - 1; i++)
				{
					Forms = new System.Drawing.Printing.PaperSize("", 0, 0);
					Forms.PaperName = Strings.Space(StrLen(Buffer[8 * i + 1]));
					PaperNameString = Forms.PaperName;
					StrCpy(ref PaperNameString, Buffer[8 * i + 1]); // Copy the first one to the string
					Forms.PaperName = PaperNameString;

					if (Operators.CompareString(Forms.PaperName, PaperName, false) == 0)
					{
						ClosePrinter(hPrinter);
						return i + 1;
					}
				}

				ClosePrinter(hPrinter);
				return -1;
			}

			return 0;
		}

		public static string GetPaperName(string PrinterName, int FormID)
		{
			int[] Buffer = default;
			int pcbNeeded = default;
			IntPtr hPrinter = default;
			int pcReturned = 0;
			int i = default;
			PaperSize Forms;
			string PaperNameString;

			IntPtr argpDefault = new IntPtr(0);
			IntPtr hDevMode = argpDefault;

			if (OpenPrinter(ref PrinterName, ref hPrinter, hDevMode))
			{
				Buffer = new int[2];
				EnumForms(hPrinter, 1, ref Buffer[0], 0, ref pcbNeeded, ref pcReturned);
				Buffer = new int[pcbNeeded + 1];
				EnumForms(hPrinter, 1, ref Buffer[0], pcbNeeded, ref pcbNeeded, ref pcReturned);

				for (i = 0; i <= pcReturned - 1; i++)
				{
					Forms = new System.Drawing.Printing.PaperSize("", 0, 0);
					Forms.PaperName = Strings.Space(StrLen(Buffer[8 * i + 1]));
					PaperNameString = Forms.PaperName;
					StrCpy(ref PaperNameString, Buffer[8 * i + 1]); // Copy the first one to the string
					Forms.PaperName = PaperNameString;
					Forms.Width = (int)(Math.Round(PrinterUnitConvert.Convert(Buffer[8 * i + 2] / 10.0d, PrinterUnit.HundredthsOfAMillimeter, PrinterUnit.Display)));
					Forms.Height = (int)(Math.Round(PrinterUnitConvert.Convert(Buffer[8 * i + 3] / 10.0d, PrinterUnit.HundredthsOfAMillimeter, PrinterUnit.Display)));

					if (i + 1 == FormID)
					{
						ClosePrinter(hPrinter);
						return Forms.PaperName;
					}
				}

				ClosePrinter(hPrinter);
			}

			return "Unknown Paper Size";
		}
	}
}
