/*
 * Fills itself with libraries found in the library folders, keyed by each library's group id. Only
 * metadata is read at this point; groups and translations wait until a library is used.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using TordeLor.Common;
using TordeLor.Common.Files;

namespace TordeLor.Engine
{
	public class LibraryCollection : KeyedCollection<Guid, Library>
	{
		public static string[] FolderPath { get { return new string[] { Globals.DefaultLibrariesFolder }; } }

		public bool TryGetValue(Guid id, out Library library)
		{
			// The keyed lookup dictionary can be null, for example while the collection is empty,
			// so that case is answered as not found.
			if (Dictionary != null)
				return Dictionary.TryGetValue(id, out library);
			library = null;
			return false;
		}

		public void Load(string[] folders = null)
		{
			foreach (string folder in folders ?? FolderPath) {
				string[] libraries;
				try {
					libraries = Directory.GetFiles(folder, "*." + Globals.Extension.Library);
				} catch {
					// A folder that cannot be listed is skipped instead of failing the whole load.
					continue;
				}
				foreach (string fileName in libraries) {
					DataCollection metadata;
					try {
						using (LibraryFile lf = LibraryFile.Open(fileName))
							metadata = lf.ReadMetadata();
					} catch {
						// Files whose metadata cannot be read are ignored.
						continue;
					}
					// When two files share an id, the first one found is kept.
					if (!Contains(metadata.Get<Guid>(LiFile.TagGroupId)))
						Add(new Library(fileName, metadata));
				}
			}
		}

		protected override Guid GetKeyForItem(Library item) { return item.Id; }
	}
}
