/*
 * Specializes the message object for appointments. A new native comes from
 * OutlookUtils.CreateAppointment, and Appointment casts the stored native to the appointment
 * interface.
 */
using Native = TordeLor.Component.Outlook.Native;

namespace TordeLor.Engine.Component.Outlook
{
    #region Enums

    #endregion

    #region Objects

    /// <summary>
    /// Outlook appointment object
    /// </summary>
	public class OutlookAppointmentObject : OutlookMessageObject
    {
        #region Create Native

        protected static object CreateNative(BaseObject obj)
        {
            if (obj == null)
            {
                return OutlookUtils.CreateAppointment(OutlookExecutor.Logon);
            }
            else
            {
                // Unlike the other wrappers, a predefined object's native value is reused as the
                // same instance, not cloned.
                return obj.Native;
            }
        }

        #endregion

        #region Usages

        public static Native.IOutlookAppointment Appointment(BaseObject obj)
        {
            return (Native.IOutlookAppointment)obj.Native;
        }

        #endregion

        #region Restore remove fix

        public override void Restore(BlockDataCollection data)
        {
            Native.IOutlookAppointment appointment = (Native.IOutlookAppointment)this.Native;
        }

        #endregion
	}
	#endregion
}
