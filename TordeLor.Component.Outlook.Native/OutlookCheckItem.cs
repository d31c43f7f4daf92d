/*
 * Represents a selectable entry with a validity flag on top of the shared storage state. Every
 * teardown path (OnDispose, OnFinalize, ClearData and Dispose) performs the same reset: the id
 * goes to uint.MaxValue, the check state to unchecked, path and object data are cleared, and
 * IsValid becomes false.
 */
using System;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
	public partial class OutlookCheckItem : OutlookStorageImpl, IOutlookCheckItem
	{
		private void OnDispose()
		{
			this._Id = uint.MaxValue;
			this.CheckState = OutlookCheckState.Unchecked;
			this.ResetPath();
			this.ClearObjectData();
			this.IsValid = false;
		}

		private void OnFinalize()
		{
			this._Id = uint.MaxValue;
			this.CheckState = OutlookCheckState.Unchecked;
			this.ResetPath();
			this.ClearObjectData();
			this.IsValid = false;
		}

		/// <summary>
		/// The copy constructor receives the whole item; IsValid is then set explicitly to match
		/// the source.
		/// </summary>
		public virtual IOutlookCheckItem Clone()
		{
			OutlookCheckItem outlookCheckItem = new OutlookCheckItem(this);
			outlookCheckItem.IsValid = this.IsValid;
			return outlookCheckItem;
		}

		public virtual bool IsValid
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return this._IsValid;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				this._IsValid = value;
			}
		}

		private void ClearData()
		{
			this._Id = uint.MaxValue;
			this.CheckState = OutlookCheckState.Unchecked;
			this.ResetPath();
			this.ClearObjectData();
			this.IsValid = false;
		}

		/// <summary>
		/// The managed path repeats the reset inline, while the finalizer path reaches the same
		/// reset through OnFinalize.
		/// </summary>
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				this._Id = uint.MaxValue;
				this.CheckState = OutlookCheckState.Unchecked;
				this.ResetPath();
				this.ClearObjectData();
				this.IsValid = false;
				return;
			}
			this.OnFinalize();
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		private bool _IsValid;
	}
}
