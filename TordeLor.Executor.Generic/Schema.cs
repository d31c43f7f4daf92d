using System;
using System.IO;
using TordeLor.Common;
using TordeLor.Common.Files;


namespace TordeLor.Executor.Generic
{
    /// <summary>
    /// A schema file (.rjs) as the lists show it: its path, and its name and version from its metadata.
    /// </summary>
    public class Schema
    {
        // [Fields]
        public readonly string File;
        public readonly string Name;
        public readonly VersionEx Version;


        // [Methods]
        public Schema(string path)
        {
            File = path;
            using (SchemaFile schema = SchemaFile.Open(path))
            {
                DataCollection metadata = schema.ReadMetadata() ?? new DataCollection();
                Name = metadata.Get<string>(StorageFile.DataName, Path.GetFileNameWithoutExtension(path));
                Version = metadata.Get<VersionEx>(StorageFile.DataVersion);
            }
        }
    }
}
