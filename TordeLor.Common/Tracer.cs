using System;
using System.IO;

namespace TordeLor.Common
{
	/// <summary>
	/// The run log: one text file in a folder, opened for a run and closed after it.
	/// </summary>
	public static class Tracer
	{
		public enum Mode
		{
			None,
			Append,
			OverWrite
		}

		private static readonly object sync = new object();
		private static StreamWriter writer;

		public static bool IsOpen { get { return writer != null; } }

		/// <summary>
		/// Opens the log file; Append starts it anew once it has grown past size kilobytes.
		/// Returns false when the mode is None or the file can't be opened.
		/// </summary>
		public static bool Open(string folder, string fileName, Mode mode, int size)
		{
			lock (sync)
			{
				Close(false);
				if (mode == Mode.None || string.IsNullOrEmpty(folder))
					return false;

				try
				{
					Directory.CreateDirectory(folder);
					string path = Path.Combine(folder, fileName);
					bool append = mode == Mode.Append && !(File.Exists(path) && size > 0 && new FileInfo(path).Length > size * 1024L);
					writer = new StreamWriter(path, append) { AutoFlush = false };
					return true;
				}
				catch (Exception)
				{
					writer = null;
					return false;
				}
			}
		}

		public static void Write(string text)
		{
			lock (sync)
			{
				if (writer != null)
					writer.WriteLine(text);
			}
		}

		public static void Flush()
		{
			lock (sync)
			{
				if (writer != null)
					writer.Flush();
			}
		}

		/// <summary>
		/// Closes the log; with delete the file is removed as well.
		/// </summary>
		public static void Close(bool delete)
		{
			lock (sync)
			{
				if (writer == null)
					return;

				string path = (writer.BaseStream as FileStream)?.Name;
				writer.Close();
				writer = null;
				if (delete && path != null)
					File.Delete(path);
			}
		}
	}
}
