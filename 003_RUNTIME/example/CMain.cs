using System;
using System.Reflection;
using System.Windows.Forms;
using RUNTIME.INHERITANCE;

[assembly: AssemblyTitle("RUNTIME Example")]
[assembly: AssemblyProduct("RUNTIME Example")]
[assembly: AssemblyVersion("1.0.0.0")]

namespace RuntimeExample
{
	/// <summary>
	/// Contoh pemakaian RUNTIME : RuntimeExample.exe [server] [database] [user name] [password]
	/// </summary>
	public class CMain
	{
		[STAThread]
		static void Main(string[] args)
		{
			// Server, database dan login standar yang muncul apabila belum ada informasi koneksi yang tersimpan
			if (args.Length > 0) WGFStandartFormMain.DefaultServerName		= args[0];
			if (args.Length > 1) WGFStandartFormMain.DefaultDatabaseName	= args[1];
			if (args.Length > 2) WGFStandartFormMain.DefaultServerUserName	= args[2];
			if (args.Length > 3) WGFStandartFormMain.DefaultServerPassword	= args[3];

			if (WGFStandartFormMain.InitApplication(false, null))
				Application.Run(new WGFStandartFormMain());
		}
	}
}
