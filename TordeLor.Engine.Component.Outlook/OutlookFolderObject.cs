/*
 * Wraps an Outlook folder info as an engine object and exposes its name, path, items, subfolders,
 * storage and size as properties. The static getters take the property object and reach the folder
 * through its Parent's Native. The setters and update handlers take the folder object or list
 * directly. All of them work through the loaders on the shared OutlookExecutor.Logon. Update
 * handlers receive the pending element by ref and overwrite it with what the loader created, so
 * the list ends up holding that native. Restore and the Parse methods rebuild Native from saved
 * block data or from an internal string.
 */
#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;

using TordeLor.Component.Outlook;
using TordeLor.Component.Outlook.Native;
using TordeLor.Common;
using TordeLor.Engine;

#endregion

namespace TordeLor.Engine.Component.Outlook
{
	public class OutlookFolderObject : BaseObject
	{
		/// <summary>
		/// Each constant names a property, and the attribute above it gives the value type and
		/// which of get, set and list access it allows.
		/// </summary>
		[PropertyMetadata(typeof(StringObject), PropertyFlags.Get | PropertyFlags.Set)]
		public const string PropertyName = "Name";
		[PropertyMetadata(typeof(StringObject), PropertyFlags.Get | PropertyFlags.List)]
		public const string PropertyPath = "Path";
		[PropertyMetadata(typeof(OutlookFolderTypeObject), PropertyFlags.Get | PropertyFlags.List)]
		public const string PropertyPathFolderType = "PathFolderType";
		[PropertyMetadata(typeof(OutlookItemTypeObject), PropertyFlags.Get | PropertyFlags.List)]
		public const string PropertyPathItemType = "PathItemType";
		[PropertyMetadata(typeof(StringObject), PropertyFlags.Get | PropertyFlags.List)]
		public const string PropertyDisplayPath = "DisplayPath";
		[PropertyMetadata(typeof(OutlookItemObject), PropertyFlags.Get | PropertyFlags.Set | PropertyFlags.List)]
		public const string PropertyItems = "Items";
		/// <summary>
		/// Parameter 0, "Recursive", defaults to false, and GetFolders reads it.
		/// </summary>
		[PropertyParameter(0, "Recursive", typeof(BooleanObject), false)]
		[PropertyMetadata(typeof(OutlookFolderObject), PropertyFlags.Get | PropertyFlags.Set | PropertyFlags.List)]
		public const string PropertyFolders = "Folders";
		[PropertyMetadata(typeof(OutlookFolderObject), PropertyFlags.Get)]
		public const string PropertyParent = "Parent";
		[PropertyMetadata(typeof(OutlookStorageObject), PropertyFlags.Get)]
		public const string PropertyStorage = "Storage";
		[PropertyMetadata(typeof(OutlookFolderTypeObject), PropertyFlags.Get)]
		public const string PropertyType = "Type";
		[PropertyMetadata(typeof(OutlookItemTypeObject), PropertyFlags.Get)]
		public const string PropertyItemType = "ItemType";
		[PropertyMetadata(typeof(NumericObject), PropertyFlags.Get)]
		public const string PropertySize = "Size";

		#region Native Processing
		
		/// <summary>
		/// These one-element path and type lists are shared by every Add in UpdateFolders, so that
		/// call needs no new lists. Any change to them would show up in all later calls.
		/// </summary>
		static List<string> emptyFolderPath = new List<string>(new string[] { string.Empty });									// optimalization PropertyFolders
		static List<OutlookFolderType> emptyFolderPathType = new List<OutlookFolderType>(new OutlookFolderType[] { OutlookFolderType.TopFolder });	// optimalization PropertyFolders				

		static object CreateNative(BaseObject obj)
		{
			IOutlookFolderInfo nativeObj = null;

			// A null argument gets a fresh folder info from the current logon. Otherwise the
			// object's existing native is returned as it is.
			if (obj == null)
			{
				// this empty Folder should be Store type ..., logon will set up proper store
				nativeObj = OutlookUtils.CreateFolderInfo(OutlookExecutor.Logon);
			}
			else
			{
				return obj.Native;
			}

			return nativeObj;
		}
		static object GetSize(BaseObject obj)
		{
			decimal size = 0;

			// The argument is the property object, so the folder is its Parent, and every Get
			// method in this file reads it that way.
			IOutlookFolderInfo folderInfo = FolderInfo(obj.Parent);
			
			// Sums in decimal over all items loaded for the folder. For example, items of 10 and
			// 25 give 35, and an empty folder gives 0.
			List<IOutlookItem> items = OutlookExecutor.Logon.ItemLoader.GetItems(null, folderInfo);

			foreach (IOutlookItem item in items)
			{
				size += item.Size;
			}

			return size;
		}
		static object GetType(BaseObject obj)
		{
			IOutlookFolderInfo folderInfo = FolderInfo(obj.Parent);

			return folderInfo.FolderType;
		}
		static object GetItemType(BaseObject obj)
		{
			IOutlookFolderInfo folderInfo = FolderInfo(obj.Parent);

			return folderInfo.ItemType;
		}

