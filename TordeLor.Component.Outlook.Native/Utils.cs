/*
 * Small general helpers: copying entry IDs and data streams, and list operations that create the
 * list through a ref parameter when it is null. It also holds a parser that measures the next text
 * line of a stream without consuming it.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace TordeLor.Component.Outlook.Native
{
	public partial class Utils
	{
		private static unsafe char* hexLookup;

		#region Clone EntryID
		/// <summary>
		/// Returns a copy of the bytes; null stays null.
		/// </summary>
		public static byte[] CloneEntryID(byte[] src)
		{
			byte[] output = null;
			if (src != null)
			{
				output = new byte[src.Length];
				src.CopyTo(output, 0);
			}
			return output;
		}
		#endregion
		#region Copy Data Stream
		/// <summary>
		/// Returns dest, creating it when null. Nothing is copied when src is null or is the same
		/// object as dest; otherwise dest is rewound and sized to src's length before src writes
		/// into it.
		/// </summary>
		public static Common.DataStream CopyDataStream(Common.DataStream dest, Common.DataStream src)
		{
			if (dest == null)
			{
				dest = new Common.DataStream();
			}
			if (!object.ReferenceEquals(dest, src) && src != null)
			{
				dest.Position = 0L;
				dest.SetLength(src.Length);
				src.WriteTo(dest);
			}
			return dest;
		}
		#endregion
		#region Safe List-Based Functions
		/// <summary>
		/// Creates the list on first use and stores it back through ref, so later calls see the
		/// same instance.
		/// </summary>
		public static List<T> SafeGet<T>(ref List<T> data)
		{
			if (data == null)
			{
				data = new List<T>();
			}

			return data;
		}
		#region Safe List-Based Set
		/// <summary>
		/// An existing list is cleared and refilled in place, so other holders of it see the new
		/// contents. value must not be null, because AddRange rejects it.
		/// </summary>
		public static void SafeSet<TValue>(ref List<TValue> data, List<TValue> value)
		{
			List<TValue> tmp = data;
			if (tmp == null)
			{
				data = new List<TValue>();
			}
			else
			{
				tmp.Clear();
			}
			data.AddRange(value);
		}
		/// <summary>
		/// Each element is boxed and then cast to TValue, so it must be a TValue or convert by
		/// reference or unboxing; int elements going into a List&lt;long&gt; throw
		/// InvalidCastException.
		/// </summary>
		public static void SafeSet<TArray, TValue>(ref List<TValue> data, TArray[] value)
		{
			List<TValue> tmp = data;
			if (tmp == null)
			{
				data = new List<TValue>();
			}
			else
			{
				tmp.Clear();
			}
			for (int i = 0; i < value.Length; i++)
			{
				TArray item = value[i];
				data.Add((TValue)(object)item);
			}
		}
		#endregion
		#region Safe List-Based Add
		/// <summary>
		/// Index -1, or any index at or past the end, appends. With 3 items, index 3 appends and
		/// index 1 inserts before the second item.
		/// </summary>
		public static void SafeAdd<TList, TValue>(ref List<TList> data, int index, TValue value)
		{
			if (data == null)
			{
				data = new List<TList>();
			}
			if (index != -1 && index < data.Count)
			{
				data.Insert(index, (TList)(object)value);
			}
			else
			{
				data.Add((TList)(object)value);
			}
		}
		public static void SafeAdd<TList, TValue>(ref List<TList> data, TValue value)
		{
			if (data == null)
			{
				data = new List<TList>();
			}

			data.Add((TList)(object)value);
		}
		public static void SafeAdd<TList>(ref List<TList> data, TList value)
		{
			if (data == null)
			{
				data = new List<TList>();
			}

			data.Add(value);
		}
		#endregion
		#endregion
		#region Misc
		/// <summary>
		/// Adds the items one at a time, so any pair of ICollection types works; src must not be
		/// null.
		/// </summary>
		public static void AddRange<TItem>(ICollection<TItem> dest, ICollection<TItem> src)
		{
			foreach (TItem item in src)
			{
				dest.Add(item);
			}
		}
		#endregion
	};
	public class ASCIIParser
	{
		/// <summary>
		/// Rewinds the stream so the first GetNextLine starts at its beginning.
		/// </summary>
		public ASCIIParser(Common.DataStream value)
		{
			data = value;
			value.Position = 0L;
			current = 0uL;
		}
		/// <summary>
		/// Returns the number of bytes in the next line, counting neither CR nor LF, or -1 at end
		/// of stream. The position is restored, so the line is not consumed. For example, "ab\r\n"
		/// reads four bytes and returns 2, and a bare "\r\n" returns 0.
		/// </summary>
		public int GetNextLine()
		{
			int chr;
			int count = 0;
			int counter = 0;
			bool finished = false;
			ulong start = (ulong)(this.data.Position);
			chr = this.data.ReadByte();
			while (chr != -1 && !finished)
			{
				count++;
				switch (chr)
				{
				case 13: // Carriage return CR

					break;

				case 10: // Line feed LF

					finished = true;
					break;

				default:

					counter++;
					break;
				}
				if (!finished)
				{
					chr = this.data.ReadByte();
				}
			}
			this.data.Position = (long)start;
			// count includes CR and LF, so a blank line is still reported as found rather than as
			// end of stream.
			return (count > 0 ? counter : -1);
		}
		/// <summary>
		/// Moves past the rest of the current line, its LF included, so the next GetNextLine
		/// starts at the following line.
		/// </summary>
		public void SkipLine()
		{
			int chr;
			do
			{
				chr = this.data.ReadByte();
			} while (chr != -1 && chr != 10);
		}
		ulong current;
		Common.DataStream data;
	}
}
