using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;

namespace TordeLor.Common
{
	/// <summary>
	/// Utility class with general methods
	/// </summary>
	public static class Utilities
	{
		static CultureInfo UICulture;

		/// <summary>
		/// Set UI language culture by installed product culture
		/// </summary>
		public static void SetUICulture()
		{
			try
			{
				if (UICulture == null)
				{
					UICulture = Thread.CurrentThread.CurrentUICulture;
					String[] files = Directory.GetFiles(Globals.ProductFolder, @"*.resources.dll");
					if (files.Length == 1)
					{
					    String fileculture = Path.GetExtension(Path.GetFileNameWithoutExtension(Path.GetFileNameWithoutExtension(files[0])));
					    if (fileculture.Length > 1)
					        UICulture = CultureInfo.GetCultureInfo(fileculture.Substring(1));
					}
				}
				Thread.CurrentThread.CurrentUICulture = UICulture;
			}
			catch
			{
			}
		}

		#region Predicate/Enumerator methods

		/// <summary>
		/// Find item in some collection
		/// </summary>
		public static T Find<T>(IEnumerable<T> source, Predicate<T> match)
		{
			foreach (T item in source)
				if (match(item))
					return item;
			return default(T);
		}

		/// <summary>
		/// Find item in some collection
		/// </summary>
		public static T Find<T>(IEnumerable source, Predicate<T> match)
		{
			foreach (T item in source)
				if (match(item))
					return item;
			return default(T);
		}

		/// <summary>
		/// Check if any items match the conditions
		/// </summary>
		public static bool Contains<T>(IEnumerable<T> source, Predicate<T> match)
		{
			foreach (T item in source)
				if (match(item))
					return true;
			return false;
		}

		/// <summary>
		/// Convert items to some other type
		/// </summary>
		public static List<TOutput> ConvertAll<TInput, TOutput>(IEnumerable<TInput> source, Converter<TInput, TOutput> converter)
		{
			List<TOutput> list = new List<TOutput>();
			if (source != null)
				foreach (TInput item in source)
					list.Add(converter(item));
			return list;
		}

		#endregion

		#region Enum parse methods

		/// <summary>
		/// Parse enum flag by string (e.g. "Flag1, Flag2")
		/// </summary>
		public static T ParseFlags<T>(String value) where T : struct
		{
			String[] strings = Enum.GetNames(typeof(T));
			strings = Array.FindAll<String>(value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries), delegate(String c) { return Array.Exists<String>(strings, delegate(String s) { return String.Compare(s, c.Trim(), true) == 0; }); });
			return (strings.Length <= 0) ? default(T) : (T)Enum.Parse(typeof(T), String.Join(", ", strings), true);
		}

