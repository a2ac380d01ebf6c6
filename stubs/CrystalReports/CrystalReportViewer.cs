// Stand-in for the Crystal Reports Windows Forms viewer (CrystalDecisions.Windows.Forms.CrystalReportViewer):
// shows the report's name and its data's rows and columns as a plain table.
using System.Drawing;
using System.Windows.Forms;
using CrystalDecisions.CrystalReports.Engine;

namespace CrystalDecisions.Windows.Forms
{
	public class CrystalReportViewer : UserControl
	{
		private Label lblReportName = new Label();
		private DataGridView grdData = new DataGridView();
		private object reportSource;

		public CrystalReportViewer()
		{
			lblReportName.Dock = DockStyle.Top;
			lblReportName.Height = 28;
			lblReportName.TextAlign = ContentAlignment.MiddleLeft;
			lblReportName.Font = new Font(lblReportName.Font.FontFamily, 12, FontStyle.Bold);
			grdData.Dock = DockStyle.Fill;
			grdData.ReadOnly = true;
			grdData.AllowUserToAddRows = false;
			grdData.AllowUserToDeleteRows = false;
			Controls.Add(grdData);
			Controls.Add(lblReportName);
		}

		public object ReportSource
		{
			get { return reportSource; }
			set
			{
				reportSource = value;
				ReportDocument report = value as ReportDocument;
				lblReportName.Text = report == null ? "" : report.Name;
				grdData.DataSource = report == null ? null : report.data;
			}
		}
	}
}
