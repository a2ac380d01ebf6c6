// Stand-in for the Crystal Reports engine (CrystalDecisions.CrystalReports.Engine.ReportDocument):
// a report is the .rpt file it was loaded from and the data given to it; the file's layout is not read.
using System;
using System.Data;
using System.IO;

namespace CrystalDecisions.CrystalReports.Engine
{
	public class ReportDocument
	{
		private string fileName = "";
		internal DataTable data;

		public string FileName
		{
			get { return fileName; }
		}

		internal string Name
		{
			get { return Path.GetFileNameWithoutExtension(fileName); }
		}

		public void Load(string filename)
		{
			// Unlike Crystal Reports, this only checks the file exists.
			if (!File.Exists(filename))
				throw new LoadSaveReportException("Load report failed: report file not found.\n" + filename);
			fileName = Path.GetFullPath(filename);
		}

		public void SetDataSource(DataTable dataTable)
		{
			data = dataTable;
		}

		// releases the report: its file and data
		public void Close()
		{
			fileName = "";
			data = null;
		}
	}

	public class LoadSaveReportException : Exception
	{
		public LoadSaveReportException(string message) : base(message)
		{
		}
	}
}
