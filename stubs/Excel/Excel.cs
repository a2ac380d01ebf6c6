// Stand-in for the Microsoft Excel automation library (Excel.Application and its workbooks):
// only the members db2Text.FMain calls. The cells are handed on to NPOI, which writes a real .xls (BIFF8) workbook.
using System;
using System.IO;

using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace Excel {
	public class Application {
		private Workbooks _workbooks = new Workbooks();

		public Workbooks Workbooks {
			get { return _workbooks; }
		}

		// Excel ends here; the stand-in runs no Excel process, so there is nothing left to end.
		public void Quit() {
		}
	}

	public class ApplicationClass : Application {
	}

	public class Workbooks {
		public Workbook Add(object template) {
			return new Workbook();
		}
	}

	public class Workbook {
		private HSSFWorkbook _book = new HSSFWorkbook();
		private Sheets _worksheets;

		public Workbook() {
			_worksheets = new Sheets(_book);
		}

		public Sheets Worksheets {
			get { return _worksheets; }
		}

		public void Close(object saveChanges, object fileName, object routeWorkbook) {
			if (saveChanges is bool && (bool)saveChanges) {
				using (FileStream fs = new FileStream(fileName + "", FileMode.Create, FileAccess.Write)) {
					_book.Write(fs);
				}
			}
			_book.Close();
		}
	}

	public class Sheets {
		private HSSFWorkbook _book;

		internal Sheets(HSSFWorkbook book) {
			_book = book;
		}

		// Count lembar baru; yang terakhir dikembalikan (seperti Excel: lembar baru menjadi lembar aktif).
		public object Add(object before, object after, object count, object type) {
			// before, after and type are ignored: new sheets always go last.
			int n = (count is int ? (int)count : 1);
			Worksheet sheet = null;
			for (int i = 0; i < n; i++) {
				sheet = new Worksheet(_book.CreateSheet("Sheet" + (_book.NumberOfSheets + 1)));
			}
			return sheet;
		}
	}

	public class Worksheet {
		private ISheet _sheet;

		internal Worksheet(ISheet sheet) {
			_sheet = sheet;
		}

		public Range Cells {
			get { return new Range(_sheet); }
		}

		public Range Columns {
			get { return new Range(_sheet); }
		}
	}

	public class Range {
		private ISheet _sheet;

		internal Range(ISheet sheet) {
			_sheet = sheet;
		}

		// Baris dan kolom mulai dari 1, seperti di Excel.
		public object this[object rowIndex, object columnIndex] {
			set {
				int r = Convert.ToInt32(rowIndex) - 1;
				IRow row = _sheet.GetRow(r) ?? _sheet.CreateRow(r);
				// Every value is written as text, unlike Excel, which keeps numbers as numbers.
				row.CreateCell(Convert.ToInt32(columnIndex) - 1).SetCellValue(value + "");
			}
		}

		public object AutoFit() {
			int lastColumn = 0;
			for (int r = _sheet.FirstRowNum; r <= _sheet.LastRowNum; r++) {
				IRow row = _sheet.GetRow(r);
				if (row != null && row.LastCellNum > lastColumn) { lastColumn = row.LastCellNum; }
			}
			for (int c = 0; c < lastColumn; c++) {
				_sheet.AutoSizeColumn(c);
			}
			return true;
		}
	}
}
