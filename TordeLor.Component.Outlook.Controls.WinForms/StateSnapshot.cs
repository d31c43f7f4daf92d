using TordeLor.Engine.Component.Outlook;

internal sealed partial class StateSnapshot : MessageActionState
{
    private byte[] _outlookMail;
    private byte[] _outlookRules;
    private byte[] _regKey;

    public StateSnapshot(byte[] first, byte[] second, byte[] third, object payload, TordeLor.Component.Outlook.Native.OutlookMessageAction action)
        : base(action, payload)
    {
        SetFirstBlock(first);
        SetSecondBlock(second);
        SetThirdBlock(third);
    }

    public byte[] GetFirstBlock()
    {
        return _outlookMail;
    }

    private void SetFirstBlock(byte[] value)
    {
        _outlookMail = value;
    }

    public byte[] GetSecondBlock()
    {
        return _outlookRules;
    }

    private void SetSecondBlock(byte[] value)
    {
        _outlookRules = value;
    }

    public byte[] GetThirdBlock()
    {
        return _regKey;
    }

    private void SetThirdBlock(byte[] value)
    {
        _regKey = value;
    }

    public override MessageActionState Clone()
    {
        return new StateSnapshot(
            OutlookUtils.ArrayCopy(this.GetFirstBlock()),
            OutlookUtils.ArrayCopy(this.GetSecondBlock()),
            OutlookUtils.ArrayCopy(this.GetThirdBlock()),
            this.Payload,
            this.MessageAction);
    }
}
