/*
 * Declares the contract for a single rule and for a list of rules. A rule inherits Id, Name and
 * path-based Load and Save from IOutlookPersist. It carries settable execution options and
 * read-only schema details, externals, properties and restrictions, and it can be cloned. The list
 * adds lookup by Guid and cloning with a ComCleaner.
 */
using System;
using System.Collections.Generic;
using TordeLor.Common;
using TordeLor.Component.Outlook.Native;
using TordeLor.Common.Files;

namespace TordeLor.Engine.Component.Outlook
{
    [System.Runtime.InteropServices.Guid("273F7571-2630-4BC5-A41F-4C60625DC76D")]
    public interface IOutlookRule : IOutlookPersist
    {
        int Index { get; set; }
        int ExecutionCount { get; set; }
        bool IsEnabled { get; set; }
        bool IsIgnoreErrors { get; set; }
        bool IsSecureMessages { get; set; }
        bool IsOnlineMode { get; set; }
        bool IsExpandGroups { get; set; }
        bool IsBeginExecuted { get; set; }
        bool IsEndExecuted { get; set; }
        bool HasLayout { get; }
        string Schema { get; set; }
        LogLevel LogLevel { get; set; }        
        OutlookItemType IteratedType { get; }
        VersionEx Version { get; }
        OutlookRuleType RuleType { get; }
        OutlookManualFlags RulePlacement { get; }
        SchemaFile.Flag Flags { get; }     
        Guid Component { get; }
        String[] Input { get; set; }
        String InputType { get; }
        String Description { get; }
        String InputDescription { get; }
        SchemaExternals Externals { get; }
        DataCollection Properties { get; }
        /// <summary>
        /// Restrictions are exposed as a concrete List of IRuleRestrictionItem, so callers can add
        /// or remove items on the returned list directly.
        /// </summary>
        List<IRuleRestrictionItem> Restrictions { get; }

        void UpdateExternals(SchemaExternals externals);
        bool CompareExternals(SchemaExternals externals);
        IOutlookRule Clone();
    }

    [System.Runtime.InteropServices.Guid("BB1560D8-1EA0-421D-941A-ACF87BB5C778")]
    public interface IOutlookRuleList : System.Collections.Generic.IList<IOutlookRule>
    {
        IOutlookRule GetRule(Guid id);
        /// <summary>
        /// Unlike IOutlookRule.Clone, cloning the whole list takes a ComCleaner.
        /// </summary>
        IOutlookRuleList Clone(ComCleaner cleaner);
    }
}
