/*
 * Exposes Outlook operations as flow-engine functions. Each function reads its named inputs from
 * the FunctionBlock, casts each value's Native object to an Outlook interface, and hands the work
 * to the item, folder or address loaders of OutlookExecutor.Logon. Results go back by setting
 * Native on the output parameter objects. Most functions return ConnectorType.Output, while the
 * tests and updates return Yes or No. The Parameter attributes give each parameter's index, name,
 * flags or default value, and the value types it accepts. ConvertMimeToMbox is the only function
 * that works on raw bytes itself.
 */
namespace TordeLor.Engine.Component.Outlook {
	using System;
	using System.Text;
	using System.Linq;
	using System.Collections;
	using System.Collections.Generic;
	using System.IO;
	using System.ComponentModel;
	using System.Collections.Concurrent;
	using TordeLor.Component.Outlook.Native;
	using TordeLor.Engine;
	using TordeLor.Common;
	
	[Functions]
	public static class OutlookFunctions {

		#region Declarations
		public static readonly Dictionary<int, string> TrialText = new Dictionary<int, string>();
		public static readonly Dictionary<int, decimal> TrialCount = new Dictionary<int, decimal>();
		public static readonly Dictionary<int, string> TrialText2 = new Dictionary<int, string>();
		public static readonly Dictionary<int, decimal> TrialCount2 = new Dictionary<int, decimal>();
		private static bool ft;
		/// <summary>
		/// Gets and sets the private ft field directly, with no other side effect.
		/// </summary>
		public static bool CliMode { get { return ft; } set { ft = value; } }
		#endregion

		[Parameter("Attachment", ParameterFlags.None, typeof(OutlookAttachmentObject))]
		[Obsolete]
		public static ConnectorType DeleteAttachment(FunctionBlock function) {
			// The Native attachment is deleted straight away, with no loader involved.
			var oAttachmentO = function.GetParameter("Attachment").Value;
			var oAttachment = (IOutlookAttachment)oAttachmentO.Native;
			oAttachment.Delete();
			return ConnectorType.Output;
		}

		[Parameter(1, "Permanently", true, typeof(BooleanObject))]
		[Parameter(0, "Folder", ParameterFlags.None, typeof(OutlookFolderObject))]
		public static ConnectorType DeleteFolder(FunctionBlock function) {
			var folderO = function.GetParameter("Folder").Value;
			var folder = (IOutlookFolderInfo)folderO.Native;
			// A folder already marked deleted is rejected before the loader is called. Permanently
			// defaults to true.
			if (folder.IsDeleted) throw new Exception("Folder is already deleted");
			var force = (bool)function.GetParameter("Permanently").Value.Native;
			OutlookExecutor.Logon.FolderLoader.DeleteFolder(folder, force);
			return ConnectorType.Output;
		}

		[Parameter(0, "Storage", ParameterFlags.None, typeof(OutlookStorageObject))]
		[Parameter(1, "Path", ParameterFlags.Output, typeof(StringObject))]
		public static ConnectorType DeleteStorage(FunctionBlock function) {
			var storageO = function.GetParameter("Storage").Value;
			var storage = (IOutlookStorageInfo)storageO.Native;
			// The loader returns a path for the removed storage. That path is written only when
			// the optional Path output is connected, which the null check covers.
			var path = OutlookExecutor.Logon.FolderLoader.RemoveStorage(storage);
			var pathO = function.GetParameter("Path").Value;
			if (pathO != null) pathO.Native = path;
			return ConnectorType.Output;
		}

		[Parameter(1, "Immediately", true, typeof(BooleanObject))]
		[Parameter(0, "Item", ParameterFlags.None, typeof(OutlookItemObject))]
		[Parameter(2, "Permanently", false, typeof(BooleanObject))]
		public static ConnectorType DeleteItem(FunctionBlock function) {
			var itemO = (OutlookItemObject)function.GetParameter("Item").Value;
			// Immediately defaults to true and Permanently to false. So a bare call goes through
			// ItemLoader.DeleteItem and does not delete permanently.
			var force = (bool)function.GetParameter("Immediately").Value.Native;
			var permanently = (bool)function.GetParameter("Permanently").Value.Native;
			var item = (IOutlookItem)itemO.Native;
			// MoveItem passes a target folder in this second argument. Passing null here means a
			// plain delete.
			if (force) OutlookExecutor.Logon.ItemLoader.DeleteItem(item, null, permanently);
			else item.Delete(permanently);
			return ConnectorType.Output;
		}

