/*
 * Wraps a date whose native value is an OLE Automation date (a double). It exposes day, hour,
 * minute, second, ticks and day of week as script-visible parts. Each part reader converts the
 * parent's double back to a DateTime. Each writer rebuilds the DateTime with one field replaced
 * and stores it as a double again. ToString and Parse share one fixed invariant-culture layout, so
 * text written out can be read back.
 */
using System;
using System.Globalization;

namespace TordeLor.Engine
{
    public class DateObject : BaseObject
    {
        [PropertyMetadataAttribute(typeof(DateObject), PropertyFlags.CanRead | PropertyFlags.Static | PropertyFlags.NoCache)]
        public const string PropertyNow = "Now";

        [PropertyMetadataAttribute(typeof(NumericObject), PropertyFlags.CanRead | PropertyFlags.CanWrite)]
        public const string PropertyDay = "Day";

        [PropertyMetadataAttribute(typeof(NumericObject), PropertyFlags.CanRead | PropertyFlags.CanWrite)]
        public const string PropertyHour = "Hour";

        [PropertyMetadataAttribute(typeof(NumericObject), PropertyFlags.CanRead | PropertyFlags.CanWrite)]
        public const string PropertyMinute = "Minute";

        [PropertyMetadataAttribute(typeof(NumericObject), PropertyFlags.CanRead | PropertyFlags.CanWrite)]
        public const string PropertySecond = "Second";

        [PropertyMetadataAttribute(typeof(NumericObject), PropertyFlags.CanRead | PropertyFlags.CanWrite)]
        public const string PropertyTicks = "Ticks";

        [PropertyMetadataAttribute(typeof(DayOfWeekObject), PropertyFlags.CanRead)]
        public const string PropertyDayOfWeek = "DayOfWeek";

        /// <summary>
        /// Millisecond-precision layout shared by ToString and Parse. It is read with the invariant
        /// culture so the text round-trips whatever the machine's locale.
        /// </summary>
        private const string Format = "yyyy-MM-dd HH:mm:ss.fff";

        /// <summary>
        /// The minimum DateTime after an OLE Automation round trip. It equals what CreateNative
        /// stores when there is no source, which is what IsEmpty tests against.
        /// </summary>
        public static readonly DateTime Empty = DateTime.FromOADate(DateTime.MinValue.ToOADate());

        /// <summary>
        /// Copies the source's double when one is given; otherwise it starts from Empty in OLE
        /// Automation form.
        /// </summary>
        private static object CreateNative(BaseObject obj)
        {
            if (obj != null) return (double)obj.Native;
            else return Empty.ToOADate();
        }

        private static object GetNow(BaseObject objStaticProp)
        {
            return DateTime.Now.ToOADate();
        }

        private static object GetDay(BaseObject objProp)
        {
            // Parts are returned as decimal, the form the numeric setters below also expect. For
            // example, a date on the 14th yields 14m.
            return (decimal)DateTime.FromOADate((double)objProp.Parent.Native).Day;
        }

        private static void SetDay(BaseObject objParent, BaseObject newValue)
        {
            // Casting the decimal to int truncates any fraction, so 3.9 becomes day 3.
            int day = (int)(decimal)newValue.Native;

            DateTime dt = DateTime.FromOADate((double)objParent.Native);
            // Only the day changes. The DateTime constructor throws ArgumentOutOfRangeException
            // for a day the month lacks, such as 31 in a 30-day month, and Native is then left
            // unchanged.
            dt = new DateTime(dt.Year, dt.Month, day, dt.Hour, dt.Minute, dt.Second, dt.Millisecond, dt.Kind);
            
            objParent.Native = dt.ToOADate();
        }

        private static object GetHour(BaseObject objProp)
        {
            return (decimal)DateTime.FromOADate((double)objProp.Parent.Native).Hour;
        }

        private static void SetHour(BaseObject objParent, BaseObject newValue)
        {
            int hour = (int)(decimal)newValue.Native;

            DateTime dt = DateTime.FromOADate((double)objParent.Native);
            // Hours outside 0 to 23 throw here, before Native is touched.
            dt = new DateTime(dt.Year, dt.Month, dt.Day, hour, dt.Minute, dt.Second, dt.Millisecond, dt.Kind);

            objParent.Native = dt.ToOADate();
        }

