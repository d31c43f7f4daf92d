/*
 * Exposes an Outlook contact to the engine as named properties. Each constant carries a
 * PropertyMetadata attribute giving its value type and access flags. The static getters and
 * setters read or write the native IOutlookContact held in a BaseObject's Native: getters receive
 * the property object and reach the contact through its Parent, while setters receive the owning
 * object directly. The three e-mail properties share one reader and one writer that differ only in
 * the ContactEmail slot passed to the address loader. Distribution list members are read and
 * updated through the contact's Group.
 */
using System;
using System.Collections.Generic;

using TordeLor.Engine;
using TordeLor.Component.Outlook.Native;

namespace TordeLor.Engine.Component.Outlook
{
	public class OutlookContactObject : OutlookItemObject
	{
		#region Constants
		/// <summary>
		/// Members is the only list-valued property here; IsDistList is read-only and the others
		/// allow both reading and writing.
		/// </summary>
		[PropertyMetadata(typeof(BooleanObject),
			PropertyFlags.ReadAccess)]
		public const string PropertyIsDistList = "IsDistList";
		[PropertyMetadata(typeof(OutlookAddressObject),
			PropertyFlags.ReadAccess | PropertyFlags.WriteAccess | PropertyFlags.List)]
		public const string PropertyMembers = "Members";
		[PropertyMetadata(typeof(OutlookAddressObject),
			PropertyFlags.ReadAccess | PropertyFlags.WriteAccess)]
		public const string PropertyEmail = "Email";

		[PropertyMetadata(typeof(OutlookAddressObject),
			PropertyFlags.ReadAccess | PropertyFlags.WriteAccess)]
		public const string PropertyEmail2 = "Email2";
		[PropertyMetadata(typeof(OutlookAddressObject),
			PropertyFlags.ReadAccess | PropertyFlags.WriteAccess)]
		public const string PropertyEmail3 = "Email3";
		#endregion // Constants


		#region Properties
		#region Email
		protected static object GetEmail(BaseObject obj)
		{
			return OutlookContactObject.CreateEmailObject(obj, OutlookItemObjectType.ContactEmail1);
		}
		#endregion // Email

		#region Email2
		protected static object GetEmail2(BaseObject obj)
		{
			return OutlookContactObject.CreateEmailObject(obj, OutlookItemObjectType.ContactEmail2);
		}
		#endregion // Email2

		#region Email3
		protected static object GetEmail3(BaseObject obj)
		{
			return OutlookContactObject.CreateEmailObject(obj, OutlookItemObjectType.ContactEmail3);
		}
		#endregion // Email3

		protected static void SetEmail(BaseObject objParent, BaseObject newValue)
		{
			SetEmailObject(objParent, newValue, OutlookItemObjectType.ContactEmail1);
		}

		protected static void SetEmail2(BaseObject objParent, BaseObject newValue)
		{
			SetEmailObject(objParent, newValue, OutlookItemObjectType.ContactEmail2);
		}

		protected static void SetEmail3(BaseObject objParent, BaseObject newValue)
		{
			SetEmailObject(objParent, newValue, OutlookItemObjectType.ContactEmail3);
		}

		#region Private Email
		/// <summary>
		/// Writes the address given into the contact's e-mail slot.
		/// </summary>
		private static void SetEmailObject(BaseObject objParent, BaseObject newValue, OutlookItemObjectType objectId)
		{
			// The slot for the chosen ContactEmail index is fetched from the address loader, and
			// then display name, type and address are copied into it one by one from the new
			// value's native address rather than replacing the slot object.
			IOutlookContact contact = OutlookContactObject.Contact(objParent);
			IOutlookAddress slot = (IOutlookAddress)OutlookExecutor.Logon.AddressLoader.CreateObject(contact, objectId);
			IOutlookAddress value = (IOutlookAddress)newValue.Native;
			slot.DisplayName = value.DisplayName;
			slot.Type = value.Type;
			slot.Email = value.Email;
			// The edited contact is stored back into the parent's Native once its slot fields have
			// been changed.
			objParent.Native = contact;
		}

		private static object CreateEmailObject(BaseObject obj, OutlookItemObjectType objectId)
		{
			IOutlookAddressLoader loader = OutlookExecutor.Logon.AddressLoader;
			IOutlookObject val = loader.CreateObject(
				OutlookContactObject.Contact(obj.Parent), objectId);
			// A missing slot is reported as an ErrorObject.Exception whose message names the slot,
			// e.g. "Failed to read Email(ContactEmail2)" when reading Email2.
			if (val == null)
			{
				string strMessage = String.Format(@"Failed to read Email({0})", objectId);
				throw new ErrorObject.Exception(new Exception(strMessage));
			}
			return val;
		}
		#endregion Private Email

		#region IsDistList
		private static object GetIsDistList(BaseObject obj)
		{
			return OutlookContactObject.Contact(obj.Parent).IsGroup;
		}
		#endregion // IsDistList

		#region Members
		private static object GetMembers(BaseObject obj)
		{
			IOutlookContact contact = OutlookContactObject.Contact(obj.Parent);
			// Members are loaded from the contact's Group and wrapped by OutlookUtils into the
			// engine's list object.
			IOutlookAddressCollection val = OutlookExecutor.Logon.AddressLoader.GetAddressMembers(
				contact.Group);
			return OutlookUtils.CreateListObject(val);
		}
		private static void SetMembers(BaseObject objParent, BaseObject newValue)
		{
		}
		/// <summary>
		/// Each list change is passed, with its action, key and native value, to
		/// OutlookAddressObject to be applied to the contact's Group.
		/// </summary>
		private static void UpdateMembers(BaseObject objList, UpdatePropertyAction action, object key, ref object native)
		{
			OutlookAddressObject.UpdateGroupMembers(OutlookContactObject.Contact(objList.Parent).Group, action, key, native);
		}
		#endregion // Members

		#region Private Contact
		private static object CreateNative(BaseObject obj)
		{
			// With no source object a new contact is created through the current logon; otherwise
			// the existing native object is reused.
			if (obj == null)
			{
				return OutlookUtils.CreateContact(OutlookExecutor.Logon);
			}
			return obj.Native;
		}
		#endregion // Private Contact

		public static IOutlookContact Contact(BaseObject obj)
		{
			// The cast throws InvalidCastException when Native holds something other than an
			// IOutlookContact, and a null Native yields null.
			return (IOutlookContact)obj.Native;
		}
		#endregion
	}
}
