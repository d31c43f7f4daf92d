/*
 * Holds the executor's in-memory state (options, basic utilities, advanced groups and favorites)
 * in static fields and moves it to and from disk one area at a time, as chosen by Area flags. Save
 * writes each flagged area and clears that flag in the caller's value, so the bits left on return
 * name the areas it did not handle. Load empties each flagged collection before refilling it, so a
 * missing file or folder leaves that area empty or at defaults. XmlTypes is passed to the
 * serializer for basic utilities, and Loader sets it before any Basic load.
 */
using System;
using System.Collections.Generic;
using System.IO;

using System.Resources;

using System.Xml.Serialization;
using TordeLor.Common;
using TordeLor.Engine;


namespace TordeLor.Executor.Generic
{
    public static class Data
    {
        // [Nested Types]
        [Flags]
        public enum Area
        {
            /// <summary>
            /// None has no bits set; Loader reports it through its Loaded event to mark the end of
            /// loading.
            /// </summary>
            None = 0,
            Options = 1 << 0,
            Basic = 1 << 1,
            Advanced = 1 << 2,
            /// <summary>
            /// Each value is a separate bit so areas combine, e.g. Options | Favorites = 1 + 8 = 9.
            /// </summary>
            Favorites = 1 << 3
        }

        // [Fields]
        public static readonly List<Utility> BasicUtilities = new List<Utility>();
        /// <summary>
        /// Load with Area.Advanced only empties this list.
        /// </summary>
        public static readonly List<Group> AdvancedGroups = new List<Group>();
        public static readonly List<Schema> Favorites = new List<Schema>();
        public static readonly Options Options = new Options();


        // [Properties]
        public static Type[] XmlTypes
        {
            // Extra types handed to the XML serializer; null when no loaded component supplies
            // any.
            get;
            set;
        }


        // [Methods]
        public static void Save(ref Area area)
        {
            // The parent of the options file is the data folder, created even when no flag is set.
            Directory.CreateDirectory(
                Path.GetDirectoryName(AppPaths.OptionsFile));
            if ((area & Area.Options) != 0)
            {
                Options.Save(AppPaths.OptionsFile);
                // Clearing the handled flag tells the caller, through the ref parameter, which
                // areas are still unsaved.
                area &= ~Area.Options;
            }
            if ((area & Area.Basic) != 0)
            {
                Directory.CreateDirectory(AppPaths.BasicFolder);
                foreach (Utility basicUtility in BasicUtilities)
                {
                    // The file name is the schema's name without extension, a dot, the CRC64 of
                    // its lowercased directory, then a suffix. So "Foo" schemas in two different
                    // folders get different files, while two paths that differ only in case share
                    // one.
                    basicUtility.Save(string.Concat(
                        AppPaths.BasicFolder,
                        Path.DirectorySeparatorChar,
                        Path.GetFileNameWithoutExtension(
                        basicUtility.Schema),
                        '.',
                        Crc64.Compute(
                        Path.GetDirectoryName(
                        basicUtility.Schema).ToLower()).ToString(
                        IntegrityGuard.ag(1694382774)),
                        IntegrityGuard.ag(1694382926)),
                        XmlTypes);
                }
                area &= ~Area.Basic;
            }
            if ((area & Area.Favorites) != 0)
            {
                // An empty favorites list deletes the file instead of writing an empty one;
                // File.Delete does not throw when the file is already gone.
                if (Favorites.Count > 0)
                {
                    File.WriteAllLines(AppPaths.FavoritesFile, Favorites.ConvertAll(delegate(Schema schema)
                    {
                        // Only each favorite's schema path is stored, one per line; Load rebuilds
                        // the Schema objects from these paths.
                        return schema.File;
                    }).ToArray());
                }
                else
                {
                    File.Delete(AppPaths.FavoritesFile);
                }
                area &= ~Area.Favorites;
            }
        }

        public static void Load(Area area)
        {
            // The area is passed by value here, so the caller's flags are not changed.
            if ((area & Area.Options) != 0)
            {
                Options.Clear();
                if (File.Exists(AppPaths.OptionsFile))
                {
                    Options.Load(AppPaths.OptionsFile);
                }
            }
            if ((area & Area.Basic) != 0)
            {
                BasicUtilities.Clear();
                if (Directory.Exists(AppPaths.BasicFolder))
                {
                    // A file that throws while loading is left out, and the remaining files still
                    // load.
                    foreach (string basicXml in Directory.GetFiles(AppPaths.BasicFolder, IntegrityGuard.ag(1694382915)))
                    {
                        try
                        {
                            Utility basicUtility = new Utility();
                            basicUtility.Load(basicXml, XmlTypes);
                            BasicUtilities.Add(basicUtility);
                        }
                        catch
                        {
                        }
                    }
                }
            }
            if ((area & Area.Advanced) != 0)
            {
                AdvancedGroups.Clear();
            }
            if ((area & Area.Favorites) != 0)
            {
                Favorites.Clear();
                if (File.Exists(AppPaths.FavoritesFile))
                {
                    foreach (string schemaXmlOrUtility in File.ReadAllLines(AppPaths.FavoritesFile))
                    {
                        // Listed paths whose file no longer exists, or whose schema version is not
                        // compatible, are dropped from the list.
                        if (File.Exists(schemaXmlOrUtility))
                        {
                            Schema schema = new Schema(schemaXmlOrUtility);
                            if (Utilities.IsCompatible(schema.Version))
                            {
                                Favorites.Add(schema);
                            }
                        }
                    }
                    // Favorites are ordered by name, ignoring case.
                    Favorites.Sort(delegate(Schema lhs, Schema rhs)
                    {
                        return string.Compare(lhs.Name, rhs.Name, true);
                    });
                }
            }
        }
    }
}
