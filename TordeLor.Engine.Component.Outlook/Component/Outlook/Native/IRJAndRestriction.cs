/*
 * Extends the restriction contract with a read-only array of child restrictions and an Add method
 * that appends one.
 */
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
    [ComVisible(true)]
    [Guid("22C11842-5F12-499A-8FCE-8B443C0BD3B1")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IRJAndRestriction : IRJRestriction
    {
        IRJRestriction[] Restrictions { get; }
        void Add(IRJRestriction restrictionItem);
    }
}
