using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using RUNTIME.SECURITY;
using RUNTIME.DATABASE.FORMS;

namespace RUNTIME.DATABASE
{
	/// <summary>
	/// Summary description for CConnection.
	/// </summary>
	public sealed class CConnection
	{
		#region Private Variables
		/// <summary>
		/// All state lives in static fields, so every caller in the process shares one
		/// SqlConnection, one pending transaction and one set of login values. The instance
		/// constructors only overwrite these shared fields.
		/// </summary>
		private static SqlConnection			_dbConnection;
		/// <summary>
		/// BeginTrans sets this and CloseTrans clears it. Every command built on SQLConnection
		/// attaches it, because SqlClient refuses to run a command on a connection with a pending
		/// local transaction unless the command carries that transaction.
		/// </summary>
		private static SqlTransaction			_dbTransaction;

		private static string					_serverName			= "";
		private static string					_userName			= "";
		private static string					_password			= "";
		private static string					_databaseName		= "";

		private static bool						_autoFillLogin		= false;
		private static CUser					_userLogin;

		// Declare the Eventhandler delegate and use it to declare the event itself.		
		public delegate void ReturnDataSetEventHandler(ref DataSet RefDataSet);
		/// <summary>
		/// When at least one handler is attached, GetDatabaseLists returns whatever the handlers
		/// leave in the DataSet and skips its own query.
		/// </summary>
		public static event ReturnDataSetEventHandler GetDatabaseListsEvent;
		#endregion

		#region Public Properties
		/// <summary>
		/// Nama server yang digunakan.
		/// </summary>
		public static string ServerName
		{
			// Concatenating with "" turns a null field into "", so these getters never return
			// null.
			get{ return _serverName+""; }
			set{ _serverName = value; }
		}

		/// <summary>
		/// Username yang digunakan untuk masuk.
		/// </summary>
		public static string UserName
		{
			get{ return _userName+""; }
			set{ _userName = value; }
		}

		/// <summary>
		/// Password yang digunakan untuk masuk.
		/// </summary>
		public static string Password
		{
			get{ return _password+""; }
			set{ _password = value; }
		}

		/// <summary>
		/// Nama database yang sedang diakses.
		/// </summary>
		public static string DatabaseName
		{
			get{ return _databaseName+""; }
			set{ _databaseName = value; }
		}

		/// <summary>
		/// Object <see cref="SqlConnection">SqlConnection</see> yang digunakan oleh class ini.
		/// </summary>
		/// <remarks>bisa digunakan oleh class lain dalam pemrosesan database.</remarks>
		public static SqlConnection SQLConnection
		{
			// The connection is created on first access, so callers can use SQLConnection before
			// any connect. The setter can still assign null; the next get then replaces it with a
			// new, unconfigured connection.
			get
			{
				if (_dbConnection == null)
					_dbConnection = new SqlConnection();
				return _dbConnection;
			}
			set{ _dbConnection = value; }
		}

		/// <summary>
		/// User yang memasuki aplikasi.
		/// </summary>
		public static CUser UserLogin
		{
			get{ return _userLogin; }
			set{ _userLogin = value; }
		}

		/// <summary>
		/// Menentukan apakah setiap form akan muncul Login Name & Password dialog.
		/// </summary>
		/// <remarks>
		/// <para>Apabila True, maka seorang user yang sedang login cukup login sekali</para>
		/// <para>disetiap form akan ada login name yang sudah dimasukkan sesuai dengan user yang sedang menjalankan program.</para>
		/// </remarks>
		public static bool AutoFillLogin
		{
			get{ return _autoFillLogin; }
			set{ _autoFillLogin = value; }
		}
		#endregion

		#region Public n Protected Methods
		/// <summary>
		/// Overwrites the shared static login values and leaves _databaseName as it was.
		/// </summary>
		public CConnection()
		{
			_serverName				= "(local)";
			_userName				= "sa";
			_password				= "";
		}//CConnection

		public CConnection(string ServerName, string UserName, string Password)
		{
			_serverName				= ServerName;
			_userName				= UserName;
			_password				= Password;
		}//CConnection

		/// <summary>
		/// Mengembalikan koneksi info ke SQL Server.
		/// </summary>
		/// <param name="ServerName">Nama server yang akan digunakan.</param>
		/// <param name="UserName">Username yang akan dipakai untuk masuk/login.</param>
		/// <param name="Password">Username yang akan dipakai untuk masuk/login.</param>
		/// <returns>Sebuah string yang berisi koneksi info untuk SQL Server.</returns>
		private static string ConnectionString(string ServerName, string UserName, string Password)
		{
			// The "" + prefix turns a null argument into an empty string before it reaches the
			// builder. No database is named here; UseDatabase selects it later with
			// ChangeDatabase.
			SqlConnectionStringBuilder lBuilder	= new SqlConnectionStringBuilder();
			lBuilder.DataSource					= "" + ServerName;
			lBuilder.UserID						= "" + UserName;
			lBuilder.Password					= "" + Password;
			return lBuilder.ConnectionString;
		}//ConnectionString

		/// <summary>
		/// Menampilkan dialog Server Information.
		/// </summary>
		/// <returns>
		/// <see cref="DialogResult"/> berdasar pada dialog yang ditampilkan, apabila <c>Cancel</c> berarti user tidak mengklick tombol <c>Connect</c> melainkan <c>Cancel</c> sehingga sistem tidak dijalankan.
		/// </returns>
		public static DialogResult ShowServerInformations()
		{
			fServerInfo						f					= new fServerInfo();
			f.ServerName					= _serverName;
			f.UserName						= _userName;

			// Menampilkan dialog server information
			DialogResult					lResult;
			lResult							= f.ShowDialog();

			// Simpan informasi server apabila user mengklick tombol Connect
			if (lResult != DialogResult.Cancel)
			{
				// Values are copied back only when the dialog is not cancelled. The loop reshows
				// the same dialog, which keeps what the user typed, until Connect2Server succeeds
				// or the user cancels. On cancel the fields keep the last values that failed.
				_serverName					= f.ServerName;
				_userName					= f.UserName;
				_password					= f.Password;

				// Apabila koneksi gagal tampilkan lagi jendela informasi server connection
				while (lResult != DialogResult.Cancel && !Connect2Server())
				{
					// Menampilkan dialog server information
					lResult					= f.ShowDialog();

					// Simpan informasi server apabila user mengklick tombol Connect
					if (lResult != DialogResult.Cancel)
					{
						_serverName			= f.ServerName;
						_userName			= f.UserName;
						_password			= f.Password;
					}
				}
			}
			f.Dispose();
			// Cancel only when the user gave up; any other result means the connect with the
			// stored values succeeded.
			return lResult;
		}//ShowServerInformations

		/// <summary>
		/// Menampilkan dialog Server Information.
		/// </summary>
		/// <param name="ConnectionSucceed"><c>True</c> apabila berhasil melakukan koneksi ke server.</param>
		/// <returns><see cref="ServerInformations(bool)"/></returns>
		public static DialogResult ShowServerInformations(out bool ConnectionSucceed)
		{
			// The call above already loops until a connect succeeds. Connect2Server closes and
			// reopens the connection, so after a successful dialog it connects once more here to
			// set ConnectionSucceed.
			DialogResult lResult			= ShowServerInformations();
			ConnectionSucceed				= false;

			if (lResult != DialogResult.Cancel)
			{
				// The wait cursor is shown only while the blocking open runs.
				Cursor.Current				= Cursors.WaitCursor;
				ConnectionSucceed			= Connect2Server();
				Cursor.Current				= Cursors.Default;

				while (!ConnectionSucceed && lResult != DialogResult.Cancel)
				{
					lResult					= ShowServerInformations();
					Cursor.Current			= Cursors.WaitCursor;
					ConnectionSucceed		= Connect2Server();
					Cursor.Current			= Cursors.Default;
				}
			}
			return lResult;
		}//ShowServerInformations

