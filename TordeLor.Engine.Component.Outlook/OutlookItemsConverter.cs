/*
 * Converts Outlook folder selections (check items) to a newline-separated text form and back.
 * Writing emits, for each checked item, a "{" mark, then the path entries joined by backslashes.
 * Each entry is an escaped display name with an optional "|type}" or "|hex id}" suffix, and a
 * complete check adds a trailing "*". Reading splits the text into lines; SplitPath cuts each line
 * into segments on unescaped backslashes, and ParsePathItem cuts each segment into name, type and
 * mask. CreateCheckItem then rebuilds the path, resolving storages and folders through the logon's
 * folder loader, and EnirchStorage supplies the default storage when a path would otherwise start
 * without one.
 */
using System;
using System.Collections.Generic;
using System.Text;
using TordeLor.Common;
using TordeLor.Component.Outlook.Native;
using TordeLor.Engine.Component.Outlook.Properties;

namespace TordeLor.Engine.Component.Outlook
{
	public static partial class OutlookItemsConverter
	{
		/// <summary>
		/// States of ParsePathItem's scanner: which of the name, type or mask buffers receives the
		/// next literal character.
		/// </summary>
		private enum PathMode
		{
			Name,
			Type,
			Mask
		}

		/// <summary>
		/// Characters with meaning inside a path segment; AppendEscaped prefixes each with
		/// Globals.SpecialSeparator so display names containing them survive SplitPath and
		/// ParsePathItem.
		/// </summary>
		private static readonly string[] SpecialStrings = new string[4]
		{
			"|",
			"\\",
			"{",
			"}"
		};

		/// <summary>
		/// Null or empty input gives null. Lines are split on '\n' only, so a preceding '\r' stays
		/// part of the line.
		/// </summary>
		public static IOutlookCheckItem[] CreateItemsFromString(IOutlookLogon logon, string str, bool ignoreErrors)
		{
			if (!string.IsNullOrEmpty(str))
			{
				return CreateItemsFromStrings(logon, str.Split('\n'), ignoreErrors);
			}
			return null;
		}

		/// <summary>
		/// Returns null for a null or empty array, or when an OutlookStorageException occurs and
		/// ignoreErrors is true; items parsed before the failure are then discarded too. Other
		/// exceptions propagate.
		/// </summary>
		public static IOutlookCheckItem[] CreateItemsFromStrings(IOutlookLogon logon, string[] items, bool ignoreErrors)
		{
			try
			{
				if (items != null && items.Length > 0)
				{
					List<IOutlookCheckItem> list = new List<IOutlookCheckItem>();
					for (int i = 0; i < items.Length; i++)
					{
						if (string.IsNullOrEmpty(items[i]))
						{
							continue;
						}
						// A lone backslash selects the whole default storage: CompleteCheck with
						// the path filled by EnirchStorage, which throws if no storage is found.
						if (items[i] == "\\")
						{
							OutlookCheckItem item = new OutlookCheckItem();
							item.CheckState = OutlookCheckState.CompleteCheck;
							OutlookCheckItem item2 = item;
							EnirchStorage(logon, null, item2);
							AddItem(list, item2, items[i]);
							continue;
						}
						// A selection written with its storage first starts with the mark "{".
						bool flag = items[i].StartsWith("{");
						// Leading and trailing backslashes are trimmed, so a marked line with or
						// without them around the path parses the same.
						string text = (flag ? items[i].Substring(1) : items[i]).Trim('\\');
						// A bare "*" is a complete check: with the "{" mark it gets one path entry
						// of folder type All with no names, otherwise the default storage's path.
						if (text == "*")
						{
							OutlookCheckItem item3 = new OutlookCheckItem();
							item3.CheckState = OutlookCheckState.CompleteCheck;
							OutlookCheckItem outlookCheckItem = item3;
							if (flag)
							{
								outlookCheckItem.AppendPath(null, null, OutlookFolderType.All, OutlookItemType.Message, 0);
							}
							else
							{
								EnirchStorage(logon, null, outlookCheckItem);
							}
							AddItem(list, outlookCheckItem, items[i]);
							continue;
						}
						string[] array = SplitPath(text);
						if (flag)
						{
							if (array.Length > 0)
							{
								// The first segment names a storage, e.g. "Name|0001}", which
								// CreateCheckItem resolves because flag is true.
								if (array[0] != "*")
								{
									IOutlookCheckItem item4 = CreateCheckItem(logon, array, flag: true, null);
									AddItem(list, item4, items[i]);
								}
								else if (logon != null)
								{
									// A "*" storage segment expands to one item per storage from
									// GetAllStorages(false). array[0] is overwritten with that
									// storage's PathName plus '*', and the storage is passed in,
									// so CreateCheckItem appends its path instead of looking it up
									// by name. Without a logon, nothing is added for this line.
									List<IOutlookStorageInfo> allStorages = logon.FolderLoader.GetAllStorages(false);
									foreach (IOutlookStorageInfo item5 in allStorages)
									{
										array[0] = item5.PathName + '*';
										IOutlookCheckItem item6 = CreateCheckItem(logon, array, flag: true, item5);
										AddItem(list, item6, items[i]);
									}
								}
							}
						}
						else
						{
							// Without the mark, every segment is a folder below the default
							// storage that EnirchStorage adds.
							IOutlookCheckItem item7 = CreateCheckItem(logon, array, flag: false, null);
							AddItem(list, item7, items[i]);
						}
					}
					return list.ToArray();
				}
			}
			catch (OutlookStorageException ex)
			{
				if (!ignoreErrors)
				{
					// Wraps the storage error in the engine's ErrorObject.Exception.
					throw new ErrorObject.Exception(ex);
				}
			}
			return null;
		}

