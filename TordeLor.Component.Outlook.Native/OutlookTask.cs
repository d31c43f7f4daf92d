/*
 * Gives task items their own type; all behaviour is inherited unchanged from OutlookMessage.
 */
namespace TordeLor.Component.Outlook.Native
{
    public class OutlookTask : OutlookMessage, IOutlookTask
    {
        /// <summary>
        /// Passes logon and item info straight to the base constructor.
        /// </summary>
        public OutlookTask(IOutlookLogon logon, IOutlookItemInfo info)
            : base(logon, info)
        {
        }

        public OutlookTask()
        {
        }
    }
}