		/// <summary>
		/// Melakukan koneksi ke SQL Server.
		/// </summary>
		/// <param name="AutoLoadAndSave">
		/// <para>True: Informasi server (Nama Server, UserName, dan Password) akan di-load dan di-save.</para>
		/// <para>False: dialog ditampilkan tanpa melakukan <c>load</c> atau pun <c>save</c>.</para>
		/// </param>
		/// <returns>
		/// <para>True: Koneksi berhasil dilakukan.</para>
		/// <para>False: Koneksi tidak berhasil dilakukan.</para>
		/// </returns>
		public static DialogResult ShowServerInformations(bool AutoLoadAndSave)
		{
			// Order matters because of short-circuiting. A failed load returns Cancel without
			// showing the dialog, and settings are saved only after the dialog ends with something
			// other than Cancel. A failed save also yields Cancel, even though the connection is
			// open.
			if (AutoLoadAndSave
				&& LoadServerInformations()
				&& ShowServerInformations() != DialogResult.Cancel
				&& SaveServerInformations()
			)
				return DialogResult.OK;
			else if (!AutoLoadAndSave)
				return ShowServerInformations();
			else
				return DialogResult.Cancel;
		}//ShowServerInformations

		/// <summary>
		/// Melakukan koneksi ke SQL Server.
		/// </summary>
		/// <param name="AutoLoadAndSave">
		/// <para>True: Informasi server (Nama Server, UserName, dan Password) akan di-load dan di-save.</para>
		/// <para>False: dialog ditampilkan tanpa melakukan <c>load</c> atau pun <c>save</c>.</para>
		/// </param>
		/// <param name="ConnectionSucceed"><c>True</c> apabila berhasil melakukan koneksi ke server.</param>
		/// <returns>
		/// <para>True: Koneksi berhasil dilakukan.</para>
		/// <para>False: Koneksi tidak berhasil dilakukan.</para>
		/// </returns>
		public static DialogResult ShowServerInformations(bool AutoLoadAndSave, out bool ConnectionSucceed)
		{
			// The steps run in the same order as in the overload without ConnectionSucceed. The
			// out value must be assigned on every path; when the load or the save fails, the final
			// branch reports false even if a connect succeeded.
			if (AutoLoadAndSave
				&& LoadServerInformations()
				&& ShowServerInformations(out ConnectionSucceed) != DialogResult.Cancel
				&& SaveServerInformations()
			)
				return DialogResult.OK;
			else if (!AutoLoadAndSave)
				return ShowServerInformations(out ConnectionSucceed);
			else
			{
				ConnectionSucceed			= false;
				return DialogResult.Cancel;
			}
		}//ShowServerInformations

		/// <summary>
		/// Menyimpan informasi server (Server Name, User Name dan Password) ke registry.
		/// </summary>
		public static bool SaveServerInformations()
		{
			// Each value passes through CSecurity.Encrypt before CRuntime.SaveSetting stores it
			// under the "Connection" section. Any exception is shown to the user and reported as
			// false.
			try
			{
				// Encrypt dan Simpan Server Connection Informations
				CRuntime.SaveSetting("Connection", "Server Name", CSecurity.Encrypt(_serverName));
				CRuntime.SaveSetting("Connection", "User Name", CSecurity.Encrypt(_userName));
				CRuntime.SaveSetting("Connection", "Password", CSecurity.Encrypt(_password));
				return true;
			}
			catch(Exception e)
			{
				CRuntime.MsgError(e);
				return false;
			}
		}//SaveServerInformations

		/// <summary>
		/// Membaca informasi server (Server Name, User Name dan Password) dari registry.
		/// </summary>
		public static bool LoadServerInformations()
		{
			try
			{
				// An empty decrypted value leaves the current field unchanged. Defaults such as
				// "(local)" and "sa" from the constructor therefore survive when nothing is
				// stored, and a stored empty password never replaces a non-empty one.
				string lStr							= "";
				lStr								= "" + CRuntime.GetSetting("Connection", "Server Name");
				lStr								= "" + CSecurity.Decrypt(lStr);
				if (lStr != "")
					_serverName						= lStr;

				lStr								= "" + CRuntime.GetSetting("Connection", "User Name");
				lStr								= "" + CSecurity.Decrypt(lStr);
				if (lStr != "")
					_userName						= lStr;

				lStr								= "" + CRuntime.GetSetting("Connection", "Password");
				lStr								= "" + CSecurity.Decrypt(lStr);
				if (lStr != "")
					_password							= lStr;
				// Returns true even when nothing was stored, and false only when reading or
				// decrypting throws.
				return true;
			}
			catch(Exception e)
			{
				CRuntime.MsgError(e);
				return false;
			}
		}//LoadServerInformations

		/// <summary>
		/// Menampilkan database informations dialog.
		/// </summary>
		/// <param name="LockServerInformation"></param>
		/// <returns>DialogResult</returns>
		public static DialogResult ShowDatabaseInformations(bool LockServerInformation)
		{
			DialogResult lResult = DialogResult.Cancel;

			// Connect2Server closes and reopens the shared connection with the current fields,
			// which GetDatabaseLists needs below.
			if (Connect2Server())
			{
				fDatabaseInfo f						= new fDatabaseInfo();
				f.ServerName						= _serverName;
				f.UserName							= _userName;
				// The password is copied into the dialog only when the server fields are locked;
				// otherwise the user must type it again.
				if (LockServerInformation) 
					f.Password						= _password;
				f.DatabaseName						= _databaseName;
				f.DatabaseLists						= GetDatabaseLists();
				f.LockServerInformations(LockServerInformation);
				lResult								= f.ShowDialog();

				if (lResult != DialogResult.Cancel)
				{
					_serverName						= f.ServerName;
					_userName						= f.UserName;
					_password						= f.Password;
					_databaseName					= f.DatabaseName;

					// Success needs both the server connect and ChangeDatabase. The dialog is
					// reshown with its current entries until both succeed or the user cancels.
					bool lConnected = Connect2Server() && UseDatabase(_databaseName);
					if(lResult != DialogResult.Cancel)
						while (!lConnected && lResult != DialogResult.Cancel)
						{
							lResult					= f.ShowDialog();
							if (lResult != DialogResult.Cancel)
							{
								_serverName			= f.ServerName;
								_userName			= f.UserName;
								_password			= f.Password;
								_databaseName		= f.DatabaseName;
								lConnected			= Connect2Server() && UseDatabase(_databaseName);
							}
						}
				}
				f.Dispose();
				return lResult;
			}
			else
				if (ShowServerInformations() == DialogResult.OK)
				return ShowDatabaseInformations(LockServerInformation);
			// Reached when the first connect failed and the server dialog ended with anything but
			// OK. An OK leads to a recursive call instead, so each further round needs a new
			// confirmation from the user.
			return lResult;
		}//ShowDatabaseInformations

		/// <summary>
		/// Menampilkan database informations dialog.
		/// </summary>
		/// <returns>DialogResult</returns>
		/// <remarks>
		/// CConnection.ShowDatabaseInformations(true)
		/// </remarks>
		/// <example>
		/// This sample shows how to call the <see cref="CConnection.ShowDatabaseInformations()"/> method.
		/// <code>
		/// CConnection.ShowDatabaseInformations(true);
		/// </code>
		/// </example>
		public static DialogResult ShowDatabaseInformations()
		{
			// The parameterless form locks the server fields.
			return ShowDatabaseInformations(true);
		}//ShowDatabaseInformations

