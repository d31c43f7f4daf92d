/*
 * Wraps a binary stream as an engine value. It exposes read-only Size and CRC properties and a
 * read-write Base64 property, compares two streams byte by byte, and prints the content as
 * uppercase hexadecimal. Most operations reset the stream position before reading, so the position
 * is not kept between calls.
 */
using TordeLor.Common;
using System;
using System.IO;
using Ionic.Crc;

namespace TordeLor.Engine
{
	/// <summary>
	/// Represents a data base-object.
	/// </summary>
	public class DataObject : BaseObject
	{
		#region Property names

		/// <summary>
		/// Identifies the size property.
		/// </summary>
		[PropertyMetadata(typeof(NumericObject), PropertyFlags.CanRead)]
		public const string PropertySize = "Size";

		/// <summary>
		/// Identifies the Base64 property.
		/// </summary>
		[PropertyMetadata(typeof(StringObject), PropertyFlags.CanRead | PropertyFlags.CanWrite)]
		public const string PropertyBase64 = "Base64";

		/// <summary>
		/// Identifies the CRC property.
		/// </summary>
		[PropertyParameter(0, "64Bit", typeof(BooleanObject), false)]
		[PropertyMetadata(typeof(NumericObject), PropertyFlags.CanRead)]
		public const string PropertyCRC = "CRC";

		#endregion

		/// <summary>
		/// Writes the source stream into a new DataStream rather than reusing the source's stream;
		/// a null source gives an empty stream.
		/// </summary>
		internal static object CreateNative(BaseObject obj)
		{
			if (obj != null)
			{
				DataStream stream = (DataStream)obj.Native;
				DataStream result = new DataStream();
				stream.WriteTo(result);

				return result;
			}
			else
				return new DataStream();
		}

		#region Properties

		/// <inheritdoc/>
		public override bool IsEmpty
		{
			get { return ((DataStream)Native).Length == 0; }
		}

		#endregion

		#region Properties

		private static object GetSize(BaseObject objProp)
		{
			// Size is the stream length in bytes as a decimal, e.g. 3 for a three-byte stream.
			return (decimal)((DataStream)objProp.Parent.Native).Length;
		}

		private static object GetBase64(BaseObject objProp)
		{
			return Convert.ToBase64String(((DataStream)objProp.Parent.Native).ToArray());
		}

		private static void SetBase64(BaseObject objParent, BaseObject newValue)
		{
			DataStream stream = new DataStream();
			// The new value is read through its string form. Invalid Base64 makes
			// Convert.FromBase64String throw a FormatException before Native is replaced.
			byte[] data = Convert.FromBase64String(newValue.ToString());
			stream.Write(data, 0, data.Length);
			objParent.Native = stream;
		}

		private static object GetCRC(BaseObject objProp)
		{
			decimal result = 0;

			DataStream nativeStream = (DataStream)objProp.Parent.Native;
			// An empty stream returns 0 without computing a checksum. Otherwise the optional 64Bit
			// parameter picks Crc64, and CRC32's int result is reinterpreted as uint so the
			// decimal is never negative.
			if (nativeStream.Length > 0)
			{
				nativeStream.Position = 0;
				bool? use64Bit = BaseObject.GetParameter<bool?>(objProp, 0);
				if (use64Bit.HasValue && use64Bit.Value) result = (decimal)Crc64.Compute(nativeStream);
				else
				{
					CRC32 crc32 = new CRC32();
					result = (decimal)(uint)crc32.GetCrc32(nativeStream);
				}
			}

			return result;
		}

		#endregion

		#region BaseObject overrides

		/// <inheritdoc/>
		public override bool CompareTo(BaseObject obj, BlockCondition condition)
		{
			// Only Equal between two DataObjects can be true; any other condition or type returns
			// false.
			if (obj is DataObject)
			{
				switch (condition)
				{
					case BlockCondition.Equal:
						// Compares each byte of both streams for equality.
						DataStream stream = (DataStream)Native;
						DataStream streamObj = (DataStream)obj.Native;

						if (stream.Length != streamObj.Length)
							return false;

						stream.Position = 0;
						streamObj.Position = 0;

						int readB;
						// The lengths already match, so both streams reach end (-1) together and
						// the loop ends after the final byte. Any differing byte returns false
						// early.
						do
						{
							readB = stream.ReadByte();
							if (readB != streamObj.ReadByte())
								return false;
						} while (readB >= 0);

						return true;
				}
			}

			return false;
		}

		static char[] hexLookup = null;

		/// <inheritdoc/>
		public override string ToString()
		{
			DataStream stream = (DataStream)Native;

			if (stream != null)
			{
				stream.Seek(0, SeekOrigin.Begin);

				if (hexLookup == null)
					hexLookup = new[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F' };

				int writeIndex = 0;
				long indexB = 0;
				long streamLen = stream.Length;
				// Each byte gives two hex digits, high nibble first; e.g. byte 60 gives 60/16=3
				// and 60%16=12, producing "3C".
				char[] chars = new char[streamLen * 2];

				for (; indexB < streamLen; indexB++)
				{
					int nativeIndex = stream.ReadByte();
					chars[writeIndex++] = hexLookup[nativeIndex / 16];
					chars[writeIndex++] = hexLookup[nativeIndex % 16];
				}

				return new string(chars, 0, chars.Length);
			}
			else
				return string.Empty;
		}

		/// <inheritdoc/>
		public override BaseObject ConvertTo(Type type, object data)
		{
			if (type == typeof(StringObject))
				return new StringObject { Native = ToString() };

			return base.ConvertTo(type, data);
		}

		#endregion
	}
}
