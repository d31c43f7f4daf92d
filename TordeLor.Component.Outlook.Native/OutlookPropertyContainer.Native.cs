/*
 * The native half of the property containers: where unloaded properties are read from (the
 * container's own object, else its item's), loading a row of values, and writing the edited
 * properties back. A property reads its value from a MAPI object or a property value by the type
 * its tag names.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
	internal static class MAPITypeId
	{
		public const uint PT_LONG = 0x0003;
		public const uint PT_ERROR = 0x000A;
		public const uint PT_BOOLEAN = 0x000B;
		public const uint PT_STRING8 = 0x001E;
		public const uint PT_UNICODE = 0x001F;
		public const uint PT_SYSTIME = 0x0040;
		public const uint PT_BINARY = 0x0102;
	}

	public partial class OutlookPropertyContainer
	{
		public OutlookPropertyContainer()
		{
			_NativeObject = new MapiPropWrapper();
		}

		/// <summary>
		/// The container's own object when one is attached, else its item's native object.
		/// </summary>
		internal unsafe IMAPIProp* GetNative()
		{
			if (_NativeObject.interface_ptr != null)
			{
				return _NativeObject.interface_ptr;
			}
			OutlookItemNativeObject parent = _ParentItem;
			return parent == null ? null : parent.NativeProp;
		}

		/// <summary>
		/// Loads count values of a row, each under its own tag.
		/// </summary>
		public unsafe void Init(_SPropValue* values, int count)
		{
			for (int i = 0; i < count; i++)
			{
				Init(values + i);
			}
		}

		/// <summary>
		/// Writes the edited properties to the native object and clears their dirty flags;
		/// without a native object the values stay only here.
		/// </summary>
		public unsafe void Update()
		{
			IMAPIProp* native = GetNative();
			if (native != null && _Properties != null)
			{
				foreach (OutlookProperty property in _Properties.Values)
				{
					if (!property.IsDirty)
					{
						continue;
					}
					int hr;
					switch (property.Tag & 0xFFFF)
					{
						case MAPITypeId.PT_LONG:
							hr = Module1.SetLongProp(native, property.Tag, property.CurrentLong);
							break;
						case MAPITypeId.PT_BINARY:
							hr = property.CurrentBinary == null ? Module1.DeleteProp(native, property.Tag) : Module1.SetBinaryProp(native, property.Tag, property.CurrentBinary);
							break;
						default:
							hr = property.CurrentString == null ? Module1.DeleteProp(native, property.Tag) : Module1.SetStringProp(native, property.Tag, property.CurrentString);
							break;
					}
					property.LastError = hr;
					property.IsDirty = false;
				}
			}
			IsDirty = false;
		}
	}

	public partial class OutlookProperty
	{
		/// <summary>
		/// Reads the value from a MAPI object; a missing value leaves the property empty but
		/// initialized, with the error in LastError.
		/// </summary>
		public unsafe void Init(IMAPIProp* mapi)
		{
			int hr;
			switch (Tag & 0xFFFF)
			{
				case MAPITypeId.PT_LONG:
					int number = 0;
					hr = Module1.GetLongProp(mapi, Tag, ref number);
					if (hr >= 0)
					{
						Init(number);
					}
					break;
				case MAPITypeId.PT_BINARY:
					byte[] data = null;
					hr = Module1.GetBinaryProp(mapi, Tag, ref data);
					if (hr >= 0)
					{
						Init(data);
					}
					break;
				default:
					string text = null;
					hr = Module1.GetStringProp(mapi, Tag, ref text);
					if (hr == Module1.MAPI_E_NOT_ENOUGH_MEMORY)
					{
						hr = Module1.ReadStringStream(mapi, Tag, ref text);
					}
					if (hr >= 0)
					{
						Init(text);
					}
					break;
			}
			LastError = hr < 0 ? hr : 0;
			IsInitialized = true;
		}

		/// <summary>
		/// Loads the value of a row's property value; an error value only sets LastError.
		/// </summary>
		public unsafe void Init(_SPropValue* value)
		{
			switch (value->ulPropTag & 0xFFFF)
			{
				case MAPITypeId.PT_ERROR:
					LastError = value->Value.err;
					break;
				case MAPITypeId.PT_LONG:
					Init(value->Value.l);
					break;
				case MAPITypeId.PT_BOOLEAN:
					Init((int)value->Value.b);
					break;
				case MAPITypeId.PT_STRING8:
					Init(value->Value.lpszA == null ? null : new string(value->Value.lpszA));
					break;
				case MAPITypeId.PT_UNICODE:
					Init(value->Value.lpszW == null ? null : new string(value->Value.lpszW));
					break;
				case MAPITypeId.PT_BINARY:
					byte[] data = new byte[value->Value.bin.cb];
					if (data.Length > 0)
					{
						Marshal.Copy((IntPtr)value->Value.bin.lpb, data, 0, data.Length);
					}
					Init(data);
					break;
			}
		}
	}

	public partial class Utils
	{
		/// <summary>
		/// The bytes as upper-case hex digits, two per byte.
		/// </summary>
		public static string ConvertBytesToHexString(byte[] data)
		{
			System.Text.StringBuilder builder = new System.Text.StringBuilder(data.Length * 2);
			foreach (byte value in data)
			{
				builder.Append(value.ToString("X2"));
			}
			return builder.ToString();
		}
	}
}