		/// <summary>
		/// Menampilkan database informations dialog.
		/// </summary>
		/// <returns>DialogResult</returns>
		public static DialogResult ShowDatabaseInformations(bool AutoLoadAndSave, bool LockServerInformation)
		{
			// SaveDatabaseInformations saves the server values again, so on success they are
			// written twice. A failed load or a cancelled dialog gives Cancel without saving
			// anything.
			if (AutoLoadAndSave 
				&& LoadDatabaseInformations()
				&& ShowDatabaseInformations(LockServerInformation) != DialogResult.Cancel			
				&& SaveServerInformations()
				&& SaveDatabaseInformations()
			)
				return DialogResult.OK;
			else if (!AutoLoadAndSave)
				return ShowDatabaseInformations(LockServerInformation);
			else
				return DialogResult.Cancel;
			
		}//ShowDatabaseInformations

		/// <summary>
		/// Menyimpan database informasi (Server Name, User Name, Password dan Database Name) ke registry.
		/// </summary>
		public static bool SaveDatabaseInformations()
		{
			try
			{
				// Encrypt dan Simpan Database Connection Informations
				CRuntime.SaveSetting("Connection", "Database Name", CSecurity.Encrypt(_databaseName));

				// The database name is written first. If SaveServerInformations then fails, the
				// result is false, but the new name stays stored.
				return SaveServerInformations();
			}
			catch(Exception e)
			{
				CRuntime.MsgError(e);
				return false;
			}
		}//SaveDatabaseInformations

		/// <summary>
		/// Membaca informasi database dan server (Server Name, User Name, Password dan Database Name) dari registry.
		/// </summary>
		public static bool LoadDatabaseInformations()
		{
			try
			{
				string lStr							= "";
				lStr								= "" + CRuntime.GetSetting("Connection", "Database Name");
				lStr								= "" + CSecurity.Decrypt(lStr);

				if (lStr != "")
					_databaseName					= lStr;
				// The database name is read before the server values; the result is whatever
				// LoadServerInformations returns.
				return LoadServerInformations();
			}
			catch(Exception e)
			{
				CRuntime.MsgError(e);
				return false;
			}
		}//LoadDatabaseInformations

		/// <summary>
		/// Connect to Server
		/// </summary>
		/// <param name="ServerName"></param>
		/// <param name="UserName"></param>
		/// <param name="Password"></param>
		/// <returns></returns>
		private static bool Connect2Server_lcl(string ServerName, string UserName, string Password)
		{
			try
			{
				// Only SqlException becomes false; any other exception propagates to the caller.
				Cursor.Current							= Cursors.AppStarting;
				// ConnectionString can only be changed while the connection is closed, so an open
				// connection is closed first, even when the values are unchanged.
				if (SQLConnection.State != ConnectionState.Closed)
					SQLConnection.Close();
				// The net effect of these three checks is that the fields always end up equal to
				// the arguments, so a later parameterless Connect2Server reuses them.
				if (_serverName == "" || _serverName != ServerName)
					_serverName							= ServerName;
				if (_userName == "" || _userName != UserName)
					_userName							= UserName;
				if (_password == "" || _password != Password)
					_password							= Password;
				SQLConnection.ConnectionString			= ConnectionString(_serverName, _userName, _password);
				SQLConnection.Open();
				Cursor.Current							= Cursors.Default;
				return true;
			}
			catch(SqlException e)
			{
				Cursor.Current	= Cursors.Default;
				CRuntime.MsgWarning(e.Message);
				return false;
			}
		}//Connect2Server_lcl

		/// <summary>
		/// Uses the current fields as they are. With empty fields the open fails and the
		/// SqlException message is shown.
		/// </summary>
		public static bool Connect2Server()
		{
			return Connect2Server(_serverName, _userName, _password);
		}//Connect2Server

		public static bool Connect2Server(string ServerName, string UserName, string Password)
		{
			return Connect2Server_lcl(ServerName, UserName, Password);
		}//Connect2Server

		/// <summary>
		/// Connect to Server
		/// </summary>
		/// <param name="WithHandler">bool; kalau true maka akan menggunakan connection handler</param>
		/// <returns></returns>
		public static bool Connect2Server(bool WithHandler)
		{
			// With the handler, stored settings replace the current fields before connecting. If
			// loading or connecting fails, the server dialog with load and save decides the
			// result. Without the handler, the current fields are used unchanged.
			if (WithHandler)
				if (!LoadServerInformations() || !Connect2Server())	
					return ShowServerInformations(true) != DialogResult.Cancel;
				else
					return true;
			else
                return Connect2Server();
		}//Connect2Server

		/// <summary>
		/// Connect to Server
		/// </summary>
		/// <param name="WithHandler">bool; kalau true maka akan menggunakan connection handler</param>
		/// <param name="ServerName"></param>
		/// <param name="UserName"></param>
		/// <param name="Password"></param>
		/// <returns></returns>
		public static bool Connect2Server(bool WithHandler, string ServerName, string UserName, string Password)
		{
			// Stored settings are loaded first, but Connect2Server_lcl then overwrites the fields
			// with the arguments, so the arguments win whenever the connect is attempted.
			if (WithHandler)
				if (!LoadServerInformations() || !Connect2Server(ServerName, UserName, Password))
					return ShowServerInformations(true) != DialogResult.Cancel;
				else
					return true;
			else
				return Connect2Server(ServerName, UserName, Password);
		}//Connect2Server

		/// <summary>
		/// Connect to Database
		/// </summary>
		/// <returns></returns>
		public static bool Connect2Database()
		{
			return Connect2Database(_serverName, _userName, _password, _databaseName);
		}//Connect2Database

		/// <summary>
		/// Connect to Database
		/// </summary>
		/// <param name="ServerName"></param>
		/// <param name="UserName"></param>
		/// <param name="Password"></param>
		/// <param name="Database"></param>
		/// <returns></returns>
		public static bool Connect2Database(string ServerName, string UserName, string Password, string Database)
		{
			// The stored values are loaded and then replaced by the arguments, since the checks
			// below always assign the argument. The stored values matter only to the dialogs shown
			// on failure.
			LoadDatabaseInformations();
			if (_serverName == "" || _serverName != ServerName)
				_serverName		= ServerName;
			if (_userName == "" || _userName != UserName)
				_userName		= UserName;
			if (_password == "" || _password != Password)
				_password		= Password;
			if (_databaseName == "" || _databaseName != Database)
				_databaseName	= Database;

			// Connect2Server(true, ...) loads the stored values again, but Connect2Server_lcl then
			// resets the fields to the values passed here.
			if (!Connect2Server(true, _serverName, _userName, _password)) return false;
			// DatabaseName reads the _databaseName set above. A failed switch falls back to the
			// locked database dialog.
			if (!UseDatabase(DatabaseName)) 
				return ShowDatabaseInformations(true) != DialogResult.Cancel;
			else
				return true;
		}//Connect2Database

		/// <summary>
		/// Pilih database yang akan diakses.
		/// </summary>
		/// <param name="DatabaseName">Nama database yang mau diakses.</param>
		/// <returns>True apabila berhasil, false apabila tidak.</returns>
		public static bool UseDatabase(string DatabaseName)
		{
			return UseDatabase(DatabaseName, true);
		}//UseDatabase

