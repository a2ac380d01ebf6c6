/*
 * Form hosting a Crystal Reports viewer that fills the whole window. ShowReport loads a report
 * file, binds a DataTable as its data and shows the form modally or modelessly, reporting any
 * failure through CRuntime.MsgError. OnClosed closes the loaded ReportDocument.
 */
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Windows.Forms;

namespace RUNTIME.REPORT
{
	/// <summary>
	/// Jendela laporan: menampilkan file report (.rpt) dengan data dari DataTable.
	/// </summary>
	public class CReport : System.Windows.Forms.Form
	{
		private CrystalDecisions.Windows.Forms.CrystalReportViewer crystalReportViewer;
		private System.ComponentModel.Container components = null;

		public CReport()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
				if(components != null)
					components.Dispose();
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.crystalReportViewer = new CrystalDecisions.Windows.Forms.CrystalReportViewer();
			this.SuspendLayout();
			// 
			// crystalReportViewer
			// 
			this.crystalReportViewer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.crystalReportViewer.Location = new System.Drawing.Point(0, 0);
			this.crystalReportViewer.Name = "crystalReportViewer";
			this.crystalReportViewer.Size = new System.Drawing.Size(792, 566);
			this.crystalReportViewer.TabIndex = 0;
			// 
			// CReport
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(792, 566);
			this.Controls.Add(this.crystalReportViewer);
			this.Name = "CReport";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Report";
			this.ResumeLayout(false);
		}

		// report dilepas begitu jendela ditutup
		protected override void OnClosed(EventArgs e)
		{
			// ReportSource holds the document set by ShowReport; the as-cast skips closing when no
			// report was loaded.
			ReportDocument report = this.crystalReportViewer.ReportSource as ReportDocument;
			if(report != null)
				report.Close();
			base.OnClosed(e);
		}

		// file report dicari di folder program bila tidak diberi path lengkap
		public void ShowReport(string reportFile, DataTable dataTable, bool asDialog, bool maximized)
		{
			try
			{
				ReportDocument report = new ReportDocument();
				// Path.Combine returns a rooted reportFile unchanged: "report.rpt" becomes
				// StartupPath\report.rpt, while "C:\r\report.rpt" stays as given.
				report.Load(Path.Combine(Application.StartupPath, reportFile));
				report.SetDataSource(dataTable);
				this.crystalReportViewer.ReportSource = report;

				if(maximized)
					this.WindowState = FormWindowState.Maximized;
				// ShowDialog blocks until the window closes; Show returns at once.
				if(asDialog)
					this.ShowDialog();
				else
					this.Show();
			}
			catch(Exception ex)
			{
				CRuntime.MsgError(ex);
			}
		}
	}
}
