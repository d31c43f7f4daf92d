using System;
using System.Globalization;

namespace TordeLor.Engine.TimeObject
{
	/// <summary>
	/// The days of the week a time range applies to.
	/// </summary>
	[Flags]
	public enum DaysOfWeek
	{
		Monday = 1,
		Tuesday = 2,
		Wednesday = 4,
		Thursday = 8,
		Friday = 16,
		Saturday = 32,
		Sunday = 64,
		All = Monday | Tuesday | Wednesday | Thursday | Friday | Saturday | Sunday
	}

	/// <summary>
	/// A time range of the day (From-To, both zero for the whole day) on some days of the week.
	/// Its text is "From-To Days", e.g. "08:00:00-17:30:00 Monday, Friday".
	/// </summary>
	public struct Time
	{
		public TimeSpan From;
		public TimeSpan To;
		public DaysOfWeek Days;

		public static Time Parse(string text)
		{
			int space = text.IndexOf(' ');
			string[] times = text.Substring(0, space).Split('-');
			return new Time
			{
				From = TimeSpan.ParseExact(times[0], "c", CultureInfo.InvariantCulture),
				To = TimeSpan.ParseExact(times[1], "c", CultureInfo.InvariantCulture),
				Days = (DaysOfWeek)Enum.Parse(typeof(DaysOfWeek), text.Substring(space + 1))
			};
		}

		public override string ToString()
		{
			return From.ToString("c", CultureInfo.InvariantCulture) + "-" + To.ToString("c", CultureInfo.InvariantCulture) + " " + Days;
		}
	}

	/// <summary>
	/// Engine object holding a <see cref="Time"/>; without a source it is the whole day of every day.
	/// </summary>
	public class TimeRangeObject : BaseObject
	{
		private static object CreateNative(BaseObject obj)
		{
			return obj != null ? (Time)obj.Native : new Time { Days = DaysOfWeek.All };
		}

		public override void Parse(string internalString)
		{
			Native = Time.Parse(internalString);
		}

		public override string ToString()
		{
			return Native.ToString();
		}
	}
}
