/*
 * Copies a managed string into unmanaged global memory as a null-terminated ANSI byte string and
 * hands out its raw pointer. Either explicit disposal or the finalizer frees the block.
 */
using System;
using System.Runtime.InteropServices;

public class RJAnsiString : IDisposable{
    private unsafe sbyte* data;
    public unsafe RJAnsiString(string str){
         IntPtr tmp = System.Runtime.InteropServices.Marshal.StringToHGlobalAnsi(str);
         this.data = (sbyte*)tmp.ToPointer();

    }
    /// <summary>
    /// The pointer stays valid only until Dispose or finalization frees the block.
    /// </summary>
    public unsafe sbyte* op_Implicit(){
        return data;
    }
    ~RJAnsiString(){
        Dispose(false);
    }

    private unsafe void RJAnsiString_finalization(){
        System.IntPtr tmp = new IntPtr(this.data);
        System.Runtime.InteropServices.Marshal.FreeHGlobal(tmp);
    }
    private unsafe void RJAnsiString_destructor(){
        System.IntPtr tmp = new IntPtr(this.data);
        System.Runtime.InteropServices.Marshal.FreeHGlobal(tmp);
    }
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing){
          if(disposing) 
            RJAnsiString_destructor();
         else
            RJAnsiString_finalization();
   }
       
    /// <summary>
    /// Suppressing finalization after freeing keeps the finalizer from releasing the same block
    /// again.
    /// </summary>
    public void Dispose() {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

}
