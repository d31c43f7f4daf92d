/*
 * The module's native helpers that the Outlook classes call: reading and writing one MAPI
 * property of an IMAPIProp (binary, string, string through a stream, long, date), the shared object counter, the path hash and the account order. Each
 * goes through MAPI (HrGetOneProp, HrSetOneProp, IMAPIProp::OpenProperty) and returns MAPI's
 * HRESULT. Module1.cs, the C++/CLI runtime start-up, stays out of the build.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

internal partial class Module1
{
	/// <summary>
	/// Counter shared by the native wrappers; each new wrapper takes the current value.
	/// </summary>
	internal static int gRJObjectCount;

	internal const int S_OK = 0;
	internal const int MAPI_E_NOT_FOUND = unchecked((int)0x8004010F);
	internal const int MAPI_E_NOT_ENOUGH_MEMORY = unchecked((int)0x8007000E);
	internal const int MAPI_E_INVALID_PARAMETER = unchecked((int)0x80070057);
	internal const uint MAPI_CREATE = 0x00000002;
	internal const uint MAPI_MODIFY = 0x00000001;

	/// <summary>
	/// Reads a binary property; on failure pVal keeps its value.
	/// </summary>
	internal static unsafe int GetBinaryProp(IMAPIProp* prop, uint tag, ref byte[] pVal)
	{
		if (prop == null)
		{
			return MAPI_E_INVALID_PARAMETER;
		}
		_SPropValue* value = null;
		int hr = Mapi32.HrGetOneProp(prop, tag, &value);
		if (hr >= 0)
		{
			byte[] data = new byte[value->Value.bin.cb];
			if (data.Length > 0)
			{
				Marshal.Copy((IntPtr)value->Value.bin.lpb, data, 0, data.Length);
			}
			pVal = data;
			Mapi32.MAPIFreeBuffer(value);
		}
		return hr;
	}

	/// <summary>
	/// Reads a string property, Unicode or 8-bit as the tag's type says.
	/// </summary>
	internal static unsafe int GetStringProp(IMAPIProp* prop, uint tag, ref string pVal)
	{
		if (prop == null)
		{
			return MAPI_E_INVALID_PARAMETER;
		}
		_SPropValue* value = null;
		int hr = Mapi32.HrGetOneProp(prop, tag, &value);
		if (hr >= 0)
		{
			pVal = (tag & 0xFFFF) == 0x001E ? new string(value->Value.lpszA) : new string(value->Value.lpszW);
			Mapi32.MAPIFreeBuffer(value);
		}
		return hr;
	}

	/// <summary>
	/// Reads a string property through a stream (IMAPIProp::OpenProperty), the way a value too
	/// large for HrGetOneProp is read.
	/// </summary>
	internal static unsafe int ReadStringStream(IMAPIProp* prop, uint tag, ref string pVal)
	{
		byte[] data = null;
		int hr = ReadStream(prop, tag, ref data);
		if (hr >= 0)
		{
			pVal = (tag & 0xFFFF) == 0x001E ? Encoding.Default.GetString(data) : Encoding.Unicode.GetString(data);
		}
		return hr;
	}

	/// <summary>
	/// Reads the whole of a property through IMAPIProp::OpenProperty.
	/// </summary>
	internal static unsafe int ReadStream(IMAPIProp* prop, uint tag, ref byte[] pVal)
	{
		if (prop == null)
		{
			return MAPI_E_INVALID_PARAMETER;
		}
		IStream* stream = null;
		int hr = prop->OpenProperty(tag, 0, (IUnknown**)&stream);
		if (hr >= 0)
		{
			long size;
			stream->Stat(out size);
			byte[] data = new byte[size];
			int read;
			stream->Read(data, data.Length, out read);
			stream->Release();
			pVal = data;
		}
		return hr;
	}

	/// <summary>
	/// Writes the whole of a property through a stream opened with MAPI_CREATE | MAPI_MODIFY.
	/// </summary>
	internal static unsafe int WriteStream(IMAPIProp* prop, uint tag, byte[] data)
	{
		if (prop == null)
		{
			return MAPI_E_INVALID_PARAMETER;
		}
		IStream* stream = null;
		int hr = prop->OpenProperty(tag, MAPI_CREATE | MAPI_MODIFY, (IUnknown**)&stream);
		if (hr >= 0)
		{
			stream->SetSize(0);
			stream->Write(data, data.Length);
			hr = stream->Commit(0);
			stream->Release();
		}
		return hr;
	}

	internal static unsafe int GetLongProp(IMAPIProp* prop, uint tag, ref int pVal)
	{
		if (prop == null)
		{
			return MAPI_E_INVALID_PARAMETER;
		}
		_SPropValue* value = null;
		int hr = Mapi32.HrGetOneProp(prop, tag, &value);
		if (hr >= 0)
		{
			pVal = (tag & 0xFFFF) == 0x000B ? value->Value.b : value->Value.l;
			Mapi32.MAPIFreeBuffer(value);
		}
		return hr;
	}

	/// <summary>
	/// Reads a PT_SYSTIME property as a local OLE Automation date.
	/// </summary>
	internal static unsafe int GetDateProp(IMAPIProp* prop, uint tag, ref double pVal)
	{
		if (prop == null)
		{
			return MAPI_E_INVALID_PARAMETER;
		}
		_SPropValue* value = null;
		int hr = Mapi32.HrGetOneProp(prop, tag, &value);
		if (hr >= 0)
		{
			long fileTime = ((long)value->Value.ft.dwHighDateTime << 32) | value->Value.ft.dwLowDateTime;
			pVal = DateTime.FromFileTimeUtc(fileTime).ToLocalTime().ToOADate();
			Mapi32.MAPIFreeBuffer(value);
		}
		return hr;
	}

	/// <summary>
	/// Reads a PT_MV_UNICODE property.
	/// </summary>
	internal static unsafe int GetStringsProp(IMAPIProp* prop, uint tag, ref string[] pVal)
	{
		if (prop == null)
		{
			return MAPI_E_INVALID_PARAMETER;
		}
		_SPropValue* value = null;
		int hr = Mapi32.HrGetOneProp(prop, tag, &value);
		if (hr >= 0)
		{
			string[] strings = new string[value->Value.MVszW.cValues];
			for (int i = 0; i < strings.Length; i++)
			{
				strings[i] = new string(value->Value.MVszW.lppszW[i]);
			}
			pVal = strings;
			Mapi32.MAPIFreeBuffer(value);
		}
		return hr;
	}

	/// <summary>
	/// Writes a long (or, for a PT_BOOLEAN tag, boolean) property.
	/// </summary>
	internal static unsafe int SetLongProp(IMAPIProp* prop, uint tag, int value)
	{
		if (prop == null)
		{
			return MAPI_E_INVALID_PARAMETER;
		}
		_SPropValue pv = new _SPropValue();
		pv.ulPropTag = tag;
		if ((tag & 0xFFFF) == 0x000B)
		{
			pv.Value.b = (ushort)(value != 0 ? 1 : 0);
		}
		else
		{
			pv.Value.l = value;
		}
		return Mapi32.HrSetOneProp(prop, &pv);
	}

	/// <summary>
	/// Writes a Unicode string property.
	/// </summary>
	internal static unsafe int SetStringProp(IMAPIProp* prop, uint tag, string value)
	{
		if (prop == null)
		{
			return MAPI_E_INVALID_PARAMETER;
		}
		_SPropValue pv = new _SPropValue();
		pv.ulPropTag = (tag & 0xFFFF0000u) | 0x001F;
		fixed (char* text = value ?? string.Empty)
		{
			pv.Value.lpszW = text;
			return Mapi32.HrSetOneProp(prop, &pv);
		}
	}

	/// <summary>
	/// Writes a PT_SYSTIME property from a local OLE Automation date.
	/// </summary>
	internal static unsafe int SetDateProp(IMAPIProp* prop, uint tag, double value)
	{
		if (prop == null)
		{
			return MAPI_E_INVALID_PARAMETER;
		}
		long fileTime = DateTime.SpecifyKind(DateTime.FromOADate(value), DateTimeKind.Local).ToFileTimeUtc();
		_SPropValue pv = new _SPropValue();
		pv.ulPropTag = tag;
		pv.Value.ft.dwLowDateTime = (uint)fileTime;
		pv.Value.ft.dwHighDateTime = (uint)(fileTime >> 32);
		return Mapi32.HrSetOneProp(prop, &pv);
	}

	internal static unsafe int SetBinaryProp(IMAPIProp* prop, uint tag, byte[] value)
	{
		if (prop == null)
		{
			return MAPI_E_INVALID_PARAMETER;
		}
		value = value ?? new byte[0];
		_SPropValue pv = new _SPropValue();
		pv.ulPropTag = tag;
		fixed (byte* data = value.Length == 0 ? new byte[1] : value)
		{
			pv.Value.bin.cb = (uint)value.Length;
			pv.Value.bin.lpb = data;
			return Mapi32.HrSetOneProp(prop, &pv);
		}
	}

	/// <summary>
	/// Writes a PT_MV_UNICODE property.
	/// </summary>
	internal static unsafe int SetStringsProp(IMAPIProp* prop, uint tag, string[] value)
	{
		if (prop == null)
		{
			return MAPI_E_INVALID_PARAMETER;
		}
		GCHandle[] pins = new GCHandle[value.Length];
		char** list = stackalloc char*[Math.Max(value.Length, 1)];
		try
		{
			for (int i = 0; i < value.Length; i++)
			{
				pins[i] = GCHandle.Alloc((value[i] ?? string.Empty) + "\0", GCHandleType.Pinned);
				list[i] = (char*)pins[i].AddrOfPinnedObject();
			}
			_SPropValue pv = new _SPropValue();
			pv.ulPropTag = tag;
			pv.Value.MVszW.cValues = (uint)value.Length;
			pv.Value.MVszW.lppszW = list;
			return Mapi32.HrSetOneProp(prop, &pv);
		}
		finally
		{
			foreach (GCHandle pin in pins)
			{
				if (pin.IsAllocated)
				{
					pin.Free();
				}
			}
		}
	}

	internal static unsafe int DeleteProp(IMAPIProp* prop, uint tag)
	{
		if (prop == null)
		{
			return MAPI_E_INVALID_PARAMETER;
		}
		return prop->DeleteProps(new[] { tag });
	}

	/// <summary>
	/// The tag of a named property (property set and name, of the given type); with create a
	/// missing name is registered. 0 when the name is unknown.
	/// </summary>
	internal static unsafe int GetNamedPropTag(IMAPIProp* prop, Guid propertySet, string name, ushort type, bool create, ref uint tag)
	{
		return GetNamedPropTag(prop, propertySet, name, type, create, ref tag, 0);
	}

	/// <summary>
	/// The same for a named property with a numeric name (name null, lid its number).
	/// </summary>
	internal static unsafe int GetNamedPropTag(IMAPIProp* prop, Guid propertySet, string name, ushort type, bool create, ref uint tag, int lid)
	{
		if (prop == null)
		{
			return MAPI_E_INVALID_PARAMETER;
		}
		ushort id;
		int hr = prop->GetIDsFromNames(propertySet, name, lid, create ? MAPI_CREATE : 0u, &id);
		tag = hr >= 0 ? ((uint)id << 16) | type : 0u;
		return hr;
	}

	/// <summary>
	/// Reads a PT_MV_BINARY property.
	/// </summary>
	internal static unsafe int GetBinariesProp(IMAPIProp* prop, uint tag, ref byte[][] pVal)
	{
		if (prop == null)
		{
			return MAPI_E_INVALID_PARAMETER;
		}
		_SPropValue* value = null;
		int hr = Mapi32.HrGetOneProp(prop, tag, &value);
		if (hr >= 0)
		{
			byte[][] list = new byte[value->Value.MVbin.cValues][];
			for (int i = 0; i < list.Length; i++)
			{
				list[i] = new byte[value->Value.MVbin.lpbin[i].cb];
				Marshal.Copy((IntPtr)value->Value.MVbin.lpbin[i].lpb, list[i], 0, list[i].Length);
			}
			pVal = list;
			Mapi32.MAPIFreeBuffer(value);
		}
		return hr;
	}

	/// <summary>
	/// Writes a PT_MV_BINARY property.
	/// </summary>
	internal static unsafe int SetBinariesProp(IMAPIProp* prop, uint tag, byte[][] value)
	{
		if (prop == null)
		{
			return MAPI_E_INVALID_PARAMETER;
		}
		_SPropValue* pv;
		Mapi32.MAPIAllocateBuffer((uint)sizeof(_SPropValue), (void**)&pv);
		try
		{
			_SBinary* list;
			Mapi32.MAPIAllocateMore((uint)(sizeof(_SBinary) * Math.Max(value.Length, 1)), pv, (void**)&list);
			for (int i = 0; i < value.Length; i++)
			{
				_SPropValue item;
				SetPropValue(&item, 0x0102, value[i], pv);
				list[i] = item.Value.bin;
			}
			pv->ulPropTag = tag;
			pv->Value.MVbin.cValues = (uint)value.Length;
			pv->Value.MVbin.lpbin = list;
			return Mapi32.HrSetOneProp(prop, pv);
		}
		finally
		{
			Mapi32.MAPIFreeBuffer(pv);
		}
	}

	/// <summary>
	/// Writes one value into a property array being built in a MAPI buffer: strings and binary
	/// data are copied into memory chained to parent.
	/// </summary>
	internal static unsafe void SetPropValue(_SPropValue* value, uint tag, object data, void* parent)
	{
		value->ulPropTag = tag;
		switch (tag & 0xFFFF)
		{
			case 0x0003:
				value->Value.l = Convert.ToInt32(data);
				break;
			case 0x000B:
				value->Value.b = (ushort)(Convert.ToBoolean(data) ? 1 : 0);
				break;
			case 0x001F:
				string text = (string)data ?? string.Empty;
				char* chars;
				Mapi32.MAPIAllocateMore((uint)(text.Length + 1) * 2, parent, (void**)&chars);
				for (int i = 0; i < text.Length; i++)
				{
					chars[i] = text[i];
				}
				chars[text.Length] = '\0';
				value->Value.lpszW = chars;
				break;
			case 0x0102:
				byte[] bytes = (byte[])data ?? new byte[0];
				byte* target;
				Mapi32.MAPIAllocateMore((uint)bytes.Length, parent, (void**)&target);
				if (bytes.Length > 0)
				{
					Marshal.Copy(bytes, 0, (IntPtr)target, bytes.Length);
				}
				value->Value.bin.cb = (uint)bytes.Length;
				value->Value.bin.lpb = target;
				break;
			default:
				throw new ArgumentException("Unsupported property type", "tag");
		}
	}

	/// <summary>
	/// Hashes the first length strings of strs (all of them for -1), lower-cased, chaining each
	/// CRC into the next; this matches the path hash of OutlookPathItem.
	/// </summary>
	internal static ulong Crc64_ComputeI(System.Collections.IList strs, int length, ulong start)
	{
		ulong crc = start;
		foreach (string text in strs)
		{
			if (length-- == 0)
			{
				break;
			}
			crc = TordeLor.Common.Crc64.Compute(text.ToLower(), crc);
		}
		return crc;
	}

	internal static unsafe void CloseIMsgSession(_MSGSESS* session)
	{
		Mapi32.CloseIMsgSession(session);
	}

	internal static int CompareAccountItems(TordeLor.Component.Outlook.Native.IOutlookAccountInfo item1, TordeLor.Component.Outlook.Native.IOutlookAccountInfo item2)
	{
		if (item1.Order < item2.Order)
		{
			return -1;
		}
		return (item1.Order > item2.Order) ? 1 : 0;
	}
}
