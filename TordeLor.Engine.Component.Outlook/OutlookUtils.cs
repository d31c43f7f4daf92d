using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

using TordeLor.Common;
using TordeLor.Component.Outlook.Native;

namespace TordeLor.Engine.Component.Outlook
{
	/// <summary>
	/// Factories of the Outlook layer's objects for a logon, the list and byte helpers the
	/// component and the add-in share, and the marks of the selection strings.
	/// </summary>
	public static partial class OutlookUtils
	{
		#region Selection strings

		/// <summary>
		/// An address selection entry that stands for the address of the item being run.
		/// </summary>
		public const string NowName = "Now";

		/// <summary>
		/// How an address selection entry naming a contact folder or contact group starts: a
		/// folder path as OutlookItemsConverter writes it, or one from the root.
		/// </summary>
		public const string RootPath = "{";
		public const string ContactPath = "\\";

		/// <summary>
		/// The address type of a contact group (personal distribution list).
		/// </summary>
		public static readonly string ContactType = OutlookPersonalDistlist.AddressType;

		public const string ExchangeAddressType = "EX";

		/// <summary>
		/// Separates the entries of a selection's text; the escape mark lets a separator or
		/// bracket stand in a name.
		/// </summary>
		public const string EntrySeparatorPort = "\n";
		public static readonly string EscapeDataPort = Globals.SpecialSeparator.ToString();

		#endregion

		#region Factories

		public static IOutlookLogon CreateLogon()
		{
			return new OutlookLogon();
		}

		public static IOutlookItem CreateItem(IOutlookLogon logon)
		{
			return (IOutlookItem)logon.CreateObject(OutlookObjectType.Item);
		}

		public static IOutlookMessage CreateMessage(IOutlookLogon logon)
		{
			return (IOutlookMessage)logon.CreateObject(OutlookObjectType.Message);
		}

		public static IOutlookContact CreateContact(IOutlookLogon logon)
		{
			return (IOutlookContact)logon.CreateObject(OutlookObjectType.Contact);
		}

		public static IOutlookAppointment CreateAppointment(IOutlookLogon logon)
		{
			return (IOutlookAppointment)logon.CreateObject(OutlookObjectType.Appointment);
		}

		public static IOutlookTask CreateTask(IOutlookLogon logon)
		{
			return (IOutlookTask)logon.CreateObject(OutlookObjectType.Task);
		}

		public static IOutlookJournal CreateJournal(IOutlookLogon logon)
		{
			return (IOutlookJournal)logon.CreateObject(OutlookObjectType.Journal);
		}

		public static IOutlookNote CreateNote(IOutlookLogon logon)
		{
			return (IOutlookNote)logon.CreateObject(OutlookObjectType.Note);
		}

		public static IOutlookAttachment CreateAttachment(IOutlookLogon logon)
		{
			return (IOutlookAttachment)logon.CreateObject(OutlookObjectType.Attachment);
		}

		public static IOutlookAddress CreateAddress(IOutlookLogon logon)
		{
			return (IOutlookAddress)logon.CreateObject(OutlookObjectType.Address);
		}

		public static IOutlookAccountInfo CreateAccount(IOutlookLogon logon)
		{
			return (IOutlookAccountInfo)logon.CreateObject(OutlookObjectType.AccountInfo);
		}

		public static IOutlookFolderInfo CreateFolderInfo(IOutlookLogon logon)
		{
			return (IOutlookFolderInfo)logon.CreateObject(OutlookObjectType.FolderInfo);
		}

		#endregion

		#region Lists

		/// <summary>
		/// The native of a list object holding the given items; none for a null source.
		/// </summary>
		public static IList CreateListObject(IEnumerable src)
		{
			IList list = (IList)ListObject.CreateNative(null);
			if (src != null)
			{
				foreach (object item in src)
				{
					list.Add(item);
				}
			}
			return list;
		}

