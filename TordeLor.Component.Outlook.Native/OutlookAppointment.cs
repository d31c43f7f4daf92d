/*
 * Appointment item whose storage and behaviour all come from OutlookMessage; both constructors
 * only forward to it.
 */
namespace TordeLor.Component.Outlook.Native
{
    using TordeLor.Component.Outlook;
    using TordeLor.Engine;
    using System.Windows.Forms;

    public class OutlookAppointment : OutlookMessage, IOutlookAppointment
    {
        public OutlookAppointment()
        {
        }

        public OutlookAppointment(IOutlookLogon logon, IOutlookItemInfo info) : base(logon, info)
        {
        }
    }
}
