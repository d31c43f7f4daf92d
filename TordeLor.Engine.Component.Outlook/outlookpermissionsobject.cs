/*
 * Wraps one native folder access-control entry as engine properties: name, role, address, the
 * default and anonymous markers, and one boolean for each bit of its rights mask. Getters read the
 * entry on the property's Parent. Setters change the entry on the parent and assign it back to the
 * parent's Native, and SetFlag does this for every mask bit. A new wrapper gets a fresh entry, or
 * a Clone of the source's entry. Parse turns a folder selection string into the access-control
 * entries of each folder it names.
 */
using System;
using System.Collections;
using TordeLor.Common;
using TordeLor.Component.Outlook.Native;
using TordeLor.Engine;
using TordeLor.Engine.Component.Outlook;

namespace TordeLor.Engine.Component.Outlook
{
	public class OutlookPermissionsObject : BaseObject
	{
		/// <summary>
		/// Bits of the native Rights mask; each maps to one boolean property below, for example
		/// ReadAny to 0x1 and CreateItems to Create, 0x2. No member uses 0x4, so that bit is never
		/// read or changed here.
		/// </summary>
		[Flags]
		private enum FRights : uint
		{
			ReadAny = 0x1,
			Create = 0x2,
			EditOwned = 0x8,
			DeleteOwned = 0x10,
			EditAny = 0x20,
			DeleteAny = 0x40,
			CreateSubfolder = 0x80,
			Owner = 0x100,
			Contact = 0x200,
			Visible = 0x400,
			FreeBusySimple = 0x800,
			FreeBusyDetailed = 0x1000,
		}


		/// <summary>
		/// Each constant names an exposed property, and its attribute gives the wrapper type of its
		/// value.
		/// </summary>
		[PropertyMetadataAttribute(typeof(StringObject), PropertyFlags.Default)]
		public const string PropertyName = "Name";

		[PropertyMetadataAttribute(typeof(OutlookPermissionsRoleObject), PropertyFlags.Default)]
		public const string PropertyRole = "Role";

		[PropertyMetadataAttribute(typeof(OutlookAddressObject), PropertyFlags.Default)]
		public const string PropertyAddress = "Address";

		[PropertyMetadataAttribute(typeof(BooleanObject), PropertyFlags.Default)]
		public const string PropertyIsDefault = "IsDefault";

		[PropertyMetadataAttribute(typeof(BooleanObject), PropertyFlags.Default)]
		public const string PropertyIsAnonymous = "IsAnonymous";

		[PropertyMetadataAttribute(typeof(BooleanObject), PropertyFlags.Default)]
		public const string PropertyEditOwned = "EditOwned";

		[PropertyMetadataAttribute(typeof(BooleanObject), PropertyFlags.Default)]
		public const string PropertyDeleteOwned = "DeleteOwned";

		[PropertyMetadataAttribute(typeof(BooleanObject), PropertyFlags.Default)]
		public const string PropertyEditAny = "EditAny";

		[PropertyMetadataAttribute(typeof(BooleanObject), PropertyFlags.Default)]
		public const string PropertyDeleteAny = "DeleteAny";

		[PropertyMetadataAttribute(typeof(BooleanObject), PropertyFlags.Default)]
		public const string PropertyReadAny = "ReadAny";

		[PropertyMetadataAttribute(typeof(BooleanObject), PropertyFlags.Default)]
		public const string PropertyCreateItems = "CreateItems";

		[PropertyMetadataAttribute(typeof(BooleanObject), PropertyFlags.Default)]
		public const string PropertyCreateSubFolders = "CreateSubFolders";

		[PropertyMetadataAttribute(typeof(BooleanObject), PropertyFlags.Default)]
		public const string PropertyFreeBusy = "FreeBusy";

		[PropertyMetadataAttribute(typeof(BooleanObject), PropertyFlags.Default)]
		public const string PropertyFreeBusyDetailed = "FreeBusyDetailed";

		[PropertyMetadataAttribute(typeof(BooleanObject), PropertyFlags.Default)]
		public const string PropertyIsOwner = "IsOwner";

		[PropertyMetadataAttribute(typeof(BooleanObject), PropertyFlags.Default)]
		public const string PropertyIsContact = "IsContact";

		[PropertyMetadataAttribute(typeof(BooleanObject), PropertyFlags.Default)]
		public const string PropertyIsVisible = "IsVisible";

