/*
 * Loads, creates, copies, deletes and sends Outlook items over MAPI. Listing reads a folder's
 * contents table (filtered by an OutlookRestriction) into item infos; an item opens its message
 * only when it is first used. Items the add-in holds while it works on them are kept in an
 * internal list, dropped with their folder. Items convert to and from .msg data.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using TordeLor.Common;

namespace TordeLor.Component.Outlook.Native
{
	public partial class OutlookItemLoader : IOutlookItemLoader, IDisposable
	{
		const uint PR_ENTRYID = 0x0FFF0102;
		const uint PR_MESSAGE_CLASS = 0x001A001F;
		const uint PR_MESSAGE_DELIVERY_TIME = 0x0E060040;
		const uint PR_CLIENT_SUBMIT_TIME = 0x00390040;
		const uint PR_MESSAGE_FLAGS = 0x0E070003;
		const uint PR_PARENT_ENTRYID = 0x0E090102;
		const uint PR_STORE_ENTRYID = 0x0FFB0102;
		const uint MAPI_BEST_ACCESS = 0x00000010;
		const uint MAPI_MODIFY = 0x00000001;
		const uint MESSAGE_MOVE = 0x00000001;

		static readonly uint[] ItemColumns = { PR_ENTRYID, PR_MESSAGE_CLASS, PR_MESSAGE_DELIVERY_TIME, PR_CLIENT_SUBMIT_TIME, PR_MESSAGE_FLAGS };

		private OutlookLogon _Logon;
		private readonly List<IOutlookItem> _InternalItems = new List<IOutlookItem>();

		public OutlookItemLoader(OutlookLogon logon)
		{
			_Logon = logon;
		}

		~OutlookItemLoader()
		{
			Dispose(false);
		}

		public virtual IOutlookLogon Logon
		{
			get { return _Logon; }
		}

		OutlookFolderLoader FolderLoader
		{
			get { return (OutlookFolderLoader)_Logon.FolderLoader; }
		}

		/// <summary>
		/// The item object for a kind of item: contacts, appointments, tasks, notes and journal
		/// entries get their own classes, everything else is a message.
		/// </summary>
		internal static OutlookItem CreateOutlookItem(IOutlookLogon logon, OutlookItemType type, IOutlookItemInfo info)
		{
			OutlookItem item;
			switch (type)
			{
				case OutlookItemType.Contact: item = new OutlookContact(logon, info); break;
				case OutlookItemType.Appointment: item = new OutlookAppointment(logon, info); break;
				case OutlookItemType.Task: item = new OutlookTask(logon, info); break;
				case OutlookItemType.Note: item = new OutlookNote(logon, info); break;
				case OutlookItemType.JournalEntry: item = new OutlookJournal(logon, info); break;
				default: item = new OutlookMessage(logon, info); break;
			}
			item.ItemType = type == OutlookItemType.Unknown ? OutlookItemType.Message : type;
			return item;
		}

		internal static OutlookItemType ItemTypeOfClass(string messageClass)
		{
			OutlookItemType type = OutlookItemType.Message;
			if (messageClass != null && !OutlookFolderInfo.GetItemType(messageClass, ref type))
			{
				int dot = messageClass.LastIndexOf('.');
				type = dot > 0 ? ItemTypeOfClass(messageClass.Substring(0, dot)) : OutlookItemType.Message;
			}
			return type == OutlookItemType.Unknown ? OutlookItemType.Message : type;
		}

		#region ITEM COLLECTIONS

		/// <summary>
		/// One info per item of the folder that meets the restriction: entry id, kind, date and
		/// flags, without opening the items.
		/// </summary>
		public virtual unsafe List<IOutlookItemInfo> GetItemsInfo(IOutlookRestriction restriction, IOutlookFolderInfo info)
		{
			List<IOutlookItemInfo> result = new List<IOutlookItemInfo>();
			OutlookFolderLoader loader = FolderLoader;
			if (!loader.ValidateFolder(info))
			{
				throw new Exception("Invalid folder");
			}
			loader.FlushNewMessages(info);
			IMAPIFolder* folder = null;
			loader.OpenFolder(info, &folder);
			OutlookRestriction filter = restriction as OutlookRestriction;
			_SRestriction* native = filter == null ? null : filter.Build();
			IMAPITable* table = null;
			_SRowSet* rows = null;
			try
			{
				int hr = folder->GetContentsTable(0, &table);
				if (hr >= 0)
				{
					hr = Mapi32.HrQueryAllRows(table, ItemColumns, native, 0, &rows);
				}
				if (hr < 0)
				{
					DebugWriter.COMException(string.Format("{0}: failed: [{1}]", DebugWriter.GetPrefix(58), info.Name), hr);
				}
				for (int i = 0; i < rows->cRows; i++)
				{
					result.Add(CreateItemInfo(rows->Row(i)->lpProps, info));
				}
			}
			finally
			{
				Mapi32.FreeProws(rows);
				Mapi32.MAPIFreeBuffer(native);
				if (table != null)
				{
					table->Release();
				}
			}
			return result;
		}

		unsafe OutlookItemInfo CreateItemInfo(_SPropValue* props, IOutlookFolderInfo folder)
		{
			OutlookItemInfo item = new OutlookItemInfo(ItemTypeOfClass(OutlookProfile.PropString(props, 1)));
			item.EntryId = OutlookProfile.PropBinary(props, 0);
			item.ParentFolder = folder.Id;
			_SPropValue* date = props[2].ulPropTag == PR_MESSAGE_DELIVERY_TIME ? props + 2 : props[3].ulPropTag == PR_CLIENT_SUBMIT_TIME ? props + 3 : null;
			if (date != null)
			{
				long fileTime = ((long)date->Value.ft.dwHighDateTime << 32) | date->Value.ft.dwLowDateTime;
				item.Date = DateTime.FromFileTimeUtc(fileTime).ToLocalTime().ToOADate();
			}
			if (props[4].ulPropTag == PR_MESSAGE_FLAGS)
			{
				item.Flags = (OutlookMessageFlags)props[4].Value.l;
			}
			return item;
		}

		public virtual List<IOutlookItem> GetItems(IOutlookRestriction restriction, IOutlookFolderInfo info)
		{
			List<IOutlookItem> result = new List<IOutlookItem>();
			foreach (IOutlookItemInfo item in GetItemsInfo(restriction, info))
			{
				result.Add(OpenItem(item));
			}
			return result;
		}

		#endregion

		#region LOAD/CREATE ITEM

		/// <summary>
		/// Opens an item by entry id; its folder and kind come from the message itself.
		/// </summary>
		public virtual unsafe IOutlookItem OpenItem(byte[] entryId, OutlookItemType type)
		{
			IMessage* message = null;
			uint objectType;
			int hr = _Logon.NativeSession->OpenEntry(entryId, MAPI_BEST_ACCESS | MAPI_MODIFY, &objectType, (IUnknown**)&message);
			if (hr < 0)
			{
				DebugWriter.COMException(string.Format("{0}: failed: open item", DebugWriter.GetPrefix(78)), hr);
			}
			try
			{
				string messageClass = null;
				Module1.GetStringProp((IMAPIProp*)message, PR_MESSAGE_CLASS, ref messageClass);
				byte[] parentEntry = null;
				Module1.GetBinaryProp((IMAPIProp*)message, PR_PARENT_ENTRYID, ref parentEntry);
				IOutlookFolderInfo folder = FolderLoader.CreateFolderInfo(parentEntry);
				OutlookItemInfo info = new OutlookItemInfo(type == OutlookItemType.Unknown || type == OutlookItemType.Item ? ItemTypeOfClass(messageClass) : type);
				info.EntryId = entryId;
				if (folder != null)
				{
					info.ParentFolder = folder.Id;
				}
				OutlookItem item = (OutlookItem)OpenItem(info);
				item._NativeObject.Attach(message);
				return item;
			}
			finally
			{
				message->Release();
			}
		}

		public virtual IOutlookItem OpenItem(IOutlookItemInfo info)
		{
			OutlookItem item = CreateOutlookItem(_Logon, info.ItemType, info);
			item.EntryId = info.EntryId;
			return item;
		}

		/// <summary>
		/// A new item in parent; with src, its properties, recipients and attachments are copied.
		/// </summary>
		public virtual IOutlookItem CreateItem(IOutlookFolderInfo parent, IOutlookItem src)
		{
			OutlookItem item = CreateOutlookItem(_Logon, src != null ? src.ItemType : parent.ItemType, null);
			item.ParentFolder = parent;
			if (src != null)
			{
				((OutlookItem)src).CopyItemTo(item);
			}
			return item;
		}

		public virtual IOutlookItem AddItem(IOutlookItem item, [MarshalAs(UnmanagedType.U1)] bool createNative)
		{
			AddInternalItem(item);
			if (createNative)
			{
				unsafe
				{
					((OutlookItem)item).CreateNative();
				}
			}
			return item;
		}

		#endregion

		#region DELETE ITEM(S)

		/// <summary>
		/// Moves the item to deletedFolder, or deletes it for good when permanent, when there is
		/// no such folder, or when it already is there.
		/// </summary>
		public virtual unsafe void DeleteItem(IOutlookItem item, IOutlookFolderInfo deletedFolder, [MarshalAs(UnmanagedType.U1)] bool permanent)
		{
			IOutlookFolderInfo parent = item.ParentFolder;
			if (item.EntryId == null || parent == null)
			{
				item.Delete(permanent);
				return;
			}
			if (!permanent && deletedFolder != null && deletedFolder.Id != parent.Id)
			{
				FolderLoader.CopyItem(item, deletedFolder, true);
				item.DeletedFolder = deletedFolder;
			}
			else
			{
				IMAPIFolder* folder = null;
				FolderLoader.OpenFolder(parent, &folder);
				int hr = folder->DeleteMessages(new[] { item.EntryId }, 0);
				if (hr < 0)
				{
					DebugWriter.COMException(string.Format("{0}: failed", DebugWriter.GetPrefix(42)), hr);
				}
			}
			item.Delete(permanent);
			RemoveInternalItem(item);
		}

		public virtual unsafe void DeleteAllItems(IOutlookFolderInfo parent, [MarshalAs(UnmanagedType.U1)] bool permanent)
		{
			OutlookFolderLoader loader = FolderLoader;
			IOutlookFolderInfo deleted = loader.GetSpecialFolder(loader.GetStorageFromId(parent.Store), OutlookFolderType.Deleted);
			if (!permanent && deleted != null && deleted.Id != parent.Id)
			{
				loader.CopyItems(parent, deleted, true);
				return;
			}
			IMAPIFolder* folder = null;
			loader.OpenFolder(parent, &folder);
			List<byte[]> entries = OutlookFolderLoader.ReadEntryIds(folder, 0);
			int hr = entries.Count == 0 ? 0 : folder->DeleteMessages(entries.ToArray(), 0);
			if (hr < 0)
			{
				DebugWriter.COMException(string.Format("{0}: failed", DebugWriter.GetPrefix(45)), hr);
			}
		}

		#endregion

		#region COPY/REPLACE

		public virtual IOutlookItem CreateCopy(IOutlookItem src)
		{
			return src.Clone();
		}

		/// <summary>
		/// Deletes oldItem for good and saves a copy of newItem into parent in its place.
		/// </summary>
		public virtual IOutlookItem ReplaceItem(IOutlookFolderInfo parent, IOutlookItem oldItem, IOutlookItem newItem)
		{
			IOutlookItem item = CreateItem(parent, newItem);
			item.SaveChanges(true);
			if (oldItem != null)
			{
				DeleteItem(oldItem, null, true);
			}
			return item;
		}

		#endregion

		#region INTERNAL ITEM CACHE

		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool IsInternalItem(IOutlookItem item)
		{
			lock (_InternalItems)
			{
				return _InternalItems.Contains(item);
			}
		}

		public virtual void AddInternalItem(IOutlookItem item)
		{
			lock (_InternalItems)
			{
				if (!_InternalItems.Contains(item))
				{
					_InternalItems.Add(item);
				}
			}
		}

		public virtual void RemoveInternalItem(IOutlookItem item)
		{
			lock (_InternalItems)
			{
				_InternalItems.Remove(item);
			}
		}

		/// <summary>
		/// Drops the internal items that belong to a folder leaving the cache.
		/// </summary>
		internal void RemoveFolderInfo(OutlookFolderInfo info)
		{
			lock (_InternalItems)
			{
				_InternalItems.RemoveAll(i => ((OutlookItem)i).ParentFolderId == info.Id);
			}
		}

		#endregion

		#region EVENTS

		/// <summary>
		/// Takes back a sent item that the spooler has not sent yet.
		/// </summary>
		public virtual unsafe void AbortSubmit(IOutlookItem item)
		{
			IOutlookFolderInfo folder = item.ParentFolder;
			if (folder == null || item.EntryId == null)
			{
				return;
			}
			IMsgStore* store = null;
			FolderLoader.OpenStorage(FolderLoader.GetStorageFromId(folder.Store), &store);
			int hr = store->AbortSubmit(item.EntryId, 0);
			if (hr < 0)
			{
				DebugWriter.WriteDebug("{0}: failed with code: [0x{1:X8}]", DebugWriter.GetPrefix(83), hr);
			}
			item.IsRequireSubmit = false;
		}

		public virtual void FreeItem(IOutlookItem item)
		{
			RemoveInternalItem(item);
			item.ReleaseInternalObject(false, true);
		}

		#endregion

		#region SPECIAL METHODS

		/// <summary>
		/// Sends the item through the account (its sender becomes the account's address); it is
		/// submitted when it is saved.
		/// </summary>
		public virtual void SendItem(IOutlookItem item, IOutlookAccountInfo account)
		{
			IOutlookMessage message = item as IOutlookMessage;
			if (account != null && message != null && account.Address != null && !string.IsNullOrEmpty(account.Address.Email))
			{
				message.Sender = account.Address;
				message.From = account.Address;
			}
			item.IsSubmit = true;
			item.SaveChanges(true);
		}

		public virtual void Close()
		{
			List<IOutlookItem> items;
			lock (_InternalItems)
			{
				items = new List<IOutlookItem>(_InternalItems);
				_InternalItems.Clear();
			}
			foreach (IOutlookItem item in items)
			{
				item.ReleaseInternalObject(false, true);
			}
		}

		public virtual void Destroy()
		{
			if (_Logon != null)
			{
				Close();
				_Logon = null;
			}
		}

		#endregion

		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				Destroy();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
