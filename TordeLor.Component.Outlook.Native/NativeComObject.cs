/*
 * Wraps a native IMAPIFolder pointer. Each instance takes a sequence number from a shared module
 * counter, and the dispose and finalize paths all end in Release.
 */
using System;
using TordeLor.Common;
using TordeLor.Engine;
using System.Security;

public partial class NativeComObject : IDisposable
{
    public unsafe IMAPIFolder* interface_ptr;
    public int objectNum;

    public NativeComObject()
        : base()
    {
        // The counter is read before it is incremented, so each instance gets the counter's
        // current value.
        this.objectNum = Module1.gRJObjectCount;
        Module1.gRJObjectCount++;
    }

    private void DestroyNative()
    {
        this.Release();
    }

    private void FinalizeNative()
    {
        this.Release();
    }

    protected virtual void Dispose(bool disposing)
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

    #region IDisposable Members

    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }

    #endregion
}
