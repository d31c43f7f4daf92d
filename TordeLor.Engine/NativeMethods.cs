/*
 * Imports the Windows shell file operation and the calls needed to test for a WOW64 process; the
 * two SHFileOperation overloads differ only in which structure layout they marshal.
 */
using System;
using System.Runtime.InteropServices;
using Ionic.Zip;
using Ionic.Zlib;

using T = System.Type;

internal static class NativeMethods
{
    [DllImport("shell32.dll", EntryPoint = "SHFileOperation", CharSet = CharSet.Unicode)]
    public static extern int SHFileOperation(ref NativeMethods.ShFileOpStruct32 fileOp);

    [DllImport("shell32.dll", EntryPoint = "SHFileOperation", CharSet = CharSet.Unicode)]
    public static extern int SHFileOperation(ref NativeMethods.ShFileOpStruct64 fileOp);

    /// <summary>
    /// With SetLastError, Marshal.GetLastWin32Error can read the Win32 error after a false return.
    /// </summary>
    [DllImport("kernel32.dll", EntryPoint = "IsWow64Process", SetLastError = true)]
    public static extern bool IsWow64Process(IntPtr process, out bool isWow64);

    [DllImport("kernel32.dll", EntryPoint = "GetCurrentProcess")]
    public static extern IntPtr GetCurrentProcess();

    [StructLayout(LayoutKind.Sequential, Pack = 2, CharSet = CharSet.Unicode)]
    public struct ShFileOpStruct32
    {
        public IntPtr hwnd;
        public uint wFunc;
        public IntPtr pFrom;
        public IntPtr pTo;
        public ushort fFlags;
        /// <summary>
        /// This is marshalled as a four-byte Win32 BOOL, not a one-byte bool.
        /// </summary>
        [MarshalAs(UnmanagedType.Bool)]
        public bool fAnyOperationsAborted;
        public IntPtr hNameMappings;
        public string lpszProgressTitle;
    }

    /// <summary>
    /// On 64-bit, Pack 8 aligns pointers to eight bytes, so pFrom sits at offset 16 here but at 12
    /// under Pack 2.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 8, CharSet = CharSet.Unicode)]
    public struct ShFileOpStruct64
    {
        public IntPtr hwnd;
        public uint wFunc;
        public IntPtr pFrom;
        public IntPtr pTo;
        public ushort fFlags;
        [MarshalAs(UnmanagedType.Bool)]
        public bool fAnyOperationsAborted;
        public IntPtr hNameMappings;
        public string lpszProgressTitle;
    }
}
