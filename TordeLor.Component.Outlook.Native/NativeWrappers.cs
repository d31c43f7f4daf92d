/*
 * The rest of the native interface wrappers: Attach takes a reference on a MAPI interface
 * (AddRef) and keeps it, Release gives it back once and clears the pointer. MapiObjectHandle
 * wraps a message (IMessage), the handle every Outlook item keeps.
 */
using System;
using System.Runtime.InteropServices;

public partial class MapiSessionWrapper
{
	public unsafe void Attach(IMAPISession* session)
	{
		Release();
		if (session != null)
		{
			session->AddRef();
		}
		interface_ptr = session;
	}

	public unsafe void Release()
	{
		IMAPISession* session = interface_ptr;
		if (session != null)
		{
			interface_ptr = null;
			session->Release();
		}
	}
}

public partial class AddressBookWrapper
{
	public unsafe void Attach(IAddrBook* addressBook)
	{
		Release();
		if (addressBook != null)
		{
			addressBook->AddRef();
		}
		interface_ptr = addressBook;
	}

	public unsafe void Release()
	{
		IAddrBook* addressBook = interface_ptr;
		if (addressBook != null)
		{
			interface_ptr = null;
			addressBook->Release();
		}
	}
}

public partial class OutlookCallbackWrapper
{
	public unsafe void Attach(IOutlookNativeCallback* callback)
	{
		Release();
		if (callback != null)
		{
			callback->AddRef();
		}
		interface_ptr = callback;
	}

	public unsafe void Release()
	{
		IOutlookNativeCallback* callback = interface_ptr;
		if (callback != null)
		{
			interface_ptr = null;
			callback->Release();
		}
	}
}

public partial class MapiPropWrapper
{
	public unsafe void Attach(IMAPIProp* prop)
	{
		Release();
		if (prop != null)
		{
			prop->AddRef();
		}
		interface_ptr = prop;
	}

	public unsafe void Release()
	{
		IMAPIProp* prop = interface_ptr;
		if (prop != null)
		{
			interface_ptr = null;
			prop->Release();
		}
	}
}

public partial class MsgStoreHandle
{
	public unsafe void Attach(IMsgStore* store)
	{
		Release();
		if (store != null)
		{
			store->AddRef();
		}
		interface_ptr = store;
	}

	public unsafe void Release()
	{
		IMsgStore* store = interface_ptr;
		if (store != null)
		{
			interface_ptr = null;
			store->Release();
		}
	}
}

public partial class NativeAttachHandle
{
	public unsafe void Attach(IAttach* attach)
	{
		Release();
		if (attach != null)
		{
			attach->AddRef();
		}
		interface_ptr = attach;
	}

	public unsafe void Release()
	{
		IAttach* attach = interface_ptr;
		if (attach != null)
		{
			interface_ptr = null;
			attach->Release();
		}
	}
}

public partial class NativeComObject
{
	public unsafe void Attach(IMAPIFolder* folder)
	{
		Release();
		if (folder != null)
		{
			folder->AddRef();
		}
		interface_ptr = folder;
	}

	public unsafe void Release()
	{
		IMAPIFolder* folder = interface_ptr;
		if (folder != null)
		{
			interface_ptr = null;
			folder->Release();
		}
	}
}

public class MapiObjectHandle : IDisposable
{
	public unsafe IMessage* interface_ptr;

	public int objectNum;

	public MapiObjectHandle()
	{
		objectNum = Module1.gRJObjectCount;
		Module1.gRJObjectCount++;
	}

	public unsafe void Attach(IMessage* message)
	{
		Release();
		if (message != null)
		{
			message->AddRef();
		}
		interface_ptr = message;
	}

	public unsafe void Release()
	{
		IMessage* message = interface_ptr;
		if (message != null)
		{
			interface_ptr = null;
			message->Release();
		}
	}

	protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		Release();
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}
}
