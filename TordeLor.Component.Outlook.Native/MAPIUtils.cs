/*
 * Byte-level helpers for MAPI property data: copying byte arrays and packing a list of GUIDs into
 * one binary value and back. The packed form is a 4-byte count in the machine's byte order
 * followed by each GUID's 16 bytes. GuidsToBytes and BytesToGuids therefore undo each other for
 * non-empty lists.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace TordeLor.Component.Outlook.Native
{
	public partial class MAPIUtils
	{		
		/// <summary>
		/// Callback shape that turns one row's property value into a TB, given the parent object
		/// and its MAPI container pointer.
		/// </summary>
		public unsafe delegate TB QueryRowHandler<TA, TB>(_SPropValue* pval, TA parent, IMAPIContainer* mapiParent);

		/// <summary>
		/// Returns a new array with the same bytes, or null for null input.
		/// </summary>
		public static byte[] CloneArray(byte[] data)
		{
			byte[] output = null;
			if (data != null)
			{
				output = new byte[data.Length];
				data.CopyTo(output, 0);
			}
			return output;
		}
		/// <summary>
		/// Reads the count, then copies 16 bytes per GUID starting at offset 4; a count of 2 reads
		/// offsets 4 and 20 and needs 36 bytes. Null input, or input of 4 bytes or fewer, gives an
		/// empty list, and a count larger than the data makes Array.Copy throw.
		/// </summary>
		public static List<Guid> BytesToGuids(byte[] bytes)
		{
			List<Guid> guids = new List<Guid>();
			if (bytes != null && bytes.Length > 4)
			{
				byte[] data = new byte[16];
				int count = BitConverter.ToInt32(bytes, 0);
				for (int num = 4, j = 0; j < count; num += 16, j++)
				{
					Array.Copy(bytes, num, data, 0, 16);
					Guid guid = new Guid(data);
					guids.Add(guid);
				}
			}
			return guids;
		}
		/// <summary>
		/// Null or empty input returns null rather than a 4-byte zero count. Otherwise the output
		/// is 4 bytes plus 16 per GUID, so 3 GUIDs give 52 bytes.
		/// </summary>
		public static byte[] GuidsToBytes(List<Guid> guids)
		{
			byte[] output = null;
			if (guids != null && guids.Count > 0)
			{
				output = new byte[guids.Count * 16 + 4];
				Array.Copy(BitConverter.GetBytes(guids.Count), 0, output, 0, 4);
				for (int i = 0, num = 4; i < guids.Count; num += 16, i++)
				{
					Guid guid = guids[i];
					Array.Copy(guid.ToByteArray(), 0, output, num, 16);
				}
			}
			return output;
		}
	}

}
