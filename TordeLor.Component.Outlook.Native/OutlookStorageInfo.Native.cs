/*
 * The rest of OutlookStorageInfo: its copy, which carries the flags, keys and the table of
 * special folder ids.
 */
using System.Collections.Generic;

namespace TordeLor.Component.Outlook.Native
{
	public partial class OutlookStorageInfo
	{
		public virtual IOutlookStorageInfo Clone()
		{
			OutlookStorageInfo storage = new OutlookStorageInfo();
			storage.CloneStorage(this);
			storage._IsLoaded = this._IsLoaded;
			storage._IsOnlineMode = this._IsOnlineMode;
			storage._IsDefault = this._IsDefault;
			storage._SupportMask = this._SupportMask;
			storage.ServiceEntryId = Utils.CloneEntryID(this._ServiceEntryId);
			storage.RecordKey = Utils.CloneEntryID(this._RecordKey);
			storage._SpecialFolders = new Dictionary<OutlookFolderType, uint>(this._SpecialFolders);
			return storage;
		}
	}
}