		/// <summary>
		/// Pilih database yang akan diakses.
		/// </summary>
		/// <param name="DatabaseName">Nama database yang mau diakses.</param>
		/// <param name="showErrMsg">Tampilkan pesan error atau tidak</param>
		/// <returns>True apabila berhasil, false apabila tidak.</returns>
		public static bool UseDatabase(string DatabaseName, bool showErrMsg)
		{
			try
			{
				// The field is updated before ChangeDatabase, so it holds the requested name even
				// when the switch fails. A null or empty name returns false without calling the
				// server.
				_databaseName				= "" + DatabaseName;
				if (_databaseName == "")	return false;
				// When the connection is not open this throws InvalidOperationException rather
				// than SqlException, and that exception is not caught here.
				SQLConnection.ChangeDatabase(_databaseName);
				return true;
			}
			catch (SqlException e)
			{
				if (showErrMsg) CRuntime.MsgError(e);
				return false;
			}
		}//UseDatabase

		/// <summary>
		/// Memulai Transaction
		/// </summary>
		public static void BeginTrans()
		{
			// Needs an open SQLConnection. SqlConnection allows only one pending local
			// transaction, so calling this again before CloseTrans throws. RepeatableRead keeps
			// shared locks on rows that were read until the commit or rollback.
			_dbTransaction	= SQLConnection.BeginTransaction(IsolationLevel.RepeatableRead);
		}//BeginTrans

		/// <summary>
		/// Booking atau Rollback transaksi.
		/// </summary>
		/// <param name="isSuccess">True = Booking, False = Rollback</param>
		/// <returns>False apabila booking atau rollback gagal.</returns>
		public static bool CloseTrans(bool isSuccess)
		{
			try
			{
				// Without a pending transaction this does nothing and returns true.
				if (_dbTransaction != null)
				{
					if (isSuccess)	_dbTransaction.Commit();
					else			_dbTransaction.Rollback();
					_dbTransaction	= null;
				}
				return true;
			}
			catch(Exception e)
			{
				// The reference is dropped even when Commit or Rollback throws, so a later
				// BeginTrans starts from a cleared field.
				_dbTransaction	= null;
				CRuntime.MsgError(e);
				return false;
			}
		}//CloseTrans

		/// <summary>
		/// Execute SQL with Parameter.
		/// </summary>
		/// <param name="SQL">SQL sting.</param>
		/// <param name="Parameters">Array berisi parameter yang dikehendakki.</param>
		/// <returns>DataSet hasil query, NULL apabila ada masalah.</returns>
		public static DataSet ExecuteWithParameter(string SQL, params SqlParameter[] Parameters)
		{
			// Parameters must not be null here. Each SqlParameter is added as is, and a parameter
			// belongs to one collection at a time, so the same instances cannot be passed to
			// another call.
			try
			{
				DataSet			lDataSet;
				SqlCommand		lSQLCommand;
				SqlDataAdapter	lSQLDataAdapter;

				// Membuat DataSet
				lDataSet		= new DataSet();

				// Membuat Perintah SQL
                lSQLCommand				= new SqlCommand(SQL, SQLConnection);
				lSQLCommand.CommandType	= CommandType.Text;
                if (_dbTransaction != null) lSQLCommand.Transaction = _dbTransaction;

				// Tambahkan Parameters yang dikehendakki
				foreach(SqlParameter p in Parameters)
					lSQLCommand.Parameters.Add(p);

				// Menentukan Data Adapter
				lSQLDataAdapter	= new SqlDataAdapter(lSQLCommand);

				// Execute SQL
				lSQLDataAdapter.Fill(lDataSet);

				// Mengembalikan DataSet Hasil Eksekusi SQL
				return lDataSet;
			}
			catch (SqlException e)
			{
				throw e;
			}
		}//ExecuteWithParameter
	
		/// <summary>
		/// Execute SQL with Parameter.
		/// </summary>
		/// <param name="SQL">SQL sting.</param>
		/// <param name="Parameters">Array berisi parameter yang dikehendakki.</param>
		/// <returns>DataSet hasil query, NULL apabila ada masalah.</returns>
		public static DataSet ExecuteWithParameter(string SQL, SqlParameterCollection parameterCollection)
		{
			// parameterCollection must not be null. Each parameter is cloned because the source
			// collection still owns the original. The clones are separate objects, so output
			// values land on the clones, not in parameterCollection.
			try
			{
				DataSet			lDataSet;
				SqlCommand		lSQLCommand;
				SqlDataAdapter	lSQLDataAdapter;

				// Membuat DataSet
				lDataSet		= new DataSet();

				// Membuat Perintah SQL
				lSQLCommand				= new SqlCommand(SQL, SQLConnection);
				lSQLCommand.CommandType	= CommandType.Text;
				if (_dbTransaction != null) lSQLCommand.Transaction = _dbTransaction;

				// Tambahkan Parameters yang dikehendakki
				foreach(SqlParameter p in parameterCollection)
					lSQLCommand.Parameters.Add((SqlParameter)((ICloneable)p).Clone());

				// Menentukan Data Adapter
				lSQLDataAdapter	= new SqlDataAdapter(lSQLCommand);

				// Execute SQL
				lSQLDataAdapter.Fill(lDataSet);

				// Mengembalikan DataSet Hasil Eksekusi SQL
				return lDataSet;
			}
			catch (SqlException e)
			{
				throw e;
			}
		}//ExecuteWithParameter
	
		/// <summary>
		/// Mengeksekusi query batch yang dibuat dengan menggunakan GO sebagai pemisah setiap-setiap query.
		/// </summary>
		/// <param name="sql">SQL command yang dengan batas dengan GO</param>
		/// <param name="batchSeparator">pemisah yang digunakan, contoh: GO</param>
		/// <returns></returns>
		public static bool ExecuteBatch(string sql, string batchSeparator)
		{
			try
			{
				string		sepr			= batchSeparator;
				// batchSeparator goes into the pattern unescaped and is read as regex syntax. A
				// split happens only where the separator directly follows a newline and ends at a
				// word boundary, ignoring case. "go" splits; "GOTO" does not, and neither does a
				// separator at the very start with no newline before it.
				string		pattSplitSQL	= string.Format(@"(?<data>\n{0}\b)", sepr);
				ArrayList	tokens			= new ArrayList();
				int			index			= 0;

				// Cut SQL string into separate ExecuteNonQuery Commands
				Regex rx = new Regex(pattSplitSQL, RegexOptions.Multiline | RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture);
				MatchCollection Matches		= rx.Matches(sql);

				foreach (Match mx in Matches)
				{
					if (mx.Success)
					{
						// Text after the separator on the same line, such as " 5" in "GO 5",
						// becomes the start of the next batch.
						tokens.Add(sql.Substring(index, mx.Index-index).Trim());
						// Each match covers the newline plus the separator, hence Length + 1.
						// Example: "A\nGO\nB" matches at 1, giving token "A" and next index 1 + 2
						// + 1 = 4; the last token is then "\nB".
						index				= mx.Index + sepr.Length + 1;
					}
				}
				tokens.Add(sql.Substring(index, sql.Length-index));

				string[]		cmds			= (string[])tokens.ToArray(typeof(String));

				// Initialize command object, set it to Query type
				SqlCommand		cmd				= new SqlCommand();
				// One command object serves every batch; only CommandText changes between them.
				cmd.Connection					= SQLConnection;
				cmd.CommandType					= CommandType.Text;
				if (_dbTransaction != null)	cmd.Transaction = _dbTransaction;

				// Execute queries one by one
				foreach (string cmdText in cmds) 
				{
					// Empty or whitespace-only pieces, such as the one after a trailing separator,
					// are skipped rather than sent.
					if(cmdText.Trim().Equals(""))
					{
						continue;
					}

					cmd.CommandText = cmdText;
					// Batches run in order. An exception stops at the failing batch, and the
					// earlier ones stay executed unless a transaction from BeginTrans is rolled
					// back.
					cmd.ExecuteNonQuery();
				}

				// Failures surface as exceptions, never as false.
				return true;
			}
			catch(Exception e)
			{
				throw e;
			}
		}//ExecuteBatch

