/*
 * Extends a MessageActionState with folder, message and group identifiers held as byte arrays,
 * which the constructor stores exactly as given through the private setters and the getters
 * return. Clone builds a new snapshot, passing each array through OutlookUtils.ArrayCopy and
 * handing over Payload and MessageAction unchanged.
 */
using TordeLor.Engine.Component.Outlook;

internal sealed partial class StateSnapshot : MessageActionState
{
    private byte[] _folderId;
    private byte[] _messageId;
    private byte[] _groupIds;

    public StateSnapshot(byte[] folderId, byte[] messageId, byte[] groupIds, object payload, TordeLor.Component.Outlook.Native.OutlookMessageAction action)
        : base(action, payload)
    {
        SetFolderId(folderId);
        SetMessageId(messageId);
        SetGroupIds(groupIds);
    }

    public byte[] GetFolderId()
    {
        return _folderId;
    }

    private void SetFolderId(byte[] value)
    {
        _folderId = value;
    }

    public byte[] GetMessageId()
    {
        return _messageId;
    }

    private void SetMessageId(byte[] value)
    {
        _messageId = value;
    }

    public byte[] GetGroupIds()
    {
        return _groupIds;
    }

    private void SetGroupIds(byte[] value)
    {
        _groupIds = value;
    }

    public override MessageActionState Clone()
    {
        return new StateSnapshot(
            OutlookUtils.ArrayCopy(this.GetFolderId()),
            OutlookUtils.ArrayCopy(this.GetMessageId()),
            OutlookUtils.ArrayCopy(this.GetGroupIds()),
            this.Payload,
            this.MessageAction);
    }
}
