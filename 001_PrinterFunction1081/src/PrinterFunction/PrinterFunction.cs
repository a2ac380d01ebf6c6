/*
 * Reads the paper forms a named Windows printer defines by asking the spooler's EnumForms for
 * level-1 form records, using a first call to size a buffer and a second to fill it. Form reads
 * one record out of that unmanaged buffer by index, and each public method walks the records in
 * spooler order, copying each ANSI name into a managed string. The methods list every form with
 * its size, map a name to its 1-based position, or map a position back to a name. Each call opens
 * and closes its own printer handle.
 */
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
		public static extern bool EnumForms(IntPtr hPrinter, int Level, IntPtr pForm, int cbBuf, ref int pcbNeeded, ref int pcReturned);

		[DllImport("kernel32.dll", EntryPoint = "lstrcpyA", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
		public static extern int StrCpy([MarshalAs(UnmanagedType.VBByRefStr)] ref string lpString1, IntPtr lpString2);

		[DllImport("kernel32.dll", EntryPoint = "lstrlenA", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
		public static extern int StrLen(IntPtr lpString);

		// FORM_INFO_1 as EnumForms writes it; pName takes the process's pointer size
		[StructLayout(LayoutKind.Sequential)]
		public struct FORM_INFO_1
		{
			public int Flags;
			public IntPtr pName;
			public int Width, Height, Left, Top, Right, Bottom;
		}

		/// <summary>
		/// Reads record i from the packed array EnumForms wrote. The stride is the marshalled
		/// struct size: 32 bytes in a 32-bit process, and 40 in a 64-bit one, where pName is padded
		/// to 8-byte alignment. i must be below the count EnumForms returned.
		/// </summary>
		private static FORM_INFO_1 Form(IntPtr Buffer, int i)
		{
			return (FORM_INFO_1)Marshal.PtrToStructure(IntPtr.Add(Buffer, i * Marshal.SizeOf(typeof(FORM_INFO_1))), typeof(FORM_INFO_1));
		}

		/// <summary>
		/// Returns null if the printer cannot be opened; otherwise the collection has one PaperSize
		/// per form, in spooler order.
		/// </summary>
		public static PrinterSettings.PaperSizeCollection GetPaperFormIDCollection(string PrinterName)
		{
			PaperSize[] Forms = default;
			IntPtr Buffer = default;
			int pcbNeeded = default;
			IntPtr hPrinter = default;
			int pcReturned = 0;
			int i = default;
			string PaperNameString;
			IntPtr hDevMode = IntPtr.Zero;

			if (OpenPrinter(ref PrinterName, ref hPrinter, hDevMode))
			{
				// With no buffer, this call only reports the byte count needed in pcbNeeded; the
				// next call fills a buffer of that size and sets pcReturned.
				EnumForms(hPrinter, 1, IntPtr.Zero, 0, ref pcbNeeded, ref pcReturned);
				Buffer = Marshal.AllocHGlobal(pcbNeeded);
				EnumForms(hPrinter, 1, Buffer, pcbNeeded, ref pcbNeeded, ref pcReturned);

				Forms = new PaperSize[pcReturned];
				for (i = 0; i <= pcReturned - 1; i++)
				{
					FORM_INFO_1 Info = Form(Buffer, i);
					Forms[i] = new PaperSize("", 0, 0);
					// The string is pre-sized to the name's length so lstrcpyA can copy the ANSI
					// text into it in place.
					PaperNameString = Strings.Space(StrLen(Info.pName));
					StrCpy(ref PaperNameString, Info.pName); // Copy the first one to the string
					Forms[i].PaperName = PaperNameString;

					// FORM_INFO_1 sizes are in thousandths of a millimetre, so dividing by 10
					// gives hundredths before converting to hundredths of an inch. For example, an
					// A4 width of 210000 becomes 21000, then 826.77, which rounds to 827.
					Forms[i].Width = (int)Math.Round(PrinterUnitConvert.Convert(Info.Width / 10.0d, PrinterUnit.HundredthsOfAMillimeter, PrinterUnit.Display));
					Forms[i].Height = (int)Math.Round(PrinterUnitConvert.Convert(Info.Height / 10.0d, PrinterUnit.HundredthsOfAMillimeter, PrinterUnit.Display));
				}

				ClosePrinter(hPrinter);
				Marshal.FreeHGlobal(Buffer);
				return new PrinterSettings.PaperSizeCollection(Forms);
			}

			return null;
		}

		/// <summary>
		/// Returns the 1-based position of the first form whose name matches, -1 if none matches,
		/// or 0 if the printer cannot be opened.
		/// </summary>
		public static int GetPaperFormID(string PrinterName, string PaperName)
		{
			IntPtr Buffer = default;
			int pcbNeeded = default;
			IntPtr hPrinter = default;
			int pcReturned = 0;
			int i = default;
			PaperSize Paper;
			string PaperNameString;
			IntPtr hDevMode = IntPtr.Zero;

			if (OpenPrinter(ref PrinterName, ref hPrinter, hDevMode))
			{
				EnumForms(hPrinter, 1, IntPtr.Zero, 0, ref pcbNeeded, ref pcReturned);
				Buffer = Marshal.AllocHGlobal(pcbNeeded);
				EnumForms(hPrinter, 1, Buffer, pcbNeeded, ref pcbNeeded, ref pcReturned);

				for (i = 0; i <= pcReturned - 1; i++)
				{
					FORM_INFO_1 Info = Form(Buffer, i);
					Paper = new PaperSize("", 0, 0);
					PaperNameString = Strings.Space(StrLen(Info.pName));
					StrCpy(ref PaperNameString, Info.pName); // Copy the first one to the string
					Paper.PaperName = PaperNameString;

					// Passing false makes this a case-sensitive binary comparison, which returns 0
					// when the strings are equal.
					if (Operators.CompareString(Paper.PaperName, PaperName, false) == 0)
					{
						ClosePrinter(hPrinter);
						Marshal.FreeHGlobal(Buffer);
						return i + 1;
					}
				}

				ClosePrinter(hPrinter);
				Marshal.FreeHGlobal(Buffer);
				return -1;
			}

			return 0;
		}

		public static string GetPaperName(string PrinterName, int FormID)
		{
			IntPtr Buffer = default;
			int pcbNeeded = default;
			IntPtr hPrinter = default;
			int pcReturned = 0;
			int i = default;
			PaperSize Paper;
			string PaperNameString;
			IntPtr hDevMode = IntPtr.Zero;

			if (OpenPrinter(ref PrinterName, ref hPrinter, hDevMode))
			{
				EnumForms(hPrinter, 1, IntPtr.Zero, 0, ref pcbNeeded, ref pcReturned);
				Buffer = Marshal.AllocHGlobal(pcbNeeded);
				EnumForms(hPrinter, 1, Buffer, pcbNeeded, ref pcbNeeded, ref pcReturned);

				for (i = 0; i <= pcReturned - 1; i++)
				{
					FORM_INFO_1 Info = Form(Buffer, i);
					Paper = new PaperSize("", 0, 0);
					PaperNameString = Strings.Space(StrLen(Info.pName));
					StrCpy(ref PaperNameString, Info.pName); // Copy the first one to the string
					Paper.PaperName = PaperNameString;
					Paper.Width = (int)Math.Round(PrinterUnitConvert.Convert(Info.Width / 10.0d, PrinterUnit.HundredthsOfAMillimeter, PrinterUnit.Display));
					Paper.Height = (int)Math.Round(PrinterUnitConvert.Convert(Info.Height / 10.0d, PrinterUnit.HundredthsOfAMillimeter, PrinterUnit.Display));

					// IDs are 1-based, so FormID 1 selects the first record. Zero, negative or
					// too-large IDs match nothing and fall through to "Unknown Paper Size", which
					// is also returned when the printer cannot be opened.
					if (i + 1 == FormID)
					{
						ClosePrinter(hPrinter);
						Marshal.FreeHGlobal(Buffer);
						return Paper.PaperName;
					}
				}

				ClosePrinter(hPrinter);
				Marshal.FreeHGlobal(Buffer);
			}

			return "Unknown Paper Size";
		}
	}
}