		/// <summary>
		/// Execute SQL with Parameter.
		/// </summary>
		/// <param name="StoredProcedureName">Nama stored procedure.</param>
		/// <param name="Parameters">Array berisi parameter yang dikehendakki.</param>
		/// <returns>DataSet hasil query, NULL apabila ada masalah.</returns>
		public static DataSet ExecuteSP(string StoredProcedureName, params SqlParameter[] Parameters)
		{
			try
			{
				DataSet			lDataSet;
				SqlCommand		lSQLCommand;
				SqlDataAdapter	lSQLDataAdapter;

				// Membuat DataSet
				lDataSet		= new DataSet();

				// Membuat Perintah SQL
				lSQLCommand		= new SqlCommand(StoredProcedureName, SQLConnection);
				if (_dbTransaction != null) lSQLCommand.Transaction = _dbTransaction;

				// Menentukan Tipe Perintah SQL sebagai StoredProcedure
				lSQLCommand.CommandType			= CommandType.StoredProcedure;

				// Tambahkan Parameters yang dikehendakki (kalau ada)
				if (Parameters != null)
				{
					// Parameters may be null, for example an explicit (SqlParameter[])null. The
					// instances stay owned by this command, so they cannot be passed to another
					// call.
					foreach(SqlParameter p in Parameters)
						lSQLCommand.Parameters.Add(p);
				}

				// Menentukan Data Adapter
				lSQLDataAdapter	= new SqlDataAdapter(lSQLCommand);

				// Execute SQL
				lSQLDataAdapter.Fill(lDataSet);

				// Mengembalikan DataSet Hasil Eksekusi SQL
				return lDataSet;
			}
			catch (SqlException e)
			{
				throw e;
			}
		}//ExecuteSP
		
		/// <summary>
		/// Execute SQL with Parameter.
		/// </summary>
		/// <param name="StoredProcedureName">Nama stored procedure.</param>
		/// <param name="parameterCollection">ParameterCollection berisi parameter yang dikehendakki.</param>
		/// <returns>DataSet hasil query, NULL apabila ada masalah.</returns>
		public static DataSet ExecuteSP(string StoredProcedureName, SqlParameterCollection parameterCollection)
		{
			try
			{
				DataSet			lDataSet;
				SqlCommand		lSQLCommand;
				SqlDataAdapter	lSQLDataAdapter;

				// Membuat DataSet
				lDataSet		= new DataSet();

				// Membuat Perintah SQL
				lSQLCommand		= new SqlCommand(StoredProcedureName, SQLConnection);
				// parameterCollection may be null; its parameters are cloned for the same reason
				// as in ExecuteWithParameter.
				if (_dbTransaction != null) lSQLCommand.Transaction = _dbTransaction;

				// Menentukan Tipe Perintah SQL sebagai StoredProcedure
				lSQLCommand.CommandType			= CommandType.StoredProcedure;

				// Tambahkan Parameters yang dikehendakki (kalau ada)
				if(parameterCollection != null)
					foreach(SqlParameter p in parameterCollection)
						lSQLCommand.Parameters.Add((SqlParameter)((ICloneable)p).Clone());

				// Menentukan Data Adapter
				lSQLDataAdapter	= new SqlDataAdapter(lSQLCommand);

				// Execute SQL
				lSQLDataAdapter.Fill(lDataSet);

				// Mengembalikan DataSet Hasil Eksekusi SQL
				return lDataSet;
			}
			catch (SqlException e)
			{
				throw e;
			}
		}//ExecuteSP
		
		/// <summary>
		/// Execute SQL with Parameter.
		/// </summary>
		/// <param name="StoredProcedureName">Nama stored procedure.</param>
		/// <returns>DataSet hasil query, NULL apabila ada masalah.</returns>
		public static DataSet ExecuteSP(string StoredProcedureName)
		{
			try
			{
				DataSet			lDataSet;
				SqlCommand		lSQLCommand;
				SqlDataAdapter	lSQLDataAdapter;

				// Membuat DataSet
				lDataSet		= new DataSet();

				// Membuat Perintah SQL
				lSQLCommand		= new SqlCommand(StoredProcedureName, SQLConnection);
				if (_dbTransaction != null) lSQLCommand.Transaction = _dbTransaction;

				// Menentukan Tipe Perintah SQL sebagai StoredProcedure
				lSQLCommand.CommandType			= CommandType.StoredProcedure;

				// Menentukan Data Adapter
				lSQLDataAdapter	= new SqlDataAdapter(lSQLCommand);

				// Execute SQL
				lSQLDataAdapter.Fill(lDataSet);

				// Mengembalikan DataSet Hasil Eksekusi SQL
				return lDataSet;
			}
			catch (SqlException e)
			{
				throw e;
			}
		}//ExecuteSP

		/// <summary>
		/// Execute SQL with Parameter.
		/// </summary>
		/// <param name="StoredProcedureName">Nama stored procedure.</param>
		/// <param name="Parameters">Array berisi parameter yang dikehendakki.</param>
		/// <returns>DataTableCollection hasil query, NULL apabila ada masalah.</returns>
		public static DataTableCollection ExecuteSPTableCollection(string StoredProcedureName, params SqlParameter[] Parameters)
		{
			try
			{
				return ExecuteSP(StoredProcedureName, Parameters).Tables;
			}
			catch(SqlException e)
			{
				throw e;
			}
		}//ExecuteSPTableCollection

		/// <summary>
		/// Execute SQL with Parameter.
		/// </summary>
		/// <param name="StoredProcedureName">Nama stored procedure.</param>
		/// <param name="parameterCollection">ParameterCollection berisi parameter yang dikehendakki.</param>
		/// <returns>DataTableCollection hasil query, NULL apabila ada masalah.</returns>
		public static DataTableCollection ExecuteSPTableCollection(string StoredProcedureName, SqlParameterCollection parameterCollection)
		{
			try
			{
				return ExecuteSP(StoredProcedureName, parameterCollection).Tables;
			}
			catch(SqlException e)
			{
				throw e;
			}
		}//ExecuteSPTableCollection
	
		/// <summary>
		/// Execute SQL with Parameter.
		/// </summary>
		/// <param name="StoredProcedureName">Nama stored procedure.</param>
		/// <returns>DataTableCollection hasil query, NULL apabila ada masalah.</returns>
		public static DataTableCollection ExecuteSPTableCollection(string StoredProcedureName)
		{
			try
			{
				return ExecuteSP(StoredProcedureName).Tables;
			}
			catch(SqlException e)
			{
				throw e;
			}
		}//ExecuteSPTableCollection

		/// <summary>
		/// Execute SQL with Parameter.
		/// </summary>
		/// <param name="StoredProcedureName">Nama stored procedure.</param>
		/// <param name="TableIndex">Integer; mengisyaratkan index dari table yang akan diakses.</param>
		/// <param name="Parameters">Array berisi parameter yang dikehendakki.</param>
		/// <returns>DataTable hasil query, NULL apabila ada masalah.</returns>
		public static DataTable ExecuteSPTable(string StoredProcedureName, int TableIndex, params SqlParameter[] Parameters)
		{
			try
			{
				// Returns null when TableIndex is past the last result set. For example, a
				// procedure with two SELECTs and TableIndex 2 gives null, not an exception.
				DataTableCollection		lDataTableCollection;

				// Eksekusi Stored Procedure
				lDataTableCollection	= ExecuteSPTableCollection(StoredProcedureName, Parameters);

				// Mengembalikan Hasil Eksekusi Stored Procedure dalam Bentuk DataTable
				if (CRuntime.IsValidDataTable(lDataTableCollection) && lDataTableCollection.Count > TableIndex)
					return lDataTableCollection[TableIndex];
				else
					return null;
			}
			catch(SqlException e)
			{
				throw e;
			}
		}//ExecuteSPTable