		protected static object CreateNative(BaseObject obj)
		{
			// A source object's entry is cloned, so the new wrapper holds the entry Clone returns
			// rather than the source's own; with no source, a new entry comes from StaticLoaders.
			return (obj != null) ? ((IRJAccessControl)obj.Native).Clone() : StaticLoaders.CreateAccessControl();
		}

		private static object GetName(BaseObject obj)
		{
			return Rights(obj.Parent).Name;
		}

		private static void SetName(BaseObject objParent, BaseObject newValue)
		{
			IRJAccessControl rights = Rights(objParent);
			// The name is taken from the value's ToString, not from its Native.
			rights.Name = newValue.ToString();
			objParent.Native = rights;
		}

		private static object GetRole(BaseObject obj)
		{
			return Rights(obj.Parent).Role;
		}

		private static void SetRole(BaseObject objParent, BaseObject newValue)
		{
			IRJAccessControl rights = Rights(objParent);
			// The value's Native must already be an OutlookPermissionsRole, or the cast throws.
			rights.Role = (OutlookPermissionsRole)newValue.Native;
			objParent.Native = rights;
		}

		private static object GetAddress(BaseObject obj)
		{
			// NativeObjectsConverter converts between the native address info and IOutlookAddress,
			// in this getter and in the setter below.
			return NativeObjectsConverter.ToAddress(Rights(obj.Parent).Address);
		}

		private static void SetAddress(BaseObject objParent, BaseObject newValue)
		{
			IRJAccessControl rights = Rights(objParent);
			rights.Address = NativeObjectsConverter.ToAddressInfo((IOutlookAddress)newValue.Native);
			objParent.Native = rights;
		}

		private static object GetIsDefault(BaseObject obj)
		{
			return Rights(obj.Parent).Default;
		}

		private static void SetIsDefault(BaseObject objParent, BaseObject newValue)
		{
			// Only true is accepted: an entry can be marked as the default one, but false throws
			// ArgumentException before the entry is touched.
			if ((bool)newValue.Native) {
				IRJAccessControl rights = Rights(objParent);
				rights.Default = true;
				objParent.Native = rights;
			}
			else {
				throw new ArgumentException("Cannot change the default permission, this is always a specific Role");
			}
		}

		private static object GetIsAnonymous(BaseObject obj)
		{
			return Rights(obj.Parent).Anonymous;
		}

		private static void SetIsAnonymous(BaseObject objParent, BaseObject newValue)
		{
			// Same rule as IsDefault: true marks the entry anonymous, and false throws without
			// changing it.
			if ((bool)newValue.Native) {
				IRJAccessControl rights = Rights(objParent);
				rights.Anonymous = true;
				objParent.Native = rights;
			}
			else {
				throw new ArgumentException("Cannot change the anonymous permission, this is always a specific Role");
			}
		}

		private static object GetEditOwned(BaseObject obj)
		{
			// A flag reads true when its bit is set; with Rights 0x109, EditOwned (0x8) is true
			// and DeleteOwned (0x10) is false.
			return (Rights(obj.Parent).Rights & (uint)FRights.EditOwned) != 0;
		}

		private static void SetEditOwned(BaseObject objParent, BaseObject newValue)
		{
			SetFlag(objParent, FRights.EditOwned, newValue);
		}

		private static object GetDeleteOwned(BaseObject obj)
		{
			return (Rights(obj.Parent).Rights & (uint)FRights.DeleteOwned) != 0;
		}

		private static void SetDeleteOwned(BaseObject objParent, BaseObject newValue)
		{
			SetFlag(objParent, FRights.DeleteOwned, newValue);
		}

		private static object GetEditAny(BaseObject obj)
		{
			return (Rights(obj.Parent).Rights & (uint)FRights.EditAny) != 0;
		}

		private static void SetEditAny(BaseObject objParent, BaseObject newValue)
		{
			SetFlag(objParent, FRights.EditAny, newValue);
		}

		private static object GetDeleteAny(BaseObject obj)
		{
			return (Rights(obj.Parent).Rights & (uint)FRights.DeleteAny) != 0;
		}

		private static void SetDeleteAny(BaseObject objParent, BaseObject newValue)
		{
			SetFlag(objParent, FRights.DeleteAny, newValue);
		}

		private static object GetReadAny(BaseObject obj)
		{
			return (Rights(obj.Parent).Rights & (uint)FRights.ReadAny) != 0;
		}

