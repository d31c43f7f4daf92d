/*
 * Wraps a raw IMAPIProp pointer and stamps each instance with a number taken from the shared
 * Module1.gRJObjectCount counter. Every disposal path, including both branches of Dispose(bool),
 * ends in Release.
 */
using System;
using System.Runtime.InteropServices;

public unsafe partial class MapiPropWrapper : IDisposable
{
    public IMAPIProp* interface_ptr;
    public int objectNum;

    // Методы
    //----------------------------------------------------------
    private void ReleaseOnDispose()
    {
        this.Release();
    }

    private void ReleaseOnFinalize()
    {
        this.Release();
    }

    /// <summary>
    /// Both branches call Release, so the disposing flag does not change what happens.
    /// </summary>
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            this.Release();
        }
        else
        {
            this.Release();
        }
    }

    public void Dispose()
    {
        this.Dispose(true);
        // Dispose(true) has already run Release, so finalization is suppressed to keep it from
        // running a second time.
        GC.SuppressFinalize(this);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public IMAPIProp* op_MemberSelection()
    {
        return this.interface_ptr;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public IMAPIProp* op_Implicit()
    {
        return this.interface_ptr;
    }

    public MapiPropWrapper()
    {
        // The number is read before the counter is incremented, so each wrapper gets the counter's
        // value at the moment it was built.
        this.objectNum = Module1.gRJObjectCount;
        Module1.gRJObjectCount = Module1.gRJObjectCount + 1;
    }
}