		[Parameter(1, "Folder", ParameterFlags.None, typeof(OutlookFolderObject))]
		[Parameter(0, "Item", ParameterFlags.None, typeof(OutlookItemObject))]
		[Parameter(2, "Immediately", true, typeof(BooleanObject))]
		public static ConnectorType MoveItem(FunctionBlock function) {
			var item = (IOutlookItem)function.GetParameter("Item").Value.Native;
			var folder = (IOutlookFolderInfo)function.GetParameter("Folder").Value.Native;
			var force = (bool)function.GetParameter("Immediately").Value.Native;
			if (force) {
				// A move is carried out as a delete that has a target folder.
				// ItemLoader.DeleteItem receives the destination, and the permanent flag is always
				// false.
				OutlookExecutor.Logon.ItemLoader.DeleteItem(item, folder, false);
			}
			else {
				// DeletedFolder is set before Delete(false), so that the delete call sees the
				// destination folder.
				item.DeletedFolder = folder;
				item.Delete(false);
			}
			return ConnectorType.Output;
		}

		[Parameter(0, "Item", ParameterFlags.None, typeof(OutlookItemObject))]
		[Parameter(1, "Folder", ParameterFlags.None, typeof(OutlookFolderObject))]
		public static ConnectorType CopyItem(FunctionBlock function) {
			var item = (IOutlookItem)function.GetParameter("Item").Value.Native;
			var folder = (IOutlookFolderInfo)function.GetParameter("Folder").Value.Native;
			// The item is copied into the folder through the folder loader. The third argument is
			// fixed at false.
			OutlookExecutor.Logon.FolderLoader.CopyItem(item, folder, false);
			return ConnectorType.Output;
		}

		[Parameter(1, "Folder", ParameterFlags.None, typeof(OutlookFolderObject))]
		[Obsolete]
		[Parameter(0, "Item", ParameterFlags.None, typeof(OutlookItemObject))]
		[Parameter(2, "Move", true, typeof(BooleanObject))]
		[Parameter(3, "Immediately", true, typeof(BooleanObject))]
		public static ConnectorType CopyMoveItem(FunctionBlock function) {
			var item = (IOutlookItem)function.GetParameter("Item").Value.Native;
			var folder = (IOutlookFolderInfo)function.GetParameter("Folder").Value.Native;
			// This combines MoveItem and CopyItem in one function. Move defaults to true, and then
			// Immediately chooses between the loader delete and the item's own Delete. With Move
			// set to false it copies, and Immediately is ignored.
			var move = (bool)function.GetParameter("Move").Value.Native;
			var force = (bool)function.GetParameter("Immediately").Value.Native;
			if (move) {
				if (force) {
					OutlookExecutor.Logon.ItemLoader.DeleteItem(item, folder, false);
				}
				else {
					item.DeletedFolder = folder;
					item.Delete(false);
				}
			}
			else OutlookExecutor.Logon.FolderLoader.CopyItem(item, folder, false);
			return ConnectorType.Output;
		}

		[Parameter("Item", ParameterFlags.None, typeof(OutlookItemObject))]
		public static ConnectorType AbortSubmit(FunctionBlock function) {
			var item = (IOutlookItem)function.GetParameter("Item").Value.Native;
			OutlookExecutor.Logon.ItemLoader.AbortSubmit(item);
			return ConnectorType.Output;
		}

		[Parameter(0, "Item", ParameterFlags.None, typeof(OutlookItemObject))]
		[Parameter(1, "Account", ParameterFlags.None, typeof(OutlookAccountObject))]
		public static ConnectorType SendItem(FunctionBlock function) {
			var item = (IOutlookItem)function.GetParameter("Item").Value.Native;
			var account = (IOutlookAccountInfo)function.GetParameter("Account").Value.Native;
			OutlookExecutor.Logon.ItemLoader.SendItem(item, account);
			return ConnectorType.Output;
		}

