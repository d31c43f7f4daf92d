/*
 * Holds a native message-store interface pointer, numbers each instance from a shared counter, and
 * calls Release on both explicit disposal and finalization.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

public partial class MsgStoreHandle : IDisposable
{
    // Constructors
    public unsafe MsgStoreHandle()
    {
        // The instance takes the counter's value before it is incremented, so consecutive
        // instances get consecutive numbers.
        objectNum = Module1.gRJObjectCount;
        Module1.gRJObjectCount = Module1.gRJObjectCount + 1;
    }

    ~MsgStoreHandle()
    {
        Dispose(false);
    }

    // Methods
    private void ReleaseOnDispose()
    {
        Release();
    }

    private void ReleaseOnFinalize()
    {
        Release();
    }

    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            Release();
        }
        else
        {
            Release();
        }
    }

    public void Dispose()
    {
        Dispose(true);
        // This stops the finalizer from calling Release a second time.
        GC.SuppressFinalize(this);
    }

    // Fields
    public unsafe IMsgStore* interface_ptr;
    public int objectNum;
}
