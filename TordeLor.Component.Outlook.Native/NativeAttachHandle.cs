/*
 * Holds a raw IAttach pointer along with a sequence number taken from a shared counter when it is
 * created; Dispose and both cleanup methods all end in Release.
 */
using System;
using System.Runtime.InteropServices;

public partial class NativeAttachHandle : IDisposable
{
    public unsafe IAttach* interface_ptr;
    public int objectNum;


    private void CleanUp()
    {
        Release();
    }

    private void CleanUpFinal()
    {
        Release();
    }


    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool explicitDisposing)
    {
        if (explicitDisposing)
        {
            Release();
            return;
        }
        Release();
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    public NativeAttachHandle()
    {
        // Each new handle takes the current Module1.gRJObjectCount and advances it by one: when
        // the count is 7, two handles get 7 and 8.
        objectNum = Module1.gRJObjectCount;
        Module1.gRJObjectCount = Module1.gRJObjectCount + 1;
    }

    public unsafe IAttach* op_MemberSelection()
    {
        return interface_ptr;
    }

    public unsafe IAttach* op_Implicit()
    {
        return interface_ptr;
    }
}
