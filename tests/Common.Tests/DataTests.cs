using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using TordeLor.Common;
using Xunit;

namespace TordeLor.Tests.Common
{
	public class DataTests
	{
		[Fact]
		public void DataCollectionGoesToXmlAndBack()
		{
			Guid id = Guid.NewGuid();
			var nested = new DataCollection { { "Depth", 2m } };
			var data = new DataCollection { { "Name", "Rule" }, { "Id", id }, { "Ids", new[] { id } }, { "Version", new VersionEx { Major = 1, Minor = 4, Build = 2, Flags = VersionFlags.Beta } }, { "Nested", nested }, { "Empty", new string[0] } };
			data.Set("Removed", null);

			var serializer = SerializerFactory.Get(typeof(XmlDataCollection));
			var text = new StringWriter();
			serializer.Serialize(text, data.Serialize());
			var read = (DataCollection)((XmlDataCollection)serializer.Deserialize(new StringReader(text.ToString()))).Deserialize();

			Assert.Equal("Rule", read.Get<string>("Name"));
			Assert.Equal(id, read.Get<Guid>("Id"));
			Assert.Equal(new[] { id }, read.Get<Guid[]>("Ids"));
			Assert.Equal("1.4.2 Beta", read.Get<VersionEx>("Version").ToString());
			Assert.Equal(2m, read.Get<DataCollection>("Nested").Get<decimal>("Depth"));
			Assert.False(read.ContainsKey("Empty"));
			Assert.Throws<InvalidCastException>(() => read.Get<int>("Name"));
		}

		[Fact]
		public void VersionsParseAndOrder()
		{
			Assert.True(VersionEx.TryParse("2.3 Beta", out VersionEx beta));
			Assert.True(VersionEx.TryParse("2.3", out VersionEx release));
			Assert.False(VersionEx.TryParse("two", out _));
			Assert.True(beta < release);
			Assert.Equal(release, release.Clone());
		}

		[Fact]
		public void MacrosAreCollectedAndExpanded()
		{
			Environment.SetEnvironmentVariable("TORDELOR_TEST_USER", "Ann  Lee");
			Macro[] macros = Macro.Collect("Dear %{%TORDELOR_TEST_USER}, %{%TORDELOR_TEST_MISSING:s:none} %% %{timestamp:yyyy}");
			Assert.Equal(new[] { "%{%TORDELOR_TEST_USER}", "%{%TORDELOR_TEST_MISSING:s:none}", "%%", "%{timestamp:yyyy}" }, macros.Select(m => m.Original));
			Assert.Equal("Ann  Lee", macros[0].Expand());
			Assert.Equal("none", macros[1].Expand());
			Assert.True(macros[2].Quote);
			Assert.Equal(DateTime.Now.Year.ToString(), macros[3].Expand());
			Assert.Null(Macro.Collect("no macros"));
		}

		[Fact]
		public void DataStreamWritesReadsAndSeeksAcrossChunks()
		{
			byte[] data = Enumerable.Range(0, DataStream.ChunkSize * 2 + 10).Select(i => (byte)i).ToArray();
			var stream = new DataStream();
			stream.Write(data, 0, data.Length);
			Assert.Equal(data.Length, stream.Length);

			stream.Seek(DataStream.ChunkSize - 2, SeekOrigin.Begin);
			var part = new byte[4];
			Assert.Equal(4, stream.Read(part, 0, 4));
			Assert.Equal(data.Skip(DataStream.ChunkSize - 2).Take(4), part);

			stream.Position = 0;
			Assert.True(stream.SeekTo(new byte[] { data[2000], data[2001] }));
			stream.SetLength(5);
			Assert.Equal(data.Take(5), stream.ToArray());
			stream.SetLength(DataStream.ChunkSize);
			stream.SetLength(DataStream.ChunkSize + 10);
			stream.Position = DataStream.ChunkSize;
			Assert.Equal(10, stream.Read(new byte[10], 0, 10));
			var fresh = new DataStream();
			fresh.SetLength(10);
			Assert.Equal(10, fresh.Read(new byte[10], 0, 10));
			Assert.Throws<ArgumentOutOfRangeException>(() => stream.Seek(-1, SeekOrigin.Begin));
			stream.Close();
			Assert.ThrowsAny<Exception>(() => stream.ReadByte());
			stream.Dispose();
		}

		[Fact]
		public void CrcOfKnownInput()
		{
			Assert.Equal(0xBB3D, Crc16.Compute("123456789"));
			Assert.Equal(new byte[] { 0xBB, 0x3D }, new Crc16().ComputeHash(Encoding.UTF8.GetBytes("123456789")));
			Assert.Equal(0x46A5A9388A5BEFFEUL, Crc64.Compute("123456789"));
			Assert.Equal(Crc64.Compute(Encoding.UTF8.GetBytes("abc")), Crc64.Compute(new MemoryStream(Encoding.UTF8.GetBytes("abc"))));
		}
	}
}
