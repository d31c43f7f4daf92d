/*
 * Exposes the OutlookImportance enum as an engine enum object, created through CreateNative(obj,
 * 0).
 */
using TordeLor.Component.Outlook.Native;

namespace TordeLor.Engine.Component.Outlook
{
	public class OutlookImportanceObject : EnumObject<OutlookImportanceObject>
	{
		static OutlookImportanceObject() {
			Initialize<OutlookImportance>();
		}

		private static object CreateNative(BaseObject obj)
		{
			return CreateNative(obj, 0);
		}
	}
}
