/*
 * Constructors of the folder, item-info and check-item descriptions. A folder starts with one
 * path element carrying its name (the loader later puts its parent's path in front), no ids
 * (uint.MaxValue) and its own locks for the subfolder and subgroup lists.
 */
namespace TordeLor.Component.Outlook.Native
{
	public partial class OutlookFolderInfo
	{
		public OutlookFolderInfo(string name)
		{
			this._Id = uint.MaxValue;
			this._ParentFolder = uint.MaxValue;
			this._Store = uint.MaxValue;
			this._subfoldersLock = new object();
			this._subgroupsLock = new object();
			this.AppendPath(name, name, OutlookFolderType.Unknown, OutlookItemType.Unknown, 0);
		}
	}

	public partial class OutlookItemInfo
	{
		public OutlookItemInfo(OutlookItemType itemType)
		{
			this._ItemType = itemType;
			this._ParentFolder = uint.MaxValue;
		}
	}

	public partial class OutlookCheckItem
	{
		public OutlookCheckItem()
		{
			this._Id = uint.MaxValue;
		}

		/// <summary>
		/// Copies the id, check state, path and object data of src.
		/// </summary>
		public OutlookCheckItem(IOutlookCheckItem src)
		{
			this.CloneStorage(src);
		}
	}
}
