/*
 * Holds one rule restriction condition: a restriction type, a relational operator and a value,
 * each exposed as a plain read-write property over its own field.
 */
using TordeLor.Common;
using TordeLor.Component.Outlook.Native;
using System;

namespace TordeLor.Engine.Component.Outlook
{
    public partial class RuleRestriction : IRuleRestriction
    {
    }

    public partial class RuleRestrictionItem : IRuleRestrictionItem
    {
        RuleRestrictionType type;
        OutlookRestrictionRelop relop;
        object value;

        public RuleRestrictionType Type
        {
            get { return type; }
            set { type = value; }
        }

        public OutlookRestrictionRelop Relop
        {
            get { return relop; }
            set { relop = value; }
        }

        public object Value
        {
            get { return value; }
            set { this.value = value; }
        }

        /// <summary>
        /// Builds the copy from the current Type, Relop and Value through the three-argument
        /// constructor.
        /// </summary>
        public IRuleRestrictionItem Clone(ComCleaner cleaner)
        {
            return new RuleRestrictionItem(Type, Relop, Value);
        }
    }
}
