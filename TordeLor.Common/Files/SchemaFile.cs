/*
 * Reads and writes the parts of a schema package (externals, native definition, layout and
 * visual), each kept as a fixed entry under "Req", through the StorageFile Read, Update, Contains
 * and localization helpers. Externals are turned into and out of SchemaExternals objects with an
 * XmlSerializer from SerializerFactory, while the other parts pass through as raw streams. Each
 * localizable part keeps localization under the same entry path, written right after the part
 * itself.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace TordeLor.Common.Files
{
    public partial class SchemaFile : StorageFile
    {
        [Flags]
        public enum Flag
        {
            None = 0,
            Modifying = 1
        }

        public const string DataComponents = "Components";
        public const string DataInput = "Input";
        public const string DataKeywords = "Keywords";
        public const string DataInputDescription = "InputDescription";

        public SchemaFile(string fileName) : base(fileName)
        {
        }

        public static SchemaFile Open(string fileName)
        {
            return new SchemaFile(fileName);
        }

        /// <summary>
        /// Returns null when Read gives no stream for the entry. The serializer is locked while in
        /// use, so callers that get the same instance from SerializerFactory take turns, and the
        /// stream is closed here rather than returned.
        /// </summary>
        public SchemaExternals ReadExternals()
        {
            SchemaExternals result = null;
            var stream = Read(Path.Combine("Req", "Externals.xml"));
            if (stream != null)
            {
                try
                {
                    var serializer = SerializerFactory.Get(typeof (SchemaExternals));
                    lock (serializer)
                    {
                        result = (SchemaExternals)serializer.Deserialize(stream);
                    }
                }
                finally
                {
                    stream.Close();
                }
            }

            return result;
        }

        /// <summary>
        /// Reads the localization first and then calls ReadExternals, so a missing entry still
        /// yields a null result.
        /// </summary>
        public SchemaExternals ReadExternals(out List<LocalizedStrings> localization)
        {
            localization = ReadLocalization(Path.Combine("Req", "Externals.xml"));
            return ReadExternals();
        }

        /// <summary>
        /// Looks up requiredCulture first and repeats the lookup with defaultCulture when that
        /// returns null; the native and layout versions follow the same order. Null comes back only
        /// when both lookups give null.
        /// </summary>
        public LocalizedStrings ReadExternalsLocalization(string defaultCulture, string requiredCulture = null)
        {
            var localization = ReadLocalization(Path.Combine("Req", "Externals.xml"), requiredCulture);
            if (localization == null)
            {
                localization = ReadLocalization(Path.Combine("Req", "Externals.xml"), defaultCulture);
            }

            return localization;
        }

        public Stream ReadNative()
        {
            return Read(Path.Combine("Req", "Native.xml"));
        }

        /// <summary>
        /// The localization and the content come from two separate lookups of the same entry path.
        /// </summary>
        public Stream ReadNative(out List<LocalizedStrings> localization)
        {
            localization = ReadLocalization(Path.Combine("Req", "Native.xml"));
            return Read(Path.Combine("Req", "Native.xml"));
        }

        public LocalizedStrings ReadNativeLocalization(string defaultCulture, string requiredCulture = null)
        {
            var localization = ReadLocalization(Path.Combine("Req", "Native.xml"), requiredCulture);
            if (localization == null)
            {
                localization = ReadLocalization(Path.Combine("Req", "Native.xml"), defaultCulture);
            }

            return localization;
        }

        public Stream ReadLayout()
        {
            return Read(Path.Combine("Req", "Layout.xml"));
        }

        public Stream ReadLayout(out List<LocalizedStrings> localization)
        {
            localization = ReadLocalization(Path.Combine("Req", "Layout.xml"));
            return Read(Path.Combine("Req", "Layout.xml"));
        }

        public LocalizedStrings ReadLayoutLocalization(string defaultCulture, string requiredCulture = null)
        {
            var localization = ReadLocalization(Path.Combine("Req", "Layout.xml"), requiredCulture);
            if (localization == null)
            {
                localization = ReadLocalization(Path.Combine("Req", "Layout.xml"), defaultCulture);
            }

            return localization;
        }

        public Stream ReadVisual()
        {
            return Read(Path.Combine("Req", "Visual.xml"));
        }

        /// <summary>
        /// An empty collection leaves stream null, and Update receives that null, as it does from
        /// DeleteGroups in LibraryFile. With indent set, the serializer writes straight to the
        /// stream and indents its output; otherwise an XmlWriter with default settings writes it
        /// unindented and is disposed before Update, which flushes its buffer. The indent flag is
        /// also passed on to the localization update.
        /// </summary>
        public void UpdateExternals(SchemaExternals externals, IList<LocalizedStrings> localization, bool indent = true)
        {
            MemoryStream stream = null;
            if (externals.Count > 0)
            {
                stream = new MemoryStream();
                var serializer = SerializerFactory.Get(typeof (SchemaExternals));
                lock (serializer)
                {
                    if (indent)
                    {
                        serializer.Serialize(stream, externals);
                    }
                    else
                    {
                        using (var writer = System.Xml.XmlWriter.Create(stream))
                        {
                            serializer.Serialize(writer, externals);
                        }
                    }
                }
            }

            Update(Path.Combine("Req", "Externals.xml"), stream);
            UpdateLocalization(Path.Combine("Req", "Externals.xml"), localization, indent);
        }

        /// <summary>
        /// Stores the content first and its localization second; indent only affects how the
        /// localization is written.
        /// </summary>
        public void UpdateNative(Stream stream, IList<LocalizedStrings> localization, bool indent = true)
        {
            Update(Path.Combine("Req", "Native.xml"), stream);
            UpdateLocalization(Path.Combine("Req", "Native.xml"), localization, indent);
        }

        public void UpdateLayout(Stream stream, IList<LocalizedStrings> localization, bool indent = true)
        {
            Update(Path.Combine("Req", "Layout.xml"), stream);
            UpdateLocalization(Path.Combine("Req", "Layout.xml"), localization, indent);
        }

        public void UpdateVisual(Stream stream)
        {
            Update(Path.Combine("Req", "Visual.xml"), stream);
        }

        /// <summary>
        /// Checks only for the layout entry, not for its localization.
        /// </summary>
        public bool ContainsLayout()
        {
            return Contains(Path.Combine("Req", "Layout.xml"));
        }
    }
}
