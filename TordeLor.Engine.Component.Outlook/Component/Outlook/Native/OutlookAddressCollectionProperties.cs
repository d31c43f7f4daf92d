/*
 * Names two property ids, 1 and 2; no member is zero, so the enum's default value has no name.
 */
using System;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
  [Guid("6B0E11F9-E1C9-4B83-9ACC-93B593D374E2"), ComVisible(true)]
  public enum OutlookAddressCollectionProperties {
    BuildVersion = 0x1,
    StreamFlags  = 0x2,
  }
}
