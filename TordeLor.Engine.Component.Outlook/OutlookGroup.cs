/*
 * Holds one group of Outlook rules and triggers along with its settings, and copies the group to
 * and from a registry key. Load reads the group's own values from the key at a path, then rebuilds
 * Triggers and Rules from that key's Triggers and Rules subkeys. Save deletes the whole key tree,
 * rewrites the values, then writes each rule and trigger under a subkey named after its Id. Clone
 * builds a separate group whose rules and triggers are cloned one by one but which shares the same
 * Logon. Rules and Triggers are used without null checks, so they must be set before these methods
 * run.
 */
namespace TordeLor.Engine.Component.Outlook
{
    using TordeLor;
    using TordeLor.Engine;
    using TordeLor.Common;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using TordeLor.Component.Outlook.Native;

    public partial class OutlookGroup : IOutlookGroup, IOutlookPersist
    {
        /// <summary>
        /// Index, ExecutionCount and Profile are not read or written by Load and Save, and Clone
        /// does not copy them.
        /// </summary>
        int index;
        int executionCount;
        Guid id;
        string name;
        string description;
        bool isEnabled;
        /// <summary>
        /// Clone copies this flag, but the registry does not store it, so Load leaves it at
        /// whatever value it already had.
        /// </summary>
        bool isChanged;
        string profile;
        IOutlookRuleList rules;
        IOutlookTriggerList triggers;
        /// <summary>
        /// Only the private SetLogon can set this. Clone passes the same reference to the new
        /// group, and every loaded rule and trigger is built with it.
        /// </summary>
        IOutlookLogon logon;
        /// <summary>
        /// GetManualFlag and SetManualFlag read and change this bit set one flag at a time. It is
        /// stored as an enum value named ManualFlags.
        /// </summary>
        OutlookManualFlags manualFlags;

        public int Index
        {
            get
            {
                return this.index;
            }
            set
            {
                this.index = value;
            }
        }

        public int ExecutionCount
        {
            get
            {
                return this.executionCount;
            }
            set
            {
                this.executionCount = value;
            }
        }

