/*
 * The base lifecycle contract that many interfaces here inherit: free, close, update, load and
 * reload, plus a read-only dirty flag paired with SetDirty and ResetDirty.
 */
using System.Runtime.InteropServices;

namespace TordeLor.Component.Outlook.Native
{
    [ComVisible(true)]
    [Guid("5945479F-DEA1-4877-8F96-D13DE513CC66")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IRJPersistObject
    {
        void Free();

        void Close();

        void Update();

        void Load();
        void Reload();

        void SetDirty();
        void ResetDirty();

        bool IsDirty { get; }
    }
}
