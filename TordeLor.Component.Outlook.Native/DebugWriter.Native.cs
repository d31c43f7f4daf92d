/*
 * The writing half of DebugWriter: appends one time-stamped line, tagged with the process id, to
 * the log file Initialize chose. Callers check Level first; writing never throws.
 */
using System;
using System.Globalization;
using IO = System.IO;

namespace TordeLor.Component.Outlook.Native
{
	public partial class DebugWriter
	{
		public static bool Write(string format, params object[] args)
		{
			return Write(args == null || args.Length == 0 ? format : string.Format(CultureInfo.InvariantCulture, format, args));
		}

		/// <summary>
		/// Formats the message and throws it as COMException does.
		/// </summary>
		public static bool COMException(string format, int hr, params object[] args)
		{
			return COMException(string.Format(CultureInfo.InvariantCulture, format, args), hr);
		}

		public static bool Write(string text)
		{
			string filename = Filename;
			if (string.IsNullOrEmpty(filename))
			{
				return false;
			}
			try
			{
				lock (Locker)
				{
					IO.File.AppendAllText(filename, string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2}{3}", DateTime.Now, ProcessId, text, Environment.NewLine));
				}
				return true;
			}
			catch (IO.IOException)
			{
				return false;
			}
			catch (UnauthorizedAccessException)
			{
				return false;
			}
		}
	}
}
