using System.Collections.Generic;

using TordeLor.Component.Outlook.Native;

namespace TordeLor.Engine.Component.Outlook
{
	/// <summary>
	/// The folders a folder selection stands for, in its order and each once: a SimpleCheck folder
	/// alone, a CompleteCheck one with all its subfolders, an OnlyChildren one only its
	/// subfolders; a store (or all stores) gives its root folders the same way.
	/// </summary>
	public class ItemsConverter
	{
		readonly IOutlookLogon logon;
		readonly IOutlookCheckItem[] items;

		public ItemsConverter(IOutlookLogon logon, IOutlookCheckItem[] items)
		{
			this.logon = logon;
			this.items = items;
		}

		public IList<IOutlookFolderInfo> GetFolderInfoList()
		{
			List<IOutlookFolderInfo> folders = new List<IOutlookFolderInfo>();
			if (items == null)
			{
				return folders;
			}
			IOutlookFolderLoader loader = logon.FolderLoader;
			foreach (IOutlookCheckItem item in items)
			{
				bool self = item.CheckState == OutlookCheckState.SimpleCheck || item.CheckState == OutlookCheckState.CompleteCheck;
				bool children = item.CheckState == OutlookCheckState.CompleteCheck || item.CheckState == OutlookCheckState.OnlyChildren;
				if (!self && !children)
				{
					continue;
				}
				if (item.FolderType == OutlookFolderType.All)
				{
					foreach (IOutlookStorageInfo storage in loader.GetAllStorages(false))
					{
						AddFolders(loader, loader.GetRootFolders(storage), folders, children);
					}
				}
				else if (item.FolderType == OutlookFolderType.Storages)
				{
					IOutlookStorageInfo storage = loader.GetStorageFromCheck(item);
					if (storage != null)
					{
						AddFolders(loader, loader.GetRootFolders(storage), folders, children);
					}
				}
				else
				{
					IOutlookFolderInfo folder = loader.GetFolderFromCheck(item);
					if (folder != null)
					{
						if (self)
						{
							Add(folders, folder);
						}
						if (children)
						{
							AddFolders(loader, loader.GetSubFolders(folder), folders, true);
						}
					}
				}
			}
			return folders;
		}

		static void AddFolders(IOutlookFolderLoader loader, IOutlookFolderCollection collection, List<IOutlookFolderInfo> folders, bool recursive)
		{
			foreach (IOutlookFolderInfo folder in collection)
			{
				Add(folders, folder);
				if (recursive)
				{
					AddFolders(loader, loader.GetSubFolders(folder), folders, true);
				}
			}
		}

		static void Add(List<IOutlookFolderInfo> folders, IOutlookFolderInfo folder)
		{
			if (!folders.Exists(f => f.EntryHash == folder.EntryHash))
			{
				folders.Add(folder);
			}
		}
	}
}
