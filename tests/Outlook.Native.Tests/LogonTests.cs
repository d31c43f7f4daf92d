using System;
using System.Collections.Generic;
using System.Linq;
using TordeLor.Component.Outlook.Native;
using Xunit;

namespace TordeLor.Tests.Outlook
{
	/// <summary>
	/// Logon, profiles, stores and folders of the Outlook layer on the MAPI stand-in's fixture
	/// (stubs/Mapi/Mapi.fixture.xml). Each test logs on afresh, so the fixture is read again.
	/// </summary>
	[Collection("MAPI")]
	public class LogonTests : IDisposable
	{
		readonly OutlookLogon logon = new OutlookLogon();

		public void Dispose()
		{
			logon.Dispose();
		}

		IOutlookFolderLoader Loader
		{
			get
			{
				if (!logon.IsConnected)
				{
					Assert.True(logon.Initialize("Outlook"));
				}
				return logon.FolderLoader;
			}
		}

		IOutlookFolderInfo Folder(params string[] path)
		{
			return Loader.GetFolderFromPath(path, null, false);
		}

		[Fact]
		public void LogsOnToTheProfileByName()
		{
			Assert.True(logon.Initialize("travel"));

			Assert.True(logon.IsConnected);
			Assert.Equal("Travel", logon.CurrentProfile);
			Assert.Equal("Travel Folders", logon.FolderLoader.DefaultStorage.Name);
		}

		[Fact]
		public void AWrongProfileNameFailsTheLogon()
		{
			Assert.False(logon.Initialize("Nobody"));
			Assert.False(logon.IsConnected);
			Assert.Null(logon.FolderLoader);

			Assert.True(logon.Initialize((string)null));
			Assert.Equal("Outlook", logon.CurrentProfile);
		}

		[Fact]
		public void ListsProfilesStoresAndTheFolderTreeWithTypes()
		{
			Assert.Equal(new[] { "Outlook", "Travel" }, logon.Profiles);
			Assert.Equal("Outlook", logon.DefaultProfile);
			IOutlookFolderLoader loader = Loader;

			IOutlookProfile profile = logon.GetProfile("Outlook");
			Assert.Equal(new[] { "MSUPST MS", "CONTAB" }, profile.Services.Select(s => s.ServiceName));
			Assert.Equal("/home/john/Outlook Files/Personal.pst", loader.GetStorageFilename(loader.DefaultStorage));

			IOutlookStorageInfo storage = loader.GetAllStorages(false).Single();
			Assert.True(storage.IsDefault);
			IOutlookFolderCollection root = loader.GetRootFolders(storage);
			Assert.Equal(new[] { "Inbox", "Outbox", "Sent Items", "Deleted Items", "Drafts", "Calendar", "Contacts", "Journal", "Notes", "Tasks" }, root.Select(f => f.Name));
			Assert.Equal(OutlookFolderType.Inbox, root.SearchItem("inbox").FolderType);
			Assert.Equal(OutlookFolderType.Calendar, root.SearchItem("calendar").FolderType);
			Assert.Equal(OutlookItemType.Appointment, root.SearchItem("calendar").ItemType);
			Assert.Equal(OutlookItemType.Contact, root.SearchItem("contacts").ItemType);

			IOutlookFolderCollection inbox = loader.GetSubFolders(root.SearchItem("inbox"));
			Assert.Equal(new[] { "Projects", "Newsletters" }, inbox.Select(f => f.Name));
			Assert.Equal(OutlookFolderType.Simple, inbox.SearchItem("projects").FolderType);
			Assert.Equal(root.SearchItem("inbox").Id, inbox.SearchItem("projects").ParentFolder);
			Assert.Equal(new[] { "Inbox", "Projects" }, loader.GetFoldersPath(inbox.SearchItem("projects")).Select(f => f.Name));
		}