		static object GetName(BaseObject obj)
		{
			IOutlookFolderInfo folderInfo = FolderInfo(obj.Parent);

			return folderInfo.Name;
		}
		/// <summary>
		/// Setters receive the folder object itself rather than the property object, so FolderInfo
		/// is called on objParent directly. After the rename, the same folder info is stored back
		/// on the object.
		/// </summary>
		static void SetName(BaseObject objParent, BaseObject newValue)
		{
			IOutlookFolderInfo folderInfo = FolderInfo(objParent);
			
			folderInfo.Name = newValue.ToString();

			objParent.Native = folderInfo;
		}

		static object GetPath(BaseObject obj)
		{
			IOutlookFolderInfo folderInfo = FolderInfo(obj.Parent);
			// Path, PathFolderType, PathItemType and DisplayPath each walk FullPath in the same
			// order, so index i in any of them describes the same path element.
			IList list = (IList)ListObject.CreateNative(null);
			foreach (IOutlookPathItem pathItem in folderInfo.FullPath)
			{
				list.Add(pathItem.PathName);
			}
			return list;
		}
		static object GetPathFolderType(BaseObject obj)
		{
			IOutlookFolderInfo folderInfo = FolderInfo(obj.Parent);
			IList list = (IList)ListObject.CreateNative(null);
			foreach (IOutlookPathItem pathItem in folderInfo.FullPath)
			{
				list.Add(pathItem.FolderType);
			}
			return list;
		}
		static object GetPathItemType(BaseObject obj)
		{
			IOutlookFolderInfo folderInfo = FolderInfo(obj.Parent);
			IList list = (IList)ListObject.CreateNative(null);
			foreach (IOutlookPathItem pathItem in folderInfo.FullPath)
			{
				list.Add(pathItem.ItemType);
			}
			return list;
		}
		static object GetDisplayPath(BaseObject obj)
		{
			IOutlookFolderInfo folderInfo = FolderInfo(obj.Parent);
			IList list = (IList)ListObject.CreateNative(null);
			foreach (IOutlookPathItem pathItem in folderInfo.FullPath)
			{
				list.Add(pathItem.DisplayName);
			}
			return list;
		}
		static object GetItems(BaseObject obj)
		{
			IOutlookFolderInfo folderInfo = FolderInfo(obj.Parent);
			
			List<IOutlookItem> items = OutlookExecutor.Logon.ItemLoader.GetItems(null, folderInfo);
			
			return OutlookUtils.CreateListObject(items);
		}
		static void SetItems(BaseObject objParent, BaseObject newValue)
		{
		}
		static void UpdateItems(BaseObject objList, UpdatePropertyAction action, object key, ref object native)
		{
			// A null key means the whole list (index -1), and an integer key picks one element.
			int index = key == null ? -1 : (int)key;
			
			// Here objList is the list, and its Parent is the folder object.
			IOutlookFolderInfo folderInfo = (IOutlookFolderInfo)objList.Parent.Native;
			IOutlookItemLoader itemLoader = OutlookExecutor.Logon.ItemLoader;
			
			switch (action)
			{
				case (UpdatePropertyAction.RemoveAll):
				{
					// Remove all folder items
					if (index < 0)
					{
						itemLoader.DeleteAllItems(folderInfo, false);
					}
					else
					{
						IList nativeObj = (IList)objList.Native;

						throw new NotImplementedException();
					}
				}
				break;
				case (UpdatePropertyAction.Add):
				{
					// Create item: it joins the folder when saved
					if (index < 0)
					{
						// The incoming native is the item to add. It is replaced through ref by
						// the item the loader creates in this folder, and that item is then saved.
						native = itemLoader.CreateItem(folderInfo, (IOutlookItem)native);
						((IOutlookItem)native).SaveChanges(true);
					}
					else
					{
						throw new NotImplementedException();
					}
				}
				break;
				case (UpdatePropertyAction.Replace):
				{
					// Replace item
					if (index < 0)
					{
						// Null is passed as the second argument, and the loader's result replaces
						// the ref native.
						native = itemLoader.ReplaceItem(folderInfo, null, (IOutlookItem)native);
					}
					else
					{
						throw new NotImplementedException();
					}
				}
				break;
			}
		}
		static object GetFolders(BaseObject objProp)
		{
			// this property could have false "Recursive" parameter :) (which is default)
			bool recursive = (!objProp.IsParameterEmpty(0)) ? GetParameter<bool>(objProp, 0) : false;

			IOutlookFolderInfo folderInfo = FolderInfo(objProp.Parent);

			IList list = (IList)ListObject.CreateNative(null);

			IOutlookFolderLoader folderLoader = OutlookExecutor.Logon.FolderLoader;

			// The starting folder itself is never added to the list.
			GetFoldersRecursive(folderLoader, folderInfo, list, recursive);

			return list;
		}

