/*
 * A restriction node that carries a read-only array of child restrictions alongside a settable
 * property. Unlike the And and Or nodes, it has no Add method.
 */
using System;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
    [ComVisible(true)]
    [Guid("C3863C7D-BFD7-491B-8490-31BF7E7F0351")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IRJCommentRestriction : IRJRestriction
    {
        IRJRestriction[] Restrictions { get; }
        
        IRJProperty Property { get; set; }
    }
}
