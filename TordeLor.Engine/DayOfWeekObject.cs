/*
 * Enum object over the .NET DayOfWeek members; without a source it defaults to index 0, Sunday.
 */
using System;

namespace TordeLor.Engine
{
    public class DayOfWeekObject : EnumObject<DayOfWeekObject>
    {
        static DayOfWeekObject()
        {
            Initialize<DayOfWeek>();
        }

        private static object CreateNative(BaseObject obj)
        {
            return CreateNative(obj, 0);
        }
    }
}
