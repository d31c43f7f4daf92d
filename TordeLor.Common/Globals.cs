/*
 * Holds application-wide constants and the standard folder paths for the install directory and the
 * per-user data directory.
 */
using System;
using System.IO;
using TordeLor.Common.Resources;

namespace TordeLor.Common {
    public static class Globals {
        public const Char SpecialSeparator = '≡';

        public const String ProductPath = @"QuareTia.example";
        public const String AssemblyProduct = @"QuareTia.example";
        public const String ProductVersion = @"2.3.0";
        public const String ProductUrl = @"http://www." + AssemblyProduct;
        public const String ProductHelp = null;
        
        public static readonly String ProductFolder;
        public static readonly String ProductDataFolder;
        public static readonly String DefaultLibrariesFolder;
        public static readonly String DefaultSchemasFolder;
        public static readonly String DefaultUserSchemasFolder;
        public static readonly String DefaultLogsFolder;

        /// <summary>
        /// The install folder is the application base directory with its trailing separator
        /// removed, e.g. "C:\App\" becomes "C:\App", which gives "C:\App\rjl" for libraries. User
        /// schemas and logs go under the per-user local application data folder instead.
        /// </summary>
        static Globals() {
            ProductFolder = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(new Char[] { Path.DirectorySeparatorChar });
            ProductDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + Path.DirectorySeparatorChar + AssemblyProduct;

            DefaultLibrariesFolder = ProductFolder + Path.DirectorySeparatorChar + Extension.Library;
            DefaultSchemasFolder = ProductFolder + Path.DirectorySeparatorChar + Extension.Schema;
            DefaultUserSchemasFolder = ProductDataFolder + Path.DirectorySeparatorChar + Extension.Schema;
            DefaultLogsFolder = ProductDataFolder + Path.DirectorySeparatorChar + @"logs";
        }

        /// <summary>
        /// Resolved from resources on each access, so the value follows the current resource
        /// culture.
        /// </summary>
        public static String ProductName { get { return Utils.GetString(AResources.Id.ProductName); } }

        public static class Clipboard {
            public const String Blocks = @"CF_TORDELOR_BLOCKS";
        }
        public static class Extension {
            public const String Schema = @"rjs";
            public const String Library = @"rjl";
        }
    }
}