		/// <summary>
		/// Works depth-first and adds each folder before its own subfolders. For A holding B (which
		/// holds C) and D, recursive gives B, C, D, and non-recursive gives B, D.
		/// </summary>
		static void GetFoldersRecursive(IOutlookFolderLoader loader, IOutlookFolderInfo info, IList list, bool recursive)
		{
			IOutlookFolderInfo innerInfo;
			IOutlookFolderCollection folders = loader.GetSubFolders(info);

			foreach (IOutlookFolderInfo subInfo in folders)
			{
                innerInfo = subInfo;

				list.Add(innerInfo);

				if (recursive)
				{
					GetFoldersRecursive(loader, innerInfo, list, recursive);
				}
			}
		}
		static void SetFolders(BaseObject objParent, BaseObject newValue)
		{
			throw new NotImplementedException();
		}
		static void UpdateFolders(BaseObject objList, UpdatePropertyAction action, object key, ref object native)
		{
			int index = key == null ? -1 : (int)key;

            // The "as" cast makes a native that is not a folder info come out as null instead of
            // throwing a cast exception.
            IOutlookFolderInfo parentInfo = objList.Parent.Native as IOutlookFolderInfo;

			if (parentInfo == null)
				throw new NotImplementedException();

			IOutlookFolderLoader outlookFolderLoader = OutlookExecutor.Logon.FolderLoader;
			
			switch (action)
			{
				case (UpdatePropertyAction.RemoveAll):
				{
					if (index < 0)
					{
						// remove all subfolders
						outlookFolderLoader.DeleteAllFolders(null, parentInfo);
					}
					else
					{
						// delete existing folder 
						outlookFolderLoader.DeleteFolder(parentInfo.Subfolders[index], false);
					}
				}
				break;
				// Creates one folder under the parent from the shared one-element path and the
				// TopFolder type, and returns it through the ref native.
				case (UpdatePropertyAction.Add):
				{
					// create just one folder
					native = outlookFolderLoader.CreateOpenFolderInfo(parentInfo, emptyFolderPath, emptyFolderPathType, true);
				}
				break;
				case (UpdatePropertyAction.Replace):
				{
					throw new NotImplementedException();
				}
			}
		}
		/// <summary>
		/// Returns null whatever folder this is.
		/// </summary>
		static object GetParent(BaseObject objProp)
		{
			// root has no parent
			return null;
		}
		static object GetStorage(BaseObject objProp)
		{
			IOutlookFolderInfo folderInfo = FolderInfo(objProp.Parent);
			
			// Turns the folder's Store value into a storage object through the folder loader.
			return OutlookExecutor.Logon.FolderLoader.GetStorageFromId(folderInfo.Store);
		}		 

		/// <summary>
		/// Casts Native directly, so a null Native gives null and a native of any other type throws
		/// InvalidCastException.
		/// </summary>
		public static IOutlookFolderInfo FolderInfo(BaseObject obj)
		{
			return (IOutlookFolderInfo)obj.Native;
		}

		#endregion

		#region PropII

		public override void Restore(BlockDataCollection data)
		{
			// Reads the saved folder type and parent reference, and both must be present to
			// rebuild the folder.
			OutlookFolderTypeObject path = data.Get<OutlookFolderTypeObject>(Res.TYPE);

			Resolvable parent = data.Get<Resolvable>(Res.PARENT);

			if (parent != null && path != null)
			{
				IOutlookFolderInfo folderInfo = OutlookFolderObject.FolderInfo(this);

                List<string> folderPath = new List<string>();
                // Builds a one-step path from the resolved parent's text and the saved type,
                // opened relative to the current folder info.
                folderPath.Add(parent.Resolve().ToString());

				List<OutlookFolderType> folderType = new List<OutlookFolderType>();
                folderType.Add((OutlookFolderType)path.Native);

                IOutlookFolderInfo newNative = OutlookExecutor.Logon.FolderLoader.CreateOpenFolderInfo(folderInfo, folderPath, folderType, true);
				// Native is assigned only when the loader returns a different instance.
				if (Native != newNative)
					Native = newNative;
			}
			else
				throw new NotImplementedException();
		}

		public override void Parse(string internalString)
		{
			// If the string converts to no check item, Native is set to null.
			IOutlookCheckItem item = OutlookItemsConverter.CreateItemFromString(OutlookExecutor.Logon, internalString, false);

            if (item != null)
            {
                Native = OutlookExecutor.Logon.FolderLoader.GetFolderFromCheck(item);
            }
            else
            {
                Native = null;
            }
		}

		public override bool TryParse(string anyString)
		{
			try
			{
				Parse(anyString);

				// Returns true only when parsing left a native folder. Any exception clears Native
				// and returns false.
				return !IsNativeNull;
			}
			catch
			{
				Native = null;

				return false;
			}
		}

        public override void Parse(IList list, string internalString)
        {
            // Folders are appended to the caller's list in converter order, and the list is not
            // cleared first.
            IOutlookCheckItem[] items = OutlookItemsConverter.CreateItemsFromString(OutlookExecutor.Logon, internalString, false);
            
            ItemsConverter itemsConverter = new ItemsConverter(OutlookExecutor.Logon, items);

            IList<IOutlookFolderInfo> folders = itemsConverter.GetFolderInfoList();

            for (int i = 0; i < folders.Count; i++)
            {
                list.Add(folders[i]);
            }
        }

		#endregion
	}
}