		private static void SetReadAny(BaseObject objParent, BaseObject newValue)
		{
			SetFlag(objParent, FRights.ReadAny, newValue);
		}

		private static object GetCreateItems(BaseObject obj)
		{
			return (Rights(obj.Parent).Rights & (uint)FRights.Create) != 0;
		}

		private static void SetCreateItems(BaseObject objParent, BaseObject newValue)
		{
			SetFlag(objParent, FRights.Create, newValue);
		}

		private static object GetCreateSubFolders(BaseObject obj)
		{
			return (Rights(obj.Parent).Rights & (uint)FRights.CreateSubfolder) != 0;
		}

		private static void SetCreateSubFolders(BaseObject objParent, BaseObject newValue)
		{
			SetFlag(objParent, FRights.CreateSubfolder, newValue);
		}

		private static object GetFreeBusy(BaseObject obj)
		{
			return (Rights(obj.Parent).Rights & (uint)FRights.FreeBusySimple) != 0;
		}

		private static void SetFreeBusy(BaseObject objParent, BaseObject newValue)
		{
			SetFlag(objParent, FRights.FreeBusySimple, newValue);
		}

		private static object GetFreeBusyDetailed(BaseObject obj)
		{
			return (Rights(obj.Parent).Rights & (uint)FRights.FreeBusyDetailed) != 0;
		}

		private static void SetFreeBusyDetailed(BaseObject objParent, BaseObject newValue)
		{
			SetFlag(objParent, FRights.FreeBusyDetailed, newValue);
		}

		private static object GetIsOwner(BaseObject obj)
		{
			return (Rights(obj.Parent).Rights & (uint)FRights.Owner) != 0;
		}

		private static void SetIsOwner(BaseObject objParent, BaseObject newValue)
		{
			SetFlag(objParent, FRights.Owner, newValue);
		}

		private static object GetIsContact(BaseObject obj)
		{
			return (Rights(obj.Parent).Rights & (uint)FRights.Contact) != 0;
		}

		private static void SetIsContact(BaseObject objParent, BaseObject newValue)
		{
			SetFlag(objParent, FRights.Contact, newValue);
		}

		private static object GetIsVisible(BaseObject obj)
		{
			return (Rights(obj.Parent).Rights & (uint)FRights.Visible) != 0;
		}

		private static void SetIsVisible(BaseObject objParent, BaseObject newValue)
		{
			SetFlag(objParent, FRights.Visible, newValue);
		}

		/// <summary>
		/// A folder selection's text (as the folder fields write it) gives the permissions of the
		/// folders it names.
		/// </summary>
		public override void Parse(IList list, string internalString)
		{
			// Two loaders work together: the logon's loader resolves the folder's Store id to a
			// storage, and the manager's loader opens the folder from its EntryId and that
			// storage's EntryId.
			IOutlookLogon logon = OutlookExecutor.Logon;
			IRJFolderLoader loader = StaticLoaders.Manager.FolderLoader;
			// The selection string is parsed into items, which the converter then turns into
			// folder infos.
			ItemsConverter converter = new ItemsConverter(logon, OutlookItemsConverter.CreateItemsFromString(logon, internalString, false));
			foreach (IOutlookFolderInfo folder in converter.GetFolderInfoList())
			{
				IRJFolderInfo info = loader.GetFolderByEntryId(folder.EntryId, logon.FolderLoader.GetStorageFromId(folder.Store).EntryId);
				// The native entries themselves are added, not wrappers; entries of several
				// folders are appended in folder order with no removal of duplicates.
				foreach (IRJAccessControl rights in info.Rights.Items)
				{
					list.Add(rights);
				}
			}
		}

		// Util
		private static IRJAccessControl Rights(BaseObject obj)
		{
			return (IRJAccessControl)obj.Native;
		}

		/// <summary>
		/// Changes only the bits in flags: true ORs them in, and false clears them with the
		/// complement. From 0x109, clearing Owner gives 0x009 and setting DeleteAny gives 0x149.
		/// The entry is then assigned back to the parent's Native.
		/// </summary>
		private static void SetFlag(BaseObject objParent, FRights flags, BaseObject value)
		{
			IRJAccessControl rights = Rights(objParent);
			if ((bool)value.Native) {
				rights.Rights |= (uint)flags;
			}
			else {
				rights.Rights &= ~(uint)flags;
			}
			objParent.Native = rights;
		}
	}
}
