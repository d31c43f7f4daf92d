using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using TordeLor.Common;
using TordeLor.Common.Files;
using Xunit;

namespace TordeLor.Tests.Common
{
	public class PackageTests
	{
		private static string TempFile(string extension) => Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + "." + extension);

		[Fact]
		public void SchemaPackageKeepsMetadataExternalsAndNative()
		{
			string path = TempFile(Globals.Extension.Schema);
			var metadata = new DataCollection { { StorageFile.DataId, Guid.NewGuid().ToString() }, { StorageFile.DataName, "Tidy inbox" }, { StorageFile.DataVersion, new VersionEx { Major = 2, Minor = 3 } } };
			var externals = new SchemaExternals { new SchemaExternals.External { Name = "Folder", Value = "Inbox" }, new SchemaExternals.External { Name = SchemaExternals.ExtendedName } };
			var names = new LocalizedStrings { Culture = System.Globalization.CultureInfo.GetCultureInfo("de") };
			names.Add(StorageFile.DataName, "Posteingang aufräumen");
			using (var schema = new SchemaFile(path))
			{
				schema.UpdateMetadata(metadata, new List<LocalizedStrings> { names });
				schema.UpdateExternals(externals, null);
				schema.UpdateNative(new MemoryStream(Encoding.UTF8.GetBytes("<Root/>")), null);
				schema.Save();
			}

			using (var schema = SchemaFile.Open(path))
			{
				DataCollection read = schema.ReadMetadata(System.Globalization.CultureInfo.GetCultureInfo("de"));
				Assert.Equal("Posteingang aufräumen", read.Get<string>(StorageFile.DataName));
				Assert.Equal(new VersionEx { Major = 2, Minor = 3 }, read.Get<VersionEx>(StorageFile.DataVersion));
				SchemaExternals readExternals = schema.ReadExternals();
				Assert.Equal("Inbox", readExternals.Find("Folder").Value);
				Assert.Null(readExternals.Find(SchemaExternals.ExtendedName).Value);
				Assert.Null(readExternals.Find("Missing"));
				Assert.Equal("<Root/>", new StreamReader(schema.ReadNative()).ReadToEnd());
				Assert.False(schema.ContainsLayout());
			}
		}

		[Fact]
		public void LibraryPackageReadsBackEachGroup()
		{
			string path = TempFile(Globals.Extension.Library);
			Guid first = Guid.NewGuid(), second = Guid.NewGuid();
			using (var library = new LibraryFile(path))
			{
				library.UpdateGroup(first, new MemoryStream(Encoding.UTF8.GetBytes("one")), new MemoryStream(Encoding.UTF8.GetBytes("visual")));
				library.UpdateGroup(second, new MemoryStream(Encoding.UTF8.GetBytes("two")), null);
				library.Save();
			}

			using (var library = LibraryFile.Open(path))
			{
				Dictionary<Guid, byte[]> groups = library.ReadGroups();
				Assert.Equal(2, groups.Count);
				Assert.Equal("one", Encoding.UTF8.GetString(groups[first]));
				Assert.Equal("two", Encoding.UTF8.GetString(groups[second]));
				Assert.Equal("visual", new StreamReader(library.ReadVisual(first)).ReadToEnd());
				library.DeleteGroups(new[] { first });
				Assert.Single(library.ReadGroups());
			}
		}
	}
}
