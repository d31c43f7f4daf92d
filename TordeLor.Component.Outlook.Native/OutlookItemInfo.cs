/*
 * Holds the cached listing data of one mail item: its kind, parent folder id, date value, message
 * flags and a reference to its native item object. Clone builds a new instance of the same kind
 * and copies object data, parent, date and flags. All reset paths clear object data, set the date
 * to 0.0 and the flags to None, and set the parent to uint.MaxValue.
 */
using System;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
	public partial class OutlookItemInfo : OutlookObjectImpl, IOutlookItemInfo
	{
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

		public virtual double Date
		{
			get
			{
				return this._ItemDate;
			}
			set
			{
				this._ItemDate = value;
			}
		}

		public virtual OutlookMessageFlags Flags
		{
			get
			{
				return this._Flags;
			}
			set
			{
				this._Flags = value;
			}
		}

		public virtual OutlookItemType ItemType
		{
			get
			{
				return this._ItemType;
			}
			set
			{
				this._ItemType = value;
			}
		}

		/// <summary>
		/// Clone and the reset paths in this class never assign this reference.
		/// </summary>
		public virtual object NativeItemObject
		{
			get
			{
				return this._NativeItemObject;
			}
			set
			{
				this._NativeItemObject = value;
			}
		}

		public virtual IOutlookItemInfo Clone()
		{
			// ItemType is passed through the constructor rather than a setter, and the parent is
			// copied through its field.
			OutlookItemInfo outlookItemInfo = new OutlookItemInfo(this.ItemType);
			outlookItemInfo.CloneObject(this);
			outlookItemInfo._ParentFolder = this._ParentFolder;
			outlookItemInfo.Date = this.Date;
			outlookItemInfo.Flags = this.Flags;
			return outlookItemInfo;
		}

		private void ClearData()
		{
			this.ClearObjectData();
			this.Date = 0.0;
			this.Flags = OutlookMessageFlags.None;
			this._ParentFolder = uint.MaxValue;
		}

		private void OnDispose()
		{
			this.ClearObjectData();
			this.Date = 0.0;
			this.Flags = OutlookMessageFlags.None;
			this._ParentFolder = uint.MaxValue;
		}

		private void OnFinalize()
		{
			this.ClearObjectData();
			this.Date = 0.0;
			this.Flags = OutlookMessageFlags.None;
			this._ParentFolder = uint.MaxValue;
		}

		/// <summary>
		/// Both paths apply the same reset; the finalizer path does so through OnFinalize.
		/// </summary>
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				this.ClearObjectData();
				this.Date = 0.0;
				this.Flags = OutlookMessageFlags.None;
				this._ParentFolder = uint.MaxValue;
				return;
			}
			this.OnFinalize();
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		private double _ItemDate;

		private OutlookMessageFlags _Flags;

		private OutlookItemType _ItemType;

		private object _NativeItemObject;

		/// <summary>
		/// Public field behind ParentFolder, so writing to it directly bypasses the virtual
		/// property.
		/// </summary>
		public uint _ParentFolder;

		public double _Date;
	}
}
