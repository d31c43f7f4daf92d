/*
 * Declares contracts for a group of rules that can be saved and loaded through IOutlookPersist,
 * and for an indexable list of groups that supports lookup by Guid and cloning.
 */
using System;
using System.Collections.Generic;
using TordeLor.Common;
using TordeLor.Component.Outlook.Native;

namespace TordeLor.Engine.Component.Outlook
{
    [System.Runtime.InteropServices.Guid("6D02EE3C-5852-41AC-A2DE-97B2A9084EC0")]
    public interface IOutlookGroup : IOutlookPersist
    {
        int Index { get;set;}
        int ExecutionCount { get; set; }
        bool IsEnabled { get; set; }
        string Description { get;set;}
        IOutlookRuleList Rules { get; set; }
        OutlookManualFlags ManualFlags { get; set; }
        IOutlookGroup Clone();

        void CreateGuids();
        void Restart();        
    }

    [System.Runtime.InteropServices.Guid("6D0AE203-0B6D-477C-9BAA-AA9EC2C6749E")]
    public interface IOutlookGroupList : System.Collections.Generic.IList<IOutlookGroup>
    {    
        void UpdateGroup(IOutlookGroup group);
        /// <summary>
        /// Takes a Guid, the same type as the Id each group inherits from IOutlookPersist.
        /// </summary>
        IOutlookGroup GetGroup(Guid id);
        IOutlookGroupList Clone();
    }
}
