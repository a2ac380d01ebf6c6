/*
 * Opens CReport on a two-row Sales table and checks its grid, its caption label and that it is
 * visible. A second test checks that a missing report file produces a message naming the file and
 * leaves the window hidden.
 */
using System.Data;
using System.IO;
using System.Windows.Forms;
using RUNTIME.REPORT;
using Xunit;

namespace Tests {
	// R15: CReport.ShowReport loads the report file, gives it the data and shows the window.
	public class ReportTests {
		static DataTable Sales() {
			DataTable table = new DataTable("Sales");
			table.Columns.Add("Id", typeof(int));
			table.Columns.Add("Name", typeof(string));
			table.Rows.Add(1, "Alpha");
			table.Rows.Add(2, "Beta");
			return table;
		}

		/// <summary>
		/// Depth-first search of the control tree: each child is tested before its own children,
		/// and the first control of type T wins; null when none is found.
		/// </summary>
		internal static T Find<T>(Control parent) where T : Control {
			foreach (Control c in parent.Controls) {
				T found = c as T ?? Find<T>(c);
				if (found != null) return found;
			}
			return null;
		}

		[Fact]
		public void ShowReportShowsTheRowsOfItsTable() {
			string file = Path.Combine(Path.GetTempPath(), "ReportTestsSales.rpt");
			// The report file is left empty. The assertions use only its path, whose name without
			// the extension becomes the label text.
			File.WriteAllText(file, "");
			try {
				using (CReport report = new CReport()) {
					report.ShowReport(file, Sales(), false, false);
					// Pumps pending window messages so the shown window has settled before Visible
					// and the grid are read.
					Application.DoEvents();
					Assert.True(report.Visible);
					DataGridView grid = Find<DataGridView>(report);
					Assert.Equal(2, grid.ColumnCount);
					Assert.Equal("Name", grid.Columns[1].HeaderText);
					Assert.Equal(2, grid.Rows.Count);
					Assert.Equal("Beta", grid.Rows[1].Cells[1].Value);
					Assert.Equal("ReportTestsSales", Find<Label>(report).Text);
					report.Close();
				}
			}
			finally { File.Delete(file); }
		}

		[Fact]
		public void MissingReportFileIsReported() {
			string message = null;
			using (CReport report = new CReport()) {
				// The message captured while ShowReport runs must name the missing file.
				message = Dialogs.Message(() => report.ShowReport("ReportTestsNoSuchReport.rpt", Sales(), false, false));
				Assert.False(report.Visible);
			}
			Assert.NotNull(message);
			Assert.Contains("ReportTestsNoSuchReport.rpt", message);
		}
	}
}
