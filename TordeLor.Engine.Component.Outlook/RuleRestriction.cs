using System.Collections.Generic;
using TordeLor.Component.Outlook.Native;

namespace TordeLor.Engine.Component.Outlook
{
    /// <summary>
    /// The restrictions of a rule (the other half of Rules.cs): the items in the order added.
    /// </summary>
    public partial class RuleRestriction
    {
        readonly List<IRuleRestrictionItem> items = new List<IRuleRestrictionItem>();

        public List<IRuleRestrictionItem> Items
        {
            get { return items; }
        }

        public void Add(IRuleRestrictionItem restriction)
        {
            items.Add(restriction);
        }

        public void Add(RuleRestrictionType type, OutlookRestrictionRelop relop, object obj)
        {
            items.Add(new RuleRestrictionItem(type, relop, obj));
        }
    }

    public partial class RuleRestrictionItem
    {
        public RuleRestrictionItem(RuleRestrictionType type, OutlookRestrictionRelop relop, object value)
        {
            this.type = type;
            this.relop = relop;
            this.value = value;
        }
    }
}