		/// <summary>
		/// Joins with '\n', the separator CreateItemsFromString splits on; a null array gives null.
		/// </summary>
		public static string CreateStringFromItems(IOutlookLogon logon, IOutlookCheckItem[] items)
		{
			string[] stringsFromItems = CreateStringsFromItems(logon, items);
			if (stringsFromItems == null)
			{
				return null;
			}
			return string.Join("\n", stringsFromItems);
		}

		/// <summary>
		/// Only SimpleCheck and CompleteCheck items are written and others are skipped, so the
		/// result can be shorter than items. A null array gives null.
		/// </summary>
		public static string[] CreateStringsFromItems(IOutlookLogon logon, IOutlookCheckItem[] items)
		{
			if (items != null)
			{
				List<string> list = new List<string>();
				StringBuilder stringBuilder = new StringBuilder();
				for (int i = 0; i < items.Length; i++)
				{
					IOutlookCheckItem outlookCheckItem = items[i];
					if (outlookCheckItem.CheckState != OutlookCheckState.SimpleCheck && outlookCheckItem.CheckState != OutlookCheckState.CompleteCheck)
					{
						continue;
					}
					// Every line starts with the "{" mark, so reading treats its first segment as
					// the storage.
					stringBuilder.Append("{");
					for (int j = 0; j < outlookCheckItem.FullPath.Count; j++)
					{
						IOutlookPathItem outlookPathItem = outlookCheckItem.FullPath[j];
						if (j > 0)
						{
							stringBuilder.Append('\\');
						}
						bool flag = true;
						// For the second entry, when the item's folder type is one of the listed
						// kinds and the folder is a system folder, the display name is left out
						// and only the suffix is written, e.g. "|Inbox}". On reading,
						// ParsePathItem then yields an empty name and CreateCheckItem resolves the
						// folder by type. This branch calls logon.FolderLoader, so logon must be
						// non-null here.
						if (j == 1)
						{
							switch (outlookCheckItem.FolderType)
							{
							case OutlookFolderType.PublicFolders:
							case OutlookFolderType.Inbox:
							case OutlookFolderType.Notes:
							case OutlookFolderType.Journal:
							case OutlookFolderType.Tasks:
							case OutlookFolderType.Outbox:
							case OutlookFolderType.Contacts:
							case OutlookFolderType.Calendar:
							case OutlookFolderType.All:
							case OutlookFolderType.Sent:
							case OutlookFolderType.Deleted:
							case OutlookFolderType.Drafts:
							case OutlookFolderType.RSS:
							case OutlookFolderType.Conflict:
							case OutlookFolderType.SyncIssues:
							case OutlookFolderType.LocalFailures:
							case OutlookFolderType.ServerFailures:
							case OutlookFolderType.Junk:
								{
									IOutlookFolderInfo folderFromCheck = logon.FolderLoader.GetFolderFromCheck(outlookCheckItem);
									if (folderFromCheck != null && folderFromCheck.IsSystemFolder)
									{
										flag = false;
									}
									break;
								}
							}
						}
						if (flag)
						{
							AppendEscaped(stringBuilder, outlookPathItem.DisplayName);
						}
						// Suffixes: a storage entry gets its unique id as at least four uppercase
						// hex digits (1 becomes "|0001}"), and none when the id is 0. Other
						// non-root entries after the first get "|FolderType}". Root entries after
						// the first get "|ItemType}" unless the type is Message.
						if (outlookPathItem.FolderType == OutlookFolderType.Storages)
						{
							if (outlookPathItem.UniqueId != 0)
							{
								string text = $"{outlookPathItem.UniqueId:X04}";
								stringBuilder.Append("|" + text + "}");
							}
						}
						else if (outlookPathItem.FolderType != OutlookFolderType.Root)
						{
							if (j > 0)
							{
								stringBuilder.Append("|" + outlookPathItem.FolderType.ToString() + "}");
							}
						}
						else if (outlookPathItem.ItemType != OutlookItemType.Message && j > 0)
						{
							stringBuilder.Append("|" + outlookPathItem.ItemType.ToString() + "}");
						}
					}
					// The trailing '*' lands in the last segment's mask, which CreateCheckItem
					// turns back into CompleteCheck.
					if (outlookCheckItem.CheckState == OutlookCheckState.CompleteCheck)
					{
						stringBuilder.Append('*');
					}
					list.Add(stringBuilder.ToString());
					// Resets the shared builder for the next item.
					stringBuilder.Length = 0;
				}
				return list.ToArray();
			}
			return null;
		}