		[Parameter(0, "Source", ParameterFlags.None, typeof(OutlookFolderObject))]
		[Parameter(1, "Destination", ParameterFlags.None, typeof(OutlookFolderObject))]
		[Parameter(2, "Move", false, typeof(BooleanObject))]
		public static ConnectorType CopyItems(FunctionBlock function) {
			var source = (IOutlookFolderInfo)((OutlookFolderObject)function.GetParameter("Source").Value).Native;
			var dest = (IOutlookFolderInfo)((OutlookFolderObject)function.GetParameter("Destination").Value).Native;
			var move = (bool)function.GetParameter("Move").Value.Native;
			// Move defaults to false, so by default every item in Source is copied to Destination
			// rather than moved.
			OutlookExecutor.Logon.FolderLoader.CopyItems(source, dest, move);
			return ConnectorType.Output;
		}

		[Parameter("Version", ParameterFlags.Output, typeof(NumericObject))]
		public static ConnectorType GetOutlookVersion(FunctionBlock function) {
			var modeO = (NumericObject)function.GetParameter("Version").Value;
			// The Version value is cast to int and then to decimal, because NumericObject holds
			// its value as a decimal.
			modeO.Native = (decimal)(int)OutlookExecutor.Logon.Version;
			return ConnectorType.Output;
		}

		[Parameter(0, "Path", ParameterFlags.None, typeof(FilenameObject))]
		[Parameter(2, "Attachment", ParameterFlags.Output, typeof(OutlookAttachmentObject))]
		[Parameter(1, "Name", "", typeof(StringObject))]
		public static ConnectorType CreateAttachmentLink(FunctionBlock function) {
			var path = function.GetParameter("Path").Value.ToString();
			var name = function.GetParameter("Name").Value.ToString();
			
			var attO = (OutlookAttachmentObject)function.GetParameter("Attachment").Value;
			// The attachment is created for the current logon but not added to any item here. It
			// is only handed to the Attachment output.
			var att = OutlookUtils.CreateAttachment(OutlookExecutor.Logon);

			// FileName keeps only the last path segment, so "C:\docs\a.pdf" gives "a.pdf".
			// FilePath keeps the full path, and ByReference links to the file instead of embedding
			// it.
			att.DisplayName = name; att.FileName = Path.GetFileName(path);
			att.FilePath = path; att.Method = OutlookAttachmentMethod.ByReference;
			attO.Native = att;
			return ConnectorType.Output;
		}

		[Parameter("Item", ParameterFlags.None, typeof(OutlookItemObject))]
		public static ConnectorType LoadAllHeaders(FunctionBlock function) {
			var itemO = (OutlookItemObject)function.GetParameter("Item").Value;
			var item = (IOutlookItem)itemO.Native;
			// All of the item's object properties are loaded in one call.
			item.ObjectProperties.LoadAll();
			return ConnectorType.Output;
		}

		[Parameter(0, "Data", ParameterFlags.None, typeof(DataObject), typeof(StringObject))]
		[Parameter(2, "Item", ParameterFlags.Output, typeof(OutlookItemObject))]
		[Parameter(1, "Type", ParameterFlags.None, typeof(OutlookItemTypeObject))]
		public static ConnectorType OpenItem(FunctionBlock function) {
			var itemO = (OutlookItemObject)function.GetParameter("Item").Value;
			var type = (OutlookItemType)function.GetParameter("Type").Value.Native;
			var input = function.GetParameter("Data").Value;
			// Data comes either as a DataObject stream, which is copied into an array, or as a hex
			// string, which OutlookUtils turns into bytes.
			var array = input is DataObject ? ((DataStream)input.Native).ToArray() : OutlookUtils.ConvertHexStringToBytes((string)input.Native);
			var item = OutlookExecutor.Logon.ItemLoader.OpenItem(array, type);
			// A null result from the loader is reported as data that does not match the requested
			// item type.
			if (item == null) throw new Exception("Data doesn't represent the proper item type");
			itemO.Native = item;
			return ConnectorType.Output;
		}

