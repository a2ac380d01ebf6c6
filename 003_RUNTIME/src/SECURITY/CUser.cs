using System;
using System.Data;
using System.Data.SqlClient;
using RUNTIME.DATABASE;

namespace RUNTIME.SECURITY
{
	/// <summary>
	/// User yang memasuki aplikasi, dicek pada tabel [Users] di database yang sedang diakses.
	/// </summary>
	/// <remarks>
	/// Tabel [Users] ([UserName], [Password] hasil <see cref="CSecurity.Encrypt"/>, [IsOnline]) dibuat oleh script SECURITY/Users.sql.
	/// </remarks>
	public class CUser
	{
		private string		_name		= "";
		private string		_password	= "";

		public CUser(string Name, string Password)
		{
			_name			= "" + Name;
			_password		= "" + Password;
		}//CUser

		/// <summary>
		/// User ID.
		/// </summary>
		public string Name
		{
			get{ return _name; }
		}

		/// <summary>
		/// Mengecek User ID dan Password (case sensitif) pada tabel [Users], lalu menandai user sebagai Online.
		/// </summary>
		/// <returns>True apabila User ID dan Password valid.</returns>
		public bool IsGranted()
		{
			DataSet lDataSet	= CConnection.ExecuteWithParameter(
				"SELECT [UserName], [Password], [IsOnline] FROM [Users] WHERE [UserName] = @UserName",
				new SqlParameter("@UserName", _name));
			if (!CRuntime.IsValidDataSet(lDataSet) || !CRuntime.IsValidDataTable(lDataSet.Tables[0]))
				return false;

			DataRow lRow		= lDataSet.Tables[0].Rows[0];
			if (lRow["UserName"] + "" != _name || CSecurity.Decrypt(lRow["Password"] + "") != _password)
				return false;

			// User yang sedang Online tetap boleh masuk
			if (Convert.ToBoolean(lRow["IsOnline"]))
				CRuntime.MsgWarning(CMessages.MSG_ALREADY_ONLINE);
			SetOnline(true);
			return true;
		}//IsGranted

		/// <summary>
		/// Menandai user sebagai Offline.
		/// </summary>
		public void LogOut()
		{
			SetOnline(false);
		}//LogOut

		private void SetOnline(bool Online)
		{
			CConnection.ExecuteWithParameter(
				"UPDATE [Users] SET [IsOnline] = " + CRuntime.CBoolSQL(Online) + " WHERE [UserName] = @UserName",
				new SqlParameter("@UserName", _name));
		}//SetOnline
	}//CUser
}