		/// <summary>
		/// Execute SQL with Parameter.
		/// </summary>
		/// <param name="StoredProcedureName">Nama stored procedure.</param>
		/// <param name="TableIndex">Integer; mengisyaratkan index dari table yang akan diakses.</param>
		/// <param name="parameterCollection">ParameterCollection berisi parameter yang dikehendakki.</param>
		/// <returns>DataTable hasil query, NULL apabila ada masalah.</returns>
		public static DataTable ExecuteSPTable(string StoredProcedureName, int TableIndex, SqlParameterCollection parameterCollection)
		{
			try
			{
				DataTableCollection		lDataTableCollection;

				// Eksekusi Stored Procedure
				lDataTableCollection	= ExecuteSPTableCollection(StoredProcedureName, parameterCollection);

				// Mengembalikan Hasil Eksekusi Stored Procedure dalam Bentuk DataTable
				if (CRuntime.IsValidDataTable(lDataTableCollection) && lDataTableCollection.Count > TableIndex)
					return lDataTableCollection[TableIndex];
				else
					return null;
			}
			catch(SqlException e)
			{
				throw e;
			}
		}//ExecuteSPTable

		/// <summary>
		/// Execute SQL with Parameter.
		/// </summary>
		/// <param name="StoredProcedureName">Nama stored procedure.</param>
		/// <param name="Parameters">Array berisi parameter yang dikehendakki.</param>
		/// <returns>DataTable hasil query, NULL apabila ada masalah.</returns>
		public static DataTable ExecuteSPTable(string StoredProcedureName, params SqlParameter[] Parameters)
		{
			try
			{
				// Index 0 is the first result set.
				return ExecuteSPTable(StoredProcedureName, 0, Parameters);
			}
			catch(SqlException e)
			{
				throw e;
			}
		}//ExecuteSPTable

		/// <summary>
		/// Execute SQL with Parameter.
		/// </summary>
		/// <param name="StoredProcedureName">Nama stored procedure.</param>
		/// <param name="Parameters">Array berisi parameter yang dikehendakki.</param>
		/// <returns>DataTable hasil query, NULL apabila ada masalah.</returns>
		public static DataTable ExecuteSPTable(string StoredProcedureName, SqlParameterCollection parameterCollection)
		{
			try
			{
				return ExecuteSPTable(StoredProcedureName, 0, parameterCollection);
			}
			catch(SqlException e)
			{
				throw e;
			}
		}//ExecuteSPTable

		/// <summary>
		/// Execute SQL with Parameter.
		/// </summary>
		/// <param name="StoredProcedureName">Nama stored procedure.</param>
		/// <param name="TableIndex">Integer; mengisyaratkan index dari table yang akan diakses.</param>
		/// <returns>DataTable hasil query, NULL apabila ada masalah.</returns>
		public static DataTable ExecuteSPTable(string StoredProcedureName, int TableIndex)
		{
			try
			{
				DataTableCollection		lDataTableCollection;

				// Eksekusi Stored Procedure
				lDataTableCollection	= ExecuteSPTableCollection(StoredProcedureName);

				// Mengembalikan Hasil Eksekusi Stored Procedure dalam Bentuk DataTable
				if (CRuntime.IsValidDataTable(lDataTableCollection) && lDataTableCollection.Count > TableIndex)
					return lDataTableCollection[TableIndex];
				else
					return null;
			}
			catch(SqlException e)
			{
				throw e;
			}
		}//ExecuteSPTable

		/// <summary>
		/// Execute SQL with Parameter.
		/// </summary>
		/// <param name="StoredProcedureName">Nama stored procedure.</param>
		/// <returns>DataTable hasil query, NULL apabila ada masalah.</returns>
		public static DataTable ExecuteSPTable(string StoredProcedureName)
		{
			try
			{
				return ExecuteSPTable(StoredProcedureName, 0);
			}
			catch(SqlException e)
			{
				throw e;
			}
		}//ExecuteSPTable
	
		/// <summary>
		/// Menampilkan nilai cell dari query yang dibuat.
		/// </summary>
		/// <param name="Query">Select Query</param>
		/// <returns>Object, nilai cell yang akan ditampilkan.</returns>
		public static object ExecuteScalar(string SQL)
		{
			try
			{
				// SQL runs as a text query through ExecuteSelectTable, on the wrapper chosen by
				// ConnectionType rather than on SQLConnection, and without _dbTransaction. A call
				// with a single string binds to this overload, not to the params one, so
				// ExecuteScalar("x") runs "x" as a query.
				DataTable		lDataTable;

				// Execute Query
				lDataTable			= ExecuteSelectTable(SQL, 0);
			
				// Mengembalikan Hasil Eksekusi SQL dalam Bentuk DataTable
				if (CRuntime.IsValidDataTable(lDataTable))
					return lDataTable.Rows[0][0];
				else
					return null;
			}
			catch(SqlException e)
			{
				throw e;
			}
		}//ExecuteScalar

		/// <summary>
		/// Menampilkan nilai cell dari query yang dibuat.
		/// </summary>
		/// <param name="StoredProcedureName">Nama stored procedure.</param>
		/// <param name="Parameters">Array berisi parameter yang dikehendakki.</param>
		/// <returns>Object, nilai cell yang akan ditampilkan.</returns>
		public static object ExecuteScalar(string SQL, params SqlParameter[] Parameters)
		{
			try
			{
				// Here SQL is executed as a stored procedure name through ExecuteSPTable.
				DataTable		lDataTable;

				// Execute Query
				lDataTable			= ExecuteSPTable(SQL, 0, Parameters);
			
				// Mengembalikan Hasil Eksekusi SQL dalam Bentuk DataTable
				if (CRuntime.IsValidDataTable(lDataTable))
					return lDataTable.Rows[0][0];
				else
					return null;
			}
			catch(SqlException e)
			{
				throw e;
			}
		}//ExecuteScalar
	
		/// <summary>
		/// Menampilkan nilai cell dari query yang dibuat.
		/// </summary>
		/// <param name="StoredProcedureName">Nama stored procedure.</param>
		/// <param name="parameterCollection">ParameterCollection berisi parameter yang dikehendakki.</param>
		/// <returns>Object, nilai cell yang akan ditampilkan.</returns>
		public static object ExecuteScalar(string SQL, SqlParameterCollection parameterCollection)
		{
			try
			{
				// Here SQL is executed as a stored procedure name through ExecuteSPTable.
				DataTable		lDataTable;

				// Execute Query
				lDataTable			= ExecuteSPTable(SQL, 0, parameterCollection);
			
				// Mengembalikan Hasil Eksekusi SQL dalam Bentuk DataTable
				if (CRuntime.IsValidDataTable(lDataTable))
					return lDataTable.Rows[0][0];
				else
					return null;
			}
			catch(SqlException e)
			{
				throw e;
			}
		}//ExecuteScalar

