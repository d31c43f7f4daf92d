/*
 * A restriction node that compares two properties through a relational operator. Each side can be
 * given as a 32-bit tag or as a name, and all of these can be set.
 */
using System;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
    [ComVisible(true)]
    [Guid("5C2A4C80-C7A2-4DBE-A326-4DDF840DBB70")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IRJComparePropertyRestriction : IRJRestriction
    {
        OutlookRestrictionRelop Relop { get; set; }
        uint Tag1 { get; set; }
        uint Tag2 { get; set; }
        string Name1 { get; set; }
        string Name2 { get; set; }
    }
}
