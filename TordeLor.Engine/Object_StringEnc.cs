/*
 * Exposes the StringEncoding choices as a script enumeration object, and new instances default to
 * Unicode.
 */
#region

using System;
using TordeLor.Common;
using ObjType = System.Enum;

#endregion

namespace TordeLor.Engine
{
    /// <summary>
    /// Interpretation of a data stream as a text file in a specific encoding
    /// </summary>
    public class
        StringEncodingObject : EnumObject<StringEncodingObject>
    {
        /// <summary>
        /// Runs once before the type is first used and sets up the enumeration base with the
        /// StringEncoding members.
        /// </summary>
        static StringEncodingObject()
        {
            Initialize<StringEncoding>();
        }

        /// <summary>
        /// The default is the index of Unicode, the first member: 0.
        /// </summary>
        private static object CreateNative(BaseObject obj)
        {
            return CreateNative(obj, (int) StringEncoding.Unicode);
        }
    }

    /// <summary>
    /// Options for string encoding methods
    /// </summary>
    public enum StringEncoding
    {
        /// <summary>
        /// Unicode (16-bit)
        /// </summary>
        Unicode,

        /// <summary>
        /// UTF-8
        /// </summary>
        UTF8,

        /// <summary>
        /// ASCII format (8-bit)
        /// </summary>
        ASCII
    }
}