		/// <summary>
		/// Try parse string as enum value
		/// </summary>
		public static bool TryParseEnum<T>(String value, out T result) where T : struct
		{
			int index = Array.FindIndex<String>(Enum.GetNames(typeof(T)), delegate(String s) { return String.Compare(s, value, true) == 0; });
			if (index >= 0)
			{
				result = (T)Enum.GetValues(typeof(T)).GetValue(index);
				return true;
			}
			result = default(T);
			return false;
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Set an private field value by name for object
		/// </summary>
		public static bool SetAnyField(object obj, Type type, String name, object value)
		{
			FieldInfo fi = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (fi != null)
			{
				fi.SetValue(obj, value);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Safely add items to a list, use default if the list is null
		/// </summary>
		public static List<T> SafeAddRange<T>(List<T> list, List<T> items)
		{
			List<T> listOut = list;
			if (items != null)
			{
				if (listOut == null)
					listOut = new List<T>();
				listOut.AddRange(items);
			}
			return listOut;
		}

		/// <summary>
		/// Safely add items to a list, use default if the list is null
		/// </summary>
		public static List<T> SafeAdd<T>(this List<T> list, T item)
		{
			List<T> listOut = list;
			if ((Object)item != null)
			{
				if (listOut == null)
					listOut = new List<T>();
				listOut.Add(item);
			}
			return listOut;
		}

		/// <summary>
		/// Convert Icon class to Bitmap class
		/// </summary>
		public static Bitmap GetIconBitmap(Icon icon, int width, int height)
		{
			Bitmap bitmapOut = null;
			using (Icon iconout = new Icon(icon, width, height))
			{
				Bitmap iconbitmap = iconout.ToBitmap();
				bitmapOut = iconbitmap;
			}
			return bitmapOut;
		}

		/// <summary>
		/// Parse string as enum but without exception, return result true if parsed otherwise default false
		/// e.g. Enum.TryParse() from .NET 4.0
		/// </summary>
		public static bool ParseEnum<T>(string str, out T result)
		{
			bool outBool = false;

			result = default(T);
			if (!Enum.IsDefined(typeof(T), str))
				return false;

			try
			{
				result = (T)Enum.Parse(typeof(T), str);
				outBool = true;
			}
			catch { }

			return outBool;
		}

		/// <summary>
		/// Replace all not allowed characters, and character after 159 to special char en code
		/// </summary>
		public static String HtmlEncode(String str)
		{
			StringBuilder sb = new StringBuilder();
			foreach (char ch in str)
			{
				switch (ch)
				{
					case '<':
						sb.Append("&lt;");
						break;

					case '>':
						sb.Append("&gt;");
						break;

					case '"':
						sb.Append("&quot;");
						break;

					case '&':
						sb.Append("&amp;");
						break;

					default:
						if (ch > 159)
						{
							sb.Append("&#");
							sb.Append((uint)ch);
							sb.Append(";");
						}
						else
						{
							sb.Append(ch);
						}
						break;
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// Check if current application version is compatible with the required version
		/// </summary>
		public static bool IsCompatible(VersionEx version)
		{
			if (version == null)
				return false;

			VersionEx appVersion;
			VersionEx.TryParse(Globals.ProductVersion, out appVersion);

			if (version.Major == appVersion.Major)
				return version.Minor == appVersion.Minor;
			return false;
		}

		/// <summary>
		/// Get support and more info url
		/// </summary>
		public static String GetSupportUrl(String code = null)
		{
			String serviceUrl = @"https://www.support-site.example/index.php?q={0}&product={1}&lang={2}&product_status=R";
			String idSupport = "node/58";
			String language = 
                String.Compare(Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName, "es", true) == 0 ?
				"es" : "en";
			return String.Format(serviceUrl, idSupport, code, language);
		}

		/// <summary>
		/// Get license name as string
		/// </summary>
		public static String GetLicenseName(Shared.LicenseType license)
		{
            return null;
		}

		/// <summary>
		/// Get a full exception text with inner messages and information
		/// </summary>
		public static String GetFullExceptionText(Exception e, bool timeStamp = false)
		{
			return (timeStamp ? DateTime.Now.ToLongTimeString() : String.Empty) + GetFullException(e).Trim();
		}

		/// <summary>
		/// Scale an image made for 96 dpi to the screen's dpi
		/// </summary>
		public static Image GetDpiImage(this Image image)
		{
			float dpi;
			using (Bitmap bitmap = new Bitmap(1, 1))
			using (Graphics graphics = Graphics.FromImage(bitmap))
				dpi = graphics.DpiX;
			if (image == null || dpi <= 96f)
				return image;
			return new Bitmap(image, (int)(image.Width * dpi / 96f), (int)(image.Height * dpi / 96f));
		}

		/// <summary>
		/// Open the help page of the topic in the browser
		/// </summary>
		public static void ShowHelp(String helpId, bool addin = false)
		{
			OpenUrl(GetSupportUrl(helpId));
		}

		/// <summary>
		/// Open the video of the topic in the browser
		/// </summary>
		public static void ShowVideo(String videoId, bool addin = false)
		{
			OpenUrl(GetSupportUrl(videoId));
		}

		#endregion

		#region Private methods

		static void OpenUrl(String url)
		{
			try
			{
				Process.Start(new ProcessStartInfo { FileName = url, UseShellExecute = true });
			}
			catch
			{
			}
		}

		/// <summary>
		/// Get exception with inner exceptions as string
		/// </summary>
		static String GetException(Exception e)
		{
			const String TextPadding = "\t ";
			const String TextArrow = " \x2794 ";
			const String TextRCV = "Relief_Center_Visualizer";

			String text = e.Message + ' ' + e.GetType().ToString();
			if (e.StackTrace != null && e.StackTrace.Length > 0)
			{
				String trace = String.Empty;
				String[] lines = e.StackTrace.Split(new Char[] { '\n' });
				for (int i = 0; i < lines.Length; i++)
				{
					if (lines[i].Contains(TextRCV))
					{
						if (i > 0)
							trace += TextPadding + lines[i - 1].Trim() + Environment.NewLine;
						trace += lines[i].Trim();
						if (i < (lines.Length - 1))
						{
							trace += Environment.NewLine + lines[i + 1].Trim() + TextArrow;
						}
						break;
					}
				}
				if (trace.Length == 0)
					trace = lines[0];
				text += Environment.NewLine + trace;
			}
			return text;
		}

		/// <summary>
		/// Get recursive exception text
		/// </summary>
		static String GetFullException(Exception e)
		{
			const String TextException = " » Exception: ";
			String text = TextException;

			if (e != null)
			{
				if (!String.IsNullOrEmpty(e.Message))
				{
					text += GetException(e);
				}
				if (e.InnerException != null)
				{
					text += GetFullException(e.InnerException);
				}
			}
			return text;
		}

		#endregion
	}
}
