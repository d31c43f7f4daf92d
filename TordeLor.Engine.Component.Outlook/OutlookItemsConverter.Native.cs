using System.Collections.Generic;
using System.Linq;
using TordeLor.Component.Outlook.Native;

namespace TordeLor.Engine.Component.Outlook
{
	/// <summary>
	/// A folder selection as the native add-in's check items (IRJ*): read and written by the
	/// session's converter on this thread's Outlook logon, each item's path, check state and
	/// storage id carried across.
	/// </summary>
	public static partial class OutlookItemsConverter
	{
		public static IRJCheckItem[] CreateItemsFromString(string str, bool ignoreErrors)
		{
			IOutlookCheckItem[] items = CreateItemsFromString(OutlookExecutor.Logon, str, ignoreErrors);
			return items == null ? null : items.Select(ToCheckItem).ToArray();
		}

		public static string CreateStringFromItems(IList<IRJCheckItem> items)
		{
			return CreateStringFromItems(OutlookExecutor.Logon, ToOutlookCheckItems(items));
		}

		public static IRJCheckItem ToCheckItem(IOutlookCheckItem item)
		{
			IRJCheckItem checkItem = StaticLoaders.CreateCheckItem();
			foreach (IOutlookPathItem pathItem in item.FullPath)
			{
				checkItem.AppendPath(pathItem.PathName, pathItem.DisplayName, pathItem.FolderType, pathItem.ItemType);
				if (pathItem.FolderType == OutlookFolderType.Storages)
				{
					checkItem.UniqueId = pathItem.UniqueId;
				}
			}
			checkItem.CheckState = item.CheckState;
			return checkItem;
		}

		public static IOutlookCheckItem[] ToOutlookCheckItems(IList<IRJCheckItem> items)
		{
			if (items == null)
			{
				return null;
			}
			List<IOutlookCheckItem> result = new List<IOutlookCheckItem>();
			foreach (IRJCheckItem item in items)
			{
				OutlookCheckItem checkItem = new OutlookCheckItem();
				foreach (IRJPathItem pathItem in item.Path)
				{
					checkItem.AppendPath(pathItem.Name, pathItem.Path, pathItem.FolderType, pathItem.ItemType, pathItem.FolderType == OutlookFolderType.Storages ? item.UniqueId : (ushort)0);
				}
				checkItem.CheckState = item.CheckState;
				result.Add(checkItem);
			}
			return result.ToArray();
		}
	}
}
