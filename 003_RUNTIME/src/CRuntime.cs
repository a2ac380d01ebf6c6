/*
 * Gathers static helpers for a Windows Forms application: message boxes, single-instance form
 * display, per-user registry settings, SQL literal text, base conversions, spelling amounts in
 * words, and round-tripping a DataSet through XML text. The ShowSDIForm overloads, ShowSDIForm1
 * and Form_Closed share _formBuffer, a cache keyed by a form type's FullName. BusyCursor,
 * BusyCursorMessage and BusyCursorStop share _animatedProgress. A message set through
 * BusyCursorMessage only shows between BusyCursor(true) and BusyCursorStop. Text from
 * GetXMLFromDataSet is meant to be read back by GetDataSetFromXML.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;

using System.Drawing;
using System.Reflection;
using System.Threading;

namespace RUNTIME
{
	/// <summary>
	/// Summary description for CRuntime.
	/// </summary>
	public sealed class CRuntime
	{
		/// <summary>
		/// Progress window shared by the busy-cursor methods; it is recreated whenever it is null
		/// or has been disposed.
		/// </summary>
		static AnimatedProgress _animatedProgress;
		/// <summary>
		/// Holds open forms keyed by type FullName, so each form class has at most one cached
		/// instance; it is created lazily by the show methods and Form_Closed removes entries from
		/// it.
		/// </summary>
		internal static Hashtable _formBuffer;
		private static bool lclFirstInstance = false;
		/// <summary>
		/// Kept in a static field so the mutex from PreviousInstance is not collected while the
		/// process runs; lclFirstInstance receives its createdNew result.
		/// </summary>
		private static System.Threading.Mutex lclMutex;

		public CRuntime()
		{
		}
		~CRuntime()
		{
			// Because _formBuffer is static, finalizing any instance empties the cache for every
			// caller, including forms that are still open.
			if(_formBuffer != null)
				_formBuffer.Clear();
			_formBuffer = null;
		}

		#region static public
		public static string StringFormatNow
		{
			// dddd    - tuesday
			// dd      - 14
			// MMMM    - august
			// yyyy    - 2004           
			// HH      - 24 hours
			// mm      - minute
			// ss      - seconds                                                        
			get 
			{
				return "dddd, dd MMMM yyyy HH:mm:ss";
			}
		}

		public static string StringFormatNowStatusBar
		{
			// dddd    - tuesday
			// dd      - 14
			// MMMM    - august
			// yyyy    - 2004           
			// HH      - 24 hours
			// mm      - minute
			// ss      - seconds                                                        
			get 
			{
				return "dddd, dd MMMM yyyy - HH:mm";
			}
		}
		public static string StringFormatDate
		{
			// dd      - 14
			// MMMM    - august
			// yyyy    - 2004                              
			get 
			{
				return "dd MMMM yyyy";
			}
		}
		public static string StringFormatHour
		{
			get 
			{
				// HH      - 24 hours
				// mm      - minute
				// ss      - seconds                                      
				return "HH:mm:ss";
			}
		}
		public static string StringFormat3Digits
		{
			get 
			{
				// ddd     - sat
				// dd      - 14
				// MMM     - aug
				// yyyy    - 2004
				return "ddd, dd MMM yyyy";
			}
		}		
		public static string StringFormatDate4Saving
		{
			// yyyy    - 2004
			// MM      - 08
			// dd      - 14
			get 
			{
				return "yyyy.MM.dd";
			}
		}
		public static string StringFormatDateTime4Saving
		{
			// yyyy    - 2004
			// MM      - 08
			// dd      - 14
			// HH      - 24 hours
			// mm      - minute
			// ss      - seconds
			get 
			{
				return "yyyy.MM.dd HH:mm:ss";
			}
		}
		/// <summary>
		/// GetDefaultValue returns this for a null or DBNull DateTime; each read builds a new
		/// DateTime.
		/// </summary>
		public static DateTime DateTimeNullValue
		{
			get
			{
				return new DateTime(1900, 1, 1, 0, 0, 0, 0);
			}
		}
		
		public static string CStrSQL(string Value)
		{
			// Doubles every single quote and then wraps the text in quotes, so O'Neil becomes
			// 'O''Neil'; a null Value throws on Replace.
			string val = Value.Replace("'", "''");
			val = "'" + val + "'";
			return val;
		}
		public static string CDateSQL(DateTime Value)
		{
			// Uses the yyyy.MM.dd HH:mm:ss pattern inside quotes, with no time zone; fractions of
			// a second are dropped.
			string val = Value.ToString(StringFormatDateTime4Saving);
			val = "'" + val + "'";
			return val;
		}
		public static string CBoolSQL(bool Value)
		{
			// Gives an unquoted 1 or 0, for a bit-style column.
			string val = (Value)? "1":"0";
			return val;
		}
		
		public static string BracketRectangle(object Value)
		{
			// Value must be a string or null (null gives []); any other type throws
			// InvalidCastException on the cast.
			string val = "["+(string)Value+"]";
			return val;
		}

		/// <summary>
		/// DateTime and bool are value types, so they are tested before IsValueType, or they would
		/// map to Number; only the exact Image type matches BLOB, and every other reference type
		/// maps to String.
		/// </summary>
		public static string CTTXDataType(Type type)
		{
			//<element name="String"/>
			if(type.Equals(typeof(string)))
				return "String";
			
			//<element name="Date"/>
			else if(type.Equals(typeof(DateTime)))
				return "Date";

			//<element name="Boolean"/>
			else if(type.Equals(typeof(bool)))
				return "Boolean";

			//<element name="BLOB"/>
			else if(type.Equals(typeof(Image)))
				return "BLOB";

			//<element name="Number"/>
			else if(type.IsValueType)
				return "Number";

			else
				return "String";
		}

		public static void MsgError(Exception e)
		{			
			// Resets any wait cursor left by BusyCursor before the dialog shows source, message
			// and stack trace.
			Cursor.Current = Cursors.Default;

			MessageBox.Show(
				e.Source + "\n" + 
				e.Message + "\n" + 
				e.StackTrace,
				"Error",
				MessageBoxButtons.OK,
				MessageBoxIcon.Error
				);
		}

		public static void MsgInfo(string Message, string Title)
		{
			Cursor.Current = Cursors.Default;
			
			MessageBox.Show(
				Message,
				Title,
				MessageBoxButtons.OK,
				MessageBoxIcon.Asterisk
				);
		}

		public static void MsgInfo(string Message)
		{
			MsgInfo(Message, "Information");
		}
		
		public static void MsgWarning(string Message, string Title)
		{
			Cursor.Current = Cursors.Default;

			MessageBox.Show(
				Message,
				Title,
				MessageBoxButtons.OK,
				MessageBoxIcon.Warning
				);
		}

		public static void MsgWarning(string Message)
		{
			MsgWarning(Message, "Warning");
		}

		public static DialogResult MsgConfirm(string Message, string Title, MessageBoxButtons MessageBoxButtons)
		{
			Cursor.Current = Cursors.Default;
			
			// Returns the button the user chose; the shorter overloads supply YesNo and a default
			// title.
			return MessageBox.Show(
				Message,
				Title,
				MessageBoxButtons,
				MessageBoxIcon.Question
				);
		}

		public static DialogResult MsgConfirm(string Message, string Title)
		{
			return MsgConfirm(Message, Title, MessageBoxButtons.YesNo);
		}

		public static DialogResult MsgConfirm(string Message, MessageBoxButtons MessageBoxButtons)
		{
			return MsgConfirm(Message, "Konfirmasi", MessageBoxButtons);
		}

		public static DialogResult MsgConfirm(string Message)
		{
			return MsgConfirm(Message, "Confirmation");
		}

		/// <summary>
		/// Display form with Single Instance
		/// </summary>
		/// <param name="FormType">The type of form ex: typeof(FormProduct)</param>
		/// <param name="ConstructorTypes"></param>
		/// <param name="ConstructorValues"></param>
		public static void ShowSDIForm(Type FormType, System.Windows.Forms.Form MDIForm, Type[] ConstructorTypes, object[] ConstructorValues)
		{					
			// Forms are cached by the type's FullName, so different constructor arguments still
			// reuse the one cached instance.
			string classname = FormType.FullName;
			bool isNew = true;
			if(_formBuffer == null)
				_formBuffer = new Hashtable();
			else
				isNew = !_formBuffer.Contains(classname);
			
			Form frm = null;
			if(isNew)
			{
				// GetConstructor needs an exact parameter-type match; if there is none it returns
				// null and Invoke throws NullReferenceException.
				ConstructorInfo constructor = FormType.GetConstructor(ConstructorTypes);

                frm = (Form)constructor.Invoke(ConstructorValues);
				frm.StartPosition = FormStartPosition.CenterScreen;		
				// Form_Closed drops the cache entry when the form closes, so the next call builds
				// a fresh instance instead of reusing a disposed one.
				frm.Closed += new EventHandler(Form_Closed);
                _formBuffer.Add(classname, frm);
			}		
			else			
				frm = (Form)_formBuffer[classname];

			// Only an MDI container becomes the parent; otherwise the form opens as a top-level
			// window.
			if((MDIForm != null)&&(MDIForm.IsMdiContainer))
				frm.MdiParent = MDIForm;

			frm.BringToFront();
			// A minimized cached form is restored so Show makes it visible again.
			if(frm.WindowState == FormWindowState.Minimized)
				frm.WindowState = FormWindowState.Normal;
			frm.Show();
		}

		/// <summary>
		/// Display form with Single Instance
		/// </summary>
		/// <param name="FormType">The type of form ex: typeof(FormProduct)</param>
		public static void ShowSDIForm(Type FormType, System.Windows.Forms.Form MDIForm)
		{			
			// The empty Type array selects the parameterless constructor, which accepts the null
			// argument array.
			ShowSDIForm(FormType, MDIForm, new Type[]{ }, null);
		}

		/// <summary>
		/// Display form with Single Instance
		/// </summary>
		/// <param name="FormType">The type of form ex: typeof(FormProduct)</param>
		public static void ShowSDIForm(Type FormType)
		{			
			ShowSDIForm(FormType, null);
		}

		/// <summary>
		/// Display form with Single Instance
		/// </summary>
		/// <param name="Form">The type of form ex: typeof(FormProduct)</param>
		public static bool ShowSDIForm(System.Windows.Forms.Form Form, System.Windows.Forms.Form MDIForm)
		{
			// show selalu jika tidak bisa ketemu
			bool bshow = false;
			// Caches the given instance under its type's FullName; no Closed handler is attached
			// here, so stale entries are found later through IsDisposed.
			if(_formBuffer == null)
			{
				_formBuffer = new Hashtable();
				_formBuffer.Add(Form.GetType().FullName, Form);
				bshow = true;
			}
			else
			{
				if(!_formBuffer.Contains(Form.GetType().FullName))
				{
					_formBuffer.Add(Form.GetType().FullName, Form);
					bshow = true;
				}
				else
				{
					System.Windows.Forms.Form xfrm = (System.Windows.Forms.Form) _formBuffer[Form.GetType().FullName];
					// A disposed cached form is replaced by the passed instance; otherwise the
					// cached form is shown and the passed instance is not used.
					if(xfrm.IsDisposed)
					{
						_formBuffer[Form.GetType().FullName] = Form;
					}
					Form = (System.Windows.Forms.Form) _formBuffer[Form.GetType().FullName];
					bshow = true;
				}
			}
			if(bshow)
			{
				Form.StartPosition = FormStartPosition.CenterScreen;				
				if((MDIForm != null)&&(MDIForm.IsMdiContainer))
					Form.MdiParent = MDIForm;					
				if(Form.WindowState == FormWindowState.Minimized)					
					Form.WindowState = FormWindowState.Normal;
				Form.BringToFront();
				Form.Show();								
			}
			// bshow is set true on each of the three paths, so this overload returns true every
			// time.
			return bshow;
		}

		/// <summary>
		/// Display form with Single Instance
		/// </summary>
		/// <param name="Form">The type of form ex: typeof(FormProduct)</param>
		public static bool ShowSDIForm(System.Windows.Forms.Form Form)
		{
			bool bshow = false;
			bshow = ShowSDIForm(Form, null);
			return bshow;
		}

		/// <summary>
		/// Display form with Single Instance
		/// </summary>
		/// <param name="FormType">The type of form ex: typeof(FormProduct)</param>
		public static void ShowSDIForm1(Type type, Form parent)
		{
			if (_formBuffer == null)
				_formBuffer = new Hashtable();

			string name = type.FullName;

			Form form = null;
			if(_formBuffer.ContainsKey(name))
			{
				// An existing form is brought to front but not restored from minimized.
				form = (Form) _formBuffer[name];
				form.BringToFront();
			}
			else
			{
				// CreateInstance with no arguments needs a public parameterless constructor;
				// StartPosition is left as the form sets it.
				form = (Form) type.InvokeMember(null, BindingFlags.CreateInstance, null, null, null);							
				if((parent != null)&&(parent.IsMdiContainer))
					form.MdiParent = parent;
				form.Closed += new EventHandler(Form_Closed);
				_formBuffer.Add(name, form);
			}
			if(form != null)			
				form.Show();
		}

		private static void Form_Closed(object sender, EventArgs e)
		{
			Form frm = sender as Form;
			if(frm != null)
			{
				string classname = frm.GetType().FullName;
				// Contains guards against a key that is already gone before Remove.
				if(_formBuffer.Contains(classname))
				{
					_formBuffer.Remove(classname);
				}
			}
		}

		public static void BringToFront(Form Form)
		{
			// Restores a minimized form first, since BringToFront alone leaves it minimized.
			if(Form.WindowState == FormWindowState.Minimized)					
				Form.WindowState = FormWindowState.Normal;
			Form.BringToFront();			
		}

		/// <returns>True if there was previous instance; otherwise false</returns>
		public static bool PreviousInstance()
		{
			// Releases the mutex taken by an earlier call before creating the next; ReleaseMutex
			// must run on the thread that owns it.
			if(lclMutex != null)
				lclMutex.ReleaseMutex();
			// The name comes from the per-user application data path with backslashes replaced,
			// because Windows reads a backslash in a mutex name as a namespace separator;
			// createdNew is false when another process already holds that name.
			lclMutex = new System.Threading.Mutex(true, Application.UserAppDataPath.Replace("\\", "_"), out lclFirstInstance);
			//secara umum False : sudah pernah. True first instance
			return (!lclFirstInstance);		
		}
		
		public static void SaveSetting(string location, string category, string name, object value)
		{
			// Creates location and category under HKEY_CURRENT_USER as needed and disposes both
			// keys after writing.
			using (Microsoft.Win32.RegistryKey key = Registry.CurrentUser.CreateSubKey(location))
			using (Microsoft.Win32.RegistryKey sub = key.CreateSubKey(category))
				sub.SetValue( name, value);
		}

		public static void SaveSetting(string category, string name, object value)
		{
			// The default location is Software\ followed by the application's product name.
			string location = string.Format(@"Software\{0}", Application.ProductName);
			SaveSetting(location, category, name, value);
		}

		public static void SaveSetting(string name, object value)
		{
			SaveSetting("", name, value);
		}

		public static object GetSetting(string location, string category, string name, object defaultvalue)
		{	
			// A missing location or category yields defaultvalue instead of throwing, and GetValue
			// gives defaultvalue for a missing name.
			using (RegistryKey key = Registry.CurrentUser.OpenSubKey(location))
			using (RegistryKey sub = (key == null ? null : key.OpenSubKey(category)))
				return (sub == null ? defaultvalue : sub.GetValue(name, defaultvalue));
		}
		public static object GetSetting(string category, string name, object defaultvalue)
		{	
			string location = string.Format(@"Software\{0}", Application.ProductName);
			return GetSetting(location, category, name, defaultvalue);	
		}

		public static object GetSetting(string category, string name)
		{
			return GetSetting(category, name, null);
		}

		public static object GetSetting(string name)
		{
			return GetSetting("", name, null);
		}

		/// <summary>
		/// Copies format and replaces each brace group: a run of zeros formats value to that many
		/// digits, a run of d, m, y, h or s formats the current time, and other characters inside
		/// braces are copied unchanged. For example, "INV-{0000}" with value 7 gives "INV-0007".
		/// </summary>
		public static string GetFormat(string format, int value)
		{
			string result = "";
			string text = format;
			for(int i = 0; i < text.Length; i++)
			{
				// Characters outside braces are copied, and a lone closing brace is dropped.
				string ch = text.Substring(i, 1);
				switch(ch.ToLower())
				{
					case "{":
						for(int j = i + 1; j < text.Length; j++)
						{
							string token = text.Substring(j, 1);
							if(token.ToLower() == "}")
								break;

							string pattern = "";
							if(token.ToLower() == "0")
							{
								pattern = "";
								// Collects the zero run; j stops on the first other character or
								// at the end of the text.
								while(token.ToLower() == "0")
								{
									pattern += token;
									j++;
									if(j < text.Length)
										token = text.Substring(j, 1);
									else
										break;
								}
								result += string.Format("{0:" + pattern + "}", value);
								// Sets i to the character after the run and steps j back so the
								// loop's j++ lands on it again; if it is the closing brace the
								// inner loop breaks and the outer loop moves past it.
								i = j--;
							}
							else if(token.ToLower() == "d" || token.ToLower() == "m" || token.ToLower() == "y" || token.ToLower() == "h" || token.ToLower() == "s")
							{
								pattern = "";
								// Letters are matched in any case but kept as written, so MM means
								// month and mm means minute.
								while(token.ToLower() == "d" || token.ToLower() == "m" || token.ToLower() == "y" || token.ToLower() == "h" || token.ToLower() == "s")
								{
									pattern += token;
									j++;
									if(j < text.Length)
										token = text.Substring(j, 1);
									else
										break;
								}
								result += DateTime.Now.ToString(pattern);
								i = j--;
							}
							else
							{
								result += token;
								// Marks the copied character as consumed; an unclosed brace runs
								// to the end of the text.
								i = j;
							}
						}
						break;
					case "}":
						break;
					default:
						result += ch;
						break;
				}
			}
			return result;
		}

		public static string CObjectToNumeric(object value)
		{
			// null becomes "0"; any other value uses its ToString text.
			return (value == null)? "0" : value + "";
		}

		public static int CObjectToInt(object value)
		{
			// int.Parse throws for text that is not a whole number, such as "1.5", or for DBNull,
			// whose text is empty.
			return int.Parse(CObjectToNumeric(value));
		}

		public static bool CObjectToBool(object value)
		{
			// null counts as true; otherwise the text must read True or False in any case, or
			// bool.Parse throws.
			return bool.Parse((value == null)? "True" : value + "");
		}

		public static string CObjectToString(object value)
		{
			return (value == null)? "" : value + "";
		}

		public static void ApplyXPTheme()
		{
			// EnableVisualStyles only affects controls created after it, so it must run before the
			// first form is built.
			Application.EnableVisualStyles();
			Application.DoEvents();
		}

		public static bool IsValidControl(Control prmControl)
		{
			return prmControl.Enabled && prmControl.Visible;
		}
		public static bool IsValidControl(ToolBarButton prmControl)
		{
			return prmControl.Enabled && prmControl.Visible;
		}

		public static bool IsNumeric(string value)
		{
			// Empty text is false; signs, decimal points and spaces fail, so "-5" is not numeric.
			if(value.Length ==0) return false;
			foreach(char ch in value.ToCharArray())
			{
				if(!char.IsDigit(ch)) return false;
			}
			return true;
		}

		public static bool IsValidDataSet(DataSet value)
		{
			return (value != null && value.Tables.Count > 0);
		}
		public static bool IsValidDataTable(DataTable value)
		{
			// True only for a non-null table with at least one row; the collection overload
			// instead counts tables.
			return (value != null && value.Rows.Count > 0);
		}
		public static bool IsValidDataTable(DataTableCollection value)
		{
			return (value != null && value.Count > 0);
		}

		public static object GetFieldValue(string fieldName, DataRow row)
		{
			// A null row or an unknown column gives null; a DBNull cell comes back as
			// DBNull.Value.
			if(row==null) return null;
			if(!row.Table.Columns.Contains(fieldName)) return null;
			return row[fieldName];
		}

		public static void SetFieldValue(string fieldName, object value, DataRow row)
		{
			// A null row or an unknown column makes the write do nothing.
			if(row==null) return;
			if(!row.Table.Columns.Contains(fieldName)) return;
			row[fieldName] = value;
		}

		public static DateTime GetDateOnly(DateTime value)
		{
			// Keeps only the date part; the new value has Unspecified Kind.
			return new DateTime(value.Year, value.Month, value.Day, 0, 0, 0);
		}
		
		/// <summary>
		/// berguna untuk numeric yg terbilang
		/// </summary>
		/// <returns></returns>

		public static string NumericToWords(decimal value, string CurrencyName)
		{
			// Formats value with 15 zero-padded integer digits and 2 decimals, then reads the
			// integer part as five three-digit groups from the left, with level 0 highest and
			// level 4 the units. For example, 1234.5 gives "000000000001234.50": groups 0 to 2 are
			// skipped, group 3 is "001" and group 4 is "234".
			int digit = 15;
			int digitAfterComma = 2;
			string digits = "0".PadLeft(digit, '0');
			string digitsAfterComma =  "0".PadLeft(digitAfterComma, '0');
			string val = value.ToString(digits + "." + digitsAfterComma);	

			string keluaran = "";
			for(int i = 0; i < digit; i += 3)
			{
				string subval = val.Substring(i, 3);
				int numeric = int.Parse(subval);
				// All-zero groups add neither digit words nor their level word.
				if(numeric == 0)
				{
					continue;
				}
							
				int level = i/3;

				//hundred
				string hundred = subval.Substring(0,1);
				//tens .. 20, 37 (tens)
				string ten = subval.Substring(1,1);
				//digit .. 20, 37 (digit)
				string dig = subval.Substring(2,1);

				int Hundred = int.Parse(hundred);
				int Ten = int.Parse(ten);
				int Digit = int.Parse(dig);

				if(Hundred > 0)
					keluaran = keluaran + CMessages.NumericsWord[Hundred] + 
						CMessages.NumericsLevelHundredBelow[2];

				if(Ten > 0)
				{
					// With a tens digit of 1 and a nonzero unit, the unit word plus
					// NumericsLevelHundredBelow[1] is used, and the unit block below is skipped
					// because Ten is 1.
					if(Ten == 1 && Digit > 0)
						keluaran = keluaran + CMessages.NumericsWord[Digit] + CMessages.NumericsLevelHundredBelow[1];
					else
						keluaran = keluaran + CMessages.NumericsWord[Ten] + CMessages.NumericsLevelHundredBelow[0];
				}

				if((Digit > 0)&&(Ten!=1))
				{
					// A 1 uses OneToWords except when it stands alone in the level-3 group, so
					// 1000 (group "001") and 21000 (group "021") spell that 1 differently.
					if((Digit == 1)&&((level!=3)||(Hundred + Ten != 0)))
						keluaran += CMessages.OneToWords;
					else if(Digit == 1)
						keluaran += CMessages.NumericsWord[Digit];
					else
						keluaran += CMessages.NumericsWord[Digit];					
				}
				
				keluaran += CMessages.NumericsLevel[level];
			}
			keluaran = string.Format("{0} {1}", keluaran.Trim(), CurrencyName);
				
			// The last two characters are the cents; a nonzero value is spelled by a recursive
			// call that joins it with " dan " and the unit "sen".
			string afterValue = val.Substring(val.Length - digitAfterComma, digitAfterComma);
			int checkZeroComma = int.Parse(afterValue);
			if(checkZeroComma > 0)
			{
				keluaran += " dan ";
				keluaran += NumericToWords(decimal.Parse(afterValue), "sen");
			}
			return keluaran.Trim();
		}

		public static object GetDefaultValue(object value, Type type)
		{
			// Null and DBNull map to a type default: DateTimeNullValue, an empty string, false, a
			// boxed int 0 for other value types, or null for reference types. Any other value is
			// returned unchanged.
			if((value == null || value == DBNull.Value))
			{	
				if(type.Equals(typeof(DateTime)))
					return DateTimeNullValue;
				else if(type.Equals(typeof(string)))
					return "";
				else if(type.Equals(typeof(bool)))
					return false;
				else if(type.IsValueType)
					return 0;
				else
					return null;
			}
			else
				return value;
		}

		public static object IsNull(object value, Type type)
		{
			return GetDefaultValue(value, type);
		}

		public static bool IsValidArray(Array value)
		{
			return (value != null && value.Length > 0);
		}		

		public static string BusyCursorMessage
		{
			set
			{
				// Ignored unless a live progress form exists.
				if(_animatedProgress != null && _animatedProgress.IsDisposed == false)
				{
					_animatedProgress.Message = value;					
					// DoEvents lets the form repaint the new message while the caller keeps the UI
					// thread busy.
					Application.DoEvents();
				}
			}
		}
		public static void BusyCursor()
		{
			BusyCursor(false);
		}

		public static void BusyCursor(bool showAnimationProgress)
		{
			try
			{	
				Cursor.Current = Cursors.WaitCursor;
				if(showAnimationProgress)
				{	
					// The progress form is reused until disposed and shown modeless; exceptions
					// below are written to the console and not rethrown.
					if(_animatedProgress == null || _animatedProgress.IsDisposed)
						_animatedProgress = new AnimatedProgress();

					_animatedProgress.StartPosition = FormStartPosition.CenterScreen;
					_animatedProgress.Show();	
					Application.DoEvents();
				}
			}
			catch(Exception hit)
			{
				Console.Write(hit);
			}
		}
		
		public static void BusyCursorStop()
		{
			if(_animatedProgress != null && _animatedProgress.IsDisposed == false)
				_animatedProgress.Close();			
			Cursor.Current = Cursors.Default;
		}

		public static string GetXMLFromDataSet(DataSet dataSet)
		{
			try
			{				
				if(dataSet == null)
				{
						return "";
				}				
				else
				{
				    MemoryStream newMemoryStream = new MemoryStream();
                    // Writing the schema with the data lets GetDataSetFromXML rebuild the tables
                    // and column types through ReadSchema.
                    dataSet.WriteXml(newMemoryStream, XmlWriteMode.WriteSchema);
				    if(newMemoryStream == null)
				    {
					    return "";
				    }
				    else
				    {
					    string result;
					    // WriteXml writes UTF-8 by default, so decoding the bytes as UTF-8
					    // recovers the text.
					    result = System.Text.Encoding.UTF8.GetString(newMemoryStream.ToArray());
					    return result;
				    }
				}
            }
            catch(Exception err) 
			{
					throw err;
			}
		}
		
		public static DataSet GetDataSetFromXML (String xmlDataSet)
		{
			try
			{
				
				string iXMLDataSet = xmlDataSet;
				// Null or empty text yields null rather than an empty DataSet.
				if(iXMLDataSet == null)
				{
					return null;
				}				
				else
				{
					if(iXMLDataSet.Equals(""))
					{
						return null;
					}
					else
					{
						StringReader iStringReader = new StringReader(iXMLDataSet);
						XmlReaderSettings iSettings = new XmlReaderSettings();
						// A DTD makes reading throw an XmlException, and no external resources are
						// resolved.
						iSettings.DtdProcessing = DtdProcessing.Prohibit;
						iSettings.XmlResolver = null;
						XmlReader iXmlReader = XmlReader.Create(iStringReader, iSettings);
						DataSet iDataSet = new DataSet();
						iDataSet.ReadXml(iXmlReader, XmlReadMode.ReadSchema);
						return iDataSet;
					}
				}
			}
			catch(Exception err) 
			{
				throw err;
			}
		}

		public static bool OpenFile(IWin32Window window, 
			ref OpenFileDialog openFileDialog)
		{
			// True only when the user closes the dialog with OK.
			return (openFileDialog.ShowDialog(window) == DialogResult.OK);
		}

		public static bool OpenFile(ref OpenFileDialog openFileDialog)
		{
			return (openFileDialog.ShowDialog() == DialogResult.OK);
		}

		/// <summary>
		/// open file dialog
		/// </summary>
		/// <param name="window">window to bind</param>
		/// <param name="openFileDialog">open file dialog</param>
		/// <returns>stream of file</returns>
		public static Stream OpenFile(IWin32Window window, OpenFileDialog openFileDialog)
		{			
			Stream stream = null;
			// Null when the dialog is cancelled; otherwise a read-only stream of the chosen file,
			// which the caller must dispose.
			if(OpenFile(window, ref openFileDialog))
				stream = openFileDialog.OpenFile();				
			return stream;
		}

		/// <summary>
		/// open file dialog
		/// </summary>
		/// <param name="window">window to bind</param>
		/// <param name="openFileDialog">open file dialog</param>
		/// <returns>stream of file</returns>
		public static Stream OpenFile(IWin32Window window, OpenFileDialog openFileDialog, out OpenFileDialog openFileDialogOut)
		{			
			Stream stream = null;
			if(OpenFile(window, ref openFileDialog))
				stream = openFileDialog.OpenFile();				
			// Hands back the same dialog so the caller can read FileName.
			openFileDialogOut = openFileDialog;
			return stream;
		}

		/// <summary>
		/// open file dialog
		/// </summary>
		/// <param name="window">window to bind</param>
		/// <param name="openFileDialog">open file dialog</param>
		/// <returns>stream of file</returns>
		public static Stream OpenFile(OpenFileDialog openFileDialog)
		{
			return OpenFile(null, openFileDialog);
		}

		/// <summary>
		/// open file dialog
		/// </summary>
		/// <param name="window">window to bind</param>
		/// <param name="openFileDialog">open file dialog</param>
		/// <returns>stream of file</returns>
		public static Stream OpenFile(OpenFileDialog openFileDialog, out OpenFileDialog openFileDialogOutput)
		{
			return OpenFile(null, openFileDialog, out openFileDialogOutput);
		}

		public static string OpenFile(string filename) 
		{
			try
			{
            // A missing file or any read error gives null; otherwise the whole file as text.
            if (System.IO.File.Exists(filename) == false)
				return null;

            using (System.IO.StreamReader openfile = new System.IO.StreamReader(filename))
                return openfile.ReadToEnd();
			}
			catch
			{
            return null;
			}
		}

		public static byte[] ImageToBytes(Image value)
		{
			System.Drawing.ImageConverter conv = new ImageConverter();
			// ImageConverter serializes the image to a byte array.
			return (byte[])conv.ConvertTo(value, typeof(byte[]));				
		}

		public static Image BytesToImage(byte[] value)
		{
			// The MemoryStream is left open because Image.FromStream needs it for the image's
			// lifetime.
			return Image.FromStream(new MemoryStream(value) );
		}		



		public static long HexToDec(string value)
		{
			long dec		= 0;
			long hexValue	= 0;
			long basis		= 16; // heksadesimal based

			char[] hexChars = value.ToCharArray();
			int len = hexChars.Length;

			int length = len - 1;
			// Each character adds its digit value times 16 to the power of its distance from the
			// right, so "1F" is 1*16 + 15 = 31; characters that are not hex digits count as 0.
			for(int i = 0; i < len; i++)
			{
				string sval = hexChars[i].ToString();
				hexValue = HexaDigitValue(sval);
				dec += hexValue * (long) Math.Pow(basis, length - i);
			}

			return dec;
		}
		public static string DecToHex(long value)
		{
			string hex = "";
			long hexform	= 16;
			long c			= value;
			long a			= value;
			long b			= 0;
			// The loop runs at most once: the quotient is written by the recursive call, then c
			// becomes the remainder. For 255, the quotient 15 gives F and the remainder 15 gives
			// F, so the result is FF; negative values give an empty string.
			for(c = value; c >= hexform; c = a - b*hexform)
			{
				b = (int)(a/hexform);
				hex += DecToHex(b);				 
			}
			hex += HexaDigit(c);
			return hex.Trim();
		}
		
		public static long ByteToDec(params byte[] value)
		{
			long dec = 0;
			long binValue = 0;
			long basis = 256; // byte based

			int len = value.Length;

			int length = len - 1;
			// Reads the bytes as big-endian base 256, so {1, 44} gives 256 + 44 = 300.
			for(int i = 0; i < len; i++)
			{				
				binValue = value[i];
				dec += binValue * (long) Math.Pow(basis, length - i);
			}

			return dec;
		}

		public static string DecToByte(long value)
		{
			string hex = "";
			long hexform	= 256;
			long c			= value;
			long a			= value;
			long b			= 0;
			// Same quotient-and-remainder recursion in base 256, but the result holds
			// space-separated decimal byte values, so 300 gives "1 44".
			for(c = value; c >= hexform; c = a - b*hexform)
			{
				b = (int)(a/hexform);
				hex += DecToByte(b);				 
			}
			hex = hex + " " + c;
			return hex.Trim();
		}		

		public static byte[] DecToBytes(long value, int length)
		{
			string[] strValues = DecToByte(value).Split(" ".ToCharArray());
			byte[] bytes = new byte[length];
			int l = strValues.Length;
			// Fills bytes from the right, so DecToBytes(300, 4) gives {0, 0, 1, 44}; leading
			// values beyond length are dropped.
			for(int i = length; i>0;i--)
			{
				if(l==0) break;
				bytes[i-1] = byte.Parse(strValues[l-1]);
				l--;
			}
			return bytes;
		}

		public static long BinToDec(string value)
		{
			long dec = 0;
			long binValue = 0;
			long basis = 2; // biner

			char[] binaryChars = value.ToCharArray();
			int len = binaryChars.Length;

			int length = len - 1;
			for(int i = 0; i < len; i++)
			{
				// Any nonzero digit counts as 1, so "121" reads as 7; a non-digit character throws
				// from int.Parse.
				int b = int.Parse(binaryChars[i].ToString());
				binValue = (b==0)? 0: 1;
				dec += binValue * (long) Math.Pow(basis, length - i);
			}

			return dec;
		}
		
		public static bool[] BinStringToBools(string value)
		{
			bool[] bools;
			char[] binaryChars = value.ToCharArray();
			int len = binaryChars.Length;
			bools = new bool[len];
			
			for(int i = 0; i < len; i++)
			{
				// Each character maps to one bool, left to right, with any nonzero digit counting
				// as true.
				int b = int.Parse(binaryChars[i].ToString());
				bools[i] = (b==0)? false: true;
			}

			return bools;
		}

		public static string DecToBin(long value)
		{
			string hex = "";
			long hexform	= 2;
			long c			= value;
			long a			= value;
			long b			= 0;
			// Base-2 form of the same recursion: 5 has quotient 2, written "10", then remainder 1,
			// giving "101".
			for(c = value; c >= hexform; c = a - b*hexform)
			{
				b = (int)(a/hexform);
				hex += DecToBin(b);				 
			}
			hex = hex + c;
			return hex.Trim();
		}
		public static string DecToBin(long value, int length)
		{
			// Pads with zeros on the left, so DecToBin(5, 8) gives "00000101"; longer results are
			// not cut.
			return DecToBin(value).PadLeft(length, char.Parse("0"));
		}

		private static string HexaDigit(long value)
		{
			switch(value)
			{
				case 10: return "A";				
				case 11: return "B";				
				case 12: return "C";				
				case 13: return "D";				
				case 14: return "E";				
				case 15: return "F";				
			}
			
			// Values 0 to 9 become their digit, and anything outside 0 to 15 gives an empty
			// string.
			if (value < 0 || value > 15)
				return "";
			else
				return value + "";
		}
		private static long HexaDigitValue(string value)
		{
			long val = 0;
			switch(value.ToUpper())
			{
				case "A": 
					val = 10;
					break;
				case "B":
					val = 11;
					break;
				case "C":
					val =12;
					break;
				case "D":
					val =13;
					break;
				case "E":
					val =14;
					break;
				case "F":
					val =15;
					break;
				default:
					// Characters other than digits and A to F leave val at 0.
					if(char.IsDigit(value, 0))
						val = byte.Parse(value);
					break;
			}
			return val;
		}

		public static byte GetChecksum(byte[] value)
		{
			byte checksum = 0;
			foreach(byte by in value)
				checksum += (byte)(by % 256);
			return checksum;
		}

		public static bool IsHexa(string value)
		{
			string[] strindex = {
									"0", 
									"1",
									"2",
									"3",
									"4",
									"5",
									"6",
									"7",
									"8",
									"9",
									"A",
									"B",
									"C",
									"D", 
									"E", 
									"F" };
			string tmpString;
			int i;
			// Null is treated as "0", and an empty string returns true; Array.BinarySearch needs
			// strindex kept in ascending order.
			if(value == null)	value = "0";
			for(i = 0; i < value.Length; i++)
			{
				tmpString = value.Substring(i, 1);
				tmpString = tmpString.ToUpper();
				if(Array.BinarySearch(strindex, tmpString) < 0)
				{
					return false;
				}
			}
			return true;
		}

		public static string[] Split(string value, string delimiter)
		{
			// delimiter is a case-insensitive regular expression, so . or | must be escaped to
			// split on them literally.
			System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex(delimiter, System.Text.RegularExpressions.RegexOptions.IgnoreCase );
			return reg.Split(value);
		}

		public static string Replace(string value, string replace_string, string replace_with)
		{
			// replace_string is likewise a case-insensitive pattern, and replace_with may contain
			// $ substitutions.
			System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex(replace_string, System.Text.RegularExpressions.RegexOptions.IgnoreCase );
			return reg.Replace(value, replace_with);
		}
		#endregion
	}
}