        public Guid Id
        {
            get
            {
                return this.id;
            }
            set
            {
                this.id = value;
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        public string Description
        {
            get
            {
                return this.description;
            }
            set
            {
                this.description = value;
            }
        }

        public bool IsEnabled
        {
            get
            {
                return this.isEnabled;
            }
            set
            {
                this.isEnabled = value;
            }
        }

        public bool IsChanged
        {
            get
            {
                return this.isChanged;
            }
            set
            {
                this.isChanged = value;
            }
        }

        public string Profile
        {
            get
            {
                return this.profile;
            }
            set
            {
                this.profile = value;
            }
        }

        public IOutlookRuleList Rules
        {
            get
            {
                return this.rules;
            }
            set
            {
                this.rules = value;
            }
        }

        public IOutlookTriggerList Triggers
        {
            get
            {
                return this.triggers;
            }
            set
            {
                this.triggers = value;
            }
        }

        public IOutlookLogon Logon
        {
            get
            {
                return this.logon;
            }
        }

        void SetLogon(IOutlookLogon value)
        {
            this.logon = value;
        }

        public OutlookManualFlags ManualFlags
        {
            get
            {
                return this.manualFlags;
            }
            set
            {
                this.manualFlags = value;
            }
        }

        public IOutlookGroup Clone()
        {
            // Expects the constructor to give the new group non-null Rules and Triggers, since Add
            // is called on them below.
            OutlookGroup clone = new OutlookGroup(this.Logon, this.Name);
            clone.Id = this.Id;
            clone.Description = this.Description;
            clone.IsEnabled = this.IsEnabled;
            clone.ManualFlags = this.ManualFlags;
            clone.IsChanged = this.IsChanged;
            // Each rule and trigger is cloned, so changing the copy's lists or items leaves this
            // group's lists and items as they were.
            foreach (IOutlookRule rule in this.Rules)
            {
                clone.Rules.Add(rule.Clone());
            }
            foreach (IOutlookTrigger trigger in this.Triggers)
            {
                IOutlookTrigger triggerClone = trigger.Clone();
                clone.Triggers.Add(triggerClone);
            }
            return clone;
        }

        public virtual void Load(string path)
        {
            // If the key is missing, nothing changes, including any rules and triggers already in
            // the lists, and no exception is raised.
            RegistryHelper key = RegistryHelper.OpenReadKey(path);
            if (key != null)
            {
                // The Id is kept in the key's value with an empty name, which is the same name
                // SetGuid writes in Save.
                this.Id = key.GetGuid(string.Empty);
                this.Name = key.GetString("Name");
                this.Description = key.GetString("Description");
                this.IsEnabled = key.GetBool("Enabled");
                this.ManualFlags = key.GetEnum<OutlookManualFlags>("ManualFlags");
                // The key is closed before the subkeys are read, because LoadTriggers and
                // LoadRules open their own keys under the same path.
                key.Close();
                this.LoadTriggers(path);
                this.LoadRules(path);
            }
        }

        public virtual void Save(string path)
        {
            string subKeyName = null;
            RegistryHelper baseKey = RegistryHelper.GetBaseKeyFromKeyName(path, out subKeyName);
            // Deleting the whole tree first also removes the Rules and Triggers subkeys, so rules
            // or triggers dropped from this group leave no subkeys behind.
            baseKey.DeleteSubKeyTree(subKeyName);
            RegistryHelper key = baseKey.CreateSubKey(subKeyName);
            // When CreateSubKey returns null, the method throws below and writes no rules or
            // triggers.
            if (key != null)
            {
                key.SetGuid(string.Empty, this.Id);
                key.SetString("Name", this.Name);
                key.SetString("Description", this.Description);
                key.SetBool("Enabled", this.IsEnabled);
                key.SetEnum<OutlookManualFlags>("ManualFlags", this.ManualFlags);
                key.Close();
                this.SaveRules(path);
                this.SaveTriggers(path);
            }
            else
            {
                throw new Exception("Can not write to registry!");
            }
        }

        public bool GetManualFlag(OutlookManualFlags flag)
        {
            // Gives true only when every bit of flag is set. For example, with flags A|B stored,
            // asking for A|C gives false. A zero flag always gives true.
            return (this.ManualFlags & flag) == flag;
        }

        public void SetManualFlag(OutlookManualFlags flag, bool value)
        {
            bool set = value;
            // OR adds the bits of flag. AND with the complement clears only those bits and leaves
            // the others unchanged.
            if (set)
            {
                this.ManualFlags |= flag;
            }
            else
            {
                this.ManualFlags &= ~flag;
            }
        }

        public override string ToString()
        {
            return this.Name;
        }

        void LoadTriggers(string path)
        {
            // The list is cleared even when the Triggers key is missing, so a group with no
            // Triggers key loads with an empty list.
            this.Triggers.Clear();
            string triggersPath = path + @"\Triggers";
            RegistryHelper triggersKey = RegistryHelper.OpenReadKey(triggersPath);
            if (triggersKey != null)
            {
                foreach (string subKeyName in triggersKey.GetSubKeyNames())
                {
                    // An exception for one trigger skips only that trigger. The others still load,
                    // and the Triggers key is still closed afterward.
                    try
                    {
                        RegistryHelper triggerKey = triggersKey.OpenSubKey(subKeyName);
                        OutlookTriggerType triggerType;
                        try
                        {
                            // The Type value is read first to choose the trigger class. The
                            // finally block closes the subkey even when this read throws.
                            triggerType = triggerKey.GetEnum<OutlookTriggerType>("Type");
                        }
                        finally
                        {
                            triggerKey.Close();
                        }
                        // Create picks the trigger class, then the trigger loads its own values
                        // from the same subkey path.
                        OutlookTrigger trigger = OutlookTrigger.Create(this.Logon, triggerType);
                        trigger.Load(triggersPath + @"\" + subKeyName);
                        this.Triggers.Add(trigger);
                    }
                    catch
                    {
                    }
                }
                triggersKey.Close();
            }
        }

        /// <summary>
        /// Loads the rules in the order of their Index (the registry lists keys in an order of
        /// its own). A rule whose schema file is missing is kept: running it reports the file.
        /// </summary>
        void LoadRules(string path)
        {
            this.Rules.Clear();
            string rulesPath = path + @"\Rules";
            RegistryHelper rulesKey = RegistryHelper.OpenReadKey(rulesPath);
            if (rulesKey != null)
            {
                // OrderBy below is stable, so rules that share an Index keep the order in which
                // GetSubKeyNames returned them.
                List<OutlookRule> loaded = new List<OutlookRule>();
                foreach (string subKeyName in rulesKey.GetSubKeyNames())
                {
                    OutlookRule rule;
                    // If the constructor or Load throws, that rule is dropped and the loop moves
                    // on to the next subkey.
                    try
                    {
                        rule = new OutlookRule(this.Logon);
                        rule.Load(rulesPath + @"\" + subKeyName);
                        loaded.Add(rule);
                    }
                    catch
                    {
                    }
                }
                rulesKey.Close();
                foreach (OutlookRule rule in loaded.OrderBy(r => r.Index))
                {
                    this.Rules.Add(rule);
                }
            }
        }

        void SaveTriggers(string path)
        {
            string triggersPath = path + @"\Triggers";
            string subKeyName = null;
            RegistryHelper baseKey = RegistryHelper.GetBaseKeyFromKeyName(triggersPath, out subKeyName);
            // Clears the old Triggers subtree, so subkeys left from removed triggers disappear.
            baseKey.DeleteSubKeyTree(subKeyName);
            // Each trigger must implement IOutlookPersist, or the cast throws
            // InvalidCastException. Two triggers with the same Id write to the same subkey.
            foreach (IOutlookTrigger trigger in this.Triggers)
            {
                ((IOutlookPersist)trigger).Save(triggersPath + @"\" + ((IOutlookPersist)trigger).Id.ToString(""));
            }
        }

        void SaveRules(string path)
        {
            string rulesPath = path + @"\Rules";
            string subKeyName = null;
            RegistryHelper baseKey = RegistryHelper.GetBaseKeyFromKeyName(rulesPath, out subKeyName);
            baseKey.DeleteSubKeyTree(subKeyName);
            // Rules are written in list order, but LoadRules sorts them by each rule's Index. So
            // Index, not the position here, decides the order after loading.
            foreach (IOutlookRule rule in this.Rules)
            {
                ((IOutlookPersist)rule).Save(rulesPath + @"\" + ((IOutlookPersist)rule).Id.ToString(""));
            }
        }
    }
}