		/// <summary>
		/// This is the only ExecuteScalar overload that lets the caller pick CommandType. It runs
		/// on SQLConnection and joins the pending transaction.
		/// </summary>
		public static object ExecuteScalar(CommandType commandType, string SQL, params SqlParameter[] Parameters)
		{
			try
			{
				DataSet			lDataSet;
				SqlCommand		lSQLCommand;
				SqlDataAdapter	lSQLDataAdapter;

				// Membuat DataSet
				lDataSet		= new DataSet();

				// Membuat Perintah SQL
				lSQLCommand		= new SqlCommand(SQL, SQLConnection);
				if (_dbTransaction != null) lSQLCommand.Transaction = _dbTransaction;

				// Menentukan Tipe Perintah SQL sebagai StoredProcedure
				lSQLCommand.CommandType			= commandType;

				// Tambahkan Parameters yang dikehendakki (kalau ada)
				if (Parameters != null)
				{
					foreach(SqlParameter p in Parameters)
						lSQLCommand.Parameters.Add(p);
				}

				// Menentukan Data Adapter
				lSQLDataAdapter	= new SqlDataAdapter(lSQLCommand);

				// Execute SQL
				lSQLDataAdapter.Fill(lDataSet);

				// Tables[0] is read only after IsValidDataSet accepts the result.
				if(!CRuntime.IsValidDataSet(lDataSet))
					return null;

				DataTable		lDataTable;

				// Mengembalikan Hasil Eksekusi SQL dalam Bentuk DataTable
				lDataTable		= lDataSet.Tables[0];
			
				// Mengembalikan Hasil Eksekusi SQL dalam Bentuk DataTable
				if (CRuntime.IsValidDataTable(lDataTable))
					return lDataTable.Rows[0][0];
				else
					return null;
			}
			catch (SqlException e)
			{
				throw e;
			}
		}//ExecuteScalar

		#region FillTree
		[Description("Mengembalikan DataSet Nama-nama database.")]
		public static DataSet GetDatabaseLists()
		{
			// Copying the event to a local keeps the null check and the call on the same delegate
			// even if a handler unsubscribes in between. All handlers receive the same ref
			// argument, so the last one to assign ds decides what is returned.
			var lHandler = GetDatabaseListsEvent;
			DataSet ds = new DataSet();

			// Execute Event External
			if (lHandler != null)
			{
				lHandler(ref ds);
				return ds;
			}

			// Runs on SQLConnection. The three-part name works whichever database is current.
			string	lQry		= "SELECT [name] FROM [master]..[sysdatabases]";
			try
			{
				SqlDataAdapter		lDataAdapter;
				lDataAdapter		= new SqlDataAdapter(lQry, SQLConnection);
				lDataAdapter.Fill(ds);
				return ds;
			}
			catch (SqlException e)
			{
				throw e;
			}
		}//GetDatabaseLists

		[Description("Mengembalikan DataSet Nama-nama tabel.")]
		public static DataSet GetTableLists(string DatabaseName)
		{
			// sysobjects is read from the current database, so the method switches to DatabaseName
			// for the query and then back to the name saved here. If the first switch fails, null
			// is returned.
			string		save_database	= _databaseName;
			DataSet		ds				= new DataSet();

			if (!UseDatabase(DatabaseName))
				return null;

			// xtype 'u' limits the list to user tables.
			string	lQry		= "select[name],[id]"
								+ "from[sysobjects]"
								+ "where[xtype] = 'u'"
								+ "and [status] > 0"
								+ "order by[name]"
								;
			try
			{
				SqlDataAdapter		lDataAdapter;
				lDataAdapter		= new SqlDataAdapter(lQry, SQLConnection);
				lDataAdapter.Fill(ds);
				UseDatabase(save_database);
				return ds;
			}
			catch (SqlException e)
			{
				throw e;
			}
		}//GetTableLists

		[Description("Mengembalikan DataSet Nama-nama View.")]
		public static DataSet GetViewLists(string DatabaseName)
		{
			string		save_database	= _databaseName;
			DataSet		ds				= new DataSet();

			if (!UseDatabase(DatabaseName))
				return null;

			// xtype 'v' limits the list to views.
			string	lQry		= "select[name],[id]"
								+ "from[sysobjects]"
								+ "where[xtype] = 'v'"
								+ "and [status] > 0"
								+ "order by[name]"
								;
			try
			{
				SqlDataAdapter		lDataAdapter;
				lDataAdapter		= new SqlDataAdapter(lQry, SQLConnection);
				lDataAdapter.Fill(ds);
				UseDatabase(save_database);
				return ds;
			}
			catch (SqlException e)
			{
				throw e;
			}
		}//GetViewLists

		[Description("Mengembalikan DataSet Nama-nama Stored Procedure.")]
		public static DataSet GetStoredProcedureLists(string DatabaseName)
		{
			string		save_database	= _databaseName;
			DataSet		ds				= new DataSet();

			if (!UseDatabase(DatabaseName))
				return null;

			// xtype 'p' limits the list to stored procedures.
			string	lQry		= "select[name],[id]"
								+ "from[sysobjects]"
								+ "where[xtype] = 'p'"
								+ "and [status] > 0"
								+ "order by[name]"
								;
			try
			{
				SqlDataAdapter		lDataAdapter;
				lDataAdapter		= new SqlDataAdapter(lQry, SQLConnection);
				lDataAdapter.Fill(ds);
				UseDatabase(save_database);
				return ds;
			}
			catch (SqlException e)
			{
				throw e;
			}
		}//GetStoredProcedureLists

		[Description("Mengembalikan DataSet Nama-nama Functions.")]
		public static DataSet GetFunctionLists(string DatabaseName)
		{
			string		save_database	= _databaseName;
			DataSet		ds				= new DataSet();

			if (!UseDatabase(DatabaseName))
				return null;

			string	lQry		= "select[name],[id]"
								+ "from[sysobjects]"
								+ "where[xtype] in ('if','sf','tf','fn')"
								+ "and [status] > 0"
								+ "order by[name]";
			try
			{
				SqlDataAdapter		lDataAdapter;
				lDataAdapter		= new SqlDataAdapter(lQry, SQLConnection);
				lDataAdapter.Fill(ds);
				UseDatabase(save_database);
				return ds;
			}
			catch (SqlException e)
			{
				throw e;
			}
		}//GetFunctionLists

		/// <summary>
		/// Only builds the text; nothing runs here. The query yields one row per column of the
		/// named table, ordered by column id.
		/// </summary>
		public static string GetTableFieldsQuery(string TableName)
		{
			string lQry = 	"SELECT " +
							"dbo.syscolumns.name AS ColumnName, " +
							"dbo.systypes.xtype AS [DataTypeIndex], " +
							"dbo.systypes.name AS [DataTypeName], " +
							"ISNULL(dbo.syscolumns.length, 0) AS [Size], " +
							"ISNULL(dbo.syscolumns.prec, 0) AS [Precision], " +
							"ISNULL(dbo.syscolumns.Scale, 0) AS [Scale], " +
							"CASE dbo.sysindexkeys.indid WHEN 1 THEN 1 " +
							"ELSE 0 " +
							"END IsPrimary, " +
							"CASE dbo.syscolumns.status " +
							"WHEN 128 THEN 1 " +
							"ELSE 0 " +
							"END As [IsIdentity], " +
							"dbo.syscolumns.isnullable AS IsAllowNull, " +
							"dbo.syscolumns.iscomputed AS IsFormula, " +
							"CASE dbo.syscolumns.colstat " +
							"WHEN 2 THEN 1 " +
							"ELSE 0 " +
							"END AS [IsGUID], " +
							"ISNULL(dbo.syscomments.text,'') AS [Formula] ," +
							"CASE WHEN (ColumnProperty(dbo.sysobjects.id, dbo.syscolumns.name, N'IsIdentity') <> 0) " +
							"THEN CONVERT(nvarchar(40), ident_seed(dbo.sysobjects.name)) " +
							"else 0 " +
							"end AS [Seed]," +
							"CASE WHEN (ColumnProperty(dbo.sysobjects.id, dbo.syscolumns.name, N'IsIdentity') <> 0) " +
							"then CONVERT(nvarchar(40), ident_incr(dbo.sysobjects.name)) " +
							"else 0 " +
							"end AS [Increament]," +
							"ISNULL(def.text,'') AS [Default]" +
							"From dbo.syscolumns " +
							"LEFT JOIN dbo.systypes " +
							"ON dbo.syscolumns.xtype = dbo.systypes.xtype " +
							"AND dbo.systypes.xtype =  dbo.systypes.xusertype  " +
							"LEFT JOIN dbo.sysindexkeys " +
							"ON dbo.syscolumns.colid = dbo.sysindexkeys.colid " +
							"AND dbo.syscolumns.id = dbo.sysindexkeys.id " +
							"AND dbo.sysindexkeys.indid IN (1,3) " +
							"RIGHT JOIN dbo.sysobjects " +
							"ON dbo.syscolumns.id = dbo.sysobjects.id " +
							"LEFT JOIN dbo.syscomments " +
							"ON dbo.syscomments.ID = dbo.sysobjects.id and dbo.syscomments.number = dbo.syscolumns.colid " +
							"LEFT JOIN dbo.syscomments def " +
							"ON def.ID = dbo.syscolumns.cdefault " +
							"WHERE " +
							" (dbo.sysobjects.name = {0})" +	// Nama Table
							" ORDER BY " +
							" dbo.syscolumns.ColID";

			// string.Format treats braces as placeholders, so any literal brace added to the query
			// text must be doubled.
			return string.Format(lQry, CRuntime.CStrSQL(TableName));
		}//GetTableFieldsQuery
		#endregion
		#endregion

