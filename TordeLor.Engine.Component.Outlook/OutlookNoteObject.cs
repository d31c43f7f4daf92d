/*
 * Exposes a note item's subject and body text to the engine as writable string properties,
 * following the same pattern as messages. Getters read the note from the property object's Parent,
 * and setters change the parent's native note and then assign it back to Native. A null argument
 * to CreateNative creates a new note through the shared logon session. Unlike the message body
 * getter, GetBodyText returns the body unchanged, so it can be null.
 */
using TordeLor.Component.Outlook.Native;
using TordeLor.Engine;

namespace TordeLor.Engine.Component.Outlook
{
	public class OutlookNoteObject : OutlookItemObject
	{
		[PropertyMetadata(typeof(StringObject), PropertyFlags.Readable | PropertyFlags.Writable)]
		public const string PropertySubject = "Subject";
		[PropertyMetadata(typeof(StringObject), PropertyFlags.Readable | PropertyFlags.Writable)]
		public const string PropertyBodyText = "BodyText";

		protected static object CreateNative(BaseObject obj)
		{
			if (null == obj)
			{
				return OutlookUtils.CreateNote(OutlookExecutor.Logon);
			}
			else
			{
				return obj.Native;
			}
		}
 
		#region Subject
		/// <summary>
		/// The argument is the property object, so the note is taken from its Parent.
		/// </summary>
		protected static object GetSubject(BaseObject obj)
		{
			IOutlookNote note = Note(obj.Parent);
			return note.Properties.GetString(Tags.PR_SUBJECT);
		}
		protected static void SetSubject(BaseObject objParent, BaseObject newValue)
		{
			IOutlookNote note = Note(objParent);
			note.Properties.Set(Tags.PR_SUBJECT, newValue.ToString());
			objParent.Native = note;
		}
		#endregion
		#region BodyText
		protected static object GetBodyText(BaseObject obj)
		{
			// No null check is made here, so a missing body is returned as null.
			return Note(obj.Parent).BodyText;
		}
		protected static void SetBodyText(BaseObject objParent, BaseObject newValue)
		{
			IOutlookNote note = Note(objParent);
			note.BodyText = newValue.ToString();
			objParent.Native = note;
		}
		#endregion
 
		public static IOutlookNote Note(BaseObject obj)
		{
			return (IOutlookNote) obj.Native;
		}

		public override void Restore(BlockDataCollection data)
		{
			IOutlookNote message = (IOutlookNote) Native;
		}
	}
}
