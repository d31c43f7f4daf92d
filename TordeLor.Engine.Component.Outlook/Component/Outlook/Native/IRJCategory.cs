/*
 * Declares a persistable category record with a name, a color, a keyboard shortcut and a Guid
 * identity, plus CopyTo and Clone for duplicating it.
 */
using System;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
    [ComVisible(true)]
    [Guid("72B4D31C-AA39-4381-8D11-27C17D5FA889")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IRJCategory : IRJPersistObject
    {
        void CopyTo(IRJCategory pItem);
        IRJCategory Clone();

        string Name { get; set; }
        int Color { get; set; }
        int KeyboardShortcut { get; set; }
        Guid Guid { get; set; }
    }
}
