using System;
using TordeLor.Component.Outlook.Native;

namespace TordeLor.Engine.Component.Outlook
{
    /// <summary>
    /// A scheduled trigger: on which days, between which times (when the date flags say so), how
    /// often it polls (PollPeriod in the unit its period flag names), and which items it takes.
    /// </summary>
    public class TriggerScheduler : OutlookTrigger
    {
        public TriggerScheduler(IOutlookLogon logon)
            : base(logon, OutlookTriggerType.Scheduler)
        {
            DateFrom = DateTime.Today;
            DateTo = DateTime.Today;
        }

        public OutlookSchedulerFlags Flags { get; set; }

        public int PollPeriod { get; set; }

        public DateTime DateFrom { get; set; }

        public DateTime DateTo { get; set; }

        public override void Load(string path)
        {
            base.Load(path);
            RegistryHelper key = RegistryHelper.OpenReadKey(path);
            if (key != null)
            {
                Flags = key.GetEnum<OutlookSchedulerFlags>("Flags");
                PollPeriod = key.GetInt("PollPeriod");
                DateFrom = ReadDate(key, "DateFrom");
                DateTo = ReadDate(key, "DateTo");
                key.Close();
            }
        }

        public override void Save(string path)
        {
            base.Save(path);
            string subKeyName;
            RegistryHelper writable = RegistryHelper.GetBaseKeyFromKeyName(path, out subKeyName).CreateSubKey(subKeyName);
            if (writable != null)
            {
                writable.SetEnum("Flags", Flags);
                writable.SetInt("PollPeriod", PollPeriod);
                writable.SetString("DateFrom", DateFrom.ToString("o"));
                writable.SetString("DateTo", DateTo.ToString("o"));
                writable.Close();
            }
        }

        static DateTime ReadDate(RegistryHelper key, string name)
        {
            DateTime value;
            return DateTime.TryParse(key.GetString(name), null, System.Globalization.DateTimeStyles.RoundtripKind, out value) ? value : DateTime.Today;
        }
    }

    /// <summary>
    /// A manual trigger: where the group is offered (OutlookManualFlags).
    /// </summary>
    public class TriggerManual : OutlookTrigger
    {
        public TriggerManual(IOutlookLogon logon)
            : base(logon, OutlookTriggerType.Manual)
        {
        }

        public OutlookManualFlags ManualFlags { get; set; }

        public override void Load(string path)
        {
            base.Load(path);
            RegistryHelper key = RegistryHelper.OpenReadKey(path);
            if (key != null)
            {
                ManualFlags = key.GetEnum<OutlookManualFlags>("ManualFlags");
                key.Close();
            }
        }

        public override void Save(string path)
        {
            base.Save(path);
            string subKeyName;
            RegistryHelper writable = RegistryHelper.GetBaseKeyFromKeyName(path, out subKeyName).CreateSubKey(subKeyName);
            if (writable != null)
            {
                writable.SetEnum("ManualFlags", ManualFlags);
                writable.Close();
            }
        }
    }
}
