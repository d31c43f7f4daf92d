using TordeLor.Common;

partial class ExecutionDialog
{
    private sealed partial class RunState
    {
        /// <summary>
        /// Runs on the dialog's thread when the run has ended: a run's error goes to the dialog's
        /// info.
        /// </summary>
        public void NotifyCompleted()
        {
            if (this.Error != null)
                this.Owner.WriteInfo(Utilities.GetFullExceptionText(this.Error), null);
        }
    }
}