		[Parameter(0, "Item", ParameterFlags.None, typeof(OutlookItemObject))]
		[Parameter(2, "Data", ParameterFlags.Output, typeof(DataObject))]
		[Parameter(1, "Unicode", ParameterFlags.None, typeof(BooleanObject))]
		public static ConnectorType CreateMsgFromItem(FunctionBlock function) {
			var itemO = (OutlookItemObject)function.GetParameter("Item").Value;
			var unicode = (bool)function.GetParameter("Unicode").Value.Native;
			var dataO = (DataObject)function.GetParameter("Data").Value;
			var item = (IOutlookItem)itemO.Native;
			// The Unicode flag is passed through to the loader along with the item, and the
			// returned data replaces the Data output.
			dataO.Native = OutlookExecutor.Logon.ItemLoader.CreateMsgFromItem(item, unicode);
			return ConnectorType.Output;
		}

		[Parameter(1, "Data", ParameterFlags.None, typeof(DataObject))]
		[Parameter(0, "Item", ParameterFlags.None, typeof(OutlookItemObject))]
		public static ConnectorType CreateItemFromMsg(FunctionBlock function) {
			var msgO = (OutlookItemObject)function.GetParameter("Item").Value;
			var dataO = (DataObject)function.GetParameter("Data").Value;
			var msg = (IOutlookItem)msgO.Native;
			// The Item parameter is an input here: the loader fills the existing item from the msg
			// data. The same item is then assigned back to the parameter.
			OutlookExecutor.Logon.ItemLoader.CreateItemFromMsg(msg, (DataStream)dataO.Native);
			msgO.Native = msg;
			return ConnectorType.Output;
		}

		[Parameter(2, "Show", ParameterFlags.None, typeof(BooleanObject))]
		[Parameter(1, "Index", ParameterFlags.None, typeof(NumericObject))]
		[Parameter(0, "Item", ParameterFlags.None, typeof(OutlookItemObject))]
		public static ConnectorType SetEmailVisibility(FunctionBlock function) {
			var item = (OutlookItemObject)function.GetParameter("Item").Value;
			var index = (NumericObject)function.GetParameter("Index").Value;
			var show = (BooleanObject)function.GetParameter("Show").Value;
			// The decimal Index is cast to int, which drops the fraction, so 2.7 becomes 2.
			OutlookExecutor.Logon.AddressLoader.SetEmailVisibility((IOutlookItem)item.Native, (int)(decimal)index.Native, (bool)show.Native);
			return ConnectorType.Output;
		}

		[Parameter("Item", ParameterFlags.None, typeof(OutlookItemObject))]
		public static ConnectorType FreeOutlookItem(FunctionBlock function) {
			var itemO = function.GetParameter("Item").Value;
			var item = (IOutlookItem)itemO.Native;
			// The item is handed to ItemLoader.FreeItem. The parameter object still holds the same
			// Native reference afterwards.
			OutlookExecutor.Logon.ItemLoader.FreeItem(item);
			return ConnectorType.Output;
		}

		[Parameter(0, "Parent", ParameterFlags.None, typeof(OutlookStorageObject), typeof(OutlookFolderObject))]
		[Parameter(1, "Subfolders", false, typeof(BooleanObject))]
		[Parameter(2, "Count", ParameterFlags.Output, typeof(NumericObject))]
		public static ConnectorType GetItemsCount(FunctionBlock function) {
			var parentO = function.GetParameter("Parent").Value;
			var countO = (NumericObject)function.GetParameter("Count").Value;
			var subfolders = (bool)function.GetParameter("Subfolders").Value.Native;
			// Subfolders applies only to a folder parent; the storage count takes no such flag. If
			// Parent is neither kind, Count is left unchanged.
			if (parentO is OutlookFolderObject) {
				countO.Native = (decimal)OutlookExecutor.Logon.FolderLoader.GetFolderItemsCount((IOutlookFolderInfo)parentO.Native, subfolders);
			}
			else if (parentO is OutlookStorageObject) {
				countO.Native = (decimal)OutlookExecutor.Logon.FolderLoader.GetStorageItemsCount((IOutlookStorageInfo)parentO.Native);
			}
			return ConnectorType.Output;
		}

