/*
 * Registers the eight OutlookItemType values, None through Post, as this enum-backed object's
 * value set; CreateNative passes conversion to the base helper with 0.
 */
using TordeLor.Component.Outlook.Native;
using TordeLor.Engine.Component.Outlook.Properties;

namespace TordeLor.Engine.Component.Outlook
{
	public class OutlookItemTypeObject : EnumObject<OutlookItemTypeObject>
	{
		static OutlookItemTypeObject()
		{
			// The static constructor runs once before first use, so the list is set before any
			// conversion.
			EnumObject<OutlookItemTypeObject>.Initialize(new object[8]
			{
				OutlookItemType.None,
				OutlookItemType.Message,
				OutlookItemType.Contact,
				OutlookItemType.Appointment,
				OutlookItemType.JournalEntry,
				OutlookItemType.Note,
				OutlookItemType.Task,
				OutlookItemType.Post
			});
		}

		private static object CreateNative(BaseObject obj)
		{
			return EnumObject<OutlookItemTypeObject>.CreateNative(obj, 0);
		}
	}
}
