/*
 * Exposes a message item's fields to the engine as named properties, each declared by a constant
 * whose attribute gives its value type and its readable, writable or list flags. Getters receive
 * the property object and reach the message through its Parent, while setters receive the parent
 * object itself. Each setter casts the parent's native message, changes it, and assigns it back to
 * the parent's Native. The To, Cc and Bcc lists also have Update handlers for item edits, and a
 * whole-list set deletes every recipient of that type before adding the new ones in order.
 */
using System.Collections;
using System.Collections.Generic;

using TordeLor.Common;
using TordeLor.Component.Outlook.Native;
using TordeLor.Engine;

namespace TordeLor.Engine.Component.Outlook
{
	public class OutlookMessageObject : OutlookItemObject
	{
		#region Subject
		[PropertyMetadata(typeof(StringObject), PropertyFlags.Readable | PropertyFlags.Writable)]
		public const string PropertySubject = "Subject";
		#endregion
		#region Received
		[PropertyMetadata(typeof(DateObject), PropertyFlags.Readable | PropertyFlags.Writable)]
		public const string PropertyReceived = "Received";
		#endregion
		#region BodyText
		[PropertyMetadata(typeof(StringObject), PropertyFlags.Readable | PropertyFlags.Writable)]
		public const string PropertyBodyText = "BodyText";
		#endregion
		#region BodyHtml
		[PropertyMetadata(typeof(StringObject), PropertyFlags.Readable | PropertyFlags.Writable)]
		public const string PropertyBodyHtml = "BodyHtml";
		#endregion
		#region IsBodyHtml
		/// <summary>
		/// Readable only, so there is no setter; the value is derived from the message's body type
		/// in GetIsBodyHtml.
		/// </summary>
		[PropertyMetadata(typeof(BooleanObject), PropertyFlags.Readable)]
		public const string PropertyIsBodyHtml = "IsBodyHtml";
		#endregion
		#region Mime
		[PropertyMetadata(typeof(DataObject), PropertyFlags.Readable | PropertyFlags.Writable)]
		public const string PropertyMime = "Mime";
		#endregion
		#region From
		[PropertyMetadata(typeof(OutlookAddressObject), PropertyFlags.Readable | PropertyFlags.Writable)]
		public const string PropertyFrom = "From";
		#endregion
		#region Sender
		[PropertyMetadata(typeof(OutlookAddressObject), PropertyFlags.Readable | PropertyFlags.Writable)]
		public const string PropertySender = "Sender";
		#endregion
		#region To
		[PropertyMetadata(typeof(OutlookAddressObject), PropertyFlags.Readable | PropertyFlags.Writable | PropertyFlags.List)]
		public const string PropertyTo = "To";
		#endregion
		#region Cc
		[PropertyMetadata(typeof(OutlookAddressObject), PropertyFlags.Readable | PropertyFlags.Writable | PropertyFlags.List)]
		public const string PropertyCc = "Cc";
		#endregion
		#region Bcc
		[PropertyMetadata(typeof(OutlookAddressObject), PropertyFlags.Readable | PropertyFlags.Writable | PropertyFlags.List)]
		public const string PropertyBcc = "Bcc";
		#endregion

