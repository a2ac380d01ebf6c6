using System;
using System.Text;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace RUNTIME.SECURITY
{
	/// <summary>
	/// Enkripsi informasi koneksi dan password, serta manajemen pemakai.
	/// </summary>
	public sealed class CSecurity
	{
		// Kunci TripleDES (24 byte) dan IV (8 byte) yang tetap, supaya hasil enkripsi selalu sama.
		private static readonly byte[]		_key		= Encoding.ASCII.GetBytes("EVRETIA.RUNTIME.SECURITY");
		private static readonly byte[]		_iv			= Encoding.ASCII.GetBytes("RUNTIME.");

		private CSecurity()
		{
		}

		/// <summary>
		/// Meng-enkripsi string (TripleDES, hasil dalam Base64).
		/// </summary>
		/// <param name="Value">String yang akan di-enkripsi.</param>
		/// <returns>String hasil enkripsi; "" apabila Value kosong.</returns>
		public static string Encrypt(string Value)
		{
			if (Value == null || Value == "")
				return "";
			byte[] lData						= Encoding.UTF8.GetBytes(Value);
			TripleDESCryptoServiceProvider lDes	= new TripleDESCryptoServiceProvider();
			return Convert.ToBase64String(lDes.CreateEncryptor(_key, _iv).TransformFinalBlock(lData, 0, lData.Length));
		}//Encrypt

		/// <summary>
		/// Men-dekripsi string hasil <see cref="Encrypt"/>.
		/// </summary>
		/// <param name="Value">String hasil enkripsi.</param>
		/// <returns>String asli; "" apabila Value kosong atau tidak ada.</returns>
		public static string Decrypt(string Value)
		{
			if (Value == null || Value == "")
				return "";
			byte[] lData						= Convert.FromBase64String(Value);
			TripleDESCryptoServiceProvider lDes	= new TripleDESCryptoServiceProvider();
			return Encoding.UTF8.GetString(lDes.CreateDecryptor(_key, _iv).TransformFinalBlock(lData, 0, lData.Length));
		}//Decrypt

		/// <summary>
		/// Menampilkan dialog manajemen pemakai (tambah user, ubah password, hapus user).
		/// </summary>
		/// <param name="Owner">Form pemilik dialog.</param>
		public static void ShowUserManagement(Form Owner)
		{
			fUserManagement f	= new fUserManagement();
			f.ShowDialog(Owner);
			f.Dispose();
		}//ShowUserManagement
	}//CSecurity
}
