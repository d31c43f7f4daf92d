/*
 * Holds one library file of reusable block groups and the translations shipped with it. The file
 * is read lazily, either on the first Get of an unknown group or on the first translation request;
 * at that point every group is stored as raw bytes. Get turns a group's bytes into XML data only
 * once and caches the result in Groups. Every Get still builds a fresh group inside the given
 * root, tags it with this library's id, adds it to the root and registers it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Xml.Serialization;
using TordeLor.Common;
using TordeLor.Common.Files;

namespace TordeLor.Engine
{
	public class Library
	{
		public readonly string FileName;

		DataCollection metadata;
		public readonly Dictionary<Guid, BlockGroup.XmlData> Groups = new Dictionary<Guid, BlockGroup.XmlData>();

		Dictionary<Guid, byte[]> binaryGroups;
		List<LocalizedStrings> localization;

		/// <summary>
		/// Extra types the XML serializer must know in order to read the concrete block, format and
		/// parameter classes stored inside a serialized group.
		/// </summary>
		public static readonly Type[] XmlTypes =
		new Type[] {
				typeof(ActionVerb),
				typeof(BlockCondition),
				typeof(ConnectorType),
				typeof(Runner),
				typeof(RegularExpression.XmlData),
				typeof(BlockXmlData),
				typeof(Reference.XmlData),
				typeof(GroupParameterCollection.XmlData),
				typeof(Resolvable.XmlData),
				typeof(StringFormat.XmlData),
				typeof(NumericFormat),
				typeof(DateFormat),
				typeof(XmlFormat),
				typeof(BlockGroup.XmlData),
				typeof(StartBlock.XmlData),
				typeof(FinishBlock.XmlData),
				typeof(ActionBlock.XmlData),
				typeof(ConditionBlock.XmlData),
				typeof(IteratorBlock.XmlData),
				typeof(GroupBlock.XmlData),
				typeof(GroupParameterCollection.XmlData),
				typeof(FunctionBlock.XmlData),
				typeof(FunctionParameterCollection.XmlData)
		};

		public Library(string fileName, DataCollection metadata)
		{
			this.metadata = metadata;
			FileName = fileName;
			Groups = new Dictionary<Guid, BlockGroup.XmlData>();
		}

		/// <summary>
		/// Read from the metadata, so the metadata must hold a Guid under the group-id tag.
		/// </summary>
		public Guid Id { get { return (Guid)metadata[LiFile.TagGroupId]; } }
		public List<LocalizedStrings> Localization { get { return localization; } }

		void SetLocalization(List<LocalizedStrings> localization) { this.localization = localization; }

		public static Library Create(Guid id, string fileName) { return new Library(fileName, new DataCollection() { { LiFile.TagGroupId, id } }); }

		public BlockGroup Get(RootContext root, Guid id)
		{
			BlockGroup.XmlData groupData;
			// Groups that have already been parsed skip both the file read and the
			// deserialization.
			if (!Groups.TryGetValue(id, out groupData)) {
				if (binaryGroups == null)
					Load();
				byte[] groupBytes;
				// An id that is found neither in the cache nor in the file gives null rather than
				// an exception.
				if (!binaryGroups.TryGetValue(id, out groupBytes))
					return null;

				XmlSerializer xmlSerializer = SerializerFactory.Get(typeof(BlockGroup.XmlData), XmlTypes);
				// The serializer comes from a shared factory, so deserialization is done under a
				// lock on it.
				lock (xmlSerializer)
					using (MemoryStream bytes = new MemoryStream(groupBytes))
						Groups.Add(id, groupData = (BlockGroup.XmlData)(xmlSerializer.Deserialize(bytes)));
				// The bytes are dropped once parsed, because the cached XML data now serves every
				// later request.
				binaryGroups.Remove(id);
			}
			BlockGroup group = groupData.Deserialize(root);
			group.LibraryId = Id;
			root.Groups.Add(group);
			group.Register();
			return group;
		}

		/// <summary>
		/// With no culture given, the current UI language is used, falling back to "en" when no
		/// translation exists for it. An explicit culture must match exactly, and otherwise null is
		/// returned.
		/// </summary>
		public LocalizedStrings GetLocalization(string culture = null)
		{
			if (Localization == null)
				Load();

			if (culture == null) {
				culture = Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;
				LocalizedStrings found = Localization.Find((ls) => ls.Culture.TwoLetterISOLanguageName == culture);
				if (found == null)
					culture = "en";
				else
					return found;
			}
			return Localization.Find((ls) => ls.Culture.TwoLetterISOLanguageName == culture);
		}

		public void Load()
		{
			using (LibraryFile libraryFile = LibraryFile.Open(FileName)) {
				Dictionary<Guid, byte[]> bytes = libraryFile.ReadGroups();
				List<LocalizedStrings> localization = libraryFile.ReadLocalization();
				// A file without translations gets an empty list, so that the next call does not
				// read the file again.
				if (localization == null)
					localization = new List<LocalizedStrings>(0);
				binaryGroups = bytes;
				SetLocalization(localization);
			}
		}
	}
}