		public static string CreateStringFromItem(IOutlookLogon logon, IOutlookCheckItem item)
		{
			if (item == null)
			{
				return null;
			}
			return CreateStringFromItems(logon, new IOutlookCheckItem[1] { item });
		}

		/// <summary>
		/// Needs a connected logon; all lines are parsed, but only the first resulting item is
		/// returned.
		/// </summary>
		public static IOutlookCheckItem CreateItemFromString(IOutlookLogon logon, string str, bool ignoreErrors)
		{
			if (logon != null && logon.IsConnected && !string.IsNullOrEmpty(str))
			{
				IOutlookCheckItem[] array = CreateItemsFromString(logon, str, ignoreErrors);
				if (array != null && array.Length > 0)
				{
					return array[0];
				}
			}
			return null;
		}

		/// <summary>
		/// Only an empty path is changed: it is seeded with the full path of the given storage, or
		/// else the logon's CurrentStorage, and OutlookStorageException is thrown when neither
		/// exists. Returns the storage it used, or the passed one unchanged when the path already
		/// had entries, so callers keep it for later segments.
		/// </summary>
		private static IOutlookStorageInfo EnirchStorage(IOutlookLogon logon, IOutlookStorageInfo storage, OutlookCheckItem item)
		{
			if (item.FullPath.Count == 0)
			{
				if (storage == null && logon != null)
				{
					storage = logon.FolderLoader.CurrentStorage;
				}
				if (storage == null)
				{
					throw new OutlookStorageException(null, Resources.StrFailedGetDefaultStorage);
				}
				item.AppendPath(storage.FullPath);
			}
			return storage;
		}

