 /*
  * Wraps an Outlook task on top of the message object base and creates a new native task through
  * the current logon when no source object is given.
  */
 namespace TordeLor.Engine.Component.Outlook
 {
    using TordeLor.Component.Outlook.Native;
     using TordeLor.Engine.Component.Outlook;
    using TordeLor.Common;
 
     public class OutlookTaskObject : OutlookMessageObject
     {
        protected static new object CreateNative(BaseObject obj)
        {
            if (obj == null)
                return OutlookUtils.CreateTask(OutlookExecutor.Logon);
            return obj.Native;
        }
        public static IOutlookTask Task(BaseObject obj)
        {
            // The cast has no null check, so a null obj throws, and so does a native object that
            // is not a task.
            return (IOutlookTask)obj.Native;
        }
        public override void Restore(BlockDataCollection data)
        {
            IOutlookTask task = (IOutlookTask)base.Native;
        }
    }
}
