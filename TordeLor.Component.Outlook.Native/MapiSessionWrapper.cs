/*
 * Wraps a raw IMAPISession pointer in the same way, with a sequence number from
 * Module1.gRJObjectCount, direct pointer access through op_MemberSelection and op_Implicit, and
 * GetObject for a managed object.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

public partial class MapiSessionWrapper : IDisposable
{
	public unsafe IMAPISession* interface_ptr;

	public int objectNum;

	private void ReleaseOnDispose()
	{
		Release();
	}

	private void ReleaseOnFinalize()
	{
		Release();
	}

	/// <summary>
	/// Both branches call Release, so disposal and finalization take the same path.
	/// </summary>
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
		// Release has already run here, so finalization is suppressed.
		GC.SuppressFinalize(this);
	}

	[SpecialName]
	public unsafe IMAPISession* op_MemberSelection()
	{
		return interface_ptr;
	}

	public MapiSessionWrapper()
	{
		objectNum = Module1.gRJObjectCount;
		Module1.gRJObjectCount++;
	}

	[SpecialName]
	public unsafe IMAPISession* op_Implicit()
	{
		return interface_ptr;
	}

	public unsafe object GetObject()
	{
		IMAPISession* ptr = interface_ptr;
		if (ptr != null)
		{
			IntPtr ptr2 = new IntPtr(ptr);
			return Mapi32.GetObjectForIUnknown(ptr2);
		}
		return null;
	}
}
