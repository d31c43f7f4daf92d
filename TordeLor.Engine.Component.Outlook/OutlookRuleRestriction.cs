/*
 * Declares how rule restrictions are built: an item pairs a RuleRestrictionType with an
 * OutlookRestrictionRelop comparison and an untyped Value, and a container accepts either a ready
 * item or those three parts.
 */
using System;
using TordeLor.Component.Outlook.Native;
using TordeLor.Common;

namespace TordeLor.Engine.Component.Outlook
{
    [System.Runtime.InteropServices.Guid("9D9AD925-FDC7-481C-9B34-795E090C8AE2")]
    public interface IRuleRestriction
    {
        void Add(IRuleRestrictionItem restriction);
        void Add(RuleRestrictionType type, OutlookRestrictionRelop relop, object obj);
    }

    [System.Runtime.InteropServices.Guid("88E69894-EDEF-4FFC-B98C-5D3E3479515B")]
    public interface IRuleRestrictionItem
    {
        RuleRestrictionType Type { get; set; }
        OutlookRestrictionRelop Relop { get; set; }
        Object Value { get; set; }
        IRuleRestrictionItem Clone(ComCleaner cleaner);
    }
}
