/*
 * MAPI stand-in (host): the MAPI data structures and the mapi32 functions that the Outlook layer
 * (TordeLor.Component.Outlook.Native) calls. It replaces Outlook's messaging subsystem, which cannot be had here. Interface
 * pointers (IMAPISession*, IMsgStore*, ...) point at small unmanaged cells that hold a GCHandle of
 * the managed object behind them (see Cell). Buffers follow MAPI's rules: MAPIAllocateBuffer,
 * MAPIAllocateMore chained to it, and one MAPIFreeBuffer for the whole chain. The data lives in the
 * in-memory store of Store.cs, loaded from the fixture file named by TORDELOR_MAPI_FIXTURE.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using Mapi;

[StructLayout(LayoutKind.Sequential)]
public struct _FILETIME
{
    public uint dwLowDateTime;
    public uint dwHighDateTime;
}

[StructLayout(LayoutKind.Sequential)]
public unsafe struct _SBinary
{
    public uint cb;
    public byte* lpb;
}

[StructLayout(LayoutKind.Sequential)]
public unsafe struct _SWStringArray
{
    public uint cValues;
    public char** lppszW;
}

[StructLayout(LayoutKind.Sequential)]
public unsafe struct _SBinaryArray
{
    public uint cValues;
    public _SBinary* lpbin;
}

[StructLayout(LayoutKind.Explicit, Size = 16)]
public unsafe struct __UPV
{
    [FieldOffset(0)] public short i;
    [FieldOffset(0)] public int l;
    [FieldOffset(0)] public ushort b;
    [FieldOffset(0)] public double dbl;
    [FieldOffset(0)] public long li;
    [FieldOffset(0)] public _FILETIME ft;
    [FieldOffset(0)] public sbyte* lpszA;
    [FieldOffset(0)] public char* lpszW;
    [FieldOffset(0)] public Guid* lpguid;
    [FieldOffset(0)] public _SBinary bin;
    [FieldOffset(0)] public _SWStringArray MVszW;
    [FieldOffset(0)] public _SBinaryArray MVbin;
    [FieldOffset(0)] public int err;
}

[StructLayout(LayoutKind.Sequential)]
public struct _SPropValue
{
    public uint ulPropTag;
    public uint dwAlignPad;
    public __UPV Value;
}

[StructLayout(LayoutKind.Sequential)]
public unsafe struct _SRow
{
    public uint ulAdrEntryPad;
    public uint cValues;
    public _SPropValue* lpProps;
}

[StructLayout(LayoutKind.Sequential)]
public unsafe struct _SRowSet
{
    public uint cRows;
    public uint pad;
    public _SRow aRow;   // first of cRows rows

    public _SRow* Row(int index)
    {
        fixed (_SRow* first = &aRow)
        {
            return first + index;
        }
    }
}

/// <summary>A session for messages kept in .msg files.</summary>
public struct _MSGSESS
{
    System.IntPtr cell;
}

/// <summary>The MAPI error and flag values the stand-in answers with.</summary>
public static class MapiCodes
{
    public const int S_OK = 0;
    public const int MAPI_W_ERRORS_RETURNED = 0x00040380;
    public const int MAPI_E_CALL_FAILED = unchecked((int)0x80004005);
    public const int MAPI_E_NO_SUPPORT = unchecked((int)0x80040102);
    public const int MAPI_E_INVALID_ENTRYID = unchecked((int)0x80040107);
    public const int MAPI_E_NOT_FOUND = unchecked((int)0x8004010F);
    public const int MAPI_E_LOGON_FAILED = unchecked((int)0x80040111);
    public const int MAPI_E_NOT_INITIALIZED = unchecked((int)0x80040605);
    public const int MAPI_E_COLLISION = unchecked((int)0x80040604);
    public const int MAPI_E_NOT_ENOUGH_MEMORY = unchecked((int)0x8007000E);
    public const int MAPI_E_INVALID_PARAMETER = unchecked((int)0x80070057);
    public const int MAPI_E_AMBIGUOUS_RECIP = unchecked((int)0x80040700);

    public const ushort PT_ERROR = 0x000A;
    public const uint MAPI_ASSOCIATED = 0x00000040;
    public const uint MAPI_UNICODE = 0x80000000;
    public const uint MAPI_MODIFY = 0x00000001;
    public const uint MAPI_CREATE = 0x00000002;
    public const uint OPEN_IF_EXISTS = 0x00000001;
    public const uint DEL_MESSAGES = 0x00000008;
    public const uint DEL_FOLDERS = 0x00000004;
    public const uint FOLDER_MOVE = 0x00000001;
    public const uint MESSAGE_MOVE = 0x00000001;
    public const uint MAPI_LOGON_UI = 0x00000001;
    public const uint MAPI_USE_DEFAULT = 0x00000040;
    public const uint MAPI_NEW_SESSION = 0x00000002;
}

/// <summary>
/// The mapi32 exports and helpers (MAPIInitialize, MAPILogonEx, buffers, HrGetOneProp...), plus the
/// COM-interop pair that turns a stand-in interface pointer into its managed object and back.
/// </summary>
public static unsafe class Mapi32
{
    static readonly object memoryLock = new object();
    static readonly Dictionary<IntPtr, List<IntPtr>> chains = new Dictionary<IntPtr, List<IntPtr>>();
    static int initCount;

    public static int MAPIInitialize(void* init)
    {
        lock (memoryLock)
        {
            if (initCount++ == 0 || Host.Current == null)
            {
                Host.Load(Host.FixturePath);
            }
        }
        return MapiCodes.S_OK;
    }

    public static void MAPIUninitialize()
    {
        lock (memoryLock)
        {
            if (initCount > 0)
            {
                initCount--;
            }
        }
    }

    /// <summary>
    /// Opens a session on the named profile; with MAPI_USE_DEFAULT (or no name) on the default
    /// profile. An unknown profile gives MAPI_E_LOGON_FAILED, as MAPI does without logon UI.
    /// </summary>
    public static int MAPILogonEx(ulong uiParam, string profileName, string password, uint flags, IMAPISession** session)
    {
        *session = null;
        Host host = Host.Current;
        if (initCount == 0 || host == null)
        {
            return MapiCodes.MAPI_E_NOT_INITIALIZED;
        }
        Profile profile = null;
        if (!string.IsNullOrEmpty(profileName))
        {
            profile = host.FindProfile(profileName);
        }
        else if ((flags & MapiCodes.MAPI_USE_DEFAULT) != 0)
        {
            profile = host.DefaultProfile;
        }
        if (profile == null)
        {
            return MapiCodes.MAPI_E_LOGON_FAILED;
        }
        *session = (IMAPISession*)Cell.New(new Session(host, profile));
        return MapiCodes.S_OK;
    }

    public static int MAPIAdminProfiles(uint flags, IProfAdmin** profAdmin)
    {
        if (Host.Current == null)
        {
            return MapiCodes.MAPI_E_NOT_INITIALIZED;
        }
        *profAdmin = (IProfAdmin*)Cell.New(Host.Current);
        return MapiCodes.S_OK;
    }

    public static int MAPIAllocateBuffer(uint size, void** buffer)
    {
        IntPtr block = Alloc(size);
        lock (memoryLock)
        {
            chains[block] = new List<IntPtr>();
        }
        *buffer = (void*)block;
        return MapiCodes.S_OK;
    }

    public static int MAPIAllocateMore(uint size, void* parent, void** buffer)
    {
        IntPtr block = Alloc(size);
        lock (memoryLock)
        {
            List<IntPtr> chain;
            if (!chains.TryGetValue((IntPtr)parent, out chain))
            {
                Marshal.FreeHGlobal(block);
                return MapiCodes.MAPI_E_INVALID_PARAMETER;
            }
            chain.Add(block);
        }
        *buffer = (void*)block;
        return MapiCodes.S_OK;
    }

    public static uint MAPIFreeBuffer(void* buffer)
    {
        if (buffer == null)
        {
            return 0;
        }
        List<IntPtr> chain;
        lock (memoryLock)
        {
            if (!chains.TryGetValue((IntPtr)buffer, out chain))
            {
                return 0;
            }
            chains.Remove((IntPtr)buffer);
        }
        foreach (IntPtr more in chain)
        {
            Marshal.FreeHGlobal(more);
        }
        Marshal.FreeHGlobal((IntPtr)buffer);
        return 0;
    }

    static IntPtr Alloc(uint size)
    {
        int length = (int)Math.Max(size, 1u);
        IntPtr block = Marshal.AllocHGlobal(length);
        byte* bytes = (byte*)block;
        for (int i = 0; i < length; i++)
        {
            bytes[i] = 0;
        }
        return block;
    }

    public static void FreeProws(_SRowSet* rows)
    {
        if (rows == null)
        {
            return;
        }
        for (int i = 0; i < rows->cRows; i++)
        {
            MAPIFreeBuffer(rows->Row(i)->lpProps);
        }
        MAPIFreeBuffer(rows);
    }

    public static int HrGetOneProp(IMAPIProp* prop, uint tag, _SPropValue** value)
    {
        uint count;
        int hr = prop->GetProps(new[] { tag }, 0, &count, value);
        if (hr == MapiCodes.MAPI_W_ERRORS_RETURNED)
        {
            hr = (*value)->Value.err;
            MAPIFreeBuffer(*value);
            *value = null;
        }
        return hr;
    }

    public static int HrSetOneProp(IMAPIProp* prop, _SPropValue* value)
    {
        return prop->SetProps(1, value);
    }

    public static int HrQueryAllRows(IMAPITable* table, uint[] columns, _SRestriction* restriction, int maxRows, _SRowSet** rows)
    {
        *rows = null;
        int hr = MapiCodes.S_OK;
        if (columns != null)
        {
            hr = table->SetColumns(columns, 0);
        }
        if (hr >= 0 && restriction != null)
        {
            hr = table->Restrict(restriction, 0);
        }
        if (hr >= 0)
        {
            hr = table->QueryRows(maxRows > 0 ? maxRows : int.MaxValue, 0, rows);
        }
        return hr;
    }

    /// <summary>Opens a session for messages kept in .msg files (OpenIMsgSession).</summary>
    public static int OpenIMsgSession(_MSGSESS** session)
    {
        *session = (_MSGSESS*)Cell.New(new object());
        return MapiCodes.S_OK;
    }

    public static void CloseIMsgSession(_MSGSESS* session)
    {
        if (session != null)
        {
            Cell.At(session).Release();
        }
    }

    /// <summary>A converter session between messages and MIME (CoCreateInstance(CLSID_IConverterSession)).</summary>
    public static int CreateConverterSession(IConverterSession** converter)
    {
        *converter = (IConverterSession*)Cell.New(new object());
        return MapiCodes.S_OK;
    }

    /// <summary>
    /// A message kept in .msg data (OpenIMsgOnIStg): read from the stream when it holds any,
    /// and written back into it by SaveChanges.
    /// </summary>
    public static int OpenIMsgOnIStg(_MSGSESS* session, IStream* storage, uint flags, IMessage** message)
    {
        StreamObject file = Cell.At(storage).Target as StreamObject;
        Message loaded;
        try
        {
            loaded = MsgFile.Load(file.Data.ToArray());
        }
        catch (System.Xml.XmlException)
        {
            *message = null;
            return MapiCodes.MAPI_E_CALL_FAILED;
        }
        loaded.MsgFile = file;
        *message = (IMessage*)Cell.New(loaded);
        return MapiCodes.S_OK;
    }

    /// <summary>Creates an in-memory IStream (CreateStreamOnHGlobal) over the given bytes.</summary>
    public static int CreateStreamOnHGlobal(byte[] data, IStream** stream)
    {
        var memory = new System.IO.MemoryStream();
        if (data != null)
        {
            memory.Write(data, 0, data.Length);
            memory.Position = 0;
        }
        *stream = (IStream*)Cell.New(new StreamObject(memory, null));
        return MapiCodes.S_OK;
    }

    /// <summary>The managed object behind a stand-in interface pointer (Marshal.GetObjectForIUnknown).</summary>
    public static object GetObjectForIUnknown(IntPtr unknown)
    {
        return unknown == IntPtr.Zero ? null : Cell.At((void*)unknown).Target;
    }

    /// <summary>A new interface pointer on a stand-in object (Marshal.GetIUnknownForObject).</summary>
    public static IntPtr GetIUnknownForObject(object target)
    {
        return target == null ? IntPtr.Zero : (IntPtr)Cell.New(target);
    }

    /// <summary>Writes one value into a row or property array, its data chained to parent.</summary>
    internal static void WriteValue(_SPropValue* pv, uint tag, object value, void* parent)
    {
        pv->ulPropTag = tag;
        pv->Value = default(__UPV);
        if (value == null)
        {
            pv->ulPropTag = (tag & 0xFFFF0000u) | MapiCodes.PT_ERROR;
            pv->Value.err = MapiCodes.MAPI_E_NOT_FOUND;
            return;
        }
        switch (tag & 0xFFFF)
        {
            case 0x0002: pv->Value.i = Convert.ToInt16(value); break;
            case 0x0003: pv->Value.l = Convert.ToInt32(value); break;
            case 0x0005:
            case 0x0007: pv->Value.dbl = Convert.ToDouble(value); break;
            case 0x000A: pv->Value.err = Convert.ToInt32(value); break;
            case 0x000B: pv->Value.b = (ushort)(Convert.ToBoolean(value) ? 1 : 0); break;
            case 0x0014: pv->Value.li = Convert.ToInt64(value); break;
            case 0x0040:
                long fileTime = ((DateTime)value).ToFileTimeUtc();
                pv->Value.ft.dwLowDateTime = (uint)fileTime;
                pv->Value.ft.dwHighDateTime = (uint)(fileTime >> 32);
                break;
            case 0x0048:
                Guid* guid = (Guid*)More(16, parent);
                *guid = (Guid)value;
                pv->Value.lpguid = guid;
                break;
            case 0x001E:
                byte[] ansi = Encoding.Default.GetBytes((string)value + "\0");
                pv->Value.lpszA = (sbyte*)CopyBytes(ansi, parent);
                break;
            case 0x001F:
                pv->Value.lpszW = CopyString((string)value, parent);
                break;
            case 0x0102:
                byte[] bytes = (byte[])value;
                pv->Value.bin.cb = (uint)bytes.Length;
                pv->Value.bin.lpb = CopyBytes(bytes, parent);
                break;
            case 0x101F:
                string[] strings = (string[])value;
                char** list = (char**)More((uint)(IntPtr.Size * Math.Max(strings.Length, 1)), parent);
                for (int i = 0; i < strings.Length; i++)
                {
                    list[i] = CopyString(strings[i], parent);
                }
                pv->Value.MVszW.cValues = (uint)strings.Length;
                pv->Value.MVszW.lppszW = list;
                break;
            case 0x1102:
                byte[][] binaries = (byte[][])value;
                _SBinary* bins = (_SBinary*)More((uint)(sizeof(_SBinary) * Math.Max(binaries.Length, 1)), parent);
                for (int i = 0; i < binaries.Length; i++)
                {
                    bins[i].cb = (uint)binaries[i].Length;
                    bins[i].lpb = CopyBytes(binaries[i], parent);
                }
                pv->Value.MVbin.cValues = (uint)binaries.Length;
                pv->Value.MVbin.lpbin = bins;
                break;
            default:
                pv->ulPropTag = (tag & 0xFFFF0000u) | MapiCodes.PT_ERROR;
                pv->Value.err = MapiCodes.MAPI_E_NO_SUPPORT;
                break;
        }
    }

    /// <summary>Reads one value written by a caller (SetProps, restrictions) into its managed form.</summary>
    internal static object ReadValue(_SPropValue* pv)
    {
        switch (pv->ulPropTag & 0xFFFF)
        {
            case 0x0002: return pv->Value.i;
            case 0x0003: return pv->Value.l;
            case 0x0005:
            case 0x0007: return pv->Value.dbl;
            case 0x000B: return pv->Value.b != 0;
            case 0x0014: return pv->Value.li;
            case 0x0040: return DateTime.FromFileTimeUtc(((long)pv->Value.ft.dwHighDateTime << 32) | pv->Value.ft.dwLowDateTime);
            case 0x0048: return pv->Value.lpguid == null ? Guid.Empty : *pv->Value.lpguid;
            case 0x001E: return pv->Value.lpszA == null ? null : new string(pv->Value.lpszA);
            case 0x001F: return pv->Value.lpszW == null ? null : new string(pv->Value.lpszW);
            case 0x0102:
                byte[] bytes = new byte[pv->Value.bin.cb];
                if (bytes.Length > 0)
                {
                    Marshal.Copy((IntPtr)pv->Value.bin.lpb, bytes, 0, bytes.Length);
                }
                return bytes;
            case 0x101F:
                string[] strings = new string[pv->Value.MVszW.cValues];
                for (int i = 0; i < strings.Length; i++)
                {
                    strings[i] = new string(pv->Value.MVszW.lppszW[i]);
                }
                return strings;
            case 0x1102:
                byte[][] binaries = new byte[pv->Value.MVbin.cValues][];
                for (int i = 0; i < binaries.Length; i++)
                {
                    binaries[i] = new byte[pv->Value.MVbin.lpbin[i].cb];
                    Marshal.Copy((IntPtr)pv->Value.MVbin.lpbin[i].lpb, binaries[i], 0, binaries[i].Length);
                }
                return binaries;
        }
        return null;
    }

    static void* More(uint size, void* parent)
    {
        void* block;
        MAPIAllocateMore(size, parent, &block);
        return block;
    }

    static byte* CopyBytes(byte[] bytes, void* parent)
    {
        byte* target = (byte*)More((uint)bytes.Length, parent);
        if (bytes.Length > 0)
        {
            Marshal.Copy(bytes, 0, (IntPtr)target, bytes.Length);
        }
        return target;
    }

    static char* CopyString(string text, void* parent)
    {
        char* target = (char*)More((uint)(text.Length + 1) * 2, parent);
        for (int i = 0; i < text.Length; i++)
        {
            target[i] = text[i];
        }
        target[text.Length] = '\0';
        return target;
    }

    /// <summary>Builds a property array of the given tags read from one row source.</summary>
    internal static _SPropValue* BuildProps(IList<uint> tags, Func<uint, object> getter, out int missing)
    {
        missing = 0;
        void* block;
        MAPIAllocateBuffer((uint)(sizeof(_SPropValue) * Math.Max(tags.Count, 1)), &block);
        _SPropValue* props = (_SPropValue*)block;
        for (int i = 0; i < tags.Count; i++)
        {
            object value = getter(tags[i]);
            if (value == null)
            {
                missing++;
            }
            WriteValue(props + i, tags[i], value, block);
        }
        return props;
    }

    /// <summary>Builds a row set with one row per source, each row holding the given columns.</summary>
    internal static _SRowSet* BuildRows(IList<uint> columns, IList<Func<uint, object>> rows)
    {
        void* block;
        MAPIAllocateBuffer((uint)(16 + sizeof(_SRow) * Math.Max(rows.Count, 1)), &block);
        _SRowSet* set = (_SRowSet*)block;
        set->cRows = (uint)rows.Count;
        for (int i = 0; i < rows.Count; i++)
        {
            int missing;
            _SRow* row = set->Row(i);
            row->cValues = (uint)columns.Count;
            row->lpProps = BuildProps(columns, rows[i], out missing);
        }
        return set;
    }
}
