using System;
using System.Collections;
using System.Windows.Forms;
using System.Resources;
using System.ComponentModel;

namespace RUNTIME {
	#region class CMessages
	/// <summary>
	/// summary description for CMessages.
	/// </summary>
	public class CMessages {
		public CMessages() {}

		#region Procedure Static
		/// <summary>
		/// The database name fills {0} and the server name fills {1}, the reverse of the parameter
		/// order.
		/// </summary>
		public static string MSG_CANNOT_CONNECT_TO_DATABASE(string serverName, string databaseName) {
			return String.Format("Cannot connect to database {0} in this specific server {1} !", databaseName, serverName); 
		}
		/// <summary>
		/// A null or empty name picks the generic message with no field name. Otherwise the name
		/// goes in brackets: "Nama" gives "Informasi [Nama] belum lengkap !".
		/// </summary>
		public static string GetMessageIncompleteInput(string Informations) {
			if(Informations == null || Informations == "")
				return String.Format(FORMAT_MSG_INCOMPLETE_INPUT2, Informations);
			else 
				return String.Format(FORMAT_MSG_INCOMPLETE_INPUT1, Informations);
		}
		/// <summary>
		/// Same null-or-empty rule: the generic confirmation is returned unformatted, otherwise the
		/// name appears in brackets.
		/// </summary>
		public static string GetMessageDeleteConfirmation(string Informations) {
			if(Informations == null || Informations == "")
				return FORMAT_MSG_DELETE_CONFIRMATION1;
			else 
				return String.Format(FORMAT_MSG_DELETE_CONFIRMATION2, Informations);
		}
		/// <summary>
		/// Formatting uses the current culture, so day and month names follow it.
		/// </summary>
		public static string GetCreateModifiedDate(DateTime CreateDate, DateTime ModifiedDate) { return string.Format(FORMAT_CREATE_MODIFIED_DATE, CreateDate, ModifiedDate); }
		public static string GetCreateDate(DateTime CreateDate) { return string.Format(FORMAT_CREATE_DATE, CreateDate); }
		/// <summary>
		/// Each getter builds a new array on every call, so callers may modify the result. Entries
		/// end with a space so they can be concatenated, except index 0 (empty) and index 1, which
		/// has none.
		/// </summary>
		public static string[] NumericsWord { get	{ return new string[]{"","se","dua ","tiga ","empat ","lima ","enam ","tujuh ","delapan ","sembilan "}; } }
		/// <summary>
		/// Ordered from the largest level down, with an empty entry between "ribu " and the
		/// sub-thousand words; callers depend on these positions.
		/// </summary>
		public static string[] NumericsLevel { get	{ return new string[]{"triliun ","miliar ","juta ","ribu ","","ratus ","belas ","puluh "}; } }
		public static string[] NumericsLevelHundredBelow { get { return new string[]{ "puluh ", "belas ", "ratus " }; } }
		public static string OneToWords { get { return "satu "; } }
		#endregion

		#region Static Fields Read Only
		public static readonly string MSG_ALREADY_ONLINE						=	"User ini sedang Online. Proses akan tetap berlanjut.";
		/// <summary>
		/// Contains a {0} placeholder and must go through String.Format before display.
		/// </summary>
		public static readonly string MSG_MAIN_CLOSING								=	"Anda yakin ingin menutup aplikasi {0} ini ?";

		public static readonly string MSG_LOGIN_NOT_GRANTED						=	"User ID dan Password tidak valid (case sensitif)!";
		public static readonly string MSG_USERNAME_EMPTY							=	"User ID tidak boleh kosong !";
		public static readonly string MSG_PASSWORD_EMPTY							=	"Password tidak boleh kosong !";

		public static readonly string MSG_SERVER_NAME_EMPTY					=	"Nama Server tidak boleh kosong !";
		public static readonly string MSG_DATABASE_NAME_EMPTY					=	"Nama Database tidak boleh kosong !";
		public static readonly string MSG_SERVER_USERNAME_EMPTY				=	"'User Name' tidak boleh kosong !";
		public static readonly string MSG_SERVER_PASSWORD_EMPTY				=	"Password tidak boleh kosong !";

		public static readonly string FORMAT_MSG_INCOMPLETE_INPUT1		=	"Informasi [{0}] belum lengkap !";
		public static readonly string FORMAT_MSG_INCOMPLETE_INPUT2		=	"Informasi yang Anda isi belum lengkap !";

		public static readonly string FORMAT_MSG_DELETE_CONFIRMATION1	=	"Anda yakin ingin menghapus informasi ini ?";
		public static readonly string FORMAT_MSG_DELETE_CONFIRMATION2	=	"Anda yakin ingin menghapus informasi [{0}] ?";

		public static readonly string FORMAT_CREATE_MODIFIED_DATE	=	"Created on {0:ddd, dd MMM yyyy HH:mm:ss} , last modified on {1:ddd, dd MMM yyyy HH:mm:ss}.";
		public static readonly string FORMAT_CREATE_DATE	=	"Created on {0:ddd, dd MMM yyyy HH:mm:ss}.";

		#endregion

	}
	#endregion

	#region Class CResource
	/// <summary>
	/// Description for CResource.
	/// </summary>
	public class CResource {
		#region Constructor
		public CResource() { }
		public CResource(string Filename) : this() { this.Filename = Filename; }
		#endregion

