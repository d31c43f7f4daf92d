/*
 * Gives note items their own type; all behaviour is inherited unchanged from OutlookMessage.
 */
namespace TordeLor.Component.Outlook.Native
{
    public class OutlookNote : OutlookMessage, IOutlookNote
    {
        /// <summary>
        /// Passes logon and item info straight to the base constructor.
        /// </summary>
        public OutlookNote(IOutlookLogon logon, IOutlookItemInfo info)
            : base(logon, info)
        {
        }

        public OutlookNote()
        {
        }
    }
}
