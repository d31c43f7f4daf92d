/*
 * Reads and writes the entries of a library package through the StorageFile helpers: shared
 * categories and localization at the root, and Native.xml and Visual.xml entries for each group
 * under a folder named by its Guid. Group entry names join the Guid with '/' to Path.Combine
 * output, so one name can mix both separator characters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Ionic.Zip;

namespace TordeLor.Common.Files
{
    public partial class LibraryFile : StorageFile
    {
        public LibraryFile(string fileName) : base(fileName)
        {
        }

        public static LibraryFile Open(string fileName)
        {
            return new LibraryFile(fileName);
        }

        public Stream ReadCategories()
        {
            return Read(Path.Combine("Req", "Categories.xml"));
        }

        /// <summary>
        /// Builds one byte array per group's Native.xml entry, keyed by the Guid in the first
        /// folder of the entry name. A name without a separator or without a Guid there throws, and
        /// a second entry with the same Guid makes Dictionary.Add throw.
        /// </summary>
        public Dictionary<Guid, byte[]> ReadGroups()
        {
            var result = new Dictionary<Guid, byte[]>();
            foreach (var entry in ReadEntries("*/" + Path.Combine("Req", "Native.xml"), null))
            {
                var id = new Guid(entry.FileName.Substring(0, entry.FileName.IndexOfAny(new[] { '\\', '/' })));
                using (var stream = new MemoryStream())
                {
                    Extract(entry, stream);
                    result.Add(id, stream.ToArray());
                }
            }

            return result;
        }

        public Stream ReadVisual(Guid id)
        {
            return Read(id + "/" + Path.Combine("Req", "Visual.xml"));
        }

        public List<LocalizedStrings> ReadLocalization()
        {
            return ReadLocalization(Path.Combine("Req", "Localization.xml"));
        }

        /// <summary>
        /// Passes null content for both entries of each group; an empty array changes nothing.
        /// </summary>
        public void DeleteGroups(Guid[] ids)
        {
            foreach (var id in ids)
            {
                var root = id + "/";
                Update(root + Path.Combine("Req", "Native.xml"), null);
                Update(root + Path.Combine("Req", "Visual.xml"), null);
            }
        }

        /// <summary>
        /// A null stream skips its entry and leaves it as it is, so either part can be replaced
        /// alone.
        /// </summary>
        public void UpdateGroup(Guid id, Stream nativeStream, Stream visualStream)
        {
            var root = id + "/";
            if (nativeStream != null)
            {
                Update(root + Path.Combine("Req", "Native.xml"), nativeStream);
            }

            if (visualStream != null)
            {
                Update(root + Path.Combine("Req", "Visual.xml"), visualStream);
            }
        }

        public void UpdateCategories(MemoryStream stream)
        {
            Update(Path.Combine("Req", "Categories.xml"), stream);
        }
    }
}