		[Parameter(0, "Parent", ParameterFlags.None, typeof(OutlookStorageObject), typeof(OutlookFolderObject))]
		[Parameter(1, "Subfolders", false, typeof(BooleanObject))]
		[Parameter(2, "Size", ParameterFlags.Output, typeof(NumericObject))]
		public static ConnectorType GetItemsSize(FunctionBlock function) {
			var parentO = function.GetParameter("Parent").Value;
			var sizeO = (NumericObject)function.GetParameter("Size").Value;
			var subfolders = (bool)function.GetParameter("Subfolders").Value.Native;
			// This follows the same branching as GetItemsCount. Subfolders affects only folders,
			// and Size stays unchanged for any other parent type.
			if (parentO is OutlookFolderObject) {
				sizeO.Native = (decimal)OutlookExecutor.Logon.FolderLoader.GetFolderItemsSize((IOutlookFolderInfo)parentO.Native, subfolders);
			}
			else if (parentO is OutlookStorageObject) {
				sizeO.Native = (decimal)OutlookExecutor.Logon.FolderLoader.GetStorageItemsSize((IOutlookStorageInfo)parentO.Native);
			}
			return ConnectorType.Output;
		}

		[Parameter(0, "Parent", ParameterFlags.None, typeof(OutlookStorageObject), typeof(OutlookFolderObject))]
		[Parameter(2, "Path", ParameterFlags.Preset, typeof(StringObject))]
		[Parameter(1, "Type", ParameterFlags.Preset, typeof(OutlookItemTypeObject))]
		[Parameter(3, "Create", false, typeof(BooleanObject))]
		[Parameter(4, "Folder", ParameterFlags.Output, typeof(OutlookFolderObject))]
		public static ConnectorType CreateOpenFolder(FunctionBlock function) {
			var parentO = function.GetParameter("Parent").Value;
			// Path and Type are preset lists, passed on as they are. The loader pairs each path
			// segment with a folder item type and creates missing folders only when Create is
			// true.
			var pathO = (IList)function.GetParameter("Path").Value.Native;
			var typeO = (IList)function.GetParameter("Type").Value.Native;
			var create = (bool)function.GetParameter("Create").Value.Native;
			var folderO = (OutlookFolderObject)function.GetParameter("Folder").Value;

			if (parentO is OutlookFolderObject) {
				folderO.Native = OutlookExecutor.Logon.FolderLoader.CreateOpenFolderInfo((IOutlookFolderInfo)parentO.Native, pathO, typeO, create);
			}
			else if (parentO is OutlookStorageObject) {
				folderO.Native = OutlookExecutor.Logon.FolderLoader.CreateOpenFolderInfo((IOutlookStorageInfo)parentO.Native, pathO, typeO, create);
			}
			// A null result from either branch becomes an exception. This also happens when Parent
			// is of neither type, because Folder then stays unset.
			if (folderO.IsNativeNull) throw new Exception("Could not create or open folder");
			return ConnectorType.Output;
		}

		[Parameter(2, "Name", ParameterFlags.None, typeof(StringObject))]
		[Parameter(0, "Parent", ParameterFlags.None, typeof(OutlookStorageObject), typeof(OutlookFolderObject))]
		[Parameter(1, "Type", ParameterFlags.None, typeof(OutlookItemTypeObject))]
		[Parameter(4, "Folder", ParameterFlags.Output, typeof(OutlookFolderObject))]
		[Parameter(3, "Create", false, typeof(BooleanObject))]
		public static ConnectorType CreateOpenFolderName(FunctionBlock function) {
			var parentO = function.GetParameter("Parent").Value;
			var nameO = function.GetParameter("Name").Value.ToString();
			var typeO = (OutlookItemType)function.GetParameter("Type").Value.Native;
			var create = (bool)function.GetParameter("Create").Value.Native;
			var folderO = (OutlookFolderObject)function.GetParameter("Folder").Value;
			// The single name and type are wrapped in one-element lists, so the same multi-level
			// CreateOpenFolderInfo overloads serve a one-level lookup.
			var names = new List<string> { nameO };
			var types = new List<OutlookItemType> { typeO };

			if (parentO is OutlookFolderObject) {
				folderO.Native = OutlookExecutor.Logon.FolderLoader.CreateOpenFolderInfo((IOutlookFolderInfo)parentO.Native, names, types, create);
			}
			else if (parentO is OutlookStorageObject) {
				folderO.Native = OutlookExecutor.Logon.FolderLoader.CreateOpenFolderInfo((IOutlookStorageInfo)parentO.Native, names, types, create);
			}
			if (folderO.IsNativeNull) throw new Exception("Folder/item " + nameO + " doesn't exist.");
			return ConnectorType.Output;
		}