		[Fact]
		public void FindsAFolderByPathAndBySpecialType()
		{
			IOutlookFolderInfo apollo = Folder("Personal Folders", "Inbox", "Projects", "Apollo");
			Assert.Equal("Apollo", apollo.Name);
			Assert.Null(Folder("Personal Folders", "Inbox", "Nothing"));

			IOutlookStorageInfo storage = Loader.GetStorageFromId(apollo.Store);
			Assert.Equal("Sent Items", Loader.GetSpecialFolder(storage, OutlookFolderType.Sent).Name);
			Assert.Equal("Calendar", Loader.GetSpecialFolder(storage, OutlookFolderType.Calendar).Name);
			Assert.True(Loader.IsSubfolderOfType(apollo, OutlookFolderType.Inbox));

			// A folder saved as a check item (as the settings keep it) is found again by its path
			// once the caches are read afresh.
			IOutlookCheckItem check = Loader.CreateCheckItemFromFolder(apollo);
			Loader.Reload();
			Assert.Equal("Apollo", Loader.GetFolderFromFullPath(check.FullPath, false).Name);
			Assert.True(Loader.ValidateItemCheck(check));
		}

		[Fact]
		public void CreatesAndDeletesAFolder()
		{
			IOutlookFolderInfo reports = Loader.GetFolderFromPath(new[] { "Personal Folders", "Inbox", "Reports", "2024" },
				new[] { OutlookItemType.Message, OutlookItemType.Message, OutlookItemType.Task, OutlookItemType.Task }, true);
			Assert.Equal("2024", reports.Name);
			Assert.Equal(OutlookItemType.Task, reports.ItemType);
			IOutlookFolderInfo inbox = Folder("Personal Folders", "Inbox");
			Assert.Contains("Reports", Loader.GetSubFolders(inbox).Select(f => f.Name));

			IOutlookFolderInfo parent = Loader.GetParentFolder(reports);
			Loader.DeleteFolder(parent, false);
			Assert.True(parent.IsDeleted);
			Assert.DoesNotContain("Reports", Loader.GetSubFolders(inbox).Select(f => f.Name));
			IOutlookFolderInfo deleted = Folder("Personal Folders", "Deleted Items", "Reports");
			Assert.NotNull(deleted);

			Loader.DeleteFolder(deleted, false);
			Assert.Empty(Loader.GetSubFolders(Folder("Personal Folders", "Deleted Items")));

			// Read again from the store: the folders are gone there too.
			Loader.Reload();
			Assert.Null(Folder("Personal Folders", "Deleted Items", "Reports"));
			Assert.Equal(new[] { "Projects", "Newsletters" }, Loader.GetSubFolders(Folder("Personal Folders", "Inbox")).Select(f => f.Name));
		}

