/*
 * Base class for Outlook item objects that keep property values in managed cache fields and read
 * or write them through a native MAPI property object. Getters query the native side only while
 * the caller's cache field is empty. Setters write through, store the value in the cache and mark
 * this object and its parent dirty. InitializeItemObject sets the logon and parent, and the parent
 * decides which native object the helpers use. Native failures never throw; negative result codes
 * are only logged at the Profiling level, and the lifecycle members here do nothing until
 * overridden.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using TordeLor.Common;

namespace TordeLor.Component.Outlook.Native
{
    #region types

    public unsafe partial class OutlookItemObjectImpl : OutlookObjectImpl
    {
        #region members

        // logon of the item
        public IOutlookLogon _Logon;

        // internal object
        public object _InternalObject;

        // parent item
        public OutlookItem _ParentItem;

        #endregion

        #region methods

        /// <summary>
        /// Resets the base object's data through ClearObjectData, then drops the internal object
        /// reference; the logon and parent item are kept.
        /// </summary>
        public void ClearMessageData()
        {
            ClearObjectData();

            _InternalObject = null;
        }

        public void InitializeItemObject(IOutlookLogon logon, IOutlookItem item)
        {
            _Logon = logon;
            // A non-null item that is not an OutlookItem makes this cast throw
            // InvalidCastException; null is stored as null.
            _ParentItem = (OutlookItem)item;
        }

        #endregion

        #region IOutlookItemObject members

        public virtual IOutlookLogon Logon
        {
            get { return _Logon; }
        }

        public virtual object InternalObject
        {
            get
            {
                return _InternalObject;
            }
        }

        public virtual IOutlookItem ParentItem
        {
            get { return _ParentItem; }
        }

        public virtual void Close()
        {
        }

        public virtual void Delete()
        {
        }

        public virtual void SaveChanges(bool keepOpen)
        {
        }

        public virtual void ReleaseInternalObject(bool saveChanges, bool releaseNative)
        {
        }

        public virtual void UpdateInternalObject()
        {
        }

        #endregion

        #region internals

        /// <summary>
        /// Properties go to the parent's native object when a parent is set, otherwise to this
        /// object's own. A null result makes every helper below skip the native call and only log
        /// the tag.
        /// </summary>
        protected virtual IMAPIProp* GetNativeProp()
        {
            var parent = _ParentItem;
            return
                parent != null ? parent.CreateNative() : CreateNative();
        }

        /// <summary>
        /// Both the parent and this object are flagged, so saving either one sees the change.
        /// </summary>
        protected virtual void SetNativeDirty()
        {
            var parent = _ParentItem;
            if (parent != null)
                parent.IsDirty = true;

            IsDirty = true;
        }

        /// <summary>
        /// The caller's field acts as a lazy cache: the native object is queried only while it is
        /// null. For example, a first call with str null tries the wide getter, then the 8-bit
        /// getter, and leaves str set for later calls.
        /// </summary>
        protected string GetValidStringProp(uint tag, ref string str)
        {
            if (str == null)
            {
                var prop = GetNativeProp();
                if (prop != null)
                {
                    // A negative code is only logged; execution continues to the fallback check
                    // either way.
                    int hr = MAPI_GetStringPropW(prop, tag, ref str);
                    if ((hr < 0) && (DebugWriter.Level == LoggingLevel.Profiling))
                        DebugWriter.Write(
                            "{0}: failed get unicode [0x{1:X8}] with code[0x{2:X8}]",
                            DebugWriter.GetPrefix(85),
                            tag,
                            hr);

                    // The 8-bit getter runs whenever the wide call left str null, whether or not
                    // it reported failure.
                    if (str == null)
                    {
                        hr = MAPI_GetStringProp8(prop, tag, ref str);
                        if ((hr < 0) && (DebugWriter.Level == LoggingLevel.Profiling))
                            DebugWriter.Write(
                                "{0}: failed get ansi [0x{1:X8}] with code[0x{2:X8}]",
                                DebugWriter.GetPrefix(85),
                                tag,
                                hr);
                    }
                }
                else if (DebugWriter.Level == LoggingLevel.Profiling)
                    DebugWriter.Write(
                        "{0}: native[0x{1:X8}]",
                        DebugWriter.GetPrefix(85),
                        tag);
            }

            // Callers always get a non-null string, but the field itself stays null when nothing
            // was found, so the next call queries the native object again.
            return (str != null) ? str : string.Empty;
        }

        /// <summary>
        /// The cache and dirty flags are updated even when the native write fails or no native
        /// object exists.
        /// </summary>
        protected void SetValidStringProp(uint tag, ref string data, string value)
        {
            var prop = GetNativeProp();
            if (prop != null)
            {
                int hr = MAPI_SetStringPropW(prop, tag, value);
                if ((hr < 0) && (DebugWriter.Level == LoggingLevel.Profiling))
                    DebugWriter.Write(
                        "{0}: failed set [0x{1:X8}] with code[0x{2:X8}]",
                        DebugWriter.GetPrefix(86),
                        tag,
                        hr);
            }
            else if (DebugWriter.Level == LoggingLevel.Profiling)
                DebugWriter.Write(
                    "{0}: native[0x{1:X8}]",
                    DebugWriter.GetPrefix(86),
                    tag);

            data = value;
            SetNativeDirty();
        }

        /// <summary>
        /// The value is boxed and unboxed to int. This succeeds only when T is int or an enum whose
        /// underlying type is int; any other T throws InvalidCastException, but only when a native
        /// object exists.
        /// </summary>
        protected void SetValidLongProp<T>(uint tag, ref T data, T value)
        {
            var prop = GetNativeProp();
            if (prop != null)
            {
                int iValue = (int)(object)value;
                int hr = MAPI_SetLongProp(prop, tag, iValue);
                if ((hr < 0) && (DebugWriter.Level == LoggingLevel.Profiling))
                    DebugWriter.Write(
                        "{0}: failed set [0x{1:X8}] with code[0x{2:X8}]",
                        DebugWriter.GetPrefix(88),
                        tag,
                        hr);
            }
            else if (DebugWriter.Level == LoggingLevel.Profiling)
                DebugWriter.Write(
                    "{0}: native[0x{1:X8}]",
                    DebugWriter.GetPrefix(88),
                    tag);

            data = value;
            SetNativeDirty();
        }

        /// <summary>
        /// Unlike GetValidStringProp, there is no 8-bit fallback, and null is returned when nothing
        /// was read.
        /// </summary>
        protected string GetValidLongStringProp(uint tag, ref string str)
        {
            if (str == null)
            {
                var prop = GetNativeProp();
                if (prop != null)
                {
                    int hr = MAPI_GetLongStringPropW(prop, tag, ref str);
                    if ((hr < 0) && (DebugWriter.Level == LoggingLevel.Profiling))
                        DebugWriter.Write(
                            "{0}: failed get [0x{1:X8}] with code[0x{2:X8}]",
                            DebugWriter.GetPrefix(89),
                            tag,
                            hr);
                }
                else if (DebugWriter.Level == LoggingLevel.Profiling)
                    DebugWriter.Write(
                        "{0}: native[0x{1:X8}]",
                        DebugWriter.GetPrefix(89),
                        tag);
            }

            return str;
        }

        protected void SetValidLongStringProp(uint tag, ref string data, string value)
        {
            var prop = GetNativeProp();
            if (prop != null)
            {
                int hr = MAPI_SetLongStringPropW(prop, tag, value);
                if ((hr < 0) && (DebugWriter.Level == LoggingLevel.Profiling))
                    DebugWriter.Write(
                        "{0}: failed set [0x{1:X8}] with code[0x{2:X8}]",
                        DebugWriter.GetPrefix(90),
                        tag,
                        hr);
            }
            else if (DebugWriter.Level == LoggingLevel.Profiling)
                DebugWriter.Write(
                    "{0}: native[0x{1:X8}]",
                    DebugWriter.GetPrefix(90),
                    tag);

            data = value;
            SetNativeDirty();
        }

        /// <summary>
        /// A cached stream of length zero counts as not loaded, so it is fetched again.
        /// </summary>
        protected DataStream GetValidLongBinaryProp(uint tag, ref DataStream data)
        {
            if ((data == null) || (data.Length == 0))
            {
                var prop = GetNativeProp();
                if (prop != null)
                {
                    int hr = MAPI_GetLongBinaryProp(prop, tag, ref data);
                    if ((hr < 0) && (DebugWriter.Level == LoggingLevel.Profiling))
                        DebugWriter.Write(
                            "{0}: failed get [0x{1:X8}] with code[0x{2:X8}]",
                            DebugWriter.GetPrefix(83), 
                            tag,
                            hr);
                }
                else if (DebugWriter.Level == LoggingLevel.Profiling)
                    DebugWriter.Write(
                        "{0}: native[0x{1:X8}]",
                        DebugWriter.GetPrefix(83),
                        tag);
            }

            // A fresh empty stream is stored in the field when nothing was read. Because its
            // length is zero, the next call queries the native object again.
            if (data == null)
                data = new DataStream();

            return data;
        }

        /// <summary>
        /// The native write is skipped for a null newValue, but the object is still marked dirty.
        /// </summary>
        protected DataStream SetValidLongBinaryProp(uint tag, ref DataStream data, DataStream newValue)
        {
            var prop = GetNativeProp();
            if (prop != null)
            {
                if (newValue != null)
                {
                    int hr = MAPI_SetLongBinaryProp(prop, tag, newValue);
                    if ((hr < 0) && (DebugWriter.Level == LoggingLevel.Profiling))
                        DebugWriter.Write(
                            "{0}: failed set [0x{1:X8}] with code[0x{2:X8}]",
                            DebugWriter.GetPrefix(84),
                            tag,
                            hr);

                }
            }
            else if (DebugWriter.Level == LoggingLevel.Profiling)
                DebugWriter.Write(
                    "{0}: native[0x{1:X8}]",
                    DebugWriter.GetPrefix(84),
                    tag);

            DataStream dsData = data;

            // Passing the cached instance itself copies nothing. A null newValue leaves an
            // existing cache unchanged, and with a null cache it returns null.
            if (dsData != newValue)
            {
                // For example, with a null cache and a 10-byte newValue, a new stream is created,
                // set to length 10, rewound and filled by newValue.WriteTo. The cache keeps its
                // own instance instead of referring to newValue.
                if (dsData == null)
                    data = new DataStream();

                if (newValue != null)
                {
                    data.SetLength(newValue.Length);
                    data.Position = 0;
                    newValue.WriteTo(data);
                }
            }

            SetNativeDirty();
            return data;
        }

        /// <summary>
        /// Fetches only while the field is null and may still return null. An empty array already
        /// in the field is returned as is.
        /// </summary>
        protected byte[] GetValidBinaryProp(uint tag, ref byte[] data)
        {
            if (data == null)
            {
                var prop = GetNativeProp();
                if (prop != null)
                {
                    int hr = MAPI_GetBinaryProp(prop, tag, ref data);
                    if ((hr < 0) && (DebugWriter.Level == LoggingLevel.Profiling))
                        DebugWriter.Write(
                            "{0}: failed get [0x{1:X8}] with code[0x{2:X8}]",
                            DebugWriter.GetPrefix(91),
                            tag,
                            hr);
                }
                else if (DebugWriter.Level == LoggingLevel.Profiling)
                    DebugWriter.Write(
                        "{0}: native[0x{1:X8}]",
                        DebugWriter.GetPrefix(91),
                        tag);
            }

            return data;
        }

        protected void SetValidBinaryProp(uint tag, ref byte[] data, byte[] value)
        {
            var prop = GetNativeProp();
            if (prop != null)
            {
                int hr = MAPI_SetBinaryProp(prop, tag, value);
                if ((hr < 0) && (DebugWriter.Level == LoggingLevel.Profiling))
                    DebugWriter.Write(
                        "{0}: failed set [0x{1:X8}] with code[0x{2:X8}]",
                        DebugWriter.GetPrefix(92),
                        tag,
                        hr);
            }
            else if (DebugWriter.Level == LoggingLevel.Profiling)
                DebugWriter.Write(
                    "{0}: native[0x{1:X8}]",
                    DebugWriter.GetPrefix(92),
                    tag);

            // A null value clears the cache. A different array is copied into a new one, so later
            // edits to the caller's array do not reach the cache; passing the cached array itself
            // keeps it.
            if (value == null)
                data = null;
            else if (data != value)
            {
                var copy = new byte[value.Length];
                data = copy;
                value.CopyTo(copy, 0);
            }

            SetNativeDirty();
        }

        /// <summary>
        /// A null list is a no-op, and null entries are skipped. Every other entry releases its
        /// internal object with the given flags. With clear set, entries that implement IDisposable
        /// are disposed, and the list is emptied afterwards.
        /// </summary>
        protected void ReleaseInternalObjects<T>(List<T> items, bool saveChanges, bool releaseNative, bool clear)
            where T : IOutlookItemObject
        {
            if (items != null)
            {
                for(int ni = 0; ni < items.Count; ni++)
                {
                    T item = items[ni];
                    if (item != null)
                    {
                        item.ReleaseInternalObject(saveChanges, releaseNative);

                        if (clear)
                        {
                            var disposable = item as IDisposable;
                            if (disposable != null)
                                disposable.Dispose();
                        }
                    }
                }

                if (clear)
                    items.Clear();
            }
        }

        #endregion
    }

    #endregion
}

/// <summary>
/// The declared Size, not the single field, sets this struct's size to 8 bytes for native interop.
/// </summary>
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
public struct IMailUser
{
    long _dummy;
}

/// <summary>
/// Sequential layout with an explicit Size of 32 bytes; the one declared field does not fill it.
/// </summary>
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 32)]
internal struct MAPIPropertiesHolder
{
    long _dummy;
}

/// <summary>
/// Explicit Size of 12 bytes; the declared int covers only its first 4.
/// </summary>
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct SpecialFolderItem
{
    int _dummy;
}

/// <summary>
/// Explicit Size of 24 bytes, beyond the one declared int field.
/// </summary>
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 24)]
internal struct _SPropTagArray_Recipients_ContentProps
{
    int _dummy;
}
