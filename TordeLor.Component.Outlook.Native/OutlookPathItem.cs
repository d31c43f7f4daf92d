/*
 * Represents one segment of a folder path that has a raw name and a display name, and gives each
 * name a 64-bit hash chained through the parent segments. Each hash is computed on first read and
 * cached, with zero meaning not yet computed. The setters of the inputs reset the matching cache.
 * A segment's hash is the CRC of its lower-cased name, seeded with its own unique id plus its
 * parent's hash. Equal names under different parents or ids therefore hash differently, while case
 * is ignored.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using TordeLor.Common;

namespace TordeLor.Component.Outlook.Native
{
	public class OutlookPathItem : IOutlookPathItem
	{
		private OutlookFolderType m_nFolderType;

		private OutlookItemType m_nItemType;

		private string _PathName;

		private string _DisplayName;

		private IOutlookPathItem _Parent;

		private ushort _UniqueId;

		private ulong _PathHash;

		private ulong _DisplayPathHash;

		public virtual string PathName
		{
			get
			{
				return _PathName;
			}
			set
			{
				_PathName = value;
				// Clears the cached hash so the next PathHash read recomputes it from the new
				// name.
				_PathHash = (0uL);
			}
		}

		public virtual string DisplayName
		{
			get
			{
				return _DisplayName;
			}
			set
			{
				_DisplayName = value;
				_DisplayPathHash = (0uL);
			}
		}

		public virtual ushort UniqueId
		{
			get
			{
				return _UniqueId;
			}
			set
			{
				_UniqueId = value;
				// The id is part of the seed for both hashes, so both caches are cleared.
				_DisplayPathHash = (0uL);
				_PathHash = (0uL);
			}
		}

		public virtual OutlookFolderType FolderType
		{
			get
			{
				return m_nFolderType;
			}
			set
			{
				m_nFolderType = value;
			}
		}

		public virtual OutlookItemType ItemType
		{
			get
			{
				return m_nItemType;
			}
			set
			{
				m_nItemType = value;
			}
		}

		public virtual ulong PathHash
		{
			get
			{
                if (_PathHash == 0uL && PathName != null)
                {
                    IOutlookPathItem outlookPathItem = _Parent;
                    if (outlookPathItem != null)
                    {
                        _PathHash = outlookPathItem.PathHash;
                    }
                    // A top folder adds nothing of its own: it takes its parent's hash as it is,
                    // or stays zero with no parent. Otherwise, with a parent hash of 5 and an id
                    // of 2, the name's CRC is seeded with 7.
                    if (FolderType != OutlookFolderType.TopFolder)
                    {
                        _PathHash = Crc64.Compute(PathName.ToLower(), _UniqueId + _PathHash);
                    }
                }
				return _PathHash;
			}
		}

		public virtual ulong DisplayPathHash
		{
			get
			{
                if (_DisplayPathHash == 0uL && DisplayName != null)
                {
                    IOutlookPathItem outlookPathItem = _Parent;
                    if (outlookPathItem != null)
                    {
                        _DisplayPathHash = outlookPathItem.DisplayPathHash;
                    }
                    if (FolderType != OutlookFolderType.TopFolder)
                    {
                        _DisplayPathHash = Crc64.Compute(DisplayName.ToLower(), _UniqueId + _DisplayPathHash);
                    }
                }
				return _DisplayPathHash;
			}
		}

		public virtual IOutlookPathItem Parent
		{
			get
			{
				return _Parent;
			}
		}

		public OutlookPathItem(IOutlookPathItem parent, string pathName, string displayName, OutlookFolderType folderType, OutlookItemType itemType, ushort uniqueId)
		{
			// An empty or null path name falls back to the display name, so the path hash still
			// has a name to work on.
			string pathName2 = (!string.IsNullOrEmpty(pathName)) ? pathName : displayName;
			PathName = pathName2;
			UniqueId = uniqueId;
			DisplayName = displayName;
			FolderType = folderType;
			ItemType = itemType;
			_Parent = parent;
		}

		public OutlookPathItem()
		{
			FolderType = OutlookFolderType.Simple;
			ItemType = OutlookItemType.Unknown;
			PathName = string.Empty;
			DisplayName = string.Empty;
			_Parent = null;
		}
	}
}