		/// <summary>
		/// Outlook copies and renames folders itself and tells the add-in (OnStorageEvent), which
		/// hands the event to the folder loader; here the stand-in does Outlook's part.
		/// </summary>
		[Fact]
		public unsafe void FollowsAFolderCopiedOrRenamedInOutlook()
		{
			IOutlookFolderInfo projects = Folder("Personal Folders", "Inbox", "Projects");
			IOutlookFolderInfo inbox = Loader.GetParentFolder(projects);
			IOutlookFolderInfo sent = Folder("Personal Folders", "Sent Items");
			Assert.Empty(Loader.GetSubFolders(sent));
			byte[] storeId = Loader.GetStorageFromId(projects.Store).EntryId;

			IMAPISession* session = (IMAPISession*)Mapi32.GetIUnknownForObject(logon.Session);
			IMAPIFolder* nativeInbox, nativeSent;
			uint type;
			session->OpenEntry(inbox.EntryId, 0, &type, (IUnknown**)&nativeInbox);
			session->OpenEntry(sent.EntryId, 0, &type, (IUnknown**)&nativeSent);
			Assert.Equal(0, nativeInbox->CopyFolder(projects.EntryId, nativeSent, null, 0));
			IMAPITable* table;
			_SRowSet* rows;
			nativeSent->GetHierarchyTable(0, &table);
			Mapi32.HrQueryAllRows(table, new[] { 0x0FFF0102u }, null, 0, &rows);
			byte[] copyId = new byte[rows->Row(0)->lpProps[0].Value.bin.cb];
			System.Runtime.InteropServices.Marshal.Copy((IntPtr)rows->Row(0)->lpProps[0].Value.bin.lpb, copyId, 0, copyId.Length);
			Mapi32.FreeProws(rows);
			table->Release();
			Assert.Equal(0, nativeInbox->CopyFolder(projects.EntryId, nativeInbox, "Programmes", 1));
			nativeInbox->Release();
			nativeSent->Release();
			session->Release();

			// Sent Items' list is read now (with the copy); Inbox's list is loaded and follows events.
			Loader.GetSubFolders(inbox);
			Loader.ReloadFolders(storeId, new List<byte[]> { copyId, sent.EntryId }, OutlookStorageEvent.FolderCopied);
			Loader.ReloadFolders(storeId, new List<byte[]> { projects.EntryId, inbox.EntryId, null, inbox.EntryId }, OutlookStorageEvent.FolderMoved);

			Assert.Equal(new[] { "Projects" }, Loader.GetSubFolders(sent).Select(f => f.Name));
			Assert.Equal(new[] { "Apollo" }, Loader.GetSubFolders(Folder("Personal Folders", "Sent Items", "Projects")).Select(f => f.Name));
			Assert.Equal(new[] { "Newsletters", "Programmes" }, Loader.GetSubFolders(inbox).Select(f => f.Name).OrderBy(n => n));
			Assert.NotNull(Folder("Personal Folders", "Inbox", "Programmes", "Apollo"));
			Assert.Null(Folder("Personal Folders", "Inbox", "Projects"));
		}

		[Fact]
		public void OpensASecondStoreAndCreatesANewOne()
		{
			IOutlookStorageInfo archive = Loader.CreateOpenStorageInfo("Archive", "/home/john/Outlook Files/Archive.pst", null, true);
			Assert.Equal("Archive", archive.Name);
			Assert.False(archive.IsDefault);
			Assert.Equal(2, Loader.GetAllStorages(false).Count);
			Assert.Equal(1u, Loader.GetFolderItemsCount(Folder("Archive", "2023"), false));

			IOutlookStorageInfo created = Loader.CreateOpenStorageInfo("Projects 2025", "/home/john/Outlook Files/Projects 2025.pst", "secret", true);
			Assert.Equal("Projects 2025", created.Name);
			Assert.Equal(new[] { "Deleted Items" }, Loader.GetRootFolders(created).Select(f => f.Name));
			Assert.Equal(3, logon.GetProfile("Outlook").PstServices.Count);

			Assert.Equal("/home/john/Outlook Files/Archive.pst", Loader.RemoveStorage(archive));
			Assert.Equal(new[] { "Personal Folders", "Projects 2025" }, Loader.GetAllStorages(true).Select(s => s.Name).OrderBy(n => n));
		}

		[Fact]
		public void CountsItemsAndTheirSizes()
		{
			IOutlookFolderInfo inbox = Folder("Personal Folders", "Inbox");
			Assert.Equal(3u, Loader.GetFolderItemsCount(inbox, false));
			Assert.Equal(4u, Loader.GetFolderItemsCount(inbox, true));
			IOutlookStorageInfo storage = Loader.DefaultStorage;
			Assert.Equal(10u, Loader.GetStorageItemsCount(storage));

			ulong inboxSize = Loader.GetFolderItemsSize(inbox, false);
			ulong apolloSize = Loader.GetFolderItemsSize(Folder("Personal Folders", "Inbox", "Projects", "Apollo"), false);
			Assert.True(inboxSize > 0 && apolloSize > 0);
			Assert.Equal(inboxSize + apolloSize, Loader.GetFolderItemsSize(inbox, true));
			Assert.True(Loader.GetStorageItemsSize(storage) > inboxSize + apolloSize);
		}
	}
}
