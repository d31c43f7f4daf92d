/*
 * Keeps groups keyed by their IOutlookPersist Id, so lookup by Id goes straight to the group. Add
 * throws ArgumentException on a duplicate Id, and every item must implement IOutlookPersist.
 */
namespace TordeLor.Engine.Component.Outlook
{
    using TordeLor;
    using TordeLor.Engine;
    using TordeLor.Common;
    using System;
    using TordeLor.Component.Outlook.Native;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    public class OutlookGroupList : KeyedCollection<Guid, IOutlookGroup>, IList<IOutlookGroup>, ICollection<IOutlookGroup>, IEnumerable<IOutlookGroup>, IOutlookGroupList, IEnumerable
    {
        public IOutlookGroup GetGroup(Guid id)
        {
            IOutlookGroup group = null;
            // The lookup dictionary is null while the list is empty, so an empty list or an
            // unknown Id gives null.
            if (this.Dictionary != null)
            {
                this.Dictionary.TryGetValue(id, out group);
            }
            return group;
        }

        public void UpdateGroup(IOutlookGroup group)
        {
            // Removes any group with the same Id and adds this one back, so the group moves to the
            // end of the list.
            bool removed = this.Remove(((IOutlookPersist)group).Id);
            this.Add(group);
        }

        public IOutlookGroupList Clone()
        {
            OutlookGroupList clone = new OutlookGroupList();
            foreach (IOutlookGroup group in this)
            {
                IOutlookGroup groupClone = group.Clone();
                clone.Add(groupClone);
            }
            return clone;
        }

        protected override Guid GetKeyForItem(IOutlookGroup item)
        {
            return ((IOutlookPersist)item).Id;
        }
    }
}
