/*
 * Represents the logged-on profile and exposes its storages and categories, both read live from
 * the shared logon session and flagged NoCache. Storages is a static, read-only list. Categories
 * can be read and replaced as a whole, but any item-level edit is rejected. Natives of this type
 * cannot be created.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using TordeLor.Common;
using TordeLor.Component.Outlook.Native;
using TordeLor.Engine;

namespace TordeLor.Engine.Component.Outlook
{
	public class OutlookProfileObject : BaseObject
	{
		#region Storages
		[PropertyMetadata(typeof(OutlookStorageObject), PropertyFlags.Readable | PropertyFlags.List | PropertyFlags.NoCache | PropertyFlags.Static)]
		public const string PropertyStorages = "Storages";
		#endregion
		#region Categories
		[PropertyMetadata(typeof(OutlookCategoryObject), PropertyFlags.Readable | PropertyFlags.Writable | PropertyFlags.List | PropertyFlags.NoCache)]
		public const string PropertyCategories = "Categories";
		#endregion

		private static object CreateNative(BaseObject obj)
		{
			// Always throws, so profile objects cannot get a new native through this path.
			throw new Exception("This native can not be created!");
		}
		#region Storages
		private static object GetStorages(BaseObject objStaticProp)
		{
			// The storage list is fetched from the logon's folder loader on every read and wrapped
			// in a list value.
			List<IOutlookStorageInfo> storages = OutlookExecutor.Logon.FolderLoader.GetAllStorages(false);
			return OutlookUtils.CreateListObject(storages);
		}
		#endregion
		#region Categories
		private static object GetCategories(BaseObject obj)
		{
			List<IOutlookCategory> categories = OutlookExecutor.Logon.Categories;
			return OutlookUtils.CreateListObject(categories);
		}
		private static void SetCategories(BaseObject objParent,BaseObject newValue)
		{
			// The incoming IList is converted by CreateCategoryList, and the resulting list
			// replaces the logon's categories in a single assignment.
			List<IOutlookCategory> categories = OutlookUtils.CreateCategoryList((IList) newValue.Native);
			OutlookExecutor.Logon.Categories = categories;
		}
		private static void UpdateCategories(BaseObject objList,UpdatePropertyAction action,object key,ref object native)
		{
			List<IOutlookCategory> categories = OutlookExecutor.Logon.Categories;
			// DeleteAll, Add and Update throw NotSupportedException, so categories change only
			// through SetCategories; any other action returns with no effect.
			switch (action)
			{
			case UpdatePropertyAction.DeleteAll:
			case UpdatePropertyAction.Add:
			case UpdatePropertyAction.Update:
				throw new NotSupportedException();
			default:
				return;
			}
		}
		#endregion
	}
}
