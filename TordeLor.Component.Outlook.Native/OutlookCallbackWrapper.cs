/*
 * Wraps a raw IOutlookNativeCallback pointer and numbers each instance from
 * Module1.gRJObjectCount, the counter the other wrappers also use. GetObject turns the pointer
 * into a managed object, while op_MemberSelection and op_Implicit return it unchanged.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

public partial class OutlookCallbackWrapper : IDisposable
{
	public unsafe IOutlookNativeCallback* interface_ptr;

	public int objectNum;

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
		Dispose(disposing: true);
		GC.SuppressFinalize(this);
	}

	public OutlookCallbackWrapper()
	{
		// Because the counter is shared, numbers interleave across wrapper types: if an address
		// book wrapper takes 3, the next callback wrapper gets 4.
		objectNum = Module1.gRJObjectCount;
		Module1.gRJObjectCount++;
	}

	public unsafe object GetObject()
	{
		IOutlookNativeCallback* ptr = interface_ptr;
		if (ptr != null)
		{
			IntPtr ptr2 = new IntPtr(ptr);
			return Mapi32.GetObjectForIUnknown(ptr2);
		}
		return null;
	}

	[SpecialName]
	public unsafe IOutlookNativeCallback* op_MemberSelection()
	{
		return interface_ptr;
	}

	[SpecialName]
	public unsafe IOutlookNativeCallback* op_Implicit()
	{
		return interface_ptr;
	}
}
