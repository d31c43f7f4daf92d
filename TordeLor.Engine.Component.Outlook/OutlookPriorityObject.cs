/*
 * Wraps the OutlookPriority enum as an engine enum object; the static constructor registers its
 * values, and CreateNative uses 0 as the default.
 */
using TordeLor.Common;
using TordeLor.Component.Outlook;
using TordeLor.Component.Outlook.Native;
using TordeLor.Engine;

namespace TordeLor.Engine.Component.Outlook
{
	public class OutlookPriorityObject : EnumObject<OutlookPriorityObject>
	{
		static OutlookPriorityObject()
		{
			Initialize<OutlookPriority>();
		}
 
		private static object CreateNative(BaseObject obj)
		{
			return CreateNative(obj,0);
		}
	}
}