		/// <summary>
		/// The categories of a list object's native, which holds categories or their names.
		/// </summary>
		public static List<IOutlookCategory> CreateCategoryList(IList list)
		{
			List<IOutlookCategory> categories = new List<IOutlookCategory>();
			if (list != null)
			{
				foreach (object item in list)
				{
					IOutlookCategory category = item as IOutlookCategory;
					if (category == null && item != null)
					{
						category = (IOutlookCategory)OutlookExecutor.Logon.CreateObject(OutlookObjectType.Category);
						category.Name = item.ToString();
					}
					if (category != null)
					{
						categories.Add(category);
					}
				}
			}
			return categories;
		}

		/// <summary>
		/// Whether a folder holding items of one type is shown where items of the filter's type are
		/// wanted; the None filter takes every folder.
		/// </summary>
		public static bool ValidFolderType(OutlookItemType folderType, OutlookItemType filterType)
		{
			return filterType == OutlookItemType.None || folderType == filterType;
		}

		/// <summary>
		/// The path as the user sees it: the display names from the store down, each after a
		/// backslash.
		/// </summary>
		public static string VisiblePath(List<IOutlookPathItem> path)
		{
			StringBuilder text = new StringBuilder();
			if (path != null)
			{
				foreach (IOutlookPathItem item in path)
				{
					text.Append('\\').Append(item.DisplayName);
				}
			}
			return text.ToString();
		}

		#endregion

		#region Bytes

		public static byte[] ArrayCopy(byte[] source)
		{
			return source == null ? null : (byte[])source.Clone();
		}

		/// <summary>
		/// Splits entry ids the add-in packs into one array: each is its length (4 bytes, little
		/// endian) followed by its bytes.
		/// </summary>
		public static List<byte[]> BytesToList(byte[] data)
		{
			List<byte[]> list = new List<byte[]>();
			if (data != null)
			{
				for (int offset = 0; offset + 4 <= data.Length; )
				{
					int length = BitConverter.ToInt32(data, offset);
					offset += 4;
					byte[] item = new byte[length];
					Array.Copy(data, offset, item, 0, length);
					list.Add(item);
					offset += length;
				}
			}
			return list;
		}

		/// <summary>
		/// The guids of an array that holds them one after another, 16 bytes each.
		/// </summary>
		public static List<Guid> BytesToGuids(byte[] data)
		{
			List<Guid> guids = new List<Guid>();
			if (data != null)
			{
				byte[] guid = new byte[16];
				for (int offset = 0; offset + 16 <= data.Length; offset += 16)
				{
					Array.Copy(data, offset, guid, 0, 16);
					guids.Add(new Guid(guid));
				}
			}
			return guids;
		}

		/// <summary>
		/// Two hex digits a byte, upper case (an entry id as text).
		/// </summary>
		public static string ConvertBytesToHexString(byte[] bytes)
		{
			if (bytes == null)
			{
				return null;
			}
			StringBuilder text = new StringBuilder(bytes.Length * 2);
			foreach (byte b in bytes)
			{
				text.Append(b.ToString("X2", CultureInfo.InvariantCulture));
			}
			return text.ToString();
		}

		public static byte[] ConvertHexStringToBytes(string hex)
		{
			if (hex == null)
			{
				return null;
			}
			if (hex.Length % 2 != 0)
			{
				throw new FormatException("Hex string has an odd length: " + hex);
			}
			byte[] bytes = new byte[hex.Length / 2];
			for (int i = 0; i < bytes.Length; i++)
			{
				bytes[i] = byte.Parse(hex.Substring(i * 2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
			}
			return bytes;
		}

		#endregion
	}

	/// <summary>
	/// Turns a native list the add-in hands out into a list object's native.
	/// </summary>
	public static class NativeListHelper
	{
		public static IList ToList(IEnumerable items)
		{
			return OutlookUtils.CreateListObject(items);
		}
	}
}
