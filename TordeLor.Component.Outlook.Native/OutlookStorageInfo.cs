/*
 * Describes one message store: its load and online flags, default and public status, and
 * identifying byte keys with cached 64-bit CRC hashes. It also keeps a table of the folder ids it
 * holds for special folder kinds. UpdateSpecialFolderId fills that table as folders are seen, and
 * GetSpecialFolderId reads it, returning uint.MaxValue when a kind is unknown. ClearData, used by
 * both Dispose paths, resets the id, check state, path, object data, table and default flag.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using TordeLor.Common;

namespace TordeLor.Component.Outlook.Native
{
	public partial class OutlookStorageInfo : OutlookStorageImpl, IOutlookStorageInfo
	{
		/// <summary>
		/// Each listed kind keeps the id of the last folder passed in, overwriting any earlier one;
		/// the top folder is listed, since removing a storage finds its folder tree through it.
		/// IpmSubtree, Root, Finder and any unlisted kind are ignored.
		/// </summary>
		public virtual void UpdateSpecialFolderId(IOutlookFolderInfo folder)
		{
			switch (folder.FolderType)
			{
			case OutlookFolderType.TopFolder:
			case OutlookFolderType.Simple:
			case OutlookFolderType.SimpleBcm:
			case OutlookFolderType.Calendar:
			case OutlookFolderType.Journal:
			case OutlookFolderType.Notes:
			case OutlookFolderType.Tasks:
			case OutlookFolderType.Drafts:
			case OutlookFolderType.Outbox:
			case OutlookFolderType.SentItems:
			case OutlookFolderType.DeletedItems:
			case OutlookFolderType.Inbox:
			case OutlookFolderType.Appointments:
			case OutlookFolderType.Contacts:
			case OutlookFolderType.MyContacts:
			case OutlookFolderType.PeopleICollaborateWith:
			case OutlookFolderType.AllContacts:
			case OutlookFolderType.FavouriteContacts:
			case OutlookFolderType.Recycle:
			case OutlookFolderType.Archive:
			case OutlookFolderType.AccountsBcm:
			case OutlookFolderType.CmliststagemembersBcm:
			case OutlookFolderType.CmlistdomainmembersBcm:
			case OutlookFolderType.CmlistdomainstagemembersBcm:
			case OutlookFolderType.ContactsBcm:
			case OutlookFolderType.NotesBcm:
			case OutlookFolderType.PhoneLogsBcm:
			case OutlookFolderType.OpportunitiesBcm:
			case OutlookFolderType.ProjectsBcm:
			case OutlookFolderType.ProjectTasksBcm:
			case OutlookFolderType.Campaigns:
			case OutlookFolderType.Cmlists:
			case OutlookFolderType.AccountGroups:
			case OutlookFolderType.AccountGroup:
				this._SpecialFolders[folder.FolderType] = folder.Id;
				return;
			case OutlookFolderType.IpmSubtree:
			case OutlookFolderType.Root:
			case OutlookFolderType.Finder:
				return;
			default:
				return;
			}
		}

		/// <summary>
		/// uint.MaxValue means no folder of that kind has been recorded.
		/// </summary>
		public virtual uint GetSpecialFolderId(OutlookFolderType folderType)
		{
			uint num = uint.MaxValue;
			if (!this._SpecialFolders.TryGetValue(folderType, out num))
			{
				return uint.MaxValue;
			}
			return num;
		}

		internal void ClearData()
		{
			this._Id = uint.MaxValue;
			this.CheckState = OutlookCheckState.Unchecked;
			this.ResetPath();
			this.ClearObjectData();
			this._SpecialFolders.Clear();
			this._IsDefault = false;
		}

		private void OnDispose()
		{
			this.ClearData();
		}

		private void OnFinalize()
		{
			this.ClearData();
		}

		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				this.ClearData();
				return;
			}
			this.OnFinalize();
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		public virtual bool IsLoaded
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return this._IsLoaded;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				this._IsLoaded = value;
			}
		}

		public virtual bool IsOnlineMode
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return this._IsOnlineMode;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				this._IsOnlineMode = value;
			}
		}

		public virtual bool IsDefault
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return this._IsDefault;
			}
		}

		/// <summary>
		/// True when bit 14 of _SupportMask is set; for example, a mask of 0x4001 gives true and
		/// 0x0001 gives false.
		/// </summary>
		public virtual bool IsPublic
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return (this._SupportMask >> 14 & 1) != 0;
			}
		}

		/// <summary>
		/// Setting the id zeroes the cached hash, so ServiceEntryHash recomputes it on the next
		/// read.
		/// </summary>
		public virtual byte[] ServiceEntryId
		{
			get
			{
				return this._ServiceEntryId;
			}
			set
			{
				this._ServiceEntryId = value;
				this._ServiceEntryHash = 0UL;
			}
		}

		/// <summary>
		/// Computes Crc64 over the id on first read and caches the result. Because 0 marks an empty
		/// cache, a null id yields 0, and a CRC that is itself 0 is recomputed on every read.
		/// </summary>
		public virtual ulong ServiceEntryHash
		{
			get
			{
				if (this._ServiceEntryHash == 0UL)
				{
					byte[] serviceEntryId = this._ServiceEntryId;
					if (serviceEntryId != null)
					{
						this._ServiceEntryHash = Crc64.Compute(serviceEntryId);
					}
				}
				return this._ServiceEntryHash;
			}
		}

		public virtual byte[] RecordKey
		{
			get
			{
				return this._RecordKey;
			}
			set
			{
				this._RecordKey = value;
				this._RecordKeyHash = 0UL;
			}
		}

		/// <summary>
		/// Uses the same lazy CRC caching as ServiceEntryHash; the RecordKey setter resets it.
		/// </summary>
		public virtual ulong RecordKeyHash
		{
			get
			{
				if (this._RecordKeyHash == 0UL)
				{
					byte[] recordKey = this._RecordKey;
					if (recordKey != null)
					{
						this._RecordKeyHash = Crc64.Compute(recordKey);
					}
				}
				return this._RecordKeyHash;
			}
		}

		private bool _IsLoaded;

		private bool _IsOnlineMode;

		internal bool _IsDefault;

		/// <summary>
		/// Bit flags read by IsPublic.
		/// </summary>
		internal int _SupportMask;

		internal IOutlookFolderCollection _Subfolders;

		internal byte[] _ServiceEntryId;

		internal ulong _ServiceEntryHash;

		internal byte[] _RecordKey;

		internal ulong _RecordKeyHash;

		private Dictionary<OutlookFolderType, uint> _SpecialFolders = new Dictionary<OutlookFolderType, uint>();
	}
}
