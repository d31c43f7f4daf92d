/*
 * Declares a COM-visible, IUnknown-based contract that hands out native memory as IntPtr values:
 * raw chunks, copies of byte arrays, and wide or narrow string copies. Every allocating member
 * takes an autoRelease flag.
 */
using System;
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
    [ComVisible(true)]
    [Guid("2FAC8576-6CA2-4606-AD24-F96387638AD1")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IRJAllocator
    {
        /// <summary>
        /// This overload takes a chunk size and returns an array of pointers, whereas the next
        /// overload returns a single pointer.
        /// </summary>
        IntPtr[] Allocate(int chunkSize, int allocateCount, bool autoRelease);
        IntPtr Allocate(int allocateCount, bool autoRelease);
        IntPtr CopyBytes(byte[] copyData, bool autoRelease);
        IntPtr CopyStringW(IntPtr copyData, bool autoRelease);
        IntPtr CopyStringW(string copyData, bool autoRelease);
        IntPtr CopyStringA(IntPtr copyData, bool autoRelease);
        IntPtr CopyStringA(string copyData, bool autoRelease);
        void Destroy();
    }
}
