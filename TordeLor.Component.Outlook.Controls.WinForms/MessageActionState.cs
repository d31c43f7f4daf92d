#region Using Directives


using TordeLor.Component.Outlook.Native;

#endregion

/// <summary>
/// A message action together with its payload.
/// </summary>
internal partial class MessageActionState
{
    #region Constructors

    public MessageActionState(OutlookMessageAction action, object payload)
    {
        this.MessageAction = action;
        this.Payload = payload;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets the message action.
    /// </summary>
    /// <value>The message action.</value>
    public OutlookMessageAction MessageAction
    {
        get;
        private set;
    }

    /// <summary>
    /// Gets the payload.
    /// </summary>
    /// <value>The payload.</value>
    public object Payload
    {
        get;
        private set;
    }

    #endregion

    #region Public Methods and Operators

    /// <summary>
    /// Returns a new <see cref="MessageActionState"/> that is a copy of the current instance.
    /// </summary>
    /// <returns>A new <see cref="MessageActionState"/> that is a copy of this instance.</returns>
    public virtual MessageActionState Clone()
    {
        return new MessageActionState(this.MessageAction, this.Payload);
    }

    #endregion
}
