/*
 * The rest of the helpers: one property read into a value type (a date or a number), the keys
 * an address list is searched by, and the index upkeep of the loader caches.
 */
using System;
using System.Collections.Generic;

namespace TordeLor.Component.Outlook.Native
{
	public partial class MAPIUtils
	{
		/// <summary>
		/// Reads a date (as a local DateTime) or a long; on failure value keeps what it held.
		/// </summary>
		public static unsafe int HrGetOneProp(IMAPIProp* prop, uint tag, ref ValueType value)
		{
			if ((tag & 0xFFFF) == 0x0040)
			{
				double date = 0;
				int hr = Module1.GetDateProp(prop, tag, ref date);
				if (hr >= 0)
				{
					value = DateTime.FromOADate(date);
				}
				return hr;
			}
			int number = 0;
			int result = Module1.GetLongProp(prop, tag, ref number);
			if (result >= 0)
			{
				value = number;
			}
			return result;
		}
	}

	public partial class OutlookAddressCollection
	{
		/// <summary>
		/// An address is found by its display name, lower-cased.
		/// </summary>
		internal static string GetNameKey(IOutlookAddress address)
		{
			string name = address == null ? null : address.DisplayName;
			return string.IsNullOrEmpty(name) ? null : name.ToLower();
		}

		/// <summary>
		/// An address is found by its e-mail address (else its original address), lower-cased.
		/// </summary>
		internal static string GetEmailKey(IOutlookAddress address)
		{
			if (address == null)
			{
				return null;
			}
			string email = string.IsNullOrEmpty(address.Email) ? address.OriginalAddress : address.Email;
			return string.IsNullOrEmpty(email) ? null : email.ToLower();
		}
	}

	public partial class OutlookLoaderStorage<T>
	{
		/// <summary>
		/// Drops every hash of one index that points at the item id.
		/// </summary>
		private void RemoveItemIndex(uint id, Dictionary<ulong, uint> index)
		{
			List<ulong> keys = new List<ulong>();
			foreach (KeyValuePair<ulong, uint> entry in index)
			{
				if (entry.Value == id)
				{
					keys.Add(entry.Key);
				}
			}
			foreach (ulong key in keys)
			{
				index.Remove(key);
			}
		}

		/// <summary>
		/// Empties and forgets the caches of every profile, as the program ends.
		/// </summary>
		public static void DestroyLoaders()
		{
			lock (_loadersLock)
			{
				foreach (OutlookLoaderStorage<T> loader in _loaders.Values)
				{
					loader.Clear();
				}
				_loaders.Clear();
			}
		}
	}
}
