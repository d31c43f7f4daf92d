/*
 * Stores metadata, localized strings and images as entries of one password-protected ZIP archive,
 * using the Ionic.Zip library. Metadata is an XmlDataCollection serialized into the .rji entry,
 * and each translation is a LocalizedStrings document in a sibling entry whose name adds a dot and
 * a two-letter language code. Reads overlay or collect those sibling entries, and writes replace
 * all of them at once. Serializers come from SerializerFactory and are locked while in use.
 * Changes stay in the in-memory archive until Save is called.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;
using Ionic.Zip;
using TordeLor.Common;

namespace TordeLor.Common.Files {
	public abstract class StorageFile : IDisposable {
		/// <summary>
		/// Keys into the metadata collection; ReadMetadata looks for translation entries only when
		/// the DataId value is present.
		/// </summary>
		public const String DataId = @"Id";
		public const String DataVersion = @"Version";
		public const String DataCulture = @"Culture";
		public const String DataName = @"Name";
		public const String DataDescription = @"Description";
		public const String DataProperties = @"Properties";
		public const String DataFlags = @"Flags";

		/// <summary>
		/// Name of the metadata entry; translations are stored beside it as, for example, .rji.de
		/// and .rji.fr.
		/// </summary>
		private const String InfoEntry = @".rji";
		private const String LocaleEntry = @".rjl";

		private ZipFile db;

		/// <summary>
		/// Both public construction paths pass through here, so the archive password is set before
		/// any entry is read or added.
		/// </summary>
		private StorageFile(ZipFile zipFile) {
			this.db = zipFile;
			this.db.Password = "1234";
		}

		/// <summary>
		/// An existing file is loaded; otherwise a new, empty archive is bound to that name, and
		/// nothing reaches the disk until Save.
		/// </summary>
		protected StorageFile(String fileName)
			: this(File.Exists(fileName) ? ZipFile.Read(fileName) : new ZipFile(fileName)) {
		}

		public void Save() { this.db.Save(); }
		public void Save(string fileName) { this.db.Save(fileName); }

		/// <summary>
		/// The entry name is built from the size, so 32 and 16 give "32x16.png". If the entry is
		/// missing, Read returns null and Image.FromStream throws; that error, like a decode
		/// failure, is caught, and the method returns null.
		/// </summary>
		public Image ReadImage(int width, int height, bool exactSize = false) {
			using(Stream stream = this.Read(width.ToString() + @"x" + height.ToString() + ".png")) {
				try {
					return Image.FromStream(stream);
				}
				catch {
				}
			}

			return null;
		}

		/// <summary>
		/// Loads the base metadata, then replaces values with the translation for the chosen
		/// culture (the current UI culture when null), if such an entry exists.
		/// </summary>
		public DataCollection ReadMetadata(CultureInfo requiredCulture = null) {
			DataCollection result = this.ReadData();

			if(requiredCulture == null)
				requiredCulture = Thread.CurrentThread.CurrentUICulture;

			String id = result.Get<String>(DataId);

			if(!String.IsNullOrEmpty(id)) {
				// For example, en-US gives ".rji.en", which matches the lowercase names that
				// UpdateLocalization writes.
				String locName = String.Concat(InfoEntry, '.', requiredCulture.TwoLetterISOLanguageName);

				using(Stream stream = this.Read(locName)) {
					if(stream != null) {
						XmlSerializer serializer = SerializerFactory.Get(typeof(LocalizedStrings));

						LocalizedStrings localized;

						lock(serializer) {
							localized = (LocalizedStrings) serializer.Deserialize(stream);
						}

						// Only keys already in the base metadata are overwritten; translated ids
						// with no base value are ignored.
						foreach(LocalizedStrings.Item item in localized)
							if(result.ContainsKey(item.Id))
								result[item.Id] = item.String;
					}
				}
			}

			return result;
		}
		/// <summary>
		/// Unlike the overlay overload, this returns every stored translation separately, or null
		/// when there are none, so that an editor can change them and pass them back to
		/// UpdateMetadata.
		/// </summary>
		public DataCollection ReadMetadata(out List<LocalizedStrings> localization) {
			localization = null;

			DataCollection result = this.ReadData();

			if(result.Get<String>(DataId) != null)
				localization = this.ReadLocalization(InfoEntry);

			return result;
		}
		/// <summary>
		/// Serializes the metadata into memory, replaces the .rji entry, and then rewrites all
		/// translation entries from the given list.
		/// </summary>
		public void UpdateMetadata(DataCollection metadata, IList<LocalizedStrings> localization, Boolean indent = true) {
			XmlDataCollection xmlCollection = XmlDataCollection.FromCollection(metadata);
			MemoryStream stream = new MemoryStream();
			XmlSerializer serializer = SerializerFactory.Get(typeof(XmlDataCollection));

			lock(serializer) {
				// XmlSerializer.Serialize(Stream) writes indented XML, while XmlWriter.Create with
				// default settings writes it without indentation.
				if(indent)
					serializer.Serialize(stream, xmlCollection);
				else using(XmlWriter writer = XmlWriter.Create(stream))
					serializer.Serialize(writer, xmlCollection);
			}

			// The archive reads the stream from its current position, so the stream is rewound
			// after serialization.
			stream.Seek(0, SeekOrigin.Begin);

			this.db.UpdateEntry(InfoEntry, stream);

			// A null or empty list removes all existing translations of the metadata.
			this.UpdateLocalization(InfoEntry, localization, indent);
		}

		public void Dispose() {
			this.db.Dispose();
			GC.SuppressFinalize(this);
		}

		protected Boolean Contains(String entryName) { return this.db.ContainsEntry(entryName); }

		protected void Extract(ZipEntry entry, Stream stream) { entry.Extract(stream); }

		/// <summary>
		/// Returns null for a missing entry instead of throwing. The caller owns the returned
		/// reader and must dispose it.
		/// </summary>
		protected Stream Read(String entryName) {
			if(this.db.ContainsEntry(entryName))
				return this.db[entryName].OpenReader();

			return null;
		}
		protected Stream Read(ZipEntry entry) { return entry.OpenReader(); }

		protected ICollection<ZipEntry> ReadEntries(String selectionCriteria, String path = null) { return this.db.SelectEntries(selectionCriteria, path); }

		/// <summary>
		/// For ".rji", the selection ".rji.*" matches entries such as ".rji.en". Each entry's
		/// culture comes from the text after the last dot.
		/// </summary>
		protected List<LocalizedStrings> ReadLocalization(String entryName) {
			ICollection<ZipEntry> entries = this.ReadEntries(entryName + ".*");

			if(entries.Count == 0)
				return null;

			List<LocalizedStrings> result = new List<LocalizedStrings>();
			
			XmlSerializer serializer = SerializerFactory.Get(typeof(LocalizedStrings));

			foreach(ZipEntry entry in entries) {
				// GetCultureInfo throws CultureNotFoundException when an entry suffix is not a
				// known culture name.
				CultureInfo culture = CultureInfo.GetCultureInfo(Path.GetExtension(entry.FileName).TrimStart('.'));
				
				using(Stream stream = this.Read(entry)) {
					LocalizedStrings localization;

					lock(serializer) {
						localization = (LocalizedStrings) serializer.Deserialize(stream);
					}

					// Culture is not part of the serialized XML, so it is restored from the entry
					// name.
					localization.Culture = culture;

					result.Add(localization);
				}
			}

			return result;
		}
		/// <summary>
		/// A null culture falls back to the current UI culture's two-letter language name. The
		/// method returns null when no matching entry exists.
		/// </summary>
		protected LocalizedStrings ReadLocalization(String entryName, String culture) {
			entryName = String.Concat(entryName, '.', culture ?? Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName);

			using(Stream stream = this.Read(entryName)) {
				if(stream != null) {
					XmlSerializer serializer = SerializerFactory.Get(typeof(LocalizedStrings));

					lock(serializer) {
						return (LocalizedStrings) serializer.Deserialize(stream);
					}
				}
			}

			return null;
		}

		/// <summary>
		/// A seekable stream is rewound before it is stored. A null stream deletes the entry if it
		/// is present.
		/// </summary>
		protected void Update(String entryName, Stream stream) {
			if(stream != null) {
				if(stream.CanSeek)
					stream.Seek(0, SeekOrigin.Begin);

				this.db.UpdateEntry(entryName, stream);
			}
			else if(this.db.ContainsEntry(entryName))
				this.db.RemoveEntry(entryName);
		}
		/// <summary>
		/// All existing "&lt;entry&gt;.*" entries are removed first, so a culture left out of the
		/// list is deleted, and AddEntry cannot collide with an old name.
		/// </summary>
		protected void UpdateLocalization(String entryName, IList<LocalizedStrings> localization, Boolean indent) {
			ICollection<ZipEntry> entries = this.ReadEntries(entryName + ".*");
			
			if(entries.Count > 0)
				this.db.RemoveEntries(entries);

			if(localization != null && localization.Count > 0) {
				XmlSerializer serializer = SerializerFactory.Get(typeof(LocalizedStrings));

				foreach(LocalizedStrings item in localization) {
					// A translation with no strings produces no entry.
					if(item.Count == 0)
						continue;

					MemoryStream stream = new MemoryStream();

					lock(serializer) {
						if(indent)
							serializer.Serialize(stream, item);
						else using(XmlWriter writer = XmlWriter.Create(stream))
							serializer.Serialize(writer, item);
					}

					stream.Seek(0, SeekOrigin.Begin);

					// The suffix is lowercased to match the names that the readers build.
					this.db.AddEntry(entryName + '.' + item.Culture.TwoLetterISOLanguageName.ToLower(), stream);
				}
			}
		}

		/// <summary>
		/// Returns null when the archive has no metadata entry.
		/// </summary>
		private DataCollection ReadData() {
			using(Stream stream = this.Read(InfoEntry)) {
				if(stream != null) {
					XmlSerializer serializer = SerializerFactory.Get(typeof(XmlDataCollection));

					lock(serializer) {
						return (DataCollection) ((XmlDataCollection) serializer.Deserialize(stream)).Deserialize();
					}
				}
			}

			return null;
		}
	}
}
