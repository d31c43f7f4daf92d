/*
 * Wraps a .NET Stream as a script object and exposes its path, length, position and contents as
 * properties. Each accessor is a static method that reaches the stream through the Native value of
 * the property's parent, so all of them share one stream and one current position. When the native
 * value is released, the metadata is cleared and any underlying file is closed.
 */
#region

using System;
using System.IO;
using TordeLor.Common;
using ObjType = System.String;

#endregion

namespace TordeLor.Engine
{
    /// <summary>
    /// This class implements a generic file object
    /// </summary>
    public class FileObject : BaseObject
    {
        /// <summary>
        /// Full path to the file
        /// </summary>
        [PropertyMetadata(typeof (FilenameObject), PropertyFlags.CanRead)]
        public const string PropertyPath = "Path";

        /// <summary>
        /// Size of the file
        /// </summary>
        [PropertyMetadata(typeof (NumericObject), PropertyFlags.CanRead | PropertyFlags.CanWrite)]
        public const string PropertySize = "Size";

        /// <summary>
        /// Current position in the file stream
        /// </summary>
        [PropertyMetadata(typeof (NumericObject), PropertyFlags.CanRead | PropertyFlags.CanWrite)]
        public const string PropertyPosition = "Position";

        /// <summary>
        /// Byte stream object for the file contents
        /// <remarks>
        /// If a file object is created using a native FileStream object as source,
        /// this property is a data stream that uses the FileStream object, otherwise
        /// it is a memory stream object which can be empty or initialized from a file.
        /// </remarks>
        /// </summary>
        [PropertyMetadata(typeof (DataObject), PropertyFlags.CanRead)]
        public const string PropertyData = "Data";

        /// <summary>
        /// Metadata for the file object
        /// </summary>
        public readonly DataCollection Metadata = new DataCollection();

        /// <summary>
        /// Constructor
        /// </summary>
        public FileObject()
        {
        }

        /// <summary>
        /// A null source yields a new, empty MemoryStream. Any other source must hold a Stream
        /// in Native, or the cast throws.
        /// </summary>
        internal static object CreateNative(BaseObject obj)
        {
            return obj == null ? new MemoryStream() : ((Stream) obj.Native);
        }

        /// <summary>
        /// Only a FileStream carries a name, so a memory-backed object reports an empty path
        /// instead of failing.
        /// </summary>
        private static object GetPath(BaseObject objProp)
        {
            var fileStream = objProp.Parent.Native as FileStream;
            return fileStream == null ? String.Empty : fileStream.Name;
        }

        private static object GetPosition(BaseObject objProp)
        {
            return (decimal) ((Stream) objProp.Parent.Native).Position;
        }

        private static void SetPosition(BaseObject objParent, BaseObject newValue)
        {
            var stm = ((Stream) objParent.Native);
            // The new value must hold a boxed decimal, and the fraction is truncated when
            // converted, so 12.7 moves the position to 12.
            stm.Position = (long) ((decimal) newValue.Native);
            objParent.Native = stm;
        }

        private static object GetSize(BaseObject objProp)
        {
            return (decimal) ((Stream) objProp.Parent.Native).Length;
        }

        private static void SetSize(BaseObject objParent, BaseObject newValue)
        {
            var stm = ((Stream) objParent.Native);
            // SetLength either cuts off the data beyond the new length or extends the stream, for
            // example 100 turns a 250-byte stream into 100 bytes.
            stm.SetLength((long) ((decimal) newValue.Native));
            objParent.Native = stm;
        }

        private static object GetData(BaseObject objProp)
        {
            // Each read builds a new DataStream holding a copy of the stream's content; the shared
            // Position is left as it was. The delegate passed does nothing.
            return new DataStream((Stream) objProp.Parent.Native, () =>
                {
                });
        }

        /// <summary>
        /// Metadata is cleared and a FileStream closed before the base class releases Native, while
        /// the stream is still reachable. Non-file streams are left to the base class.
        /// </summary>
        protected override void ClearNative()
        {
            Metadata.Clear();
            var stmFile = (Native as FileStream);
            if (stmFile != null) stmFile.Close();
            base.ClearNative();
        }
    }
}
