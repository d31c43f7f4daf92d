/*
 * Caches the properties of one wrapped native property object by tag and records when any of them
 * is edited. Native _SPropValue entries are loaded through the pointer Init overloads, and typed
 * values through the tag-and-value Init overloads. The Set overloads load a value the same way and
 * then mark the property, this container and its ParentItem dirty. Every path goes through
 * GetProperty, which creates the dictionary and a property entry on first use, so get, set and
 * handler calls may come in any order. ReleaseNative and Dispose act on the wrapped object, while
 * Clear only drops the cache.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
	public partial class OutlookPropertyContainer : IOutlookPropertyContainer, IDisposable
	{
		/// <summary>
		/// Loads from value1 unless its type word, the low 16 bits of its first 32-bit word, is 10;
		/// only then does it try value2, which is skipped as well if its type word is also 10. A
		/// nonzero tag overrides the entry's own tag, so the value is filed under the caller's key.
		/// </summary>
		public unsafe void Init(uint tag, _SPropValue* value1, _SPropValue* value2)
		{
			uint num;
			if ((*(int*)value1 & 65535U) != 10U)
			{
				if (tag == 0U)
				{
					num = (uint)(*(int*)value1);
				}
				else
				{
					num = tag;
				}
				tag = num;
				OutlookProperty outlookProperty = (OutlookProperty)this.GetProperty(tag);
				outlookProperty.Init(value1);
				return;
			}
			uint num2 = (uint)(*(int*)value2);
			if ((num2 & 65535U) != 10U)
			{
				if (tag == 0U)
				{
					num = num2;
				}
				else
				{
					num = tag;
				}
				tag = num;
				OutlookProperty outlookProperty2 = (OutlookProperty)this.GetProperty(tag);
				outlookProperty2.Init(value2);
			}
		}

		/// <summary>
		/// Single-source form of the same rule: an entry whose type word is 10 is skipped, and a
		/// tag of 0 means the entry's own tag is used.
		/// </summary>
		public unsafe void Init(uint tag, _SPropValue* value)
		{
			uint num = (uint)(*(int*)value);
			if ((num & 65535U) != 10U)
			{
				uint num2;
				if (tag == 0U)
				{
					num2 = num;
				}
				else
				{
					num2 = tag;
				}
				tag = num2;
				OutlookProperty outlookProperty = (OutlookProperty)this.GetProperty(tag);
				outlookProperty.Init(value);
			}
		}

		/// <summary>
		/// Always files the entry under its own tag, with the same skip for type word 10.
		/// </summary>
		public unsafe void Init(_SPropValue* value)
		{
			uint num = (uint)(*(int*)value);
			if ((num & 65535U) != 10U)
			{
				uint num2 = num;
				OutlookProperty outlookProperty = (OutlookProperty)this.GetProperty(num2);
				outlookProperty.Init(value);
			}
		}

		/// <summary>
		/// Attaches the handler to the cached property, creating that property if needed, so
		/// handlers can be hooked before any value is loaded.
		/// </summary>
		public void AddAfteSet(uint tag, OutlookProperty.PropertyEventHandler handler)
		{
			OutlookProperty outlookProperty = (OutlookProperty)this.GetProperty(tag);
			outlookProperty.OnAfterSet += handler;
		}

		public void AddAfteGet(uint tag, OutlookProperty.PropertyEventHandler handler)
		{
			OutlookProperty outlookProperty = (OutlookProperty)this.GetProperty(tag);
			outlookProperty.OnAfterGet += handler;
		}

		/// <summary>
		/// ParentItem is cleared before the release, so later Set calls no longer mark that item
		/// dirty.
		/// </summary>
		public void ReleaseNative()
		{
			this.ParentItem = null;
			this._NativeObject.Release();
		}

		/// <summary>
		/// Dropping the entries also drops any handlers hooked on them, because GetProperty later
		/// creates fresh properties; ParentItem's dirty flag is left as it is.
		/// </summary>
		public void Clear()
		{
			Dictionary<uint, OutlookProperty> properties = this._Properties;
			if (properties != null)
			{
				properties.Clear();
			}
			this.IsDirty = false;
		}

		public void DoNothing()
		{
		}

		/// <summary>
		/// Only the managed path disposes the wrapped object; a call from a finalizer does nothing
		/// here.
		/// </summary>
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				this._NativeObject.Dispose();
			}
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		public virtual bool IsDirty
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return this._IsDirty;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				this._IsDirty = value;
			}
		}

		/// <summary>
		/// Stores the value, then raises the dirty flag at three levels: the property, this
		/// container and ParentItem when one is set. Init alone marks nothing dirty.
		/// </summary>
		public virtual void Set(uint tag, int value)
		{
			this.Init(tag, value).IsDirty = true;
			this.IsDirty = true;
			if (this.ParentItem != null)
			{
				this.ParentItem.IsDirty = true;
			}
		}

		public virtual void Set(uint tag, byte[] value)
		{
			this.Init(tag, value).IsDirty = true;
			this.IsDirty = true;
			if (this.ParentItem != null)
			{
				this.ParentItem.IsDirty = true;
			}
		}

		public virtual void Set(uint tag, string value)
		{
			this.Init(tag, value).IsDirty = true;
			this.IsDirty = true;
			if (this.ParentItem != null)
			{
				this.ParentItem.IsDirty = true;
			}
		}

		/// <summary>
		/// The Init overloads load a value without touching any dirty flag and return the cached
		/// property, so Set can mark it.
		/// </summary>
		public virtual IOutlookProperty Init(uint tag, IOutlookProperty value)
		{
			IOutlookProperty property = this.GetProperty(tag);
			property.Init(value);
			return property;
		}

		public virtual IOutlookProperty Init(uint tag, int value)
		{
			IOutlookProperty property = this.GetProperty(tag);
			property.Init(value);
			return property;
		}

		public virtual IOutlookProperty Init(uint tag, byte[] value)
		{
			IOutlookProperty property = this.GetProperty(tag);
			property.Init(value);
			return property;
		}

		public virtual IOutlookProperty Init(uint tag, string value)
		{
			IOutlookProperty property = this.GetProperty(tag);
			property.Init(value);
			return property;
		}

		/// <summary>
		/// The getters pass this container along to the cached property's own getter.
		/// </summary>
		public virtual byte[] GetBinary(uint tag)
		{
			return this.GetProperty(tag).GetBinary(this);
		}

		public virtual int GetLong(uint tag)
		{
			return this.GetProperty(tag).GetLong(this);
		}

		public virtual string GetString(uint tag)
		{
			return this.GetProperty(tag).GetString(this);
		}

		/// <summary>
		/// Hands the source's cached property to the target's Init under targetTag; the source
		/// entry is created empty if it was not cached yet.
		/// </summary>
		public virtual IOutlookProperty CopyTo(uint sourceTag, IOutlookPropertyContainer targetProps, uint targetTag)
		{
			IOutlookProperty source = this.GetProperty(sourceTag);
			return targetProps.Init(targetTag, source);
		}

		/// <summary>
		/// The key is the tag's upper 16 bits, so tags that differ only in the low 16 bits share
		/// one entry. For example, 0x12340003 and 0x1234001F both map to key 0x1234, and the entry
		/// keeps the full tag of whichever was requested first.
		/// </summary>
		public virtual IOutlookProperty GetProperty(uint tag)
		{
			OutlookProperty outlookProperty = null;
			if (this._Properties == null)
			{
				this._Properties = new Dictionary<uint, OutlookProperty>();
			}
			outlookProperty = null;
			uint key = tag >> 16;
			if (!this._Properties.TryGetValue(key, out outlookProperty))
			{
				outlookProperty = new OutlookProperty(tag);
				this._Properties[key] = outlookProperty;
			}
			return outlookProperty;
		}

		public virtual OutlookItemNativeObject ParentItem
		{
			get
			{
				return this._ParentItem;
			}
			set
			{
				this._ParentItem = value;
			}
		}

		private bool _IsDirty;

		private OutlookItemNativeObject _ParentItem;

		private readonly MapiPropWrapper _NativeObject;

		/// <summary>
		/// Created lazily by GetProperty; Clear accepts it still being null.
		/// </summary>
		private Dictionary<uint, OutlookProperty> _Properties;
	}
}
