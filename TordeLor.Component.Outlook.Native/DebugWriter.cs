/*
 * Writes the add-in's debug log, gated by a static logging level, and turns numeric operation
 * codes into readable labels for log lines. Initialize() reads the level and an Addref switch from
 * the current user's registry, then calls Initialize(filename, level). That overload records the
 * file name and process id and makes sure the log folder exists. The WriteDebug overloads and
 * COMException check the level before passing text to Write. All state is static and shared across
 * the process, so Initialize should run before anything logs; until then Level is None and nothing
 * is written.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using TordeLor.Common;
using IO = System.IO;

public class RJDataLock
{
	/// <summary>
	/// One static instance shared across the process, so every lock taken on it excludes every
	/// other.
	/// </summary>
	public static object gLocker = new object();
};

namespace TordeLor.Component.Outlook.Native
{
	public partial class DebugWriter
	{						
		public static string Filename;
		public static int ProcessId;
		/// <summary>
		/// Set only by Initialize() when the LoggingAddref registry value exists, whatever it
		/// holds, and never reset to false here.
		/// </summary>
		public static bool LoggingAddref;
		public static List<int> OpenedItems = new List<int>();
		public static object OpenItemsSyncObject = new object();
		/// <summary>
		/// Starts at None, so WriteDebug writes nothing until an Initialize overload raises it.
		/// </summary>
		public static LoggingLevel Level = LoggingLevel.None;
		static object Locker = new object();
		/// <summary>
		/// Stores the target file and level and creates the log directory, with any missing
		/// parents, when it is absent; the file itself is not created here. Every call replaces the
		/// previous settings.
		/// </summary>
		public static void Initialize(string filename, LoggingLevel level)
		{
			Filename = filename;
			Level = level;
			ProcessId = Process.GetCurrentProcess().Id;

			// Check path
			string path = IO.Path.GetDirectoryName(filename);
			if (!IO.Directory.Exists(path))
			{
				IO.Directory.CreateDirectory(path);
			}
		}

		public static void Initialize()
		{
			// Opens the Options subkey under the current user's Software branch read-only; a
			// missing key gives null and leaves the level at None.
			Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(
				string.Concat(string.Concat("Software\\", "QuareTia.com"), "\\Options"), false);

			LoggingLevel newLevel = LoggingLevel.None;
			if (key != null)
			{
				object obj = key.GetValue("LoggingLevel");
				// The registry value must be a DWORD, because the unboxing cast to int throws for
				// other types. Values above Debug are ignored, so Debug is the highest level
				// accepted.
				if (obj != null && (int)obj <= (int)LoggingLevel.Debug)
				{
					newLevel = (LoggingLevel)obj;
				}

				// Only presence matters here: a stored value of 0 still turns Addref logging on.
				if (key.GetValue("LoggingAddref") != null)
				{
					DebugWriter.LoggingAddref = true;
				}

				key.Close();
			}

			// Runs even when the key is missing, so Filename is set and the logs folder created
			// while logging stays off.
			DebugWriter.Initialize(Globals.DefaultLogsFolder + "\\OutlookDebug.log", newLevel);
		}

		/// <summary>
		/// Logs only when Level is exactly Debug and then returns Write's result; at any other
		/// level it returns false without formatting the arguments.
		/// </summary>
		public static bool WriteDebug(string format, params object[] args)
		{
			if (DebugWriter.Level == LoggingLevel.Debug)
			{
				return DebugWriter.Write(format, args);
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Same level gate as the formatted overload, for text that is already built.
		/// </summary>
		public static bool WriteDebug(string args)
		{
			if (DebugWriter.Level == LoggingLevel.Debug)
			{
				return DebugWriter.Write(args);
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Always throws, wrapping a COMException that carries the message and HRESULT in the
		/// engine's Exception type, so the bool return is never reached. At Debug level it first
		/// logs the message with the code as eight lower-case hex digits: hr 255 gives 0x000000ff
		/// and hr -1 gives 0xffffffff.
		/// </summary>
		public static bool COMException(string args, int hr)
		{
			if (DebugWriter.Level == LoggingLevel.Debug)
			{
				DebugWriter.Write(string.Format("{0} with code 0x{1:x8}", args, hr));
			}

			throw new TordeLor.Engine.ErrorObject.Exception(new System.Runtime.InteropServices.COMException(args, hr));
		}

		/// <summary>
		/// Builds a label in two steps: the range the index falls in picks the component name, then
		/// the switch picks the operation, and the two are joined. For example, 42 gives "Folder
		/// Loader (delete message)". Indexes in the gaps between ranges throw "Invalid debug
		/// prefix", and an index inside a range with no matching case throws "Invalid debug index".
		/// </summary>
		public static string GetPrefix(int index)
		{
			string location = string.Empty;
			string prefix = string.Empty;

			if (index >= 1 && index <= 11)
			{
				prefix = "Outlook Message ({0})";
			}
			else if (index >= 14 && index <= 29)
			{
				prefix = "Outlook Item ({0})";
			}
			else if (index >= 32 && index <= 75)
			{
				prefix = "Folder Loader ({0})";
			}
			else if (index >= 78 && index <= 84)
			{
				prefix = "Message Loader ({0})";
			}
			else if (index >= 87 && index <= 90)
			{
				prefix = "MAPI Utils ({0})";
			}
			else if (index >= 93 && index <= 104)
			{
				prefix = "MAPI Item Utils ({0})";
			}
			else if (index >= 107 && index <= 111)
			{
				prefix = "MAPI Profile Functions ({0})";
			}
			else if (index == 114)
			{
				prefix = "OutlookAddress Object ({0})";
			}
			else if (index >= 117 && index <= 120)
			{
				prefix = "OutlookAddressLoader Object ({0})";
			} 
			else if (index >= 123 && index <= 125)
			{
				prefix = "Logon Object ({0})";
			}
			else
			{
				throw new System.Exception("Invalid debug prefix");
			}

			// Some operation names repeat, such as abort submit at 41 and 83 or query rows at 73
			// and 90, and only the prefix tells them apart.
			switch (index)
			{
				case 1: location = "get message MIME data"; break;
				case 2: location = "set message MIME data"; break;
				case 3: location = "create internet header"; break;
				case 4: location = "collect recipients"; break;
				case 5: location = "update recipients"; break;
				case 6: location = "save changes"; break;
				case 7: location = "fill recipients"; break;
				case 8: location = "get submit flag"; break;
				case 9: location = "set submit flag"; break;
				case 10: location = "create internal message"; break;
				case 11: location = "create native object"; break;
				case 14: location = "collect headers"; break;
				case 15: location = "delete property"; break;
				case 16: location = "collect attachments"; break;
				case 17: location = "update attachments"; break;
				case 18: location = "create attachment"; break;
				case 19: location = "delete attachment"; break;
				case 20: location = "delete attachment internal"; break;
				case 21: location = "delete header"; break;
				case 22: location = "set item flag"; break;
				case 23: location = "get item flag"; break;
				case 24: location = "get sent flag"; break;
				case 25: location = "set sent flag"; break;
				case 26: location = "get search key"; break;
				case 27: location = "update categories"; break;
				case 28: location = "collect categories"; break;
				case 29: location = "set processed rules"; break;

				case 32: location = "get storage from check item"; break;
				case 33: location = "get parent folder"; break;
				case 34: location = "reload folders"; break;
				case 35: location = "load all storages"; break;
				case 36: location = "load special"; break;
				case 37: location = "load additional folders"; break;
				case 38: location = "load additional folders ex"; break;
				case 39: location = "get root folders"; break;
				case 40: location = "query subfolders"; break;
				case 41: location = "abort submit"; break;
				case 42: location = "delete message"; break;
				case 43: location = "copy message"; break;
				case 44: location = "copy messages"; break;
				case 45: location = "delete all messages"; break;

				case 46: location = "open storage"; break;
				case 47: location = "update storage info"; break;
				case 48: location = "open folder by message"; break;
				case 49: location = "open folder info"; break;
				case 50: location = "update folder props"; break;
				case 51: location = "create folder info"; break;
				case 52: location = "create open folder"; break;
				case 53: location = "remove storage"; break;
				case 54: location = "delete folder"; break;
				case 55: location = "delete all folders"; break;
				
				case 56: location = "save new messages"; break;
				case 57: location = "get messages"; break;
				case 58: location = "get messages info"; break;
				case 59: location = "create new message"; break;
				case 60: location = "create native message"; break;
				case 61: location = "get storage filename"; break;
				case 62: location = "create open storage"; break;
				case 63: location = "get category message"; break;
				case 64: location = "get storage special message"; break;
				case 65: location = "get nickname cache message"; break;
				case 66: location = "get categories"; break;
				case 67: location = "set categories"; break;
				case 68: location = "get folder messages count"; break;
				case 69: location = "get folder messages size"; break;
				case 70: location = "add top store folders"; break;
				case 71: location = "get distribuition list items"; break;
				case 72: location = "load distribution list"; break;
				case 73: location = "query rows"; break;
				case 74: location = "query storage row"; break;
				case 75: location = "query folder row"; break;

				case 78: location = "create message"; break;
				case 79: location = "create copy"; break;
				case 80: location = "create message from msg"; break;
				case 81: location = "create msg from message"; break;
				case 82: location = "create message copy"; break;
				case 83: location = "abort submit"; break;
				case 87: location = "native stream to managed stream"; break;
				case 88: location = "managed stream to native stream"; break;
				case 89: location = "is binary stream"; break;
				case 90: location = "query rows"; break;

				case 93: location = "get valid long binary"; break;
				case 94: location = "set valid long binary"; break;
				case 95: location = "get valid string"; break;
				case 96: location = "set valid string"; break;
				case 97: location = "get valid long"; break;
				case 98: location = "set valid long"; break;
				case 99: location = "get valid long string"; break;
				case 100: location = "set valid long string"; break;
				case 101: location = "get valid binary"; break;
				case 102: location = "set valid binary"; break;
				case 103: location = "get valid boolean"; break;
				case 104: location = "set valid boolean"; break;
				
				case 107: location = "find unmarked provider"; break;
				case 108: location = "mark existing providers"; break;
				case 109: location = "add service to profile"; break;
				case 110: location = "get service table"; break;
				case 111: location = "delete service from profile"; break;

				case 114: location = "get distribution list members"; break;
				case 117: location = "get contact folders members"; break;
				case 118: location = "update contact folders members"; break;
				case 119: location = "create contact address"; break;
				case 120: location = "get group path"; break;

				case 123: location = "open MAPI session"; break;
				case 124: location = "initialize MAPI services"; break;
				case 125: location = "get MAPI profiles"; break;
				default: throw new System.Exception("Invalid debug index");
			}

			return string.Format(prefix, location);
		}
	}
}