		[Parameter(0, "Path", ParameterFlags.Preset, typeof(StringObject))]
		[Parameter(1, "Folder", ParameterFlags.Output, typeof(OutlookFolderObject))]
		public static ConnectorType OpenFolder(FunctionBlock function) {
			var pathO = (IList)function.GetParameter("Path").Value.Native;
			var folderO = (OutlookFolderObject)function.GetParameter("Folder").Value;
			// The path is resolved with a null second argument and creation turned off, so a
			// missing folder gives null instead of being created.
			var folder = OutlookExecutor.Logon.FolderLoader.GetFolderFromPath(pathO, null, false);
			// The error message joins the path segments with backslashes, so ["Inbox","Sub"] is
			// shown as "Inbox\Sub".
			if (folder == null) throw new Exception("Folder doesn't exist: " + string.Join("\\", pathO.Cast<object>()));
			folderO.Native = folder;
			return ConnectorType.Output;
		}

		[Parameter(1, "Path", "", typeof(FilenameObject))]
		[Parameter(3, "Unicode", true, typeof(BooleanObject))]
		[Parameter(4, "Storage", ParameterFlags.Output, typeof(OutlookStorageObject))]
		[Parameter(0, "Name", ParameterFlags.None, typeof(StringObject))]
		[Parameter(2, "Password", "", typeof(StringObject))]
		public static ConnectorType CreateOpenStorage(FunctionBlock function) {
			var sourceO = function.GetParameter("Name").Value.ToString();
			var pathO = function.GetParameter("Path").Value.ToString();
			var passwordO = function.GetParameter("Password").Value.ToString();
			var unicode = (bool)function.GetParameter("Unicode").Value.Native;
			var storageO = (OutlookStorageObject)function.GetParameter("Storage").Value;
			// Path and Password default to empty strings, and Unicode defaults to true. All four
			// values are passed to the loader unchanged.
			storageO.Native = OutlookExecutor.Logon.FolderLoader.CreateOpenStorageInfo(sourceO, pathO, passwordO, unicode);
			return ConnectorType.Output;
		}

		[Parameter(1, "Parent", ParameterFlags.None, typeof(OutlookFolderObject))]
		[Connectors(ConnectorType.Yes, ConnectorType.No)]
		[Parameter(0, "Folder", ParameterFlags.None, typeof(OutlookFolderObject))]
		public static ConnectorType IsSubfolderOf(FunctionBlock function) {
			var folderO = (IOutlookFolderInfo)function.GetParameter("Folder").Value.Native;
			var parentO = (IOutlookFolderInfo)function.GetParameter("Parent").Value.Native;
			// The loader's boolean result picks the connector: true gives Yes and false gives No.
			if (!OutlookExecutor.Logon.FolderLoader.IsSubfolderOf(folderO, parentO)) return ConnectorType.No;
			return ConnectorType.Yes;
		}

		[Parameter(1, "Type", ParameterFlags.None, typeof(OutlookFolderTypeObject))]
		[Parameter(0, "Folder", ParameterFlags.None, typeof(OutlookFolderObject))]
		[Connectors(ConnectorType.Yes, ConnectorType.No)]
		public static ConnectorType IsSubfolderOfType(FunctionBlock function) {
			var folderO = (IOutlookFolderInfo)function.GetParameter("Folder").Value.Native;
			var typeO = (OutlookFolderType)function.GetParameter("Type").Value.Native;
			// The folder's ancestry is tested against a folder type rather than a given folder.
			// The result maps to Yes or No in the same way as IsSubfolderOf.
			if (!OutlookExecutor.Logon.FolderLoader.IsSubfolderOfType(folderO, typeO)) return ConnectorType.No;
			return ConnectorType.Yes;
		}