		#region ODBC
		/// <summary>
		/// No member has value 0, so default(ConnectionTypeEnum) matches neither branch below; the
		/// field starts at SQLServer.
		/// </summary>
		public enum ConnectionTypeEnum : byte
		{
			SQLServer	= 0x01,
			ODBC		= 0x02
		}

		/// <summary>
		/// Setting only this property changes which wrapper the methods below use, without
		/// connecting.
		/// </summary>
		public static ConnectionTypeEnum ConnectionType
		{
			get{ return _connectionType; }
			set{ _connectionType = value; }
		}

		/// <summary>
		/// This region is a separate path. Its methods use the CSqlConnection or COdbcConnection
		/// wrapper, never SQLConnection or _dbTransaction, and BeginTransaction and
		/// CloseTransaction do not touch BeginTrans or CloseTrans.
		/// </summary>
		private static ConnectionTypeEnum		_connectionType			= ConnectionTypeEnum.SQLServer;
		private static COdbcConnection			_odbcConnection			= null;
		private static CSqlConnection			_sqlConnection			= null;

		/// <summary>
		/// True when either wrapper exists; ConnectionType is not checked.
		/// </summary>
		private static bool isValidConnectionObject()
		{
			// kalo dua-dua null maka return false
			if (_odbcConnection == null && _sqlConnection == null)
				return false;
			return true;
		}//isValidConnectionObject

		public static bool ConnectSQL(string serverName, string userName, string password, string databaseName)
		{
			// The type is switched before connecting, so it stays SQLServer even when Connect
			// returns false. The earlier SQL wrapper is closed and replaced; any ODBC wrapper is
			// kept.
			_connectionType				= ConnectionTypeEnum.SQLServer;
			if (_sqlConnection != null)	_sqlConnection.Close();
			_sqlConnection				= null;
			_sqlConnection				= new CSqlConnection();
			return _sqlConnection.Connect(serverName, userName, password, databaseName);
		}//ConnectSQL

		public static bool ConnectODBC(string dsnName)
		{
			// The type is switched before connecting, so it stays ODBC even when Connect returns
			// false. The earlier ODBC wrapper is closed and replaced; any SQL wrapper is kept.
			_connectionType				= ConnectionTypeEnum.ODBC;
			if (_odbcConnection != null)	_odbcConnection.Close();
			_odbcConnection				= null;
			_odbcConnection				= new COdbcConnection();
			return _odbcConnection.Connect(dsnName);
		}//ConnectSQL

		public static void BeginTransaction()
		{
			// Without any wrapper this does nothing and raises no error.
			if (!isValidConnectionObject()) return;
			if (_connectionType == ConnectionTypeEnum.ODBC)
				_odbcConnection.BeginTrans();
			else if (_connectionType == ConnectionTypeEnum.SQLServer)
				_sqlConnection.BeginTrans();
		}//BeginTransaction

		public static bool CloseTransaction(bool isSuccess)
		{
			try
			{
				// When the wrapper is not in a transaction, nothing is committed or rolled back
				// and true is returned. Exceptions are shown and reported as false.
				if (_connectionType == ConnectionTypeEnum.ODBC && _odbcConnection.isInTransaction())
				{
					if (isSuccess) _odbcConnection.CommitTrans();
					else _odbcConnection.Rollback();
				}
				else if (_connectionType == ConnectionTypeEnum.SQLServer && _sqlConnection.isInTransaction())
				{
					if (isSuccess) _sqlConnection.CommitTrans();
					else _sqlConnection.Rollback();
				}
				return true;
			}
			catch(Exception e)
			{
				CRuntime.MsgError(e);
				return false;
			}
		}//CloseTransaction

		public static DataSet ExecuteSelect(string SQL)
		{
			try
			{
				// Null when no wrapper exists; the methods below pass that null on.
				if (!isValidConnectionObject())
					return null;
				DataSet	lDataSet	= new DataSet();
				if (_connectionType == ConnectionTypeEnum.ODBC)
					lDataSet		= COdbcConnection.Select2DataSet(_odbcConnection, SQL);
				else if (_connectionType == ConnectionTypeEnum.SQLServer)
					lDataSet		= CSqlConnection.Select2DataSet(_sqlConnection, SQL);
				return lDataSet;
			}
			catch (SqlException e)
			{
				throw e;
			}
		}//ExecuteSelect

		public static DataTableCollection ExecuteSelectTableCollection(string SQL)
		{
			try
			{
				DataSet lDataSet = ExecuteSelect(SQL);
				return lDataSet == null ? null : lDataSet.Tables;
			}
			catch(SqlException e)
			{
				throw e;
			}
		}//ExecuteSelectTableCollection

		public static DataTable ExecuteSelectTable(string SQL, int TableIndex)
		{
			try
			{
				DataTableCollection		lDataTableCollection;

				// Eksekusi Select
				lDataTableCollection	= ExecuteSelectTableCollection(SQL);

				// Mengembalikan Hasil Eksekusi Select dalam Bentuk DataTable
				if (CRuntime.IsValidDataTable(lDataTableCollection) && lDataTableCollection.Count > TableIndex)
					return lDataTableCollection[TableIndex];
				else
					return null;
			}
			catch(SqlException e)
			{
				throw e;
			}
		}//ExecuteSelectTable

		public static DataTable ExecuteSelectTable(string SQL)
		{
			try
			{
				return ExecuteSelectTable(SQL, 0);
			}
			catch(SqlException e)
			{
				throw e;
			}
		}//ExecuteSelectTable

		public static DataRowCollection ExecuteSelectDataRowCollection(string SQL)
		{
			try
			{
				DataTable dt = ExecuteSelectTable(SQL, 0);
				// Null whenever CRuntime.IsValidDataTable rejects the table, including when no
				// table came back at all.
				if (!CRuntime.IsValidDataTable(dt)) return null;
				return dt.Rows;
			}
			catch(SqlException e)
			{
				throw e;
			}
		}//ExecuteSelectDataRowCollection

		#endregion
	}//CConnection
}