		/// <summary>
		/// Builds one item from a path's segments; flag means the first segment names a storage,
		/// and a given currentStorage replaces that storage's lookup. The item starts as
		/// SimpleCheck and becomes CompleteCheck when the last segment's mask is "*".
		/// </summary>
		private static IOutlookCheckItem CreateCheckItem(IOutlookLogon logon, string[] stringItems, bool flag, IOutlookStorageInfo currentStorage)
		{
			string text = string.Empty;
			OutlookFolderType outlookFolderType = OutlookFolderType.Unknown;
			OutlookCheckItem outlookCheckItem = new OutlookCheckItem();
			outlookCheckItem.CheckState = OutlookCheckState.SimpleCheck;
			OutlookCheckItem outlookCheckItem2 = outlookCheckItem;
			for (int i = 0; i < stringItems.Length; i++)
			{
				ParsePathItem(stringItems[i], out var name, out var type, out var mask);
				// Only the last segment's mask survives the loop, and segments with neither name
				// nor type clear it.
				text = mask;
				string text2 = name;
				OutlookItemType outlookItemType = OutlookItemType.Message;
				if (string.IsNullOrEmpty(name))
				{
					if (string.IsNullOrEmpty(type))
					{
						// A segment that is only "*" marks the item Unchecked; any other mask
						// becomes a Root entry named by the mask on the current storage.
						if (mask == "*")
						{
							outlookCheckItem2.CheckState = OutlookCheckState.Unchecked;
						}
						else
						{
							currentStorage = EnirchStorage(logon, currentStorage, outlookCheckItem2);
							outlookCheckItem2.AppendPath(mask, mask, OutlookFolderType.Root, OutlookItemType.Message, currentStorage.UniqueId);
						}
						text = string.Empty;
						continue;
					}
					// A leading "|STORAGE}" segment, matched case-insensitively, stands for the
					// default storage.
					if (flag && i == 0 && string.Compare(type, "STORAGE", ignoreCase: true) == 0)
					{
						currentStorage = EnirchStorage(logon, currentStorage, outlookCheckItem2);
						continue;
					}
					// A known folder type without a name, e.g. "|Inbox}", becomes an entry named
					// "{Inbox}" with display name "Inbox" and the item type from GetItemType. An
					// unknown type gives a Root Message entry with empty names.
					if (Utilities.TryParseEnum<OutlookFolderType>(type, out outlookFolderType))
					{
						outlookItemType = GetItemType(outlookFolderType);
						text2 = type;
						name = "{" + type + "}";
					}
					else
					{
						outlookFolderType = OutlookFolderType.Root;
						outlookItemType = OutlookItemType.Message;
					}
					// PublicFolders replaces the whole item built so far with the loader's item
					// for the public folders root; the exception is thrown when the loader returns
					// null.
					if (outlookFolderType == OutlookFolderType.PublicFolders)
					{
						if (logon != null)
						{
							IOutlookFolderInfo publicFolders = logon.FolderLoader.PublicFolders;
							if (publicFolders != null)
							{
								outlookCheckItem2 = (OutlookCheckItem)logon.FolderLoader.CreateCheckItemFromFolder(publicFolders);
							}
						}
						if (outlookCheckItem2 == null)
						{
							throw new OutlookStorageException(null, Resources.StrFailedGetPublicFolders);
						}
						continue;
					}
					currentStorage = EnirchStorage(logon, currentStorage, outlookCheckItem2);
					outlookCheckItem2.AppendPath(name, text2, outlookFolderType, outlookItemType, 0);
					continue;
				}
				ushort uniqueId = 0;
				outlookItemType = OutlookItemType.Message;
				// For the first segment of a marked path, which is a storage, the type is read as
				// a hex unique id: "0001" gives 1, and a failed parse leaves 0. The lookup by name
				// and id falls back to name only when the id finds nothing. Exactly one match
				// supplies its full path, and more than one throws a collision. If nothing is
				// found, a Storages entry with the written name and id is appended, so AddItem
				// does not reject the path.
				if (i == 0 && flag)
				{
					outlookFolderType = OutlookFolderType.Storages;
					if (currentStorage == null)
					{
						if (!string.IsNullOrEmpty(type))
						{
							ushort.TryParse(type, System.Globalization.NumberStyles.HexNumber, null, out uniqueId);
						}
						if (logon != null)
						{
							List<IOutlookStorageInfo> storagesByName = logon.FolderLoader.GetStoragesByName(text2, uniqueId);
							if (storagesByName.Count == 0 && uniqueId != 0)
							{
								storagesByName = logon.FolderLoader.GetStoragesByName(text2, 0);
							}
							if (storagesByName.Count == 1)
							{
								outlookCheckItem2.AppendPath(storagesByName[0].FullPath);
							}
							else if (storagesByName.Count > 1)
							{
								throw new OutlookStorageException(storagesByName[0], Resources.StrFailedStorageCollision);
							}
						}
						if (outlookCheckItem2.FullPath.Count == 0)
						{
							outlookCheckItem2.AppendPath(name, text2, outlookFolderType, outlookItemType, uniqueId);
						}
					}
					else
					{
						// A storage from the caller's "*" expansion is used as is.
						outlookCheckItem2.AppendPath(currentStorage.FullPath);
					}
					continue;
				}
				// For any later named segment, the type is tried first as a folder type and then
				// as an item type, with the other taken from GetItemType or GetFolderType;
				// otherwise the entry is Root and Message.
				outlookFolderType = OutlookFolderType.Root;
				if (!string.IsNullOrEmpty(type))
				{
					if (Utilities.TryParseEnum<OutlookFolderType>(type, out outlookFolderType))
					{
						outlookItemType = GetItemType(outlookFolderType);
					}
					else if (Utilities.TryParseEnum<OutlookItemType>(type, out outlookItemType))
					{
						outlookFolderType = GetFolderType(outlookItemType);
					}
					else
					{
						outlookFolderType = OutlookFolderType.Root;
						outlookItemType = OutlookItemType.Message;
					}
				}
				// Ensures the default storage precedes a path written without the storage mark.
				currentStorage = EnirchStorage(logon, currentStorage, outlookCheckItem2);
				outlookCheckItem2.AppendPath(name, text2, outlookFolderType, outlookItemType, uniqueId);
			}
			if (text == "*")
			{
				outlookCheckItem2.CheckState = OutlookCheckState.CompleteCheck;
			}
			return outlookCheckItem2;
		}