		#region CreateNative
		/// <summary>
		/// A null argument creates a new message from the shared logon session; otherwise the
		/// object's existing native is reused.
		/// </summary>
		protected static object CreateNative(BaseObject obj)
		{
			if (null == obj)
			{
				return OutlookUtils.CreateMessage(OutlookExecutor.Logon);
			}
			else
			{
				return obj.Native;
			}
		}
		#endregion
		#region Subject
		/// <summary>
		/// The argument is the property object, so the message comes from its Parent; setters are
		/// passed the parent directly.
		/// </summary>
		protected static object GetSubject(BaseObject obj)
		{
			IOutlookMessage message = Message(obj.Parent);
			return message.Properties.GetString(Tags.PR_SUBJECT);
		}
		protected static void SetSubject(BaseObject objParent, BaseObject newValue)
		{
			IOutlookMessage message = Message(objParent);
			message.Properties.Set(Tags.PR_SUBJECT, newValue.ToString());
			// Assigns the message back through the parent's Native setter, as every setter in this
			// class does after changing it.
			objParent.Native = message;
		}
		#endregion
		#region Received
		protected static object GetReceived(BaseObject obj)
		{
			return Message(obj.Parent).Received;
		}
		protected static void SetReceived(BaseObject objParent, BaseObject newValue)
		{
			IOutlookMessage message = Message(objParent);
			// This is an unboxing cast, so newValue.Native must hold a boxed double; any other
			// boxed type throws InvalidCastException.
			message.Received = (double) newValue.Native;
			objParent.Native = message;
		}
		#endregion
		#region Mime
		protected static object GetMime(BaseObject obj)
		{
			return Message(obj.Parent).Mime;
		}
		protected static void SetMime(BaseObject objParent, BaseObject newValue)
		{
			IOutlookMessage message = Message(objParent);
			// Native must be a DataStream; ReleaseInternalObject(false,false) is then called on
			// the message before it is stored back.
			message.Mime = (DataStream) newValue.Native;
			message.ReleaseInternalObject(false,false);
			objParent.Native = message;
		}
		#endregion
		#region BodyText
		protected static object GetBodyText(BaseObject obj)
		{
			string body = Message(obj.Parent).BodyText;
			// A null body becomes an empty string, so readers of this property never see null.
			if (null == body)
				body = string.Empty;
			return body;
		}
		protected static void SetBodyText(BaseObject objParent, BaseObject newValue)
		{
			IOutlookMessage message = Message(objParent);
			message.BodyText = newValue.ToString();
			objParent.Native = message;
		}
		#endregion
		#region IsBodyHtml
		protected static object GetIsBodyHtml(BaseObject obj)
		{
			OutlookBodyType type = Message(obj.Parent).BodyType;
			// Rtf counts as HTML here as well as Html; any other body type gives false.
			return ((OutlookBodyType.Rtf == type) || (OutlookBodyType.Html == type));
		}
		#endregion
		#region BodyHtml
		protected static object GetBodyHtml(BaseObject obj)
		{
			string body = Message(obj.Parent).BodyHtml;
			if (null == body)
				body = string.Empty;
			return body;
		}
		protected static void SetBodyHtml(BaseObject objParent, BaseObject newValue)
		{
			IOutlookMessage message = Message(objParent);
			message.BodyHtml = newValue.ToString();
			objParent.Native = message;
		}
		#endregion
		#region From
		protected static object GetFrom(BaseObject obj)
		{
			return Message(obj.Parent).From;
		}
		protected static void SetFrom(BaseObject objParent, BaseObject newValue)
		{
			IOutlookMessage message = Message(objParent);
			message.From = (IOutlookAddress) newValue.Native;
			objParent.Native = message;
		}
		#endregion
		#region Sender
		protected static object GetSender(BaseObject obj)
		{
			return Message(obj.Parent).Sender;
		}
		protected static void SetSender(BaseObject objParent, BaseObject newValue)
		{
			IOutlookMessage message = Message(objParent);
			message.Sender = (IOutlookAddress) newValue.Native;
			objParent.Native = message;
		}
		#endregion
		#region Recipients
		protected static object GetTo(BaseObject objProp)
		{
			IOutlookMessage message = Message(objProp.Parent);
			// The message's To collection is wrapped by CreateListObject into a list value for the
			// engine.
			return OutlookUtils.CreateListObject(message.To);
		}
		protected static void SetTo(BaseObject objParent, BaseObject newValue)
		{
			SetNewRecipients(objParent, newValue, OutlookAddressType.To);
		}
		protected static void UpdateTo(BaseObject objListProp,UpdatePropertyAction action,object key,ref object native)
		{
			// The argument is the list property, so its Parent is the message object and its
			// Native is the message itself.
			IOutlookMessage message = (IOutlookMessage) objListProp.Parent.Native;
			UpdateRecipient(message,OutlookAddressType.To,action,key,ref native);
		}
		protected static object GetCc(BaseObject objProp)
		{
			IOutlookMessage message = Message(objProp.Parent);
			return OutlookUtils.CreateListObject(message.Cc);
		}
		protected static void SetCc(BaseObject objParent, BaseObject newValue)
		{
			SetNewRecipients(objParent, newValue, OutlookAddressType.Cc);
		}
		protected static void UpdateCc(BaseObject objListProp,UpdatePropertyAction action,object key,ref object native)
		{
			IOutlookMessage message = (IOutlookMessage) objListProp.Parent.Native;
			UpdateRecipient(message,OutlookAddressType.Cc,action,key,ref native);
		}
		protected static object GetBcc(BaseObject objProp)
		{
			IOutlookMessage message = Message(objProp.Parent);
			return OutlookUtils.CreateListObject(message.Bcc);
		}
		protected static void SetBcc(BaseObject objParent, BaseObject newValue)
		{
			SetNewRecipients(objParent, newValue, OutlookAddressType.Bcc);
		}
		protected static void UpdateBcc(BaseObject objListProp,UpdatePropertyAction action,object key,ref object native)
		{
			IOutlookMessage message = (IOutlookMessage) objListProp.Parent.Native;
			UpdateRecipient(message,OutlookAddressType.Bcc,action,key,ref native);
		}
		/// <summary>
		/// Replaces every recipient of one type: all existing ones are removed first, then each
		/// element of newValue.Native, which must be an IList of IOutlookAddress, is added in list
		/// order. An empty list leaves that type with no recipients. The native returned by each
		/// Add lands in oDummy and is discarded.
		/// </summary>
		protected static void SetNewRecipients(BaseObject objParent, BaseObject newValue, OutlookAddressType addressType)
		{
			IOutlookMessage message = Message(objParent);
			IList recipients = (IList) newValue.Native;
			
			// delete all previous recipients
			object oDummy = null;
			// The key -1 becomes index -1 in UpdateRecipient and is passed to DeleteRecipient
			// together with the address type.
			UpdateRecipient(message, addressType, UpdatePropertyAction.DeleteAll, -1, ref oDummy);
			// set new one
			foreach (object oRc in recipients)
			{
				oDummy = oRc;
				// Key -1 is passed to CreateRecipient for every element in the new list.
				UpdateRecipient(message, addressType, UpdatePropertyAction.Add, -1, ref oDummy);
			}
		}
		protected static void UpdateRecipient(IOutlookMessage message,OutlookAddressType type,UpdatePropertyAction action,object key,ref object native)
		{
			// A null key maps to -1; any other key must be a boxed int or the cast throws. For
			// example, SetNewRecipients passes a boxed -1, which gives index -1.
			int index = null == key ? -1 : (int) key;
			// Add and Update replace native with the recipient the message returns; any action not
			// listed here does nothing.
			switch (action)
			{
			case UpdatePropertyAction.DeleteAll:
				message.DeleteRecipient(index,type);
				break;
			case UpdatePropertyAction.Add:
				native = message.CreateRecipient(index,type,(IOutlookAddress) native);
				break;
			case UpdatePropertyAction.Update:
				native = message.ReplaceRecipient(index,type,(IOutlookAddress) native);
				break;
			}
		}
		#endregion
 
		/// <summary>
		/// Direct cast of Native; a native that is not an IOutlookMessage throws
		/// InvalidCastException.
		/// </summary>
		public static IOutlookMessage Message(BaseObject obj)
		{
			return (IOutlookMessage) obj.Native;
		}

		public override void Restore(BlockDataCollection data)
		{
			IOutlookMessage message = (IOutlookMessage) Native;
		}
	}
}
