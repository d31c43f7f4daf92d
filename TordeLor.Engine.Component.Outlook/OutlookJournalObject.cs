/*
 * Script object for Outlook journal entries built on the message object; CreateNative returns the
 * native journal of an existing object or, given null, creates one through OutlookExecutor's
 * current logon.
 */
using TordeLor.Common;
using TordeLor.Component.Outlook.Native;

namespace TordeLor.Engine.Component.Outlook
{
	public class OutlookJournalObject : OutlookMessageObject
	{
		protected static object CreateNative(BaseObject obj)
		{
			if (obj != null)
			{
				return obj.Native;
			}
			return OutlookUtils.CreateJournal(OutlookExecutor.Logon);
		}

		public static IOutlookJournal Journal(BaseObject obj)
		{
			return (IOutlookJournal)obj.Native;
		}

		public override void Restore(BlockDataCollection data)
		{
			IOutlookJournal outlookJournal = (IOutlookJournal)base.Native;
		}
	}
}
