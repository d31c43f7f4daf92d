internal partial class Module1 {
	/// <summary>
	/// Startup progress marker, set back to NotStarted by ResetStartupProgress.
	/// FixedAddressValueType keeps this static at one address for its whole lifetime, so a pointer
	/// taken to it stays valid.
	/// </summary>
	[System.Runtime.CompilerServices.FixedAddressValueType]
	internal static b.Progress.State StartupProgress;
	/// <summary>
	/// Shutdown flag for this module; ClearShuttingDown sets it back to false, and no shown method
	/// sets it to true.
	/// </summary>
	[System.Runtime.CompilerServices.FixedAddressValueType]
	internal static bool IsShuttingDown;
	/// <summary>
	/// Unload progress marker, set back to NotStarted by ResetUnloadProgress; like the other fields
	/// here, its address stays fixed for its lifetime.
	/// </summary>
	[System.Runtime.CompilerServices.FixedAddressValueType]
	internal static b.Progress.State UnloadProgress;
	/// <summary>
	/// Initialization progress marker, set back to NotStarted by ResetInitProgress.
	/// </summary>
	[System.Runtime.CompilerServices.FixedAddressValueType]
	internal static b.Progress.State InitProgress;
	/// <summary>
	/// One-shot latch for OnProcessExit: the first caller swaps it from 0 to 1 and goes ahead, and
	/// every later caller sees 1 and does nothing until ClearExitGuard stores 0 again.
	/// </summary>
	[System.Runtime.CompilerServices.FixedAddressValueType]
	internal static int ExitGuard;
	/// <summary>
	/// Gate for OnProcessExit: while it holds 0, that handler returns at once without touching
	/// ActiveDomainCount; ClearUnloadRequested stores 0.
	/// </summary>
	[System.Runtime.CompilerServices.FixedAddressValueType]
	internal static int UnloadRequested;
	/// <summary>
	/// Thread progress marker, set back to NotStarted by ResetThreadProgress.
	/// </summary>
	[System.Runtime.CompilerServices.FixedAddressValueType]
	internal static b.Progress.State ThreadProgress;
	/// <summary>
	/// Slot capacity of the app-domain exit table; _initatexit_app_domain sets it to 32, which is
	/// the 256-byte table divided into 8-byte function pointers.
	/// </summary>
	[System.Runtime.CompilerServices.FixedAddressValueType]
	internal static ulong __exit_list_size_app_domain;
	/// <summary>
	/// Encoded start address of the app-domain exit table, produced by _encode_pointer; the plain
	/// address is only recovered through _decode_pointer.
	/// </summary>
	[System.Runtime.CompilerServices.FixedAddressValueType]
	internal static unsafe delegate*<void>* __onexitbegin_app_domain;
	/// <summary>
	/// Encoded end of the filled part of the app-domain exit table; right after
	/// _initatexit_app_domain it equals the begin pointer, which means the table holds no entries
	/// yet.
	/// </summary>
	[System.Runtime.CompilerServices.FixedAddressValueType]
	internal static unsafe delegate*<void>* __onexitend_app_domain;
	/// <summary>
	/// Nesting counter for EnsureHandleInitialized and ReleaseHandleDepth: each ensure adds one,
	/// each release takes one away, and the target is released when the count returns to 0.
	/// </summary>
	[System.Runtime.CompilerServices.FixedAddressValueType]
	internal static int InitDepth;
	/// <summary>
	/// Raw pointer form of a GCHandle, read by GetFlsValue; null means no handle, and
	/// EnsureHandleInitialized clears it when it builds a fresh target.
	/// </summary>
	[System.Runtime.CompilerServices.FixedAddressValueType]
	internal static unsafe void* FlsHandle;

	/// <summary>
	/// Returns true in three cases: the DllMain reason is uint.MaxValue, a vcclrit reason has been
	/// recorded (it is not uint.MaxValue), or the DllMain reason is something other than 0 or 1.
	/// For example, reason 1 with no vcclrit reason gives false, and reason 2 gives true.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static bool IsNativeDllMainPending()
	{
		// uint.MaxValue is tested first, so that value always counts as pending, whatever the
		// vcclrit reason holds.
		if (__native_dllmain_reason == uint.MaxValue)
		{
			return true;
		}
		if (__native_vcclrit_reason != uint.MaxValue)
		{
			return true;
		}
		// With no vcclrit reason recorded, only DllMain reasons 0 and 1 count as settled; every
		// other value still counts as pending.
		return __native_dllmain_reason != 1u && __native_dllmain_reason != 0u;
	}

	/// <summary>
	/// Ignores the cookie and always returns 0. The only call passes a boxed constant to
	/// System.GC.KeepAlive, which extends no other object's lifetime.
	/// </summary>
	internal static unsafe int KeepAliveMarker(void* cookie)
	{
		System.GC.KeepAlive(2147483647);
		return 0;
	}

	/// <summary>
	/// Startup is needed if the per-process part exists and has not been initialized. It is also
	/// needed if the native part exists, is not initialized and its startup state is still
	/// __uninitialized. A native part that is already partway through startup does not trigger it
	/// again.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static bool ShouldRunStartup()
	{
		return (HasPerProcess() && !InitializedPerProcess) || (HasNative() && !InitializedNative && __native_startup_state == __enative_startup_state.__uninitialized);
	}

	/// <summary>
	/// Closes the gate checked by OnProcessExit, so that handler does nothing until UnloadRequested
	/// becomes nonzero again.
	/// </summary>
	internal static void ClearUnloadRequested()
	{
		UnloadRequested = 0;
	}

	/// <summary>
	/// Reopens the one-shot latch, so the next OnProcessExit that passes the UnloadRequested check
	/// can run its cleanup once more.
	/// </summary>
	internal static void ClearExitGuard()
	{
		ExitGuard = 0;
	}

	internal static void ClearShuttingDown()
	{
		IsShuttingDown = false;
	}

	/// <summary>
	/// Each Reset method below puts one progress marker back to NotStarted; they touch no other
	/// state and can be called in any order.
	/// </summary>
	internal static void ResetStartupProgress()
	{
		StartupProgress = b.Progress.State.NotStarted;
	}

	internal static void ResetInitProgress()
	{
		InitProgress = b.Progress.State.NotStarted;
	}

	internal static void ResetThreadProgress()
	{
		ThreadProgress = b.Progress.State.NotStarted;
	}

	internal static void ResetUnloadProgress()
	{
		UnloadProgress = b.Progress.State.NotStarted;
	}

	/// <summary>
	/// Stores a phase message in the cell before calling InitializeDefaultDomain. If that call
	/// throws, a caller that reads the cell afterwards, as the catch in RunGuardedStartup does
	/// through GetHandleMessage, gets text that names this phase.
	/// </summary>
	internal static unsafe void FailInitAppDomain(b.LanguageSupport* languageSupport)
	{
		// The LanguageSupport pointer is reused as a ComHandle cell, so it must already hold a
		// handle from AllocateNativeHandle; SetHandleMessage only replaces the handle's target.
		SetHandleMessage((ComHandle*)languageSupport, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
		InitializeDefaultDomain();
	}

	/// <summary>
	/// Records the phase message first, then registers OnProcessExit through RegisterUnloadHandler.
	/// A throw from the registration leaves this message in the cell for the caller to report.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough()]
	internal static unsafe void FailRegisterUnload(b.LanguageSupport* languageSupport)
	{
		SetHandleMessage((ComHandle*)languageSupport, "The C++ module failed to load during registration for the unload events.\n");
		RegisterUnloadHandler(new System.EventHandler(OnProcessExit));
	}

	/// <summary>
	/// Thin wrapper that runs _app_exit_callback; ReleaseAfterFailure calls it where OnProcessExit
	/// calls the callback directly.
	/// </summary>
	internal static void RunAppExitCallback()
	{
		_app_exit_callback();
	}

	/// <summary>
	/// Tears down the per-process state, then the native state, and always returns 0; the cookie is
	/// not read. The native part is reset through _cexit only when the native runtime was started
	/// from the constructor path.
	/// </summary>
	internal static unsafe int RunExitCallback(void* cookie)
	{
		_exit_callback();
		// The per-process flag is cleared after _exit_callback, so the callback still runs while
		// the module counts as initialized.
		InitializedPerProcess = false;
		// Only the constructor path owns the native runtime, so only then is _cexit called and the
		// startup state put back to __uninitialized, which lets ShouldRunStartup report true
		// again.
		if (InitializedNativeFromConstructor)
		{
			_cexit();
			__native_startup_state = __enative_startup_state.__uninitialized;
			InitializedNativeFromConstructor = false;
		}
		// InitializedNative is cleared in every case, even when InitializedNativeFromConstructor
		// was false and _cexit was skipped.
		InitializedNative = false;
		return 0;
	}

	/// <summary>
	/// Process-exit handler registered by FailRegisterUnload. PrePrepareMethod and the reliability
	/// contract ask the runtime to prepare the method ahead of time, so it can run late in
	/// shutdown. It works only if an unload was requested and this is the first call to win the
	/// ExitGuard latch.
	/// </summary>
	[System.Runtime.ConstrainedExecution.PrePrepareMethod()]
	[System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
	internal static void OnProcessExit(object source, System.EventArgs arguments)
	{
		// The check on UnloadRequested comes before the Interlocked.Exchange, so a call that finds
		// no request leaves ExitGuard at 0 and a later call can still win it.
		if (UnloadRequested != 0 && System.Threading.Interlocked.Exchange(ref ExitGuard, 1) == 0)
		{
			// The decrement result is captured before _app_exit_callback runs. With two active
			// domains the count falls from 2 to 1, so only the exit callback runs; the call that
			// brings it to 0 also uninitializes the default domain.
			bool lastReference = (System.Threading.Interlocked.Decrement(ref ActiveDomainCount) == 0);
			_app_exit_callback();
			// Only the call that removed the last reference tears down the default domain; earlier
			// calls leave it for the domains that remain.
			if (lastReference)
			{
				UninitializeDefaultDomain();
			}
		}
	}

	/// <summary>
	/// Undoes the domain count that RunGuardedStartup added, using the same decrement, exit
	/// callback and last-reference test as OnProcessExit, but with neither the UnloadRequested gate
	/// nor the ExitGuard latch.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough()]
	[System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
	internal static unsafe void ReleaseAfterFailure(b.LanguageSupport* languageSupport, System.Exception innerException)
	{
		try
		{
			// Decrementing first means the count is balanced even if RunAppExitCallback or
			// UninitializeDefaultDomain then throws.
			bool lastReference = (System.Threading.Interlocked.Decrement(ref ActiveDomainCount) == 0);
			RunAppExitCallback();
			if (lastReference)
			{
				UninitializeDefaultDomain();
			}
		}
		catch (System.Exception exception)
		{
			CombineExceptions(innerException, exception);
		}
	}

	/// <summary>
	/// Startup wrapper: sets a generic failure message, counts this domain in ActiveDomainCount,
	/// then runs InitializeModule. On any exception it undoes the count if it was taken and calls
	/// ThrowModuleLoadException with whatever message the cell holds at that moment, so a later
	/// phase-specific message replaces the generic one.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough()]
	[System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
	internal static unsafe void RunGuardedStartup(b.LanguageSupport* languageSupport)
	{
		// Records whether the increment happened, so the catch decrements only a count that this
		// call actually added.
		bool counted = false;
		System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
		try
		{
			// Generic text stored before any work; steps inside InitializeModule can replace it
			// with a message that names their phase.
			SetHandleMessage((ComHandle*)languageSupport, "The C++ module failed to load.\n");
			// Empty try with the work in its finally, inside a constrained region: the runtime
			// does not interrupt finally blocks with a thread abort, so the increment and setting
			// counted always happen together.
			System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
			}
			finally
			{
				System.Threading.Interlocked.Increment(ref ActiveDomainCount);
				counted = true;
			}
			InitializeModule(languageSupport);
		}
		catch (System.Exception exception)
		{
			// If the exception came before the increment, ActiveDomainCount was never raised, and
			// calling ReleaseAfterFailure would push it one too low.
			if (counted)
			{
				ReleaseAfterFailure(languageSupport, exception);
			}
			// The message is read from the cell here, in the catch, so it names the last phase
			// recorded before the failure; the original exception goes along as the inner
			// exception.
			ThrowModuleLoadException(GetHandleMessage((ComHandle*)languageSupport), exception);
		}
	}

	/// <summary>
	/// Allocates the message handle in place and returns the same pointer, so a call can both set
	/// up and pass on the LanguageSupport block.
	/// </summary>
	internal static unsafe b.LanguageSupport* AllocateNativeHandle(b.LanguageSupport* languageSupport)
	{
		AllocateHandleCell((ComHandle*)languageSupport);
		return languageSupport;
	}

	/// <summary>
	/// Frees the handle stored in the block's first 8 bytes; the block must not be passed to
	/// SetHandleMessage or GetHandleMessage afterwards unless it is allocated again.
	/// </summary>
	internal static unsafe void FreeNativeHandle(b.LanguageSupport* languageSupport)
	{
		FreeHandleCell((ComHandle*)languageSupport);
	}

	/// <summary>
	/// Allocates a Normal GCHandle with a null target and writes its IntPtr as a 64-bit value into
	/// the first 8 bytes of the cell. The handle stays allocated until FreeHandleCell frees it.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough()]
	internal static unsafe ComHandle* AllocateHandleCell(ComHandle* cell)
	{
		System.IntPtr handle = (System.IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(null);
		*(long*)cell = (long)handle;
		return cell;
	}

	/// <summary>
	/// Turns the stored 64-bit value back into a GCHandle, frees it, then writes zero, so the cell
	/// no longer holds the freed handle's address.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough()]
	internal static unsafe void FreeHandleCell(ComHandle* cell)
	{
		// The cell must hold a value written by AllocateHandleCell; any other 64-bit value is not
		// a handle that can be freed.
		nint pointer = new System.IntPtr(*(long*)cell);
		System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)pointer;
		handle.Free();
		*(long*)cell = 0L;
	}

	/// <summary>
	/// Replaces the target of the stored handle with the message string and returns the cell, so
	/// calls can be chained; each call overwrites the previous message.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough()]
	internal static unsafe ComHandle* SetHandleMessage(ComHandle* cell, string message)
	{
		nint pointer = new System.IntPtr(*(long*)cell);
		System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)pointer;
		handle.Target = message;
		return cell;
	}

	/// <summary>
	/// Reads the current target back as a string. It gives null if no message has been set since
	/// AllocateHandleCell, because that allocation starts with a null target.
	/// </summary>
	internal static unsafe string GetHandleMessage(ComHandle* cell)
	{
		nint pointer = new System.IntPtr(*(long*)cell);
		System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)pointer;
		// The explicit string cast throws InvalidCastException if the target is some other object;
		// the shown code only ever stores strings here.
		return (string)handle.Target;
	}

	/// <summary>
	/// If FlsHandle is set, returns a boxed GCHandle rebuilt from that pointer, otherwise null; the
	/// return type is ValueType because GCHandle is a struct.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough()]
	internal static unsafe System.ValueType GetFlsValue()
	{
		if (FlsHandle != null)
		{
			nint pointer = new System.IntPtr(FlsHandle);
			return (System.ValueType)System.Runtime.InteropServices.GCHandle.FromIntPtr(pointer);
		}
		return null;
	}

	/// <summary>
	/// True when GetFlsTarget gives back an object; EnsureHandleInitialized and TryInitializeHandle
	/// use this to decide whether a target already exists.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough()]
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static bool HasHandleTarget()
	{
		return GetFlsTarget() != null;
	}

	/// <summary>
	/// Creates a target only when none exists and resets the nesting depth to 0 at that point. It
	/// then counts one level in every case, so the first call leaves InitDepth at 1 and a nested
	/// second call leaves it at 2.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough()]
	internal static unsafe void EnsureHandleInitialized()
	{
		if (!HasHandleTarget())
		{
			object target = new object();
			// FlsHandle is cleared before SetFlsTarget runs, so GetFlsValue never rebuilds a
			// handle from an earlier target.
			FlsHandle = (void*)0L;
			SetFlsTarget(target);
			// The depth is reset only together with the new target. An existing target keeps its
			// count, and the increment below makes it one deeper.
			InitDepth = 0;
		}
		InitDepth = InitDepth + 1;
	}

	/// <summary>
	/// Counts one initialization level and reports whether a target now exists; both _initatexit
	/// methods build their exit tables only when this returns true.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough()]
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static bool TryInitializeHandle()
	{
		EnsureHandleInitialized();
		return HasHandleTarget();
	}

	/// <summary>
	/// Must be paired with each EnsureHandleInitialized. The target is released only when the last
	/// pairing call brings InitDepth back to 0, so with depth 2 the first release does nothing and
	/// the second calls ReleaseFlsTarget.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough()]
	internal static void ReleaseHandleDepth()
	{
		InitDepth = InitDepth + -1;
		// The test is for exactly 0, so a release with no matching ensure takes the depth below
		// zero, and the target is then not released at the next return to zero.
		if (InitDepth == 0)
		{
			ReleaseFlsTarget();
		}
	}

	/// <summary>
	/// Builds the per-process exit table and returns 1 only when TryInitializeHandle succeeded;
	/// otherwise it returns 0 and the OnExit fields are left as they were.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough()]
	internal static unsafe int _initatexit_m()
	{
		int result = 0;
		if (TryInitializeHandle())
		{
			// 256 bytes from Marshal.AllocHGlobal hold 32 function-pointer slots of 8 bytes each;
			// AllocHGlobal throws OutOfMemoryException rather than return zero.
			System.IntPtr table = System.Runtime.InteropServices.Marshal.AllocHGlobal(256);
			// The address is stored only in encoded form; anything that walks or frees the table
			// has to pass it through _decode_pointer first.
			OnExitBegin = (delegate*<void>*)_encode_pointer((void*)table);
			// Begin equal to end marks an empty table; the end pointer moves forward as entries
			// are added.
			OnExitEnd = OnExitBegin;
			// Capacity in slots, not bytes: 256 / 8 = 32.
			ExitListSize = 32ul;
			result = 1;
		}
		return result;
	}

	/// <summary>
	/// Builds the app-domain exit table with the same 32-slot layout as _initatexit_m, but returns
	/// 1 even when TryInitializeHandle fails and no table was built.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough()]
	internal static unsafe int _initatexit_app_domain()
	{
		if (TryInitializeHandle())
		{
			System.IntPtr table = System.Runtime.InteropServices.Marshal.AllocHGlobal(256);
			__onexitbegin_app_domain = (delegate*<void>*)_encode_pointer((void*)table);
			__onexitend_app_domain = __onexitbegin_app_domain;
			__exit_list_size_app_domain = 32ul;
		}
		// A caller cannot tell from this result whether the app-domain table exists; the fields
		// themselves have to be checked.
		return 1;
	}

	/// <summary>
	/// Handle of the module that defines b.ThisModule; ResolveMethodPointer looks its tokens up
	/// there.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough()]
	internal static System.ModuleHandle GetThisModuleHandle()
	{
		return typeof(b.ThisModule).Module.ModuleHandle;
	}

	/// <summary>
	/// Treats the value of methodToken as a metadata token, not as an address. It resolves that
	/// token in this module and returns the native entry point of the method it names.
	/// </summary>
	[System.Diagnostics.DebuggerStepThrough()]
	internal static unsafe delegate*<void*> ResolveMethodPointer(delegate*<void*> methodToken)
	{
		System.IntPtr functionPointer;
		System.RuntimeMethodHandle methodHandle;
		System.ModuleHandle moduleHandle = GetThisModuleHandle();
		// Only the low 32 bits survive the cast to int. A token that names no method in this
		// module makes ResolveMethodHandle throw.
		methodHandle = moduleHandle.ResolveMethodHandle((int)(nint)methodToken);
		functionPointer = methodHandle.GetFunctionPointer();
		return (delegate*<void*>)(void*)functionPointer;
	}

	/// <summary>
	/// Passes -2147024882 to ThrowHResult, the same code that CopyMemorySafe uses for error 12.
	/// </summary>
	internal static void ThrowNotImplemented()
	{
		ThrowHResult(-2147024882);
	}

	/// <summary>
	/// Wraps memmove_s: error 0 or 80 returns quietly, and every other code is sent to
	/// ThrowHResult. Sizes are in bytes, so a destinationSize smaller than count is reported by
	/// memmove_s as an error instead of overrunning the buffer.
	/// </summary>
	internal static unsafe void CopyMemorySafe(void* destination, ulong destinationSize, void* source, ulong count)
	{
		int error = memmove_s(destination, destinationSize, source, count);
		// Codes 0 and 80 both count as success, so a memmove_s result of 80 never reaches
		// ThrowHResult.
		if (error == 0 || error == 80)
		{
			return;
		}
		// Error 12 reaches ThrowHResult only with -2147024882. Errors 22 and 34 reach it with
		// -2147024809, and any other nonzero code first reaches it with -2147467259.
		if (error != 12)
		{
			if (error != 22 && error != 34)
			{
				ThrowHResult(-2147467259);
			}
			ThrowHResult(-2147024809);
		}
		ThrowHResult(-2147024882);
	}

	/// <summary>
	/// Reads the first 8 bytes as a heap pointer and passes it to free when it is nonzero. The
	/// field is not cleared, so the block must not be freed twice.
	/// </summary>
	internal static unsafe void FreeArBuffer(ATL.ArrayBlock* block)
	{
		ulong buffer = *(ulong*)block;
		if (buffer != 0L)
		{
			free((void*)buffer);
		}
	}

	/// <summary>
	/// Always returns -2147467263; neither the helper nor the value pointer is read, and nothing is
	/// written to value.
	/// </summary>
	internal static unsafe int GetAccountHelperResult(COlkAccountHelper* helper, void* value)
	{
		return -2147467263;
	}

	/// <summary>
	/// Always returns -2147467263 without reading the helper.
	/// </summary>
	internal static unsafe int GetAccountHelperStatus(COlkAccountHelper* helper)
	{
		return -2147467263;
	}

	/// <summary>
	/// Passes the same HRESULT as ThrowNotImplemented, -2147024882, to ThrowHResult.
	/// </summary>
	internal static void ThrowNotSupported()
	{
		ThrowHResult(-2147024882);
	}

	/// <summary>
	/// The Reset methods below each zero the first 8 bytes of their block and return the same
	/// pointer, so the call can be nested in a larger expression.
	/// </summary>
	internal static unsafe ATL.NativeStub* ResetAwValue(ATL.NativeStub* value)
	{
		*(long*)value = 0L;
		return value;
	}

	internal static unsafe ATL.BitQueue* ResetBqValue(ATL.BitQueue* value)
	{
		*(long*)value = 0L;
		return value;
	}

	internal static unsafe ATL.BranchRecord* ResetBrValue(ATL.BranchRecord* value)
	{
		*(long*)value = 0L;
		return value;
	}

	/// <summary>
	/// Reads the first 8 bytes as an IMAPIFolder pointer; the Pointer variant returns the address
	/// of that field instead, for calls that fill it in as an out parameter.
	/// </summary>
	internal static unsafe IMAPIFolder* GetBuFolder(ATL.NativeRelay* value)
	{
		return (IMAPIFolder*)(*(long*)value);
	}

	internal static unsafe IMAPIFolder** GetBuFolderPointer(ATL.NativeRelay* value)
	{
		return (IMAPIFolder**)value;
	}

	/// <summary>
	/// The same 8 bytes as GetBuFolder, read as a different pointer type; no conversion happens,
	/// only the static type changes.
	/// </summary>
	internal static unsafe ATL.NativeGauge* GetBuValue(ATL.NativeRelay* value)
	{
		return (ATL.NativeGauge*)(*(long*)value);
	}

	internal static unsafe ATL.BitSet* ResetBsValue(ATL.BitSet* value)
	{
		*(long*)value = 0L;
		return value;
	}

	/// <summary>
	/// Reads the first 8 bytes as an IMessage pointer; GetBwMessagePointer gives that field's
	/// address, and GetBwValue retypes the same value.
	/// </summary>
	internal static unsafe IMessage* GetBwMessage(ATL.NativeVessel* value)
	{
		return (IMessage*)(*(long*)value);
	}

	internal static unsafe IMessage** GetBwMessagePointer(ATL.NativeVessel* value)
	{
		return (IMessage**)value;
	}

	internal static unsafe ATL.NativeTally* GetBwValue(ATL.NativeVessel* value)
	{
		return (ATL.NativeTally*)(*(long*)value);
	}

	/// <summary>
	/// Passes the call straight to GetBinaryPropValue; pVal is filled in or left as that method
	/// leaves it.
	/// </summary>
	internal static unsafe int MAPI_GetBinaryProp(IMAPIProp* prop, uint tag, ref byte[] pVal)
	{
		return GetBinaryPropValue(prop, tag, ref pVal);
	}

	/// <summary>
	/// Reads a string property directly first, and falls back to a stream read only when that
	/// returns -2147024882. With any other result, success or error, no second attempt is made.
	/// </summary>
	internal static unsafe int MAPI_GetStringProp(IMAPIProp* prop, uint tag, ref string pVal)
	{
		int result = GetStringPropValue(prop, tag, ref pVal);
		// Only this one HRESULT leads to the stream path. For example, a result of 0 returns at
		// once, and if the stream read also fails, its code replaces the first one.
		if (result == -2147024882)
		{
			result = GetStringPropStream(prop, tag, ref pVal);
		}
		return result;
	}

	/// <summary>
	/// Frees any row set already held with FreeProws and zeros the field, then returns the field's
	/// address typed as _SRowSet**. This fits an out parameter such as the last argument of
	/// HrQueryAllRows, so an old row set is released before it is overwritten.
	/// </summary>
	internal static unsafe _SRowSet** ReleaseRowSetPointer(RJSRowSet* rowSet)
	{
		ulong rows = *(ulong*)rowSet;
		if (rows != 0L)
		{
			// The field is zeroed right after FreeProws, so a second call finds 0 and frees
			// nothing.
			FreeProws((_SRowSet*)rows);
			*(long*)rowSet = 0L;
		}
		return (_SRowSet**)rowSet;
	}

	/// <summary>
	/// Same release-and-zero as ReleaseRowSetPointer, without returning the address; it is safe to
	/// call on a field that is already 0.
	/// </summary>
	internal static unsafe void ReleaseRowSet(RJSRowSet* rowSet)
	{
		ulong rows = *(ulong*)rowSet;
		if (rows != 0L)
		{
			FreeProws((_SRowSet*)rows);
			*(long*)rowSet = 0L;
		}
	}

	internal static unsafe ATL.NativeAnchor* ResetCkValue(ATL.NativeAnchor* value)
	{
		*(long*)value = 0L;
		return value;
	}

	/// <summary>
	/// Address of the IMsgStore pointer held in the first 8 bytes, for use as an out parameter.
	/// </summary>
	internal static unsafe IMsgStore** GetMsgStorePointer(ATL.NativeChannel* value)
	{
		return (IMsgStore**)value;
	}

	/// <summary>
	/// Frees the tag array with MAPIFreeBuffer, as MAPI requires for buffers it allocates, and
	/// zeros the field so a repeat call does nothing.
	/// </summary>
	internal static unsafe void ReleasePropTagArray(RJSPropTagArray* tagArray)
	{
		ulong buffer = *(ulong*)tagArray;
		if (buffer != 0L)
		{
			MAPIFreeBuffer((void*)buffer);
			*(long*)tagArray = 0L;
		}
	}

	/// <summary>
	/// Ignores the binary object and frees pv with MAPIFreeBuffer, so pv must come from the MAPI
	/// allocator.
	/// </summary>
	internal static unsafe void FreeBinaryData(CMAPIBinary* binary, void* pv)
	{
		MAPIFreeBuffer(pv);
	}

	/// <summary>
	/// Converts the int length to ulong before calling AllocateBytes, so a negative length becomes
	/// a huge request: -1 becomes 18446744073709551615.
	/// </summary>
	internal static unsafe void* AllocateBinaryData(CRJBinary* binary, int length)
	{
		return AllocateBytes((ulong)length);
	}

	/// <summary>
	/// Releases pv through the one-argument delete, which pairs with AllocateBinaryData rather than
	/// with the MAPI allocator.
	/// </summary>
	internal static unsafe void DeleteBinaryData(CRJBinary* binary, void* pv)
	{
		delete(pv);
	}

	/// <summary>
	/// Folds the lowercased strings into a CRC-64, starting from start, and stops after length
	/// items. With three strings and length 2 only the first two are hashed; with length 0 or an
	/// empty list, start is returned unchanged.
	/// </summary>
	internal static ulong Crc64_ComputeI(System.Collections.IList strs, int length, ulong start)
	{
		ulong crc = start;
		foreach (string text in strs)
		{
			// The post-decrement checks the old value, so length counts items exactly. A negative
			// length never reaches 0 and every item is hashed, for example -1 then -2 and so on.
			if (length-- == 0)
			{
				break;
			}
			// ToLower uses the current culture, so the same text can hash differently under
			// another culture. A null item throws, and a non-string item fails the foreach cast.
			crc = TordeLor.Common.Crc64.Compute(text.ToLower(), crc);
		}
		return crc;
	}

	/// <summary>
	/// Wraps wcscpy_s with the same error mapping as CopyMemorySafe. Here destinationSize counts
	/// wide characters, not bytes, and must leave room for the terminator.
	/// </summary>
	internal static unsafe void CopyWideStringSafe(char* destination, ulong destinationSize, char* source)
	{
		int error = wcscpy_s(destination, destinationSize, source);
		if (error == 0 || error == 80)
		{
			return;
		}
		if (error != 12)
		{
			if (error != 22 && error != 34)
			{
				ThrowHResult(-2147467259);
			}
			ThrowHResult(-2147024809);
		}
		ThrowHResult(-2147024882);
	}

	/// <summary>
	/// Takes both sizes in wide characters and doubles them into bytes for memcpy_s: N1 = 10 and N
	/// = 4 become 20 and 8 bytes. The error mapping is the same as in CopyMemorySafe.
	/// </summary>
	internal static unsafe void CopyWideMemorySafe(char* destination, ulong N1, char* source, ulong N)
	{
		// Doubling without a range check means a count above half of ulong.MaxValue wraps around
		// when multiplied by 2.
		int error = memcpy_s((void*)destination, N1 * 2, (void*)source, N * 2);
		if (error == 0 || error == 80)
		{
			return;
		}
		if (error != 12)
		{
			if (error != 22 && error != 34)
			{
				ThrowHResult(-2147467259);
			}
			ThrowHResult(-2147024809);
		}
		ThrowHResult(-2147024882);
	}

	/// <summary>
	/// Reads the first 8 bytes of the NativeChannel block as a NativeQuota pointer;
	/// GetMsgStorePointer gives the address of that same field.
	/// </summary>
	internal static unsafe ATL.NativeQuota* GetCyValue(ATL.NativeChannel* value)
	{
		return (ATL.NativeQuota*)(*(long*)value);
	}

	internal static unsafe ATL.ContextBlock* ResetCxValue(ATL.ContextBlock* value)
	{
		*(long*)value = 0L;
		return value;
	}

	/// <summary>
	/// Reads the first 8 bytes as an IMAPISecureMessage pointer; the Pointer variant gives the
	/// field's address, and GetDaValue retypes the same value.
	/// </summary>
	internal static unsafe IMAPISecureMessage* GetSecureMessage(ATL.NativeLatch* value)
	{
		return (IMAPISecureMessage*)(*(long*)value);
	}

	internal static unsafe IMAPISecureMessage** GetSecureMessagePointer(ATL.NativeLatch* value)
	{
		return (IMAPISecureMessage**)value;
	}

	internal static unsafe ATL.NativeDial* GetDaValue(ATL.NativeLatch* value)
	{
		return (ATL.NativeDial*)(*(long*)value);
	}

	/// <summary>
	/// Frees the buffer with free when the pointer is nonzero, but leaves the field holding the old
	/// address, like FreeArBuffer.
	/// </summary>
	internal static unsafe void FreeDbBuffer(ATL.StringBuffer* stringBuffer)
	{
		ulong buffer = *(ulong*)stringBuffer;
		if (buffer != 0L)
		{
			free((void*)buffer);
		}
	}

	/// <summary>
	/// Frees with MAPIFreeBuffer and zeros the field, so a repeat call does nothing.
	/// </summary>
	internal static unsafe void FreePropProblemArray(RJSPropProblemArray* problemArray)
	{
		ulong buffer = *(ulong*)problemArray;
		if (buffer != 0L)
		{
			MAPIFreeBuffer((void*)buffer);
			*(long*)problemArray = 0L;
		}
	}

	/// <summary>
	/// Same MAPIFreeBuffer-and-zero pattern, for a named-ID array.
	/// </summary>
	internal static unsafe void FreeNamedIdArray(RJMAPINAMEDID* namedIds)
	{
		ulong buffer = *(ulong*)namedIds;
		if (buffer != 0L)
		{
			MAPIFreeBuffer((void*)buffer);
			*(long*)namedIds = 0L;
		}
	}

	/// <summary>
	/// Reads the first 8 bytes as an account helper interface pointer, with no reference counting.
	/// </summary>
	internal static unsafe IOlkAccountHelper* GetAccountHelper(ATL.NativeLedger* value)
	{
		return (IOlkAccountHelper*)(*(long*)value);
	}

	/// <summary>
	/// Reads the first 8 bytes as an account manager pointer; GetEvValue reads the same field as a
	/// NativeRoster pointer.
	/// </summary>
	internal static unsafe IOlkAccountManager* GetAccountManager(ATL.NativeVault* value)
	{
		return (IOlkAccountManager*)(*(long*)value);
	}

	internal static unsafe ATL.NativeRoster* GetEvValue(ATL.NativeVault* value)
	{
		return (ATL.NativeRoster*)(*(long*)value);
	}

	internal static unsafe ATL.NativeCursor* ResetEoValue(ATL.NativeCursor* value)
	{
		*(long*)value = 0L;
		return value;
	}

	/// <summary>
	/// Reads the first 8 bytes as an IOlkEnum pointer; GetEnumPointer gives the field's address for
	/// an out parameter, and GetExValue retypes the same value.
	/// </summary>
	internal static unsafe IOlkEnum* GetEnum(ATL.NativeRelic* value)
	{
		return (IOlkEnum*)(*(long*)value);
	}

	internal static unsafe IOlkEnum** GetEnumPointer(ATL.NativeRelic* value)
	{
		return (IOlkEnum**)value;
	}

	internal static unsafe ATL.NativeLexicon* GetExValue(ATL.NativeRelic* value)
	{
		return (ATL.NativeLexicon*)(*(long*)value);
	}

	/// <summary>
	/// Address of the IOlkAccount pointer held in the block, for use as an out parameter.
	/// </summary>
	internal static unsafe IOlkAccount** GetAccountPointer(ATL.NativeRegister* value)
	{
		return (IOlkAccount**)value;
	}

	/// <summary>
	/// Reads the first 8 bytes as a NativeMantle pointer; GetUnknownPointer gives that same field's
	/// address typed as IUnknown**.
	/// </summary>
	internal static unsafe ATL.NativeMantle* GetFcValue(ATL.NativeShard* value)
	{
		return (ATL.NativeMantle*)(*(long*)value);
	}

	internal static unsafe IUnknown** GetUnknownPointer(ATL.NativeShard* value)
	{
		return (IUnknown**)value;
	}

	/// <summary>
	/// Two-argument delete with an empty body: calling it releases nothing and touches neither
	/// pointer.
	/// </summary>
	internal static unsafe void delete(void* memory, void* placement)
	{
	}

	/// <summary>
	/// Frees the address list with FreePadrlist and zeros the field, so the same field can be
	/// released again safely.
	/// </summary>
	internal static unsafe void FreeAdrList(RJADRLIST* addressList)
	{
		ulong list = *(ulong*)addressList;
		if (list != 0L)
		{
			FreePadrlist((_ADRLIST*)list);
			*(long*)addressList = 0L;
		}
	}

	/// <summary>
	/// Frees the BSTR stored in the first 8 bytes but does not clear the field, so the block must
	/// not be freed again.
	/// </summary>
	internal static unsafe void FreeComBstr(ATL.CComBSTR* bstr)
	{
		SysFreeString(*(char**)bstr);
	}

	/// <summary>
	/// Orders accounts by ascending Order and returns -1, 0 or 1. For example, Order 3 against 5
	/// gives -1, and equal Orders give 0. This fits a Comparison delegate for sorting.
	/// </summary>
	internal static int CompareAccountItems(TordeLor.Component.Outlook.Native.IOutlookAccountInfo item1, TordeLor.Component.Outlook.Native.IOutlookAccountInfo item2)
	{
		if (item1.Order < item2.Order)
		{
			return -1;
		}
		return (item1.Order > item2.Order) ? 1 : 0;
	}

	internal static unsafe ATL.NativeSlot* ResetFqValue(ATL.NativeSlot* value)
	{
		*(long*)value = 0L;
		return value;
	}

	internal static unsafe ATL.NativeSpan* ResetFuValue(ATL.NativeSpan* value)
	{
		*(long*)value = 0L;
		return value;
	}

	/// <summary>
	/// Declared with MethodImplOptions.Unmanaged and no DllImport, so its body is native code
	/// within this module; the other declarations marked this way work the same.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern unsafe void* _getFiberPtrId();

	[System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern void _amsg_exit(int errorCode);

	/// <summary>
	/// Native routine with no arguments that sets up the security cookie; it is not called from any
	/// shown method.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern void __security_init_cookie();

	[System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern void Sleep(uint milliseconds);

	/// <summary>
	/// Called by RunGuardedStartup's catch with the message from the handle cell and the original
	/// exception.
	/// </summary>
	[System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern void ThrowModuleLoadException(string message, System.Exception innerException);

	[System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern void ThrowModuleLoadException(string message);

	[System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern void ReportUnloadFailure();

	/// <summary>
	/// Called by ReleaseAfterFailure when cleanup throws, with both the startup exception and the
	/// cleanup exception.
	/// </summary>
	[System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern void CombineExceptions(System.Exception innerException, System.Exception nestedException);

	/// <summary>
	/// FailRegisterUnload passes it a handler that wraps OnProcessExit.
	/// </summary>
	[System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern void RegisterUnloadHandler(System.EventHandler handler);

	/// <summary>
	/// Called only by RunExitCallback, and only when the native runtime was started from the
	/// constructor path.
	/// </summary>
	[System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern void _cexit();

	[System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern void terminate();

	/// <summary>
	/// Used by both _initatexit methods to store table addresses in encoded form; _decode_pointer
	/// is its counterpart for reading them back.
	/// </summary>
	[System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern unsafe void* _encode_pointer(void* pointer);

	[System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern unsafe void* _decode_pointer(void* pointer);

	[System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern unsafe void* _encoded_null();

	[System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern unsafe int __FrameUnwindFilter(_EXCEPTION_POINTERS* exceptionPointers);

	[System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern unsafe void __CxxUnregisterExceptionObject(void* exceptionObject, int state);

	[System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern int __CxxQueryExceptionSize();

	[System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern unsafe int __CxxDetectRethrow(void* exceptionPointers);

	[System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern unsafe int __CxxRegisterExceptionObject(void* exceptionPointers, void* storage);

	[System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern unsafe int __CxxExceptionFilter(void* exceptionPointers, void* type, int adjectives, void* buffer);

	[System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern unsafe ulong wcsnlen(char* text, ulong maxCount);

	[System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern unsafe ulong strnlen(sbyte* text, ulong maxCount);

	/// <summary>
	/// MAPI allocation; memory from it is released with MAPIFreeBuffer, as the Release and Free
	/// helpers above do.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern unsafe int MAPIAllocateBuffer(uint size, void** buffer);

	/// <summary>
	/// Byte-count copy used by CopyWideMemorySafe after it doubles the character counts.
	/// </summary>
	[System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern unsafe int memcpy_s(void* destination, ulong sizeInBytes, void* source, ulong count);

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern unsafe HINSTANCE__* LoadLibraryHandle(ATL.CAtlBaseModule* module, int index);

	[System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern unsafe HRSRC__* FindResourceExW(HINSTANCE__* module, char* type, char* name, ushort language);

	[System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern unsafe HRSRC__* FindResourceW(HINSTANCE__* module, char* name, char* type);

	[System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern unsafe void* LoadResource(HINSTANCE__* module, HRSRC__* resource);

	[System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern unsafe void* LockResource(void* resourceData);

	[System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern unsafe uint SizeofResource(HINSTANCE__* module, HRSRC__* resource);

	[System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern unsafe int WideCharToMultiByte(uint codePage, uint flags, char* wideText, int wideLength, sbyte* multiByteText, int multiByteLength, sbyte* defaultChar, int* usedDefaultChar);

	/// <summary>
	/// Counterpart of MAPIAllocateBuffer, called by ReleasePropTagArray, FreeBinaryData,
	/// FreePropProblemArray and FreeNamedIdArray.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern unsafe uint MAPIFreeBuffer(void* buffer);

	[System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern unsafe void* calloc(ulong count, ulong size);

	/// <summary>
	/// Overlap-safe copy used by CopyMemorySafe; its nonzero results are what that wrapper maps to
	/// HRESULTs.
	/// </summary>
	[System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern unsafe int memmove_s(void* destination, ulong destinationSize, void* source, ulong count);

	[System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern unsafe void _CxxThrowException(void* exceptionObject, _s__ThrowInfo* throwInfo);

	[System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern unsafe int strcpy_s(sbyte* destination, ulong destinationSize, sbyte* source);

	[System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern unsafe int wcscpy_s(char* destination, ulong destinationSize, char* source);

	/// <summary>
	/// Used by FreeArBuffer and FreeDbBuffer, which call it only with a nonzero pointer.
	/// </summary>
	[System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern unsafe void free(void* memory);

	[System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern unsafe char* lstrcpynW(char* destination, char* source, int maxLength);

	/// <summary>
	/// Used by DeleteBinaryData; this one-argument overload releases memory, unlike the empty
	/// two-argument one.
	/// </summary>
	[System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern unsafe void delete(void* memory);

	/// <summary>
	/// Native allocator used by AllocateBinaryData.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern unsafe void* AllocateBytes(ulong length);

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern unsafe int HrGetOneProp(IMAPIProp* prop, uint tag, _SPropValue** value);

	/// <summary>
	/// Fills an _SRowSet** with the rows found; ReleaseRowSetPointer gives a field of that type
	/// that is released before each reuse.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern unsafe int HrQueryAllRows(IMAPITable* table, _SPropTagArray* columns, _SRestriction* restriction, _SSortOrderSet* sortOrder, int maxRows, _SRowSet** rows);

	/// <summary>
	/// Frees a row set together with its rows; ReleaseRowSet and ReleaseRowSetPointer call it only
	/// for a nonzero pointer.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern unsafe void FreeProws(_SRowSet* rows);

	[System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern unsafe int SystemTimeToVariantTime(_SYSTEMTIME* systemTime, double* variantTime);

	[System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern unsafe int FileTimeToSystemTime(_FILETIME* fileTime, _SYSTEMTIME* systemTime);

	[System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern unsafe int FileTimeToLocalFileTime(_FILETIME* fileTime, _FILETIME* localFileTime);

	[System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern unsafe void SysFreeString(char* text);

	[System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern unsafe void FreeNative(void* memory);

	[System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern unsafe void* AllocateNative(ulong length);

	[System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern void SetLastError(uint errorCode);

	[System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern unsafe int wvsprintfW(char* buffer, char* format, sbyte* arguments);

	[System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern uint GetLastError();

	[System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern unsafe int MultiByteToWideChar(uint codePage, uint flags, sbyte* multiByteText, int multiByteLength, char* wideText, int wideLength);

	[System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern unsafe int lstrlenW(char* text);

	[System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern unsafe HWND__* GetActiveWindow();

	[System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern unsafe int MessageBoxW(HWND__* owner, char* text, char* caption, uint type);

	[System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern unsafe int wcsnicmp(char* first, char* second, ulong count);

	[System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern unsafe int wcsncmp(char* first, char* second, ulong count);

	[System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern unsafe int StrCmpIW(char* first, char* second);

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern unsafe int HrSetOneProp(IMAPIProp* prop, _SPropValue* value);

	[System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern unsafe int StrCmpNW(char* first, char* second, int count);

	[System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern unsafe int CLSIDFromString(char* text, _GUID* clsid);

	[System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern unsafe int VariantTimeToSystemTime(double variantTime, _SYSTEMTIME* systemTime);

	[System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern unsafe int SystemTimeToFileTime(_SYSTEMTIME* systemTime, _FILETIME* fileTime);

	[System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern unsafe int LocalFileTimeToFileTime(_FILETIME* localFileTime, _FILETIME* fileTime);

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern unsafe void CloseIMsgSession(_MSGSESS* session);

	[System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern unsafe int CoCreateInstance(_GUID* clsid, IUnknown* outer, uint context, _GUID* iid, void** instance);

	/// <summary>
	/// Frees an address list together with its entries; FreeAdrList calls it only for a nonzero
	/// pointer.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern unsafe void FreePadrlist(_ADRLIST* addressList);

	/// <summary>
	/// Opens a MAPI session; MAPIInitialize has to succeed before this call.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern unsafe int MAPILogonEx(ulong uiParam, char* profileName, char* password, uint flags, IMAPISession** session);

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern unsafe int MAPIAdminProfiles(uint flags, IProfAdmin** profileAdmin);

	[System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern void CoUninitialize();

	/// <summary>
	/// Each successful MAPIInitialize has to be matched by one MAPIUninitialize.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern void MAPIUninitialize();

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern unsafe int MAPIInitialize(void* init);

	/// <summary>
	/// Each successful CoInitializeEx on a thread has to be matched by a CoUninitialize on that
	/// same thread.
	/// </summary>
	[System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern unsafe int CoInitializeEx(void* reserved, uint coInit);

	[System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern unsafe sbyte* CharNextA(sbyte* text);

	[System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern uint GetThreadLocale();

	[System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern unsafe int GetStringTypeExA(uint locale, uint infoType, sbyte* source, int length, ushort* charTypes);

	[System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern unsafe uint SysStringLen(char* text);

	/// <summary>
	/// Allocates a BSTR of the given length; FreeComBstr releases such strings through
	/// SysFreeString.
	/// </summary>
	[System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern unsafe char* SysAllocStringLen(char* text, uint length);

	[System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern unsafe int PropVariantClear(tagPROPVARIANT* value);

	[System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern unsafe int CreateStreamOnHGlobal(void* global, int deleteOnRelease, IStream** stream);

	[System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern unsafe int WriteClassStg(IStorage* storage, _GUID* clsid);

	/// <summary>
	/// Allocates a block tied to its parent, so freeing the parent with MAPIFreeBuffer also frees
	/// this block.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern unsafe int MAPIAllocateMore(uint size, void* parent, void** buffer);

	[System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern unsafe int StgCreateDocfileOnILockBytes(ILockBytes* lockBytes, uint mode, uint reserved, IStorage** storage);

	[System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern unsafe int CreateILockBytesOnHGlobal(void* global, int deleteOnRelease, ILockBytes** lockBytes);

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern unsafe int OpenIMsgSession(IMalloc* malloc, uint flags, _MSGSESS** session);

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern unsafe IMalloc* MAPIGetDefaultMalloc();

	[System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern unsafe ulong GlobalSize(void* memory);

	[System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern unsafe int GetHGlobalFromILockBytes(ILockBytes* lockBytes, void** global);

	[System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern unsafe int StgOpenStorageOnILockBytes(ILockBytes* lockBytes, IStorage* priority, uint mode, char** exclude, uint reserved, IStorage** storage);

	[System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern unsafe int GlobalUnlock(void* memory);

	/// <summary>
	/// The pointer from GlobalLock is valid only until the matching GlobalUnlock on the same
	/// handle.
	/// </summary>
	[System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern unsafe void* GlobalLock(void* memory);

	[System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
	[System.Security.SuppressUnmanagedCodeSecurity()]
	public static extern unsafe void* GlobalAlloc(uint flags, ulong dwBytes);
}
