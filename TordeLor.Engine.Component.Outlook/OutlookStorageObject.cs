using System.Collections;
using System.Collections.Generic;

using TordeLor.Component.Outlook.Native;

namespace TordeLor.Engine.Component.Outlook
{
	/// <summary>
	/// An Outlook message store (PST file, mailbox) of the logon's profile, as a schema object:
	/// its name, file, account and root folders. Like a folder it parses from a folder
	/// selection's text.
	/// </summary>
	public class OutlookStorageObject : BaseObject
	{
		[PropertyMetadata(typeof(StringObject), PropertyFlags.Get)]
		public const string PropertyName = "Name";
		[PropertyParameter(0, "Recursive", typeof(BooleanObject), false)]
		[PropertyMetadata(typeof(OutlookFolderObject), PropertyFlags.Get | PropertyFlags.List)]
		public const string PropertyFolders = "Folders";
		[PropertyMetadata(typeof(BooleanObject), PropertyFlags.Get)]
		public const string PropertyIsDefault = "IsDefault";
		[PropertyMetadata(typeof(StringObject), PropertyFlags.Get)]
		public const string PropertyFileName = "FileName";
		[PropertyMetadata(typeof(OutlookAccountObject), PropertyFlags.Get)]
		public const string PropertyAccount = "Account";

		static object CreateNative(BaseObject obj)
		{
			if (obj == null)
			{
				return OutlookExecutor.Logon.CreateObject(OutlookObjectType.StorageInfo);
			}
			return obj.Native;
		}

		public static IOutlookStorageInfo StorageInfo(BaseObject obj)
		{
			return (IOutlookStorageInfo)obj.Native;
		}

		static object GetName(BaseObject obj)
		{
			return StorageInfo(obj.Parent).Name;
		}

		static object GetFolders(BaseObject objProp)
		{
			bool recursive = (!objProp.IsParameterEmpty(0)) ? GetParameter<bool>(objProp, 0) : false;
			IOutlookFolderLoader loader = OutlookExecutor.Logon.FolderLoader;
			IList list = (IList)ListObject.CreateNative(null);
			AddFolders(loader, loader.GetRootFolders(StorageInfo(objProp.Parent)), list, recursive);
			return list;
		}

		static void AddFolders(IOutlookFolderLoader loader, IOutlookFolderCollection folders, IList list, bool recursive)
		{
			foreach (IOutlookFolderInfo folder in folders)
			{
				list.Add(folder);
				if (recursive)
				{
					AddFolders(loader, loader.GetSubFolders(folder), list, true);
				}
			}
		}

		static object GetIsDefault(BaseObject obj)
		{
			return StorageInfo(obj.Parent).IsDefault;
		}

		static object GetFileName(BaseObject obj)
		{
			return OutlookExecutor.Logon.FolderLoader.GetStorageFilename(StorageInfo(obj.Parent));
		}

		static object GetAccount(BaseObject obj)
		{
			IOutlookAccountInfo account = OutlookExecutor.Logon.FolderLoader.GetStorageAccount(StorageInfo(obj.Parent));
			if (account == null)
			{
				throw new ErrorObject.Exception(new System.Exception("Account isn't present"));
			}
			return account;
		}

		public override void Parse(string internalString)
		{
			IOutlookCheckItem item = OutlookItemsConverter.CreateItemFromString(OutlookExecutor.Logon, internalString, false);
			Native = item == null ? null : OutlookExecutor.Logon.FolderLoader.GetStorageFromCheck(item);
		}

		public override bool TryParse(string anyString)
		{
			try
			{
				Parse(anyString);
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
			IOutlookCheckItem[] items = OutlookItemsConverter.CreateItemsFromString(OutlookExecutor.Logon, internalString, false);
			if (items != null)
			{
				foreach (IOutlookCheckItem item in items)
				{
					IOutlookStorageInfo storage = OutlookExecutor.Logon.FolderLoader.GetStorageFromCheck(item);
					if (storage != null)
					{
						list.Add(storage);
					}
				}
			}
		}
	}
}