		[Connectors(ConnectorType.Yes, ConnectorType.No)]
		[Parameter(1, "Address", ParameterFlags.None, typeof(StringObject), typeof(OutlookAddressObject))]
		[Parameter(2, "Release", true, typeof(BooleanObject))]
		[Parameter(0, "Group", ParameterFlags.None, typeof(OutlookAddressObject), typeof(OutlookFolderObject))]
		public static ConnectorType UpdateAddressGroup(FunctionBlock function) {
			IOutlookAddress oAddress;
			var oAddressO = function.GetParameter("Address").Value;
			if (oAddressO is StringObject) {
				// A plain string becomes a new SMTP "To" address, with the string used as both
				// display name and email.
				oAddress = new OutlookAddress(OutlookExecutor.Logon, null, false);
				oAddress.Type = "SMTP"; oAddress.RecipientType = OutlookAddressType.To;
				oAddress.DisplayName = (string)oAddressO.Native;
				oAddress.Email = (string)oAddressO.Native;
			}
			else {
				oAddress = (IOutlookAddress)oAddressO.Native;
			}

			ConnectorType conn;
			var groupO = function.GetParameter("Group").Value.Native;
			// A Group holding an address is updated as an address group, and anything else is
			// treated as a folder. The loader's boolean result picks Yes or No.
			if (groupO is IOutlookAddress) {
				conn = OutlookExecutor.Logon.AddressLoader.UpdateAddressGroup((IOutlookAddress)groupO, oAddress) ? ConnectorType.Yes : ConnectorType.No;
			}
			else {
				conn = OutlookExecutor.Logon.AddressLoader.UpdateFolderGroup((IOutlookFolderInfo)groupO, oAddress) ? ConnectorType.Yes : ConnectorType.No;
			}
			var releaseO = (bool)function.GetParameter("Release").Value.Native;
			// Release defaults to true. It releases the address's internal object even when the
			// caller supplied the address rather than a string.
			if (releaseO) oAddress.ReleaseInternalObject(false, true);
			return conn;
		}

		[Parameter("Mime", ParameterFlags.None, typeof(DataObject))]
		[Parameter("Mbox", ParameterFlags.Output, typeof(DataObject))]
		public static ConnectorType ConvertMimeToMbox(FunctionBlock function) {
			var srcDat = (DataStream)function.GetParameter("Mime").Value.Native;
			// Mime is read from the start, and the Mbox stream is emptied first. Since dst and
			// dstDat are the same stream, everything below appends to it in order.
			var dstDat = (DataStream)function.GetParameter("Mbox").Value.Native;
			var src = srcDat;
			var dst = dstDat;
			dst.Position = 0;
			src.Position = 0;
			var dstStart = 0L;
			dstDat.SetLength(0);
			// MIME ends its lines with CR LF, whatever the machine's new line.
			var pattern = System.Text.Encoding.ASCII.GetBytes("\r\n\r\n");
			var tempDat = new DataStream();
			// SeekTo leaves the position at the start of the match. Skipping the four bytes puts
			// dstStart at the first body byte after the header block. From here the pattern is cut
			// to a single CR LF so the body can be scanned line by line.
			if (src.SeekTo(pattern)) {
				src.Position += pattern.Length;
				dstStart = src.Position;
				Array.Resize(ref pattern, pattern.Length / 2);
				var patFrom = System.Text.Encoding.ASCII.GetBytes("From");
				while (src.SeekTo(pattern)) {
					// Size is the length of the current line without its CR LF. An empty line has
					// size 0 and is copied as just its line break.
					var size = (int)(src.Position - dstStart);
					if (size > 0) {
						src.Position = dstStart;
						if (size > 4) {
							var ch = src.ReadByte();
							// Only lines longer than four bytes are checked. Those starting with
							// "From", or with ">" followed by "From", are written with one extra
							// leading ">". So "From me" becomes ">From me" and ">From x" becomes
							// ">>From x".
							if (ch == '>' || ch == patFrom[0]) {
								if (ch == patFrom[0]) src.Position--;
								foreach (var patFromChar in patFrom) {
									if (src.ReadByte() != patFromChar) {
										// A mismatch clears ch, so no ">" is written. The position
										// is then reset so the whole line is copied unchanged.
										ch = 0;
										break;
									}
								}
								if (ch != 0) tempDat.WriteByte((byte)'>');
							}
							src.Position = dstStart;
						}
					}
					// The line and its CR LF are copied into the body buffer, which leaves src at
					// the start of the next line.
					tempDat.Write(src, size + pattern.Length);
					dstStart = src.Position;
				}
				// The last line may end without a line break.
				src.Position = dstStart;
				tempDat.Write(src, -1);
			}
			else {
				// With no blank line there is no body, so tempDat stays empty. The header loop
				// below then copies every CR LF-terminated line, and Content-Length becomes 0.
				Array.Resize(ref pattern, pattern.Length / 2);
			}
			{
				var pat1 = System.Text.Encoding.ASCII.GetBytes("From ");
				// The message starts with its From line, then its headers (a From line they
				// already hold is dropped), its length and its quoted body.
				var fromLine = System.Text.Encoding.ASCII.GetBytes("From - " + DateTime.Now.ToString("ddd MMM d HH:mm:ss yyyy", System.Globalization.CultureInfo.InvariantCulture) + "\r\n");
				dst.Write(fromLine, 0, fromLine.Length);
				src.Position = dstStart = 0;
				while (src.SeekTo(pattern)) {
					var size = (int)(src.Position - dstStart);
					// The first empty line ends the headers. It is not copied, because the
					// Content-Length line below supplies the blank line.
					if (size == 0) break;
					src.Position = dstStart;
					// A header line longer than five bytes that starts with "From " is skipped
					// whole. A mismatch resets the position to dstStart, which is how the check
					// below tells the two cases apart.
					if (size > pat1.Length) {
						foreach (var ch in pat1) {
							if (src.ReadByte() != ch) {
								src.Position = dstStart;
								break;
							}
						}
						if (src.Position != dstStart) {
							src.Position = dstStart = dstStart + size + pattern.Length;
							continue;
						}
					}
					dst.Write(src, size + pattern.Length);
					dstStart = src.Position;
				}
				tempDat.Position = 0;
				// Content-Length counts the escaped body. For "Subject: a\r\n\r\nFrom me\r\nhi"
				// the body becomes ">From me\r\nhi", which is 12 bytes, and the output reads From
				// line, "Subject: a", "Content-Length: 12", blank line, body.
				var buf = System.Text.Encoding.ASCII.GetBytes("Content-Length: " + (tempDat.Length).ToString() + "\r\n\r\n");
				dstDat.Write(buf, 0, buf.Length);
				dstDat.Write(tempDat, -1);
				return ConnectorType.Output;
			}
		}

