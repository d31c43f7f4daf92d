/*
 * Describes a message's sender as an address bound to the sent-representing MAPI tags and fixed to
 * the From type. Email falls back to the original address for SMTP senders, and releasing saves
 * property changes only while the logon is connected.
 */
using TordeLor.Common;

namespace TordeLor.Component.Outlook.Native
{
  public class OutlookFromAddress : OutlookAddress
  {
    public OutlookFromAddress(OutlookMessage parent) : base(parent._Logon, parent, true)
    {

    }

    public override OutlookAddressType RecipientType
    {
      get
      {
        return OutlookAddressType.From;
      }
      // Assignments are ignored, so the type always stays From.
      set
      {

      }
    }

    public override string Email
    {
      // With no stored email and Type "smtp", the case-insensitive compare gives 0 and
      // OriginalAddress is returned; any other type yields null.
      get { return _Email ?? (string.Compare(Type, "SMTP", System.StringComparison.OrdinalIgnoreCase) == 0 ? OriginalAddress : null); }
      set { base.Email = value; }
    }

    public override uint TypeTag
    {
      get { return 0x0064001FU; } // PR_SENT_REPRESENTING_ADDRTYPE
    }

    public override uint OriginalAddressTag
    {
      get { return 0x0065001FU; } // PR_SENT_REPRESENTING_EMAIL_ADDRESS
    }

    public override uint EntryIdTag
    {
      get { return 0x00410102U; } // PR_SENT_REPRESENTING_ENTRYID
    }

    public override uint DisplayNameTag
    {
      get { return 0x0042001FU; } // PR_SENT_REPRESENTING_NAME
    }

    /// <summary>
    /// Gibt die native Objektreferenz des verwalteten Instanz frei
    /// </summary>
    /// <param name="saveChanges">Gibt an ob die Änderungen didrekt gespeichert werden</param>
    /// <param name="releaseNative">gibt an ob die native Referenz freigegeben werden soll.</param>
    public override void ReleaseInternalObject(bool saveChanges, bool releaseNative)
    {
      // A disconnected logon turns saveChanges off, so Update is skipped; with no logon the
      // caller's flag stands.
      if (this._Logon != null)
        saveChanges = (this._Logon.IsConnected == true ? saveChanges : false);      

      if (_Properties != null)
      {
        if (saveChanges == true)
          _Properties.Update();

        if (releaseNative == true)
        {
          _Properties.ReleaseNative();
          _Properties = null;
        }
      }
      if (releaseNative == true)
        _NativeObject.Release();
    }
  }
}
