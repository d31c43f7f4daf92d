using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TordeLor.Component.Outlook.Native;
using Xunit;

namespace TordeLor.Tests.Outlook
{
	/// <summary>
	/// The address book, contact groups, accounts, categories and the nickname cache of the
	/// Outlook layer on the MAPI stand-in's fixture. Each test logs on afresh.
	/// </summary>
	[Collection("MAPI")]
	public class AddressTests : IDisposable
	{
		readonly OutlookLogon logon = new OutlookLogon();

		public AddressTests()
		{
			Assert.True(logon.Initialize("Outlook"));
		}

		public void Dispose()
		{
			logon.Dispose();
		}

		IOutlookFolderInfo Contacts
		{
			get { return logon.FolderLoader.GetFolderFromPath(new[] { "Personal Folders", "Contacts" }, null, false); }
		}

		[Fact]
		public void ResolvesAddressesExpandsAListAndAddsToAContactGroup()
		{
			IOutlookAddressLoader loader = logon.AddressLoader;
			Assert.Equal("Jane Smith", loader.GetAddressEntry("jane.smith@example.com").DisplayName);
			Assert.Equal("bob@example.net", loader.GetAddressEntry("bmiller").SMTPAddress);
			Assert.Equal("/o=Example/ou=Exchange/cn=Recipients/cn=jdoe", loader.GetAddressEntry("John Doe").EmailAddress);
			Assert.Null(loader.GetAddressEntry("nobody@example.com"));

			IOutlookAddressEntry team = loader.GetAddressEntry("team");
			IOutlookAddress list = loader.GetAddressFromCheck(new OutlookCheckEmail { EntryId = team.EntryId });
			Assert.True(list.IsGroup);
			Assert.Equal(new[] { "bob@example.net", "jane.smith@example.com" }, loader.GetAddressMembers(list).Select(a => a.Email).OrderBy(e => e));

			IOutlookContact club = logon.ItemLoader.GetItems(null, Contacts).OfType<IOutlookContact>().Single(c => c.IsGroup);
			IOutlookAddress jane = loader.GetAddressFromCheck(new OutlookCheckEmail { EntryId = loader.GetAddressEntry("jsmith").EntryId });
			Assert.True(loader.UpdateAddressGroup(club.Group, jane));
			Assert.False(loader.UpdateAddressGroup(club.Group, jane));
			loader.Save();
			loader.Close(true, false);

			IOutlookAddress group = loader.GetAddressFromCheck(new OutlookCheckEmail { EntryId = club.EntryId });
			Assert.Equal(@"Personal Folders\Contacts\Lunch Club", loader.GetPersonalGroupPath(club.EntryId));
			Assert.Equal(new[] { "bob@example.net", "jane.smith@example.com" }, loader.GetAddressMembers(group).Select(a => a.Email).OrderBy(e => e));
		}

		/// <summary>
		/// Works the picker EditCheckEmails shows, as a user would, once it is up.
		/// </summary>
		IOutlookCheckEmail[] Pick(IOutlookCheckEmail[] given, Action<Form> work)
		{
			EventHandler idle = null;
			idle = delegate
			{
				Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "Recipients" && f.Visible);
				if (form != null)
				{
					Application.Idle -= idle;
					work(form);
				}
			};
			Application.Idle += idle;
			return logon.EditCheckEmails(given, "recipients", "Recipients", null, null, IntPtr.Zero);
		}

		static void Click(Form form, string button)
		{
			((Button)form.Controls[button]).PerformClick();
		}

		[Fact]
		public void PicksAndChecksAddressesInTheAddressPicker()
		{
			IOutlookCheckEmail[] given = { new OutlookCheckEmail { Name = "bmiller" } };
			IOutlookCheckEmail[] result = Pick(given, form =>
			{
				((ListBox)form.Controls["entries"]).SelectedIndex = 0;
				Click(form, "add");
				form.Controls["newEntry"].Text = "carol@example.org";
				Click(form, "create");
				Click(form, "ok");
			});
			Assert.Equal(new[] { "Bob Miller", "Jane Smith", "carol@example.org" }, result.Select(e => e.Name));
			Assert.Equal(new[] { "bob@example.net", "jane.smith@example.com", "carol@example.org" }, result.Select(e => e.Email));
			Assert.Equal(new[] { true, true, false }, result.Select(e => e.IsValid));
			Assert.NotNull(result[1].EntryId);
			Assert.Null(given[0].Email);

			Assert.Null(Pick(given, form => Click(form, "cancel")));
		}