		#region Default Indexer
		/// <summary>
		/// A missing key returns null instead of throwing, so a stored null looks the same as an
		/// absent key. Setting a value goes through AddDataResource and overwrites any existing
		/// entry.
		/// </summary>
		public object this[string key] {
			get {
				if(!Data.ContainsKey(key)) return null;//Kembalikan Null jika item tidak ada.
				else return Data[key];
			}
			set {AddDataResource(key,value);}
		}
		#endregion

		#region Properties
		/// <summary>
		/// Alamat file (*.resx) yang akan di-Load dari kontruktor atau slasalah satu prosedur.
		/// </summary>
		public string Filename {
			get {return _filename;}
			set {_filename = value;}
		}
		/// <summary>
		/// Kontainer yang akan digunakan untuk menampung data pada resource.
		/// </summary>
		public Hashtable Data {
			get {return _data;}
			set {_data = value;}
		}

		#endregion

		#region Methods
		/// <summary>
		/// Menghapus semua data yang tersimpan pada properti Data.<br></br>
		/// Setelah berhasil dihapus, maka kosong panggil method SaveToResource jika ingin mengupdate resource yang bersangkutan.
		/// </summary>
		public void Clear() {
			try {
				if(Data!=null) Data.Clear();
			}catch(Exception ex) {
				throw ex;
			}
		}

		/// <summary>
		/// Prosedur untuk menyimpan data ke dalam Resource Launcher yang berada maun akan diatur
		/// pada properti Filename.
		/// </summary>
		/// <returns>True (Proses penyimpanan data berhasil)<br></br>False (Proses penyimpanan gagal.).</returns>
		public bool SaveToResource() {
			// Writes to a timestamped file under the user's application data folder, then copies
			// it over Filename and deletes it. Filename is only replaced after a complete write.
			// Null or empty Data returns false and leaves Filename untouched.
			ResXResourceWriter rsxw=null;
			try {                
				if(Data!=null && Data.Count>0){
					string filename
						= System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) 
						, DateTime.Now.ToString("yyyyMMddHHmmss")
						+ ".res");
					rsxw=new ResXResourceWriter(filename);
					foreach(DictionaryEntry str in Data) {
						// Resx keys are strings, so non-string keys are stored as their ToString
						// text.
						string rKey=str.Key + "";
						object rValue=str.Value;
						rsxw.AddResource(rKey,rValue);
					}
					// Generate and Close must finish before the copy so the temporary file is
					// complete and released.
					rsxw.Generate();
					rsxw.Close();
					System.IO.File.Copy(filename,Filename,true);
					System.IO.File.Delete(filename);
					return true;
				}
			}catch(Exception ex) {
				throw ex;
			}finally{
				if(rsxw!=null) rsxw.Close();
			}
			return false;
		}

		/// <summary>
		/// Prosedur yang digunakan untuk me-load data resx, yang filenya terdapat pada properti Filename
		/// </summary>
		/// <returns>True (Proses Load resx berhasil)<br></br>False (Proses Load gagal)</returns>
		public bool LoadFromResource(){
			// A missing file returns false and leaves Data unchanged. Existing entries are kept
			// and loaded keys overwrite matching ones, so call Clear first to get an exact copy of
			// the file.
			ResXResourceReader rsxr=null;
			try {
				if(!System.IO.File.Exists(Filename)) return false;
				rsxr=new ResXResourceReader(Filename);
				if(rsxr!=null){
					System.Collections.IDictionaryEnumerator id=rsxr.GetEnumerator();
					if(this.Data==null) this.Data=new Hashtable();
					while(id.MoveNext()){
						string rKey=id.Key + "";
						object rValue=id.Value;
						Data[rKey]=rValue;
					}
					rsxr.Close();
					return true;
				}
			}catch(Exception ex){
				throw ex;
			}finally{
				if(rsxr!=null) rsxr.Close();
			}
			return false;
		}

		/// <summary>
		/// Prosedur untuk menambah data yang tersimpan pada Hashtable berdasarkan key yang unknown.
		/// </summary>
		/// <param name="Key">Key data yang disimpan atau akan diakses kemudian.</param>
		/// <param name="Data">Data yang akan ditambah</param>
		public void AddDataResource(string Key, object Data) {
			// The Contains check makes a duplicate key overwrite the entry; Hashtable.Add would
			// throw ArgumentException instead.
			if(this.Data==null) this.Data=new Hashtable();
			if(this.Data.Contains(Key)) this.Data[Key]=Data;
			else this.Data.Add(Key,Data);
		}

		/// <summary>
		/// Searches the entry assembly, not this library, and returns the first manifest name that
		/// ends with resource_name, ignoring case. Returns null when nothing matches. Because
		/// manifest names carry a namespace prefix, a bare file name is enough, and if two
		/// resources share the suffix the first in the list wins.
		/// </summary>
		public static System.IO.Stream GetEmbeddedResource(string resource_name)
		{
			string resource=null;
			System.Reflection.Assembly current=System.Reflection.Assembly.GetEntryAssembly();
			string[] resource_names=current.GetManifestResourceNames();
			foreach(string key in resource_names)
			{
				if(key.ToLower().EndsWith(resource_name.ToLower()))
				{
					resource=key;
					break;
				}
			}
			System.IO.Stream strm=null;
			if(resource!=null) strm=current.GetManifestResourceStream(resource);
			return strm;
		}

		#endregion

		#region Fields
		private string _filename="";
		private Hashtable _data=new Hashtable();
		#endregion

	}
	#endregion
}
