using System;
using System.Collections.ObjectModel;
using TordeLor.Component.Outlook.Native;

namespace TordeLor.Engine.Component.Outlook
{
    /// <summary>
    /// What starts a group: by hand, an incoming, outgoing or new message, or a schedule; it may
    /// wait a delay first, a random one when IsRandom. Kept in the registry under its group's
    /// Triggers key.
    /// </summary>
    public class OutlookTrigger : IOutlookTrigger
    {
        readonly IOutlookLogon logon;

        public OutlookTrigger(IOutlookLogon logon, OutlookTriggerType type)
        {
            this.logon = logon;
            Id = Guid.NewGuid();
            Type = type;
            IsEnabled = true;
        }

        public static OutlookTrigger Create(IOutlookLogon logon, OutlookTriggerType type)
        {
            if (type == OutlookTriggerType.Scheduler)
                return new TriggerScheduler(logon);
            if (type == OutlookTriggerType.Manual)
                return new TriggerManual(logon);
            return new OutlookTrigger(logon, type);
        }

        public IOutlookLogon Logon
        {
            get { return logon; }
        }

        public Guid Id { get; set; }

        public string Name { get; set; }

        public bool IsEnabled { get; set; }

        public bool IsRandom { get; set; }

        public bool IsDelayed { get; set; }

        public int Delay { get; set; }

        public OutlookTriggerType Type { get; set; }

        public virtual IOutlookTrigger Clone()
        {
            return (IOutlookTrigger)MemberwiseClone();
        }

        public virtual void Load(string path)
        {
            RegistryHelper key = RegistryHelper.OpenReadKey(path);
            if (key != null)
            {
                Id = key.GetGuid(string.Empty);
                Name = key.GetString("Name");
                Type = key.GetEnum<OutlookTriggerType>("Type");
                IsEnabled = key.GetBool("Enabled");
                IsRandom = key.GetBool("Random");
                IsDelayed = key.GetBool("Delayed");
                Delay = key.GetInt("Delay");
                key.Close();
            }
        }

        public virtual void Save(string path)
        {
            string subKeyName;
            RegistryHelper baseKey = RegistryHelper.GetBaseKeyFromKeyName(path, out subKeyName);
            baseKey.DeleteSubKeyTree(subKeyName);
            RegistryHelper key = baseKey.CreateSubKey(subKeyName);
            key.SetGuid(string.Empty, Id);
            key.SetString("Name", Name);
            key.SetEnum("Type", Type);
            key.SetBool("Enabled", IsEnabled);
            key.SetBool("Random", IsRandom);
            key.SetBool("Delayed", IsDelayed);
            key.SetInt("Delay", Delay);
            key.Close();
        }
    }

    public class OutlookTriggerList : KeyedCollection<Guid, IOutlookTrigger>, IOutlookTriggerList
    {
        public IOutlookTrigger GetTrigger(Guid id)
        {
            IOutlookTrigger trigger = null;
            if (Dictionary != null)
            {
                Dictionary.TryGetValue(id, out trigger);
            }
            return trigger;
        }

        public IOutlookTriggerList Clone()
        {
            OutlookTriggerList list = new OutlookTriggerList();
            foreach (IOutlookTrigger trigger in this)
            {
                list.Add(trigger.Clone());
            }
            return list;
        }

        protected override Guid GetKeyForItem(IOutlookTrigger item)
        {
            return item.Id;
        }
    }

    /// <summary>
    /// The constructors of a group: a new id, enabled, with empty rule and trigger lists.
    /// </summary>
    public partial class OutlookGroup
    {
        public OutlookGroup(IOutlookLogon logon)
            : this(logon, null)
        {
        }

        public OutlookGroup(IOutlookLogon logon, string name)
        {
            SetLogon(logon);
            this.name = name;
            this.id = Guid.NewGuid();
            this.isEnabled = true;
            this.rules = new OutlookRuleList();
            this.triggers = new OutlookTriggerList();
        }
    }
}
