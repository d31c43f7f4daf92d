/*
 * Keeps Outlook rules keyed by each rule's Id, giving a lookup that returns null for unknown ids
 * and a deep copy built by cloning every rule.
 */
namespace TordeLor.Engine.Component.Outlook
{
    using System.Collections.Generic;
    using TordeLor.Common;
    using System;
    using System.Collections.ObjectModel;
    using TordeLor.Component.Outlook.Native;

    public class OutlookRuleList : KeyedCollection<Guid, IOutlookRule>, IOutlookRuleList
    {
        public IOutlookRule GetRule(Guid id)
        {
            IOutlookRule rule = null;
            // KeyedCollection creates its lookup dictionary only when the first item is added, so
            // it is null while the list is empty and the method then returns null.
            if (Dictionary != null)
            {
                Dictionary.TryGetValue(id, out rule);
            }
            return rule;
        }
        public IOutlookRuleList Clone()
        {
            OutlookRuleList list = new OutlookRuleList();
            foreach (IOutlookRule rule in this)
            {
                IOutlookRule item = rule.Clone();
                // Add throws if a clone's Id is already in the new list.
                list.Add(item);
            }
            return list;
        }
        protected override Guid GetKeyForItem(IOutlookRule item)
        {
            IOutlookRule rule = item;
            return rule.Id;
        }
    }

}