		/// <summary>
		/// Maps an item type to the folder holding it; Message and any unlisted type give Root.
		/// Post maps to Tasks, matching GetItemType.
		/// </summary>
		private static OutlookFolderType GetFolderType(OutlookItemType it)
		{
			switch (it)
			{
			case OutlookItemType.Contact:
				return OutlookFolderType.Contacts;
			case OutlookItemType.JournalEntry:
				return OutlookFolderType.Journal;
			case OutlookItemType.Note:
				return OutlookFolderType.Notes;
			case OutlookItemType.Post:
				return OutlookFolderType.Tasks;
			case OutlookItemType.Appointment:
				return OutlookFolderType.Calendar;
			default:
				return OutlookFolderType.Root;
			}
		}

		/// <summary>
		/// Inverse of GetFolderType, with Distlist also mapped to Appointment; Calendar round-trips
		/// through GetFolderType, but Distlist comes back as Calendar.
		/// </summary>
		private static OutlookItemType GetItemType(OutlookFolderType ft)
		{
			switch (ft)
			{
			case OutlookFolderType.Contacts:
				return OutlookItemType.Contact;
			case OutlookFolderType.Journal:
				return OutlookItemType.JournalEntry;
			case OutlookFolderType.Notes:
				return OutlookItemType.Note;
			case OutlookFolderType.Tasks:
				return OutlookItemType.Post;
			case OutlookFolderType.Calendar:
			case OutlookFolderType.Distlist:
				return OutlookItemType.Appointment;
			default:
				return OutlookItemType.Message;
			}
		}

		private static void AppendLevel(StringBuilder sb, int level, string str)
		{
			sb.Append("|" + ((level > 0) ? string.Empty : "|"));
			AppendEscaped(sb, str);
		}

