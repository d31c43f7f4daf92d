/*
 * A restriction node with a read-only array of child restrictions and an Add method, the same
 * shape as the And node.
 */
using System;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
    [ComVisible(true)]
    [Guid("F1416A81-4B91-4B92-9B31-D0ED2EE6D822")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IRJOrRestriction : IRJRestriction
    {
        IRJRestriction[] Restrictions { get; }
        void Add(IRJRestriction restrictionItem);
    }
}
