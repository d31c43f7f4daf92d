/*
 * DataStream as a COM stream (IStream), so the native add-in's objects can read and write their
 * data through it (the autocomplete list's data, messages as .msg).
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace TordeLor.Common
{
    public partial class DataStream : IStream
    {
        void IStream.Read(byte[] pv, int cb, IntPtr pcbRead)
        {
            int read = Read(pv, 0, cb);
            if (pcbRead != IntPtr.Zero)
                Marshal.WriteInt32(pcbRead, read);
        }

        void IStream.Write(byte[] pv, int cb, IntPtr pcbWritten)
        {
            Write(pv, 0, cb);
            if (pcbWritten != IntPtr.Zero)
                Marshal.WriteInt32(pcbWritten, cb);
        }

        void IStream.Seek(long dlibMove, int dwOrigin, IntPtr plibNewPosition)
        {
            long position = Seek(dlibMove, (SeekOrigin)dwOrigin);
            if (plibNewPosition != IntPtr.Zero)
                Marshal.WriteInt64(plibNewPosition, position);
        }

        void IStream.SetSize(long libNewSize)
        {
            SetLength(libNewSize);
        }

        void IStream.CopyTo(IStream pstm, long cb, IntPtr pcbRead, IntPtr pcbWritten)
        {
            byte[] buffer = new byte[(int)Math.Min(cb, Length - Position)];
            int read = Read(buffer, 0, buffer.Length);
            pstm.Write(buffer, read, IntPtr.Zero);
            if (pcbRead != IntPtr.Zero)
                Marshal.WriteInt64(pcbRead, read);
            if (pcbWritten != IntPtr.Zero)
                Marshal.WriteInt64(pcbWritten, read);
        }

        void IStream.Commit(int grfCommitFlags)
        {
            Flush();
        }

        void IStream.Revert()
        {
        }

        void IStream.LockRegion(long libOffset, long cb, int dwLockType)
        {
        }

        void IStream.UnlockRegion(long libOffset, long cb, int dwLockType)
        {
        }

        void IStream.Stat(out System.Runtime.InteropServices.ComTypes.STATSTG pstatstg, int grfStatFlag)
        {
            pstatstg = new System.Runtime.InteropServices.ComTypes.STATSTG { type = 2, cbSize = Length };
        }

        void IStream.Clone(out IStream ppstm)
        {
            DataStream copy = new DataStream();
            long position = Position;
            Position = 0;
            CopyTo(copy);
            Position = copy.Position = position;
            ppstm = copy;
        }
    }
}
