/*
 * Keeps an item's location as an ordered list of path segments, root first, with _LastItem
 * pointing at the newest segment. Name, PathName, FolderType, ItemType and both hashes read and
 * write that last segment. They therefore need at least one appended segment, and after ResetPath
 * there is none. Every append builds a new OutlookPathItem whose parent is the previous last
 * segment. This is how each segment's hashes chain back to the root.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace TordeLor.Component.Outlook.Native
{
	public class OutlookStorageImpl : OutlookObjectImpl
	{
		private OutlookCheckState m_nCheckState;

		internal uint _Id;

		internal IOutlookPathItem _LastItem;

		internal List<IOutlookPathItem> _FullPath;

		public void ClearStorageData()
		{
            // Sets Id to the largest uint value and, with the path reset, leaves the object with
            // no segments.
            _Id = uint.MaxValue;
			CheckState = OutlookCheckState.Unchecked;
			ResetPath();
			ClearObjectData();
		}

		public void CloneStorage(IOutlookStorageObject src)
		{
			_Id = src.Id;
			CheckState = src.CheckState;
			FullPath = src.FullPath;
			CloneObject(src);
		}

		public void InitializeStorage(string name)
		{
			// A null name leaves the path unchanged. Otherwise one Storages segment is appended,
			// using the name as both path and display name, with id zero.
			if (name != null)
			{
				AppendPath(name, name, OutlookFolderType.Storages, OutlookItemType.Message, 0);
			}
		}

		public virtual OutlookCheckState CheckState
		{
			get
			{
				return m_nCheckState;
			}
			set
			{
				m_nCheckState = value;
			}
		}

		public virtual OutlookFolderType FolderType
		{
			get
			{
				return _LastItem.FolderType;
			}
			set
			{
				_LastItem.FolderType = value;
			}
		}

		public virtual OutlookItemType ItemType
		{
			get
			{
				return _LastItem.ItemType;
			}
			set
			{
				_LastItem.ItemType = value;
			}
		}

		public virtual string PathName
		{
			get
			{
				return _LastItem.PathName;
			}
			set
			{
				_LastItem.PathName = value;
			}
		}

		public virtual string Name
		{
			get
			{
				return _LastItem.DisplayName;
			}
			set
			{
				_LastItem.DisplayName = value;
			}
		}

		public virtual uint Id
		{
			get
			{
				return _Id;
			}
			set
			{
				_Id = value;
			}
		}

		public virtual List<IOutlookPathItem> FullPath
		{
			get
			{
				if (_FullPath == null)
				{
					_FullPath = new List<IOutlookPathItem>();
				}
				return _FullPath;
			}
			set
			{
				// Assigning rebuilds the path rather than sharing the given list. The old path is
				// dropped, and every incoming segment is copied into a new, re-chained segment,
				// except segments whose PathName equals the separator.
				ResetPath();
				if (value != null)
				{
					using (List<IOutlookPathItem>.Enumerator enumerator = value.GetEnumerator())
					{
						if (enumerator.MoveNext())
						{
							IOutlookPathItem outlookPathItem;
							do
							{
								outlookPathItem = enumerator.Current;
								if (string.CompareOrdinal(outlookPathItem.PathName, OutlookFolderLoader.PathSeparator) != 0)
								{
									AppendPath(outlookPathItem);
								}
							}
							while (enumerator.MoveNext());
						}
					}
				}
			}
		}

		public virtual List<IOutlookPathItem> ParentPath
		{
			get
			{
				List<IOutlookPathItem> result = new List<IOutlookPathItem>();
				List<IOutlookPathItem> fullPath = FullPath;
				// Holds every segment but the last, so a path of zero or one segment gives an
				// empty list.
				if (fullPath != null && fullPath.Count > 1)
				{
					for (int i = 0; i < fullPath.Count - 1; i++)
					{
						result.Add(fullPath[i]);
					}
				}
				return result;
			}
		}

		public virtual ulong PathHash => _LastItem.PathHash;

        public virtual ulong DisplayPathHash => _LastItem.DisplayPathHash;

		public virtual ushort UniqueId
		{
			get
			{
				List<IOutlookPathItem> fullPath = _FullPath;
				if (fullPath != null && fullPath.Count > 0)
				{
					return _FullPath[0].UniqueId;
				}
				return 0;
			}
			set
			{
                // Every segment's id is zeroed and only the root gets the new value, matching the
                // getter, which reads the id from the root alone.
                if (_FullPath != null && _FullPath.Count > 0)
				{
					using (List<IOutlookPathItem>.Enumerator enumerator = _FullPath.GetEnumerator())
					{
						if (enumerator.MoveNext())
						{
							do
							{
								enumerator.Current.UniqueId = 0;
							}
							while (enumerator.MoveNext());
						}
					}
					_FullPath[0].UniqueId = value;
				}
			}
		}

		public virtual void ResetPath()
		{
			_FullPath = null;
			_LastItem = null;
		}

		public virtual void AppendPath(List<IOutlookPathItem> path)
		{
			// Replaces the whole path instead of adding to it, because it goes through the
			// FullPath setter.
			FullPath = path;
		}

		public virtual void AppendPath(string pathName, string displayName, OutlookFolderType folderType, OutlookItemType itemType, ushort uniqueId)
		{
			OutlookPathItem outlookPathItem = new OutlookPathItem(_LastItem, pathName, displayName, folderType, itemType, uniqueId);
			FullPath.Add(outlookPathItem);
			_LastItem = outlookPathItem;
		}

		public virtual void AppendPath(IOutlookPathItem item)
		{
			AppendPath(item.PathName, item.DisplayName, item.FolderType, item.ItemType, item.UniqueId);
		}
	}
}