		/// <summary>
		/// Null or empty appends nothing; otherwise each special string is prefixed in turn with
		/// Globals.SpecialSeparator.
		/// </summary>
		private static void AppendEscaped(StringBuilder sb, string str)
		{
			if (!string.IsNullOrEmpty(str))
			{
				for (int i = 0; i < SpecialStrings.Length; i++)
				{
					str = str.Replace(SpecialStrings[i], Globals.SpecialSeparator + SpecialStrings[i]);
				}
				sb.Append(str);
			}
		}

		/// <summary>
		/// An item with an empty path is rejected with OutlookStorageException naming the source
		/// line, which fails the whole call.
		/// </summary>
		private static void AddItem(List<IOutlookCheckItem> items, IOutlookCheckItem ioch, string str)
		{
			if (ioch.FullPath.Count == 0)
			{
				string message = string.Format(Resources.Fmt1InvalidPath, str);
				throw new OutlookStorageException(null, message);
			}
			items.Add(ioch);
		}

		/// <summary>
		/// Scans one segment using the PathMode states. '{' or '|' switch to type and '}' switches
		/// back to name, and these markers are not stored. '*' switches to mask for the rest of the
		/// segment and is kept, while later markers are dropped. Globals.SpecialSeparator is
		/// dropped and the next character goes literally into the current buffer. Example:
		/// "Name|0001}" gives name "Name", type "0001" and an empty mask; "|Inbox}*" gives an empty
		/// name, type "Inbox" and mask "*".
		/// </summary>
		private static void ParsePathItem(string str, out string name, out string type, out string mask)
		{
			StringBuilder sb = new StringBuilder();
			StringBuilder sb2 = new StringBuilder();
			StringBuilder sb3 = new StringBuilder();
			int num = 0;
			PathMode pathMode = PathMode.Name;
			bool flag = false;
			while (num < str.Length)
			{
				bool flag2 = false;
				if (flag)
				{
					flag = false;
					flag2 = true;
				}
				else
				{
					switch (str[num])
					{
					case '*':
						pathMode = PathMode.Mask;
						flag2 = true;
						break;
					case '{':
					case '|':
						if (pathMode != PathMode.Mask)
						{
							pathMode = PathMode.Type;
						}
						break;
					case '}':
						if (pathMode != PathMode.Mask)
						{
							pathMode = PathMode.Name;
						}
						break;
					default:
						if (str[num] == Globals.SpecialSeparator)
						{
							flag = true;
						}
						else
						{
							flag2 = true;
						}
						break;
					}
				}
				if (flag2)
				{
					switch (pathMode)
					{
					case PathMode.Name:
						sb.Append(str[num]);
						break;
					case PathMode.Type:
						sb2.Append(str[num]);
						break;
					case PathMode.Mask:
						sb3.Append(str[num]);
						break;
					}
				}
				num++;
			}
			name = sb.ToString();
			type = sb2.ToString();
			mask = sb3.ToString();
		}

		/// <summary>
		/// Splits on backslashes not preceded by Globals.SpecialSeparator. The separator and the
		/// character after it are both kept so ParsePathItem can undo the escape, and empty
		/// segments, as from two backslashes in a row, are dropped.
		/// </summary>
		private static string[] SplitPath(string ps)
		{
			List<string> list = new List<string>();
			StringBuilder stringBuilder = new StringBuilder();
			int i = 0;
			bool flag = false;
			while (i < ps.Length)
			{
				if (flag)
				{
					stringBuilder.Append(ps[i]);
					flag = false;
					i++;
				}
				else if (ps[i] == Globals.SpecialSeparator)
				{
					stringBuilder.Append(ps[i]);
					flag = true;
					i++;
				}
				else if (ps[i] == '\\')
				{
					string text = stringBuilder.ToString();
					if (text.Length > 0)
					{
						list.Add(text);
					}
					stringBuilder.Length = 0;
					i++;
				}
				else
				{
					stringBuilder.Append(ps[i]);
					i++;
				}
			}
			if (stringBuilder.Length > 0)
			{
				list.Add(stringBuilder.ToString());
			}
			return list.ToArray();
		}
	}
}
