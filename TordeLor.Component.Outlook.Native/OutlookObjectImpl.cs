/*
 * Base of every Outlook object (folders, stores, items, addresses, attachments): the state flags,
 * the entry ids with their CRC-64 hashes computed on first read, and the property container that
 * caches MAPI properties by tag. ClearObjectData resets all of it; CloneObject copies it.
 */
using System;
using System.Runtime.InteropServices;
using TordeLor.Common;

namespace TordeLor.Component.Outlook.Native
{
	public partial class OutlookObjectImpl
	{
		internal bool _IsDirty;
		internal bool _IsDeleted;
		internal bool _IsDeletedPermanently;
		internal byte[] _EntryId;
		internal ulong _EntryHash;
		internal byte[] _LongEntryId;
		internal ulong _LongEntryHash;
		internal ValueType _LastModificationTime;
		internal uint _Size;
		internal OutlookPropertyContainer _Properties;

		public virtual bool IsDirty
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get { return _IsDirty; }
			[param: MarshalAs(UnmanagedType.U1)]
			set { _IsDirty = value; }
		}

		public virtual bool IsDeleted
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get { return _IsDeleted; }
			[param: MarshalAs(UnmanagedType.U1)]
			set { _IsDeleted = value; }
		}

		public virtual bool IsDeletedPermanently
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get { return _IsDeletedPermanently; }
			[param: MarshalAs(UnmanagedType.U1)]
			set { _IsDeletedPermanently = value; }
		}

		public virtual bool IsNativeEmpty
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get { return true; }
		}

		public virtual ValueType LastModificationTime
		{
			get { return _LastModificationTime; }
		}

		public virtual uint Size
		{
			get { return _Size; }
		}

		/// <summary>
		/// Setting the id drops the cached hash, so EntryHash recomputes it on the next read.
		/// </summary>
		public virtual byte[] EntryId
		{
			get { return _EntryId; }
			set
			{
				_EntryId = value;
				_EntryHash = 0UL;
			}
		}

		public virtual ulong EntryHash
		{
			get
			{
				if (_EntryHash == 0UL)
				{
					byte[] entryId = EntryId;
					if (entryId != null)
					{
						_EntryHash = Crc64.Compute(entryId);
					}
				}
				return _EntryHash;
			}
		}

		public virtual byte[] LongEntryId
		{
			get { return _LongEntryId; }
			set
			{
				_LongEntryId = value;
				_LongEntryHash = 0UL;
			}
		}

		public virtual ulong LongEntryHash
		{
			get
			{
				if (_LongEntryHash == 0UL && _LongEntryId != null)
				{
					_LongEntryHash = Crc64.Compute(_LongEntryId);
				}
				return _LongEntryHash;
			}
		}

		/// <summary>
		/// Built on first use; items hand themselves to it so that unloaded properties are read
		/// from their native object.
		/// </summary>
		public virtual IOutlookPropertyContainer Properties
		{
			get
			{
				if (_Properties == null)
				{
					_Properties = new OutlookPropertyContainer();
					_Properties.ParentItem = this as OutlookItemNativeObject;
				}
				return _Properties;
			}
		}

		public virtual void ClearObjectData()
		{
			_IsDirty = false;
			_IsDeleted = false;
			_IsDeletedPermanently = false;
			_EntryId = null;
			_EntryHash = 0UL;
			_LongEntryId = null;
			_LongEntryHash = 0UL;
			_LastModificationTime = null;
			_Size = 0;
		}

		public virtual void CloneObject(IOutlookObject obj)
		{
			EntryId = Utils.CloneEntryID(obj.EntryId);
			LongEntryId = Utils.CloneEntryID(obj.LongEntryId);
			_IsDirty = obj.IsDirty;
			_IsDeleted = obj.IsDeleted;
			_IsDeletedPermanently = obj.IsDeletedPermanently;
			_LastModificationTime = obj.LastModificationTime;
			_Size = obj.Size;
		}
	}
}
