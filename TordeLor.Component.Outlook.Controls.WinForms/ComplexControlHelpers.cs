using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TordeLor.Component.Outlook.Native;
using TordeLor.Engine.Component.Outlook;

namespace TordeLor.Component.Outlook.Controls.WinForms
{
	/// <summary>
	/// What the fields on the native add-in's selections (address books, prioritized folders)
	/// share: their check items checked against the session, and described as the folder fields
	/// describe theirs.
	/// </summary>
	internal static class ComplexControlHelpers
	{
		/// <summary>False when the item names nothing the session has any more.</summary>
		public static bool Cleanup(ComCleaner cleaner, IRJCheckItem item)
		{
			return item == null || Exists(cleaner, item);
		}

		/// <summary>Drops the items that name nothing the session has; false when any was dropped.</summary>
		public static bool Cleanup(ComCleaner cleaner, IList<IRJCheckItem> items)
		{
			if (items == null)
			{
				return true;
			}
			int count = items.Count;
			foreach (IRJCheckItem item in items.Where(i => !Exists(cleaner, i)).ToList())
			{
				items.Remove(item);
			}
			return items.Count == count;
		}

		static bool Exists(ComCleaner cleaner, IRJCheckItem item)
		{
			if (item.UserAddress == "*" || item.Path.Length == 0)
			{
				return true;
			}
			if (item.ItemType == OutlookItemType.Address)
			{
				return cleaner.Get<IRJAddressBook>(StaticLoaders.Manager.SearchAddressBook(item)) != null;
			}
			return OutlookExecutor.Logon.FolderLoader.ValidateItemCheck(OutlookItemsConverter.ToOutlookCheckItems(new[] { item })[0]);
		}

		public static string GetFolderDescription(string check, IList<IRJCheckItem> items, DescriptionMode mode)
		{
			return OutlookDisplayHelper.FormatCheckDescription(check, OutlookItemsConverter.ToOutlookCheckItems(items), mode);
		}

		/// <summary>The item's path as shown; with types, as a key that tells two items apart.</summary>
		public static string GetFullName(this IRJCheckItem item, bool withTypes)
		{
			return string.Join("\\", item.Path.Select(p => withTypes ? p.FolderType + ":" + p.Name : p.Path ?? p.Name).ToArray());
		}
	}

	/// <summary>The ids of the layout properties the fields take.</summary>
	internal static class LayoutConstants
	{
		public const string PropertyIdObjectType = "ObjectType";
	}

	/// <summary>An image for each folder type, by the type's number (blank placeholders).</summary>
	internal static class FolderImages
	{
		public static ImageList GetFolderColorImages()
		{
			ImageList images = new ImageList { ColorDepth = ColorDepth.Depth32Bit, ImageSize = new Size(16, 16) };
			int count = Enum.GetValues(typeof(OutlookFolderType)).Cast<int>().Max() + 1;
			for (int i = 0; i < count; i++)
			{
				images.Images.Add(new Bitmap(16, 16));
			}
			return images;
		}
	}

	/// <summary>
	/// The folder picker of the priority list: the folders field's picker (ConfigForm) on this
	/// thread's Outlook logon, its checked folders given as the native add-in's check items.
	/// </summary>
	internal sealed class EditFolderPriorityForm : IDisposable
	{
		readonly ComCleaner cleaner;
		readonly ConfigForm form = new ConfigForm();
		bool showFolders;
		readonly bool showDistlist;

		public EditFolderPriorityForm(ComCleaner cleaner, bool showFolders, bool showDistlist)
		{
			this.cleaner = cleaner;
			this.showFolders = showFolders;
			this.showDistlist = showDistlist;
		}

		/// <summary>Lists the folders (checkable, with their subfolders) rather than the stores only.</summary>
		public void SetList(bool value)
		{
			showFolders = value;
		}

		public DialogResult ShowDialog(IWin32Window owner)
		{
			form.Initialize(OutlookExecutor.Logon, null, showFolders, showDistlist);
			return form.ShowDialog(owner);
		}

		public IList<IRJCheckItem> GetSelectedFolders()
		{
			return cleaner.Items<IRJCheckItem>(form.GetItems().Select(OutlookItemsConverter.ToCheckItem));
		}

		public void Dispose()
		{
			form.Dispose();
		}
	}
}