		[Parameter(1, "Parameter", ParameterFlags.None, typeof(OutlookMessageObject))]
		[Parameter(2, "Html", ParameterFlags.Static, typeof(BooleanObject))]
		[Parameter("Expanded", ParameterFlags.Output, typeof(StringObject))]
		[Parameter(0, "Text", ParameterFlags.None, typeof(StringObject))]
		[Connectors(ConnectorType.Yes, ConnectorType.No)]
		public static ConnectorType ExpandMacros(FunctionBlock function) {
			var text = function.GetParameter("Text").Value.ToString();
			StringBuilder expandedO = new StringBuilder(text);
			var htmlO = function.GetParameter("Html");
			// Html may be absent from the block, in which case HTML mode is off.
			var html = htmlO == null ? false : (bool)htmlO.Value.Native;
			// Parameter is read only when Collect returns macros. A null result skips expansion
			// and leads to No.
			var macros = Macro.Collect(text, html);
			if (macros != null) {
				var mailO = function.GetParameter("Parameter").Value.Native;
				string replacement;
				foreach (var macro in macros) {
					replacement = OutlookExecutor.Expand(macro, mailO, html);
					if (replacement == null) continue;
					// Replace changes every occurrence of the macro text in the builder, including
					// text that earlier replacements produced. Macros whose expansion is null are
					// left as written.
					expandedO.Replace(macro.Original, replacement);
					// Clearing text marks that at least one macro was replaced. Expanded always
					// gets the result, and the connector is Yes only if a replacement happened.
					text = null;
				}
			}
			function.GetParameter("Expanded").Value.Native = expandedO.ToString();
			if (text != null) return ConnectorType.No;
			return ConnectorType.Yes;
		}

		[Parameter(1, "Limitations", "", typeof(StringObject))]
		[Parameter(0, "Count", ParameterFlags.None, typeof(NumericObject))]
		public static ConnectorType Trial(FunctionBlock function) {
			// Returns Output at once, without reading Count or Limitations.
			return ConnectorType.Output;
		}

		[Parameter(1, "Limitations", "", typeof(StringObject))]
		[Parameter(0, "Count", ParameterFlags.None, typeof(NumericObject))]
		public static ConnectorType Trial2(FunctionBlock function) {
			// Behaves exactly like Trial: neither parameter is read and Output is returned.
			return ConnectorType.Output;
		}
	}
}
