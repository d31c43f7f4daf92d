/*
 * Describes one folder in a store tree and holds static tables that translate the client's folder
 * and message class names to folder and item kinds and back. The static constructor fills those
 * tables once through AddFolderInfo, and the static Get methods only read them. Instance members
 * keep the folder's parent id, store id, child flag and lazily built subfolder and subgroup lists.
 * Clone copies these, while ClearData, reached from Destroy and from both Dispose paths, resets
 * them to uint.MaxValue ids and empty state.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using TordeLor.Common;

namespace TordeLor.Component.Outlook.Native
{
	public partial class OutlookFolderInfo : OutlookStorageImpl, IOutlookFolderInfo
	{
		/// <summary>
		/// The copy gets its own Subfolders collection filled with the same entries. Reading
		/// this.Subfolders also creates an empty list on the source if it had none.
		/// </summary>
		public virtual IOutlookFolderInfo Clone()
		{
			OutlookFolderInfo outlookFolderInfo = new OutlookFolderInfo(this.Name);
			outlookFolderInfo.CloneStorage(this);
			outlookFolderInfo.ParentFolder = this.ParentFolder;
			outlookFolderInfo.HasChildren = this.HasChildren;
			outlookFolderInfo._SystemFolder = this._SystemFolder;
			outlookFolderInfo._Store = this._Store;
			if (this.Subfolders != null)
			{
				Utils.AddRange<IOutlookFolderInfo>(outlookFolderInfo.Subfolders, this.Subfolders);
			}
			return outlookFolderInfo;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool ValidateId()
		{
			return true;
		}

		internal void Destroy()
		{
			this.ClearData();
		}

		/// <summary>
		/// uint.MaxValue is the reset value for ids here. Nulling Subfolders and Subgroups lets
		/// their getters build empty lists on the next access.
		/// </summary>
		internal void ClearData()
		{
			this._Id = uint.MaxValue;
			this.CheckState = OutlookCheckState.Unchecked;
			this.ResetPath();
			this.ClearObjectData();
			this.Subfolders = null;
			this.Subgroups = null;
			this.ParentFolder = uint.MaxValue;
			this.HasChildren = false;
			this._Id = uint.MaxValue;
			this._Store = uint.MaxValue;
		}

		/// <summary>
		/// Both the managed and the finalizer path end in ClearData; only the managed path is
		/// followed by SuppressFinalize.
		/// </summary>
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

		public virtual bool HasChildren
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return this._HasChildren;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				this._HasChildren = value;
			}
		}

		public virtual uint ParentFolder
		{
			get
			{
				return this._ParentFolder;
			}
			set
			{
				this._ParentFolder = value;
			}
		}

		/// <summary>
		/// Never returns null: a null field, after ClearData or a null assignment, is replaced by a
		/// new empty collection.
		/// </summary>
		public virtual IOutlookFolderCollection Subfolders
		{
			get
			{
				if (this._Subfolders == null)
				{
					this._Subfolders = new OutlookFolderCollection();
				}
				return this._Subfolders;
			}
			set
			{
				this._Subfolders = value;
			}
		}

		public virtual IOutlookAddressCollection Subgroups
		{
			get
			{
				if (this._Subgroups == null)
				{
					this._Subgroups = new OutlookAddressCollection(null);
				}
				return this._Subgroups;
			}
			set
			{
				this._Subgroups = value;
			}
		}

		public virtual bool IsSystemFolder
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return this._SystemFolder;
			}
		}

		public virtual uint Store
		{
			get
			{
				return this._Store;
			}
		}

		private void OnDispose()
		{
			this.ClearData();
		}

		private void OnFinalize()
		{
			this.ClearData();
		}

		/// <summary>
		/// Runs after the static dictionary initializers, so the tables already exist. Each kind is
		/// registered twice, once with its IPF class as the folder class and once with its IPM
		/// class as the item class. The extra lines add variant item classes that map only to an
		/// item kind, so GetFolderType does not know them.
		/// </summary>
		static OutlookFolderInfo()
		{
			OutlookFolderInfo.AddFolderInfo("IPF.Journal", OutlookFolderType.Journal, OutlookItemType.JournalEntry, false);
			OutlookFolderInfo.AddFolderInfo("IPM.Activity", OutlookFolderType.Journal, OutlookItemType.JournalEntry, true);
			OutlookFolderInfo.AddFolderInfo("IPF.Task", OutlookFolderType.Tasks, OutlookItemType.Task, false);
			OutlookFolderInfo.AddFolderInfo("IPM.Task", OutlookFolderType.Tasks, OutlookItemType.Task, true);
			OutlookFolderInfo.AddFolderInfo("IPF.StickyNote", OutlookFolderType.Notes, OutlookItemType.Note, false);
			OutlookFolderInfo.AddFolderInfo("IPM.StickyNote", OutlookFolderType.Notes, OutlookItemType.Note, true);
			OutlookFolderInfo.AddFolderInfo("IPF.Appointment", OutlookFolderType.Calendar, OutlookItemType.Appointment, false);
			OutlookFolderInfo.AddFolderInfo("IPM.Appointment", OutlookFolderType.Calendar, OutlookItemType.Appointment, true);
			OutlookFolderInfo.AddFolderInfo("IPF.Contact", OutlookFolderType.Contacts, OutlookItemType.Contact, false);
			OutlookFolderInfo.AddFolderInfo("IPM.Contact", OutlookFolderType.Contacts, OutlookItemType.Contact, true);
			OutlookFolderInfo.AddFolderInfo("IPF.Note", OutlookFolderType.Simple, OutlookItemType.Message, false);
			OutlookFolderInfo.AddFolderInfo("IPM.Note", OutlookFolderType.Simple, OutlookItemType.Message, true);
			OutlookFolderInfo.StringToItemType["IPM.DistList"] = OutlookItemType.Contact;
			OutlookFolderInfo.StringToItemType["IPM.Contact.BCM.Account"] = OutlookItemType.Contact;
			OutlookFolderInfo.StringToItemType["IPM.Contact.BCM.Contact"] = OutlookItemType.Contact;
			OutlookFolderInfo.StringToItemType["IPM.Activity.BCM.BusinessNote"] = OutlookItemType.JournalEntry;
			OutlookFolderInfo.StringToItemType["IPM.Activity.BCM.PhoneLog"] = OutlookItemType.JournalEntry;
			OutlookFolderInfo.StringToItemType["IPM.Activity.BCM"] = OutlookItemType.JournalEntry;
			OutlookFolderInfo.StringToItemType["IPM.Task.BCM.Opportunity"] = OutlookItemType.Task;
			OutlookFolderInfo.StringToItemType["IPM.Task.BCM.Project"] = OutlookItemType.Task;
			OutlookFolderInfo.StringToItemType["IPM.Task.BCM.ProjectTask"] = OutlookItemType.Task;
			OutlookFolderInfo.StringToItemType["IPM.Task.BCM.Campaign"] = OutlookItemType.Task;
		}

		/// <summary>
		/// Both kinds of class name go into the two string lookups. Item classes also fill
		/// ItemTypeToItem, and folder classes fill FolderTypeToFolder and ItemTypeToFolder. For
		/// example, (IPF.Task, Tasks, Task, false) makes GetFolderClass(OutlookItemType.Task)
		/// return IPF.Task, and the later IPM.Task call makes GetItemClass return IPM.Task.
		/// </summary>
		private static void AddFolderInfo(string lpName, OutlookFolderType folderType, OutlookItemType itemType, [MarshalAs(UnmanagedType.U1)] bool isItem)
		{
			if (isItem)
			{
				OutlookFolderInfo.ItemTypeToItem[itemType] = lpName;
			}
			else
			{
				OutlookFolderInfo.FolderTypeToFolder[folderType] = lpName;
				OutlookFolderInfo.ItemTypeToFolder[itemType] = lpName;
			}
			OutlookFolderInfo.StringToFolderType[lpName] = folderType;
			OutlookFolderInfo.StringToItemType[lpName] = itemType;
		}

		/// <summary>
		/// String lookups ignore case, so ipm.note finds IPM.Note. On a miss, TryGetValue
		/// overwrites the ref argument with the default value, so the caller's previous value is
		/// lost.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public static bool GetFolderType(string className, ref OutlookFolderType folderType)
		{
			return OutlookFolderInfo.StringToFolderType.TryGetValue(className, out folderType);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static bool GetItemType(string className, ref OutlookItemType itemType)
		{
			return OutlookFolderInfo.StringToItemType.TryGetValue(className, out itemType);
		}

		/// <summary>
		/// Maps an item kind to the folder class that holds it; for example, Message gives
		/// IPF.Note, and a miss sets className to null.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public static bool GetFolderClass(OutlookItemType itemType, ref string className)
		{
			return OutlookFolderInfo.ItemTypeToFolder.TryGetValue(itemType, out className);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static bool GetFolderClass(OutlookFolderType folderType, ref string className)
		{
			return OutlookFolderInfo.FolderTypeToFolder.TryGetValue(folderType, out className);
		}

		/// <summary>
		/// For example, Contact gives IPM.Contact; IPM.DistList maps only from class name to kind,
		/// never back.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public static bool GetItemClass(OutlookItemType itemType, ref string className)
		{
			return OutlookFolderInfo.ItemTypeToItem.TryGetValue(itemType, out className);
		}

		private bool _HasChildren;

		private uint _ParentFolder;

		internal uint _Store;

		internal object _subfoldersLock;

		internal object _subgroupsLock;

		internal IOutlookFolderCollection _Subfolders;

		internal IOutlookAddressCollection _Subgroups;

		internal bool _SystemFolder;

		/// <summary>
		/// Keys compare ordinally and ignore case.
		/// </summary>
		private static Dictionary<string, OutlookFolderType> StringToFolderType = new Dictionary<string, OutlookFolderType>(StringComparer.OrdinalIgnoreCase);

		private static Dictionary<string, OutlookItemType> StringToItemType = new Dictionary<string, OutlookItemType>(StringComparer.OrdinalIgnoreCase);

		private static Dictionary<OutlookFolderType, string> FolderTypeToFolder = new Dictionary<OutlookFolderType, string>();

		private static Dictionary<OutlookItemType, string> ItemTypeToItem = new Dictionary<OutlookItemType, string>();

		private static Dictionary<OutlookItemType, string> ItemTypeToFolder = new Dictionary<OutlookItemType, string>();
	}
}
