/*
 * The native half of OutlookItemObjectImpl: CreateNative, which each kind of object overrides to
 * open its MAPI object, and the MAPI_* property helpers that the GetValid/SetValid accessors use,
 * each a thin call into the module's native helpers. OutlookItemNativeObject adds what every
 * item, address and attachment shares: the rule properties and typed long reads.
 */
using System;
using TordeLor.Common;

namespace TordeLor.Component.Outlook.Native
{
    public unsafe partial class OutlookItemObjectImpl
    {
        /// <summary>
        /// Opens (or creates) the native object and returns it; null when there is none.
        /// </summary>
        protected internal virtual IMAPIProp* CreateNative()
        {
            return null;
        }

        /// <summary>
        /// The native object that property reads and writes go to.
        /// </summary>
        internal IMAPIProp* NativeProp
        {
            get { return GetNativeProp(); }
        }

        protected static int MAPI_GetStringPropW(IMAPIProp* prop, uint tag, ref string value)
        {
            return Module1.GetStringProp(prop, (tag & 0xFFFF0000u) | 0x001Fu, ref value);
        }

        protected static int MAPI_GetStringProp8(IMAPIProp* prop, uint tag, ref string value)
        {
            return Module1.GetStringProp(prop, (tag & 0xFFFF0000u) | 0x001Eu, ref value);
        }

        protected static int MAPI_SetStringPropW(IMAPIProp* prop, uint tag, string value)
        {
            return Module1.SetStringProp(prop, tag, value);
        }

        protected static int MAPI_SetLongProp(IMAPIProp* prop, uint tag, int value)
        {
            return Module1.SetLongProp(prop, tag, value);
        }

        /// <summary>
        /// A value too large for one read is read again through a stream.
        /// </summary>
        protected static int MAPI_GetLongStringPropW(IMAPIProp* prop, uint tag, ref string value)
        {
            tag = (tag & 0xFFFF0000u) | 0x001Fu;
            int hr = Module1.GetStringProp(prop, tag, ref value);
            if (hr == Module1.MAPI_E_NOT_ENOUGH_MEMORY)
            {
                hr = Module1.ReadStringStream(prop, tag, ref value);
            }
            return hr;
        }

        protected static int MAPI_SetLongStringPropW(IMAPIProp* prop, uint tag, string value)
        {
            return Module1.SetStringProp(prop, tag, value);
        }

        protected static int MAPI_GetLongBinaryProp(IMAPIProp* prop, uint tag, ref DataStream value)
        {
            byte[] data = null;
            int hr = Module1.GetBinaryProp(prop, tag, ref data);
            if (hr == Module1.MAPI_E_NOT_ENOUGH_MEMORY)
            {
                hr = Module1.ReadStream(prop, tag, ref data);
            }
            if (hr >= 0)
            {
                value = new DataStream();
                value.Write(data, 0, data.Length);
                value.Position = 0L;
            }
            return hr;
        }

        protected static int MAPI_SetLongBinaryProp(IMAPIProp* prop, uint tag, DataStream value)
        {
            return Module1.SetBinaryProp(prop, tag, value.ToArray());
        }

        protected static int MAPI_GetBinaryProp(IMAPIProp* prop, uint tag, ref byte[] value)
        {
            return Module1.GetBinaryProp(prop, tag, ref value);
        }

        protected static int MAPI_SetBinaryProp(IMAPIProp* prop, uint tag, byte[] value)
        {
            return Module1.SetBinaryProp(prop, tag, value);
        }

        /// <summary>
        /// Reads a long property as T (an int or an enum over int); a missing value gives default(T).
        /// </summary>
        protected T GetValidLongProp<T>(uint tag)
        {
            int value = 0;
            IMAPIProp* prop = GetNativeProp();
            if (prop != null)
            {
                int hr = Module1.GetLongProp(prop, tag, ref value);
                if (hr < 0 && DebugWriter.Level == LoggingLevel.Profiling)
                {
                    DebugWriter.Write("{0}: failed get [0x{1:X8}] with code[0x{2:X8}]", DebugWriter.GetPrefix(97), tag, hr);
                }
            }
            return (T)(object)value;
        }
    }

    /// <summary>
    /// Shared base of items, addresses and attachments: a native-backed item object.
    /// </summary>
    public partial class OutlookItemNativeObject : OutlookItemObjectImpl
    {
        internal DataCollection _RuleProperties;

        public virtual DataCollection RuleProperties
        {
            get { return _RuleProperties; }
            set { _RuleProperties = value; }
        }
    }
}