        private static object GetMinute(BaseObject objProp)
        {
            return (decimal)DateTime.FromOADate((double)objProp.Parent.Native).Minute;
        }

        private static void SetMinute(BaseObject objParent, BaseObject newValue)
        {
            int minute = (int)(decimal)newValue.Native;

            DateTime dt = DateTime.FromOADate((double)objParent.Native);
            dt = new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, minute, dt.Second, dt.Millisecond, dt.Kind);

            objParent.Native = dt.ToOADate();
        }

        private static object GetSecond(BaseObject objProp)
        {
            return (decimal)DateTime.FromOADate((double)objProp.Parent.Native).Second;
        }

        private static void SetSecond(BaseObject objParent, BaseObject newValue)
        {
            int second = (int)(decimal)newValue.Native;

            DateTime dt = DateTime.FromOADate((double)objParent.Native);
            dt = new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, second, dt.Millisecond, dt.Kind);

            objParent.Native = dt.ToOADate();
        }

        private static object GetTicks(BaseObject objProp)
        {
            return (decimal)DateTime.FromOADate((double)objProp.Parent.Native).Ticks;
        }

        private static void SetTicks(BaseObject objParent, BaseObject newValue)
        {
            // Ticks are absolute 100-nanosecond units, so the whole date is replaced rather than
            // one part.
            long ticks = (long)(decimal)newValue.Native;

            DateTime dt = new DateTime(ticks);
            objParent.Native = dt.ToOADate();
        }

        private static object GetDayOfWeek(BaseObject objProp)
        {
            return DateTime.FromOADate((double)objProp.Parent.Native).DayOfWeek;
        }

        public override bool IsEmpty
        {
            // True only when the stored date equals Empty, the default CreateNative produces.
            get { return DateTime.FromOADate((double)Native) == Empty; }
        }

        /// <summary>
        /// Both sides are read as OLE Automation doubles, so obj must be backed by a date. Only
        /// Equal, Greater and Less are handled; any other condition throws.
        /// </summary>
        public override bool CompareTo(BaseObject obj, BlockCondition condition)
        {
            DateTime left = DateTime.FromOADate((double)Native);
            DateTime right = DateTime.FromOADate((double)obj.Native);

            switch (condition)
            {
                case BlockCondition.Equal: return left == right;
                case BlockCondition.Greater: return left > right;
                case BlockCondition.Less: return left < right;
            }
            throw new Exception("obsolete");
        }

        public override BaseObject ConvertTo(Type type, object data)
        {
            if (type == typeof(StringObject))
            {
                DateTime dt = DateTime.FromOADate((double)Native);
                StringObject obj = new StringObject();

                // Without format data the current culture's default pattern is used, unlike
                // ToString, which uses the fixed invariant Format.
                if (data != null)
                {
                    DateFormat format = (DateFormat)data;

                    if (format.Manual != null) // User format
                    {
                        IFormatProvider ifp = null;

                        // An unknown culture name is swallowed and ifp stays null, so formatting
                        // falls back to the current culture.
                        if (!string.IsNullOrEmpty(format.Culture)) // User culture
                        {
                            try { ifp = CultureInfo.GetCultureInfo(format.Culture).DateTimeFormat; }
                            catch { }
                        }

                        obj.Native = dt.ToString(format.Manual, ifp);
                    }
                    else throw new NotImplementedException(); // Standard format
                }
                else obj.Native = dt.ToString();

                return obj;
            }
            else return base.ConvertTo(type, data);
        }

        public override void Parse(string internalString)
        {
            // Accepts only the exact Format layout; anything else throws FormatException.
            DateTime dt = DateTime.ParseExact(internalString, Format, CultureInfo.InvariantCulture);
            Native = dt.ToOADate();
        }

        public override bool TryParse(string anyString)
        {
            DateTime dt;
            // Tries culture-aware parsing of free text first, then the exact internal layout. A
            // failed exact parse is swallowed, so the method returns false instead of throwing.
            if (DateTime.TryParse(anyString, out dt))
            {
                Native = dt.ToOADate();
                return true;
            }
            else
                try { Parse(anyString); return true; }
                catch { }

            return false;
        }

        public override string ToString()
        {
            return DateTime.FromOADate((double)Native).ToString(Format, CultureInfo.InvariantCulture);
        }
    }
}