		[Fact]
		public void ListsAccountsDefaultFirstAndWritesCategories()
		{
			Assert.Equal(new[] { "Work", "Private" }, logon.FolderLoader.CurrentProfile.Accounts.Select(a => a.Name));
			Assert.Equal("john.doe@example.com", logon.FolderLoader.CurrentProfile.Accounts[0].Address.Email);

			IOutlookFolderLoader folders = logon.FolderLoader;
			IOutlookStorageInfo storage = folders.DefaultStorage;
			List<IOutlookCategory> categories = folders.GetStorageCategories(storage);
			Assert.Equal(new[] { "Red Category", "Projects" }, categories.Select(c => c.Name));
			IOutlookCategory research = (IOutlookCategory)logon.CreateObject(OutlookObjectType.Category);
			research.Name = "R&D <2024>";
			research.Color = 4;
			categories.Add(research);
			folders.SetStorageCategories(storage, categories);

			List<IOutlookCategory> saved = folders.GetStorageCategories(storage);
			Assert.Equal(new[] { "Red Category", "Projects", "R&D <2024>" }, saved.Select(c => c.Name));
			Assert.Equal(4, saved[2].Color);
			Assert.Equal(research.Guid, saved[2].Guid);
		}

		[Fact]
		public void WritesAndReadsTheNicknameCache()
		{
			IOutlookFolderLoader folders = logon.FolderLoader;
			IOutlookNicknameCache cache = folders.GetStorageNicknameCache(folders.DefaultStorage);
			Assert.Empty(cache.Items);
			cache.Items.Add(new OutlookNicknameItem { DisplayName = "Bob Miller", EmailAddress = "bob@example.net", SMTPAddress = "bob@example.net", Addrtype = "SMTP", Weight = 3, ObjectType = 6, EntryId = new byte[] { 1, 2, 3 } });
			cache.Items.Add(new OutlookNicknameItem { DisplayName = "Jane Smith", NickName = "jane", NewNickname = true });
			folders.SetStorageNicknameCache(folders.DefaultStorage, cache);

			IOutlookNicknameCache saved = folders.GetStorageNicknameCache(folders.DefaultStorage);
			Assert.Equal(new[] { "Bob Miller", "Jane Smith" }, saved.Items.Select(i => i.DisplayName));
			Assert.Equal("bob@example.net", saved.Items[0].SMTPAddress);
			Assert.Equal(3, saved.Items[0].Weight);
			Assert.Equal(new byte[] { 1, 2, 3 }, saved.Items[0].EntryId);
			Assert.True(saved.Items[1].NewNickname);
			Assert.Equal("jane", saved.Items[1].NickName);

			// A cache may hold tags the list doesn't name; their values are skipped.
			var raw = new TordeLor.Common.DataStream();
			var writer = new System.IO.BinaryWriter(raw);
			writer.Write(0x0DF0ADBAU); writer.Write(0xA); writer.Write(0x1); writer.Write(2);
			writer.Write(2); writer.Write(0x5FE5001FU); writer.Write(1); writer.Write(4); writer.Write(System.Text.Encoding.Unicode.GetBytes("ab"));
			writer.Write(0x3001001FU); writer.Write(1); writer.Write(6); writer.Write(System.Text.Encoding.Unicode.GetBytes("Ann"));
			writer.Write(1); writer.Write(0x3001001FU); writer.Write(1); writer.Write(6); writer.Write(System.Text.Encoding.Unicode.GetBytes("Bob"));
			writer.Write(0); writer.Write(0); writer.Write(0);
			writer.Flush();
			var read = new OutlookNicknameCache();
			Assert.True(read.Deserialize(raw));
			Assert.Equal(new[] { "Ann", "Bob" }, read.Items.Select(i => i.DisplayName));
		}
	}
}
