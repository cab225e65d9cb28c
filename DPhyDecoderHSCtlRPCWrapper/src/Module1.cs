/*
 * Lets native callers drive a managed RPC client through an opaque wrapper pointer. Each entry
 * point reads GCHandles stored behind that pointer to reach the client and its message holder,
 * converts native strings and buffers to managed values, and calls the matching client method.
 * Responses are copied back into malloc'd memory that the caller releases through Free. The RPC*
 * entry points only cast the pointer and forward to their Do* counterparts, where the real logic
 * lives. The class also holds the module's load and unload machinery: failure messages kept in
 * language-support handles, a userCount-guarded cleanup run on unload or failed init, a counted
 * lock, and the managed at-exit tables.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using System.Threading;
using CrtImplementationDetails;
using DPhyDecoderHSCtlRPC;
internal partial class Module1
{
	/// <summary>
	/// Set to 1 by OnDomainUnload through Interlocked.Exchange, so exit work runs at most once
	/// until ResetUninitializing clears it.
	/// </summary>
	[FixedAddressValueType]
	internal static int uninitializing;

	/// <summary>
	/// Progress marker that ResetNativeProgress returns to NotAttempted.
	/// </summary>
	[FixedAddressValueType]
	internal static Progress nativeProgress;

	/// <summary>
	/// Progress marker that ResetVtableProgress returns to NotAttempted.
	/// </summary>
	[FixedAddressValueType]
	internal static Progress vtableProgress;

	/// <summary>
	/// OnDomainUnload does nothing while this is 0. ResetModuleInitialized sets it back to 0.
	/// </summary>
	[FixedAddressValueType]
	internal static int moduleInitialized;

	[FixedAddressValueType]
	internal static bool entered;

	/// <summary>
	/// Progress marker that ResetPerProcessProgress returns to NotAttempted.
	/// </summary>
	[FixedAddressValueType]
	internal static Progress perProcessProgress;

	/// <summary>
	/// Progress marker that ResetPerAppDomainProgress returns to NotAttempted.
	/// </summary>
	[FixedAddressValueType]
	internal static Progress perAppDomainProgress;

	/// <summary>
	/// End of the app-domain exit table. _initatexit_app_domain sets it equal to the begin pointer,
	/// which marks the table as empty.
	/// </summary>
	[FixedAddressValueType]
	[CLSCompliant(false)]
	internal unsafe static delegate*<void>* __onexitend_app_domain;

	/// <summary>
	/// Raw IntPtr form of the GCHandle for the lock object. Null means no lock object exists, and
	/// GetLockHandle then returns null.
	/// </summary>
	[FixedAddressValueType]
	[CLSCompliant(false)]
	internal unsafe static void* lockHandle;

	/// <summary>
	/// Nesting depth of AcquireLock calls. ReleaseLock frees the lock handle when the depth returns
	/// to 0.
	/// </summary>
	[FixedAddressValueType]
	internal static int lockCount;

	/// <summary>
	/// Capacity of the app-domain exit table in entries. 32 eight-byte function pointers exactly
	/// fill the 256-byte block allocated in _initatexit_app_domain.
	/// </summary>
	[FixedAddressValueType]
	internal static ulong __exit_list_size_app_domain;

	/// <summary>
	/// Start of the app-domain exit table, stored in the form returned by EncodePointer, so it must
	/// go through DecodePointer before it is used as an address.
	/// </summary>
	[FixedAddressValueType]
	[CLSCompliant(false)]
	internal unsafe static delegate*<void>* __onexitbegin_app_domain;

	/// <summary>
	/// Reverses EncodePointer for the stored exit-table pointers.
	/// </summary>
	[DllImport("KERNEL32.dll", CharSet = CharSet.Unicode, SetLastError = false, ThrowOnUnmappableChar = false, BestFitMapping = false, ExactSpelling = false, EntryPoint = "DecodePointer")]
	[SecurityCritical]
	[CLSCompliant(false)]
	[SuppressUnmanagedCodeSecurity]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	public unsafe static extern void* DecodePointer(void* _Ptr);

	/// <summary>
	/// Encodes the exit-table pointers before they are stored in the static fields.
	/// </summary>
	[DllImport("KERNEL32.dll", CharSet = CharSet.Unicode, SetLastError = false, ThrowOnUnmappableChar = false, BestFitMapping = false, ExactSpelling = false, EntryPoint = "EncodePointer")]
	[CLSCompliant(false)]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SuppressUnmanagedCodeSecurity]
	[SecurityCritical]
	public unsafe static extern void* EncodePointer(void* _Ptr);

	/// <summary>
	/// Allocates the response buffers handed back to native callers. Those buffers must go back
	/// through free (via Free or FreeClientMemory), not any other allocator.
	/// </summary>
	[DllImport("api-ms-win-crt-heap-l1-1-0.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[CLSCompliant(false)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void* malloc(ulong p0);

	/// <summary>
	/// Releases blocks from malloc. Free and FreeClientMemory guard it against null.
	/// </summary>
	[DllImport("api-ms-win-crt-heap-l1-1-0.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[CLSCompliant(false)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void free(void* p0);

	/// <summary>
	/// Bound to the CRT free entry point, which takes only the pointer. DeleteClient passes 0 for
	/// the size.
	/// </summary>
	[DllImport("api-ms-win-crt-heap-l1-1-0.dll", EntryPoint = "free", CallingConvention = CallingConvention.Cdecl)]
	[CLSCompliant(false)]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void delete(void* p0, ulong p1);

	[CLSCompliant(false)]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void delete(void* p0, std.nothrow_t* p1);

	[DllImport("ucrtbased.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[CLSCompliant(false)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void __std_exception_copy(__std_exception_data* p0, __std_exception_data* p1);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void* @new(ulong p0, std.nothrow_t* p1);

	/// <summary>
	/// Bound to the CRT malloc entry point, so memory from this overload pairs with free.
	/// </summary>
	[DllImport("api-ms-win-crt-heap-l1-1-0.dll", EntryPoint = "malloc", CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void* @new(ulong p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void ReleaseBlock(void* p0, ulong p1);

	[DllImport("ucrtbased.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void __std_exception_destroy(__std_exception_data* p0);

	[DllImport("vcruntime140d.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[CLSCompliant(false)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);

	[DllImport("vcruntimed.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[CLSCompliant(false)]
	[SuppressUnmanagedCodeSecurity]
	internal unsafe static extern void** __current_exception_context();

	[DllImport("vcruntimed.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal extern static void terminate();

	[DllImport("vcruntimed.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	[CLSCompliant(false)]
	internal unsafe static extern void** __current_exception();

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	[CLSCompliant(false)]
	internal unsafe static extern void* _getFiberPtrId();

	[DllImport("api-ms-win-crt-runtime-l1-1-0.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal extern static void _cexit();

	[DllImport("ucrtbased.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal extern static void Sleep(uint p0);

	[DllImport("api-ms-win-crt-runtime-l1-1-0.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	internal extern static void abort();

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	[CLSCompliant(false)]
	internal unsafe static extern void __security_init_cookie();

	/// <summary>
	/// Answers AssemblyResolve only for the simple name DPhyDecoderHSCtlRPC and returns null for
	/// every other request, which leaves those to other handlers or the normal load failure.
	/// </summary>
	internal static Assembly ResolveAssembly(object Sender, ResolveEventArgs args)
	{
		if (new AssemblyName(args.Name).Name == "DPhyDecoderHSCtlRPC")
		{
			// Loads the DLL from the directory of the executing assembly, not from the process's
			// current directory.
			return Assembly.LoadFile(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "DPhyDecoderHSCtlRPC.dll"));
		}
		return null;
	}

	/// <summary>
	/// Returns null for a null array, so callers must carry the length separately. A non-null array
	/// gets a malloc block of exactly its length, which the native caller owns and releases with
	/// Free.
	/// </summary>
	internal unsafe static byte* CopyToNativeBuffer(byte[] ba)
	{
		byte* result = null;
		if (ba != null)
		{
			result = (byte*)malloc((ulong)ba.Length);
			// Copies ba.Length bytes: a 4-byte array fills a 4-byte block.
			Marshal.Copy(ba, 0, new IntPtr(result), ba.Length);
		}
		return result;
	}

	/// <summary>
	/// The wrapper's first 8 bytes hold the address of the block where the client's GCHandle is
	/// stored. The host name is read as a null-terminated byte string.
	/// </summary>
	internal unsafe static int ConnectClient(DPhyDecoderHSCtlRPCWrapper* wrapper, sbyte* hostName, int port)
	{
		return GetClient((gcroot_Client*)(*(long*)wrapper)).Connect(new string(hostName), port);
	}

	/// <summary>
	/// Uses the same client lookup as ConnectClient and passes no arguments to Disconnect.
	/// </summary>
	internal unsafe static void DisconnectClient(DPhyDecoderHSCtlRPCWrapper* wrapper)
	{
		GetClient((gcroot_Client*)(*(long*)wrapper)).Disconnect();
	}

	/// <summary>
	/// The wrapper argument is not used. A null pointer is ignored, and any other pointer must come
	/// from malloc.
	/// </summary>
	internal unsafe static void FreeClientMemory(DPhyDecoderHSCtlRPCWrapper* wrapper, void* ptr)
	{
		if (ptr != null)
		{
			free(ptr);
		}
	}

	/// <summary>
	/// Wrapper layout: offset 0 holds the client GCHandle and offset 8 holds the Msgs GCHandle.
	/// </summary>
	internal unsafe static int DoRPCCmd(DPhyDecoderHSCtlRPCWrapper* wrapper, int cmdCode)
	{
		// The first 8 bytes of the wrapper hold the address of a handle block. The client handle
		// is read at that address and the Msgs handle at that address plus 8: a block at 0x1000
		// yields reads at 0x1000 and 0x1008.
		Msgs msgs = GetMsgs((gcroot_Msgs*)(*(long*)wrapper + 8));
		// The message fields are passed by ref, so the client writes its error and status texts
		// straight into the Msgs object kept for this wrapper.
		int result = GetClient((gcroot_Client*)(*(long*)wrapper)).RPCCmd(cmdCode, ref msgs.m_errMsg, ref msgs.m_statusMsg);
		// ReleaseKeptMessages drops the texts kept for the previous call and hands the client's
		// result back to native code.
		return ReleaseKeptMessages(wrapper, result);
	}

	internal unsafe static int DoRPCCmdI(DPhyDecoderHSCtlRPCWrapper* wrapper, int cmdCode, int arg1)
	{
		Msgs msgs = GetMsgs((gcroot_Msgs*)(*(long*)wrapper + 8));
		int result = GetClient((gcroot_Client*)(*(long*)wrapper)).RPCCmdI(cmdCode, arg1, ref msgs.m_errMsg, ref msgs.m_statusMsg);
		return ReleaseKeptMessages(wrapper, result);
	}

	internal unsafe static int DoRPCCmdF(DPhyDecoderHSCtlRPCWrapper* wrapper, int cmdCode, float arg1)
	{
		Msgs msgs = GetMsgs((gcroot_Msgs*)(*(long*)wrapper + 8));
		int result = GetClient((gcroot_Client*)(*(long*)wrapper)).RPCCmdF(cmdCode, arg1, ref msgs.m_errMsg, ref msgs.m_statusMsg);
		return ReleaseKeptMessages(wrapper, result);
	}

	internal unsafe static int DoRPCCmdS(DPhyDecoderHSCtlRPCWrapper* wrapper, int cmdCode, sbyte* arg1)
	{
		Msgs msgs = GetMsgs((gcroot_Msgs*)(*(long*)wrapper + 8));
		// new string on a null sbyte pointer yields an empty string, so a null argument reaches
		// the client as "" rather than null.
		int result = GetClient((gcroot_Client*)(*(long*)wrapper)).RPCCmdS(cmdCode, new string(arg1), ref msgs.m_errMsg, ref msgs.m_statusMsg);
		return ReleaseKeptMessages(wrapper, result);
	}

	internal unsafe static int DoRPCCmdII(DPhyDecoderHSCtlRPCWrapper* wrapper, int cmdCode, int arg1, int arg2)
	{
		Msgs msgs = GetMsgs((gcroot_Msgs*)(*(long*)wrapper + 8));
		int result = GetClient((gcroot_Client*)(*(long*)wrapper)).RPCCmdII(cmdCode, arg1, arg2, ref msgs.m_errMsg, ref msgs.m_statusMsg);
		return ReleaseKeptMessages(wrapper, result);
	}

	internal unsafe static int DoRPCCmdIF(DPhyDecoderHSCtlRPCWrapper* wrapper, int cmdCode, int arg1, float arg2)
	{
		Msgs msgs = GetMsgs((gcroot_Msgs*)(*(long*)wrapper + 8));
		int result = GetClient((gcroot_Client*)(*(long*)wrapper)).RPCCmdIF(cmdCode, arg1, arg2, ref msgs.m_errMsg, ref msgs.m_statusMsg);
		return ReleaseKeptMessages(wrapper, result);
	}

	internal unsafe static int DoRPCCmdIS(DPhyDecoderHSCtlRPCWrapper* wrapper, int cmdCode, int arg1, sbyte* arg2)
	{
		Msgs msgs = GetMsgs((gcroot_Msgs*)(*(long*)wrapper + 8));
		int result = GetClient((gcroot_Client*)(*(long*)wrapper)).RPCCmdIS(cmdCode, arg1, new string(arg2), ref msgs.m_errMsg, ref msgs.m_statusMsg);
		return ReleaseKeptMessages(wrapper, result);
	}

	internal unsafe static int DoRPCCmdIII(DPhyDecoderHSCtlRPCWrapper* wrapper, int cmdCode, int arg1, int arg2, int arg3)
	{
		Msgs msgs = GetMsgs((gcroot_Msgs*)(*(long*)wrapper + 8));
		int result = GetClient((gcroot_Client*)(*(long*)wrapper)).RPCCmdIII(cmdCode, arg1, arg2, arg3, ref msgs.m_errMsg, ref msgs.m_statusMsg);
		return ReleaseKeptMessages(wrapper, result);
	}

	internal unsafe static int DoRPCCmdIIS(DPhyDecoderHSCtlRPCWrapper* wrapper, int cmdCode, int arg1, int arg2, sbyte* arg3)
	{
		Msgs msgs = GetMsgs((gcroot_Msgs*)(*(long*)wrapper + 8));
		int result = GetClient((gcroot_Client*)(*(long*)wrapper)).RPCCmdIIS(cmdCode, arg1, arg2, new string(arg3), ref msgs.m_errMsg, ref msgs.m_statusMsg);
		return ReleaseKeptMessages(wrapper, result);
	}

	internal unsafe static int DoRPCCmdIISI(DPhyDecoderHSCtlRPCWrapper* wrapper, int cmdCode, int arg1, int arg2, sbyte* arg3, int arg4)
	{
		Msgs msgs = GetMsgs((gcroot_Msgs*)(*(long*)wrapper + 8));
		int result = GetClient((gcroot_Client*)(*(long*)wrapper)).RPCCmdIISI(cmdCode, arg1, arg2, new string(arg3), arg4, ref msgs.m_errMsg, ref msgs.m_statusMsg);
		return ReleaseKeptMessages(wrapper, result);
	}

	internal unsafe static int DoRPCCmdSIS(DPhyDecoderHSCtlRPCWrapper* wrapper, int cmdCode, sbyte* arg1, int arg2, sbyte* arg3)
	{
		Msgs msgs = GetMsgs((gcroot_Msgs*)(*(long*)wrapper + 8));
		int result = GetClient((gcroot_Client*)(*(long*)wrapper)).RPCCmdSIS(cmdCode, new string(arg1), arg2, new string(arg3), ref msgs.m_errMsg, ref msgs.m_statusMsg);
		return ReleaseKeptMessages(wrapper, result);
	}

	/// <summary>
	/// Copies the native bytes into a managed array before the call, so the client never reads
	/// native memory directly.
	/// </summary>
	internal unsafe static int DoRPCCmdIIBA(DPhyDecoderHSCtlRPCWrapper* wrapper, int cmdCode, int arg1, int arg2, byte* arg3, int arg3Len)
	{
		byte[] ba;
		// A null pointer becomes a null array rather than an empty one, and arg3Len is then not
		// read.
		if (arg3 == null)
		{
			ba = null;
		}
		else
		{
			// A negative arg3Len makes the array allocation throw OverflowException. A length of
			// 16 copies exactly 16 bytes from arg3.
			ba = new byte[arg3Len];
			Marshal.Copy(new IntPtr(arg3), ba, 0, arg3Len);
		}
		Msgs msgs = GetMsgs((gcroot_Msgs*)(*(long*)wrapper + 8));
		int result = GetClient((gcroot_Client*)(*(long*)wrapper)).RPCCmdIIBA(cmdCode, arg1, arg2, ba, ref msgs.m_errMsg, ref msgs.m_statusMsg);
		return ReleaseKeptMessages(wrapper, result);
	}

	internal unsafe static int DoRPCCmdIISS(DPhyDecoderHSCtlRPCWrapper* wrapper, int cmdCode, int arg1, int arg2, sbyte* arg3, sbyte* arg4)
	{
		Msgs msgs = GetMsgs((gcroot_Msgs*)(*(long*)wrapper + 8));
		int result = GetClient((gcroot_Client*)(*(long*)wrapper)).RPCCmdIISS(cmdCode, arg1, arg2, new string(arg3), new string(arg4), ref msgs.m_errMsg, ref msgs.m_statusMsg);
		return ReleaseKeptMessages(wrapper, result);
	}

	internal unsafe static int DoRPCCmdSISI(DPhyDecoderHSCtlRPCWrapper* wrapper, int cmdCode, sbyte* arg1, int arg2, sbyte* arg3, int arg4)
	{
		Msgs msgs = GetMsgs((gcroot_Msgs*)(*(long*)wrapper + 8));
		int result = GetClient((gcroot_Client*)(*(long*)wrapper)).RPCCmdSISI(cmdCode, new string(arg1), arg2, new string(arg3), arg4, ref msgs.m_errMsg, ref msgs.m_statusMsg);
		return ReleaseKeptMessages(wrapper, result);
	}

	internal unsafe static int DoRPCQueryIRetS(DPhyDecoderHSCtlRPCWrapper* wrapper, int cmdCode, int arg1, sbyte** respVal)
	{
		// Starts as empty so that a client that never assigns the response still yields a valid
		// string for CopyToNativeString to convert.
		string response = "";
		Msgs msgs = GetMsgs((gcroot_Msgs*)(*(long*)wrapper + 8));
		int result = GetClient((gcroot_Client*)(*(long*)wrapper)).RPCQueryIRetS(cmdCode, arg1, ref response, ref msgs.m_errMsg, ref msgs.m_statusMsg);
		*respVal = CopyToNativeString(response);
		return ReleaseKeptMessages(wrapper, result);
	}

	internal unsafe static int DoRPCQueryIRetBA(DPhyDecoderHSCtlRPCWrapper* wrapper, int cmdCode, int arg1, byte** respVal, int* respValLen)
	{
		// Starts as an empty array. If the client sets it to null, CopyToNativeBuffer returns null
		// and the reported length stays 0.
		byte[] array = new byte[0];
		Msgs msgs = GetMsgs((gcroot_Msgs*)(*(long*)wrapper + 8));
		int result = GetClient((gcroot_Client*)(*(long*)wrapper)).RPCQueryIRetBA(cmdCode, arg1, ref array, ref msgs.m_errMsg, ref msgs.m_statusMsg);
		*respVal = CopyToNativeBuffer(array);
		*respValLen = 0;
		// Set only for a non-null array: a 10-byte result gives a 10-byte malloc block in respVal
		// and 10 in respValLen.
		if (array != null)
		{
			*respValLen = array.Length;
		}
		return ReleaseKeptMessages(wrapper, result);
	}

	internal unsafe static int DoRPCQuerySRetS(DPhyDecoderHSCtlRPCWrapper* wrapper, int cmdCode, sbyte* arg1, sbyte** respVal)
	{
		string response = "";
		Msgs msgs = GetMsgs((gcroot_Msgs*)(*(long*)wrapper + 8));
		// The string argument is converted the same way as in DoRPCCmdS, so a null pointer becomes
		// "".
		int result = GetClient((gcroot_Client*)(*(long*)wrapper)).RPCQuerySRetS(cmdCode, new string(arg1), ref response, ref msgs.m_errMsg, ref msgs.m_statusMsg);
		*respVal = CopyToNativeString(response);
		return ReleaseKeptMessages(wrapper, result);
	}

	internal unsafe static int DoRPCQueryIIRetS(DPhyDecoderHSCtlRPCWrapper* wrapper, int cmdCode, int arg1, int arg2, sbyte** respVal)
	{
		string response = "";
		Msgs msgs = GetMsgs((gcroot_Msgs*)(*(long*)wrapper + 8));
		int result = GetClient((gcroot_Client*)(*(long*)wrapper)).RPCQueryIIRetS(cmdCode, arg1, arg2, ref response, ref msgs.m_errMsg, ref msgs.m_statusMsg);
		*respVal = CopyToNativeString(response);
		return ReleaseKeptMessages(wrapper, result);
	}

	internal unsafe static int DoRPCQueryISRetS(DPhyDecoderHSCtlRPCWrapper* wrapper, int cmdCode, int arg1, sbyte* arg2, sbyte** respVal)
	{
		string response = "";
		Msgs msgs = GetMsgs((gcroot_Msgs*)(*(long*)wrapper + 8));
		int result = GetClient((gcroot_Client*)(*(long*)wrapper)).RPCQueryISRetS(cmdCode, arg1, new string(arg2), ref response, ref msgs.m_errMsg, ref msgs.m_statusMsg);
		*respVal = CopyToNativeString(response);
		return ReleaseKeptMessages(wrapper, result);
	}

	/// <summary>
	/// The isInitialized flag keeps repeated calls from adding ResolveAssembly to AssemblyResolve
	/// more than once.
	/// </summary>
	internal static void Initialize()
	{
		if (!isInitialized)
		{
			AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(ResolveAssembly);
			isInitialized = true;
		}
	}

	/// <summary>
	/// Passes the client pointer to the size-taking delete, which is bound to CRT free, so the
	/// pointer must come from malloc or new.
	/// </summary>
	internal unsafe static void DeleteClient(void* client)
	{
		delete(client, 0uL);
	}

	/// <summary>
	/// The copy flag is handed to DoGetLastErrMsg, which decides whether the caller gets a separate
	/// native copy of the text. Any copy must be released with Free.
	/// </summary>
	internal unsafe static sbyte* GetLastErrMsg(void* client, [MarshalAs(UnmanagedType.U1)] bool copy)
	{
		return DoGetLastErrMsg((DPhyDecoderHSCtlRPCWrapper*)client, copy);
	}

	/// <summary>
	/// Takes the same copy flag as GetLastErrMsg, and any copy is released with Free.
	/// </summary>
	internal unsafe static sbyte* GetLastStatusMsg(void* client, [MarshalAs(UnmanagedType.U1)] bool copy)
	{
		return DoGetLastStatusMsg((DPhyDecoderHSCtlRPCWrapper*)client, copy);
	}

	/// <summary>
	/// The client argument is not used. The pointer is released only if it is not null.
	/// </summary>
	internal unsafe static void Free(void* client, void* ptr)
	{
		if (ptr != null)
		{
			free(ptr);
		}
	}

	/// <summary>
	/// Same lookup and conversion as ConnectClient, but it takes the wrapper as an untyped pointer.
	/// </summary>
	internal unsafe static int Connect(void* client, sbyte* hostname, int port)
	{
		return GetClient((gcroot_Client*)(*(long*)client)).Connect(new string(hostname), port);
	}

	internal unsafe static void Disconnect(void* client)
	{
		GetClient((gcroot_Client*)(*(long*)client)).Disconnect();
	}

	/// <summary>
	/// Each RPC* entry point from here on only reinterprets the opaque pointer as a wrapper and
	/// forwards every argument unchanged to its Do* counterpart.
	/// </summary>
	internal unsafe static int RPCCmd(void* client, int cmdCode)
	{
		return DoRPCCmd((DPhyDecoderHSCtlRPCWrapper*)client, cmdCode);
	}

	internal unsafe static int RPCCmdI(void* client, int cmdCode, int arg1)
	{
		return DoRPCCmdI((DPhyDecoderHSCtlRPCWrapper*)client, cmdCode, arg1);
	}

	internal unsafe static int RPCCmdF(void* client, int cmdCode, float arg1)
	{
		return DoRPCCmdF((DPhyDecoderHSCtlRPCWrapper*)client, cmdCode, arg1);
	}

	internal unsafe static int RPCCmdS(void* client, int cmdCode, sbyte* arg1)
	{
		return DoRPCCmdS((DPhyDecoderHSCtlRPCWrapper*)client, cmdCode, arg1);
	}

	internal unsafe static int RPCCmdII(void* client, int cmdCode, int arg1, int arg2)
	{
		return DoRPCCmdII((DPhyDecoderHSCtlRPCWrapper*)client, cmdCode, arg1, arg2);
	}

	internal unsafe static int RPCCmdIF(void* client, int cmdCode, int arg1, float arg2)
	{
		return DoRPCCmdIF((DPhyDecoderHSCtlRPCWrapper*)client, cmdCode, arg1, arg2);
	}

	internal unsafe static int RPCCmdIS(void* client, int cmdCode, int arg1, sbyte* arg2)
	{
		return DoRPCCmdIS((DPhyDecoderHSCtlRPCWrapper*)client, cmdCode, arg1, arg2);
	}

	internal unsafe static int RPCCmdIII(void* client, int cmdCode, int arg1, int arg2, int arg3)
	{
		return DoRPCCmdIII((DPhyDecoderHSCtlRPCWrapper*)client, cmdCode, arg1, arg2, arg3);
	}

	internal unsafe static int RPCCmdIIS(void* client, int cmdCode, int arg1, int arg2, sbyte* arg3)
	{
		return DoRPCCmdIIS((DPhyDecoderHSCtlRPCWrapper*)client, cmdCode, arg1, arg2, arg3);
	}

	internal unsafe static int RPCCmdIISI(void* client, int cmdCode, int arg1, int arg2, sbyte* arg3, int arg4)
	{
		return DoRPCCmdIISI((DPhyDecoderHSCtlRPCWrapper*)client, cmdCode, arg1, arg2, arg3, arg4);
	}

	internal unsafe static int RPCCmdSIS(void* client, int cmdCode, sbyte* arg1, int arg2, sbyte* arg3)
	{
		return DoRPCCmdSIS((DPhyDecoderHSCtlRPCWrapper*)client, cmdCode, arg1, arg2, arg3);
	}

	internal unsafe static int RPCCmdIIBA(void* client, int cmdCode, int arg1, int arg2, byte* arg3, int arg3Len)
	{
		return DoRPCCmdIIBA((DPhyDecoderHSCtlRPCWrapper*)client, cmdCode, arg1, arg2, arg3, arg3Len);
	}

	internal unsafe static int RPCCmdIISS(void* client, int cmdCode, int arg1, int arg2, sbyte* arg3, sbyte* arg4)
	{
		return DoRPCCmdIISS((DPhyDecoderHSCtlRPCWrapper*)client, cmdCode, arg1, arg2, arg3, arg4);
	}

	internal unsafe static int RPCCmdSISI(void* client, int cmdCode, sbyte* arg1, int arg2, sbyte* arg3, int arg4)
	{
		return DoRPCCmdSISI((DPhyDecoderHSCtlRPCWrapper*)client, cmdCode, arg1, arg2, arg3, arg4);
	}

	internal unsafe static int RPCQueryIRetS(void* client, int cmdCode, int arg1, sbyte** respVal)
	{
		return DoRPCQueryIRetS((DPhyDecoderHSCtlRPCWrapper*)client, cmdCode, arg1, respVal);
	}

	/// <summary>
	/// Float and long queries go through DoRPCQueryRetF and DoRPCQueryIRetL, which read the result
	/// straight into the caller's pointer.
	/// </summary>
	internal unsafe static int RPCQueryRetF(void* client, int cmdCode, float* respVal)
	{
		return DoRPCQueryRetF((DPhyDecoderHSCtlRPCWrapper*)client, cmdCode, respVal);
	}

	/// <summary>
	/// The buffer written to respVal comes from malloc and must be released with Free. Its size is
	/// written to respValLen.
	/// </summary>
	internal unsafe static int RPCQueryIRetBA(void* client, int cmdCode, int arg1, byte** respVal, int* respValLen)
	{
		return DoRPCQueryIRetBA((DPhyDecoderHSCtlRPCWrapper*)client, cmdCode, arg1, respVal, respValLen);
	}

	internal unsafe static int RPCQueryIRetL(void* client, int cmdCode, int arg1, long* respVal)
	{
		return DoRPCQueryIRetL((DPhyDecoderHSCtlRPCWrapper*)client, cmdCode, arg1, respVal);
	}

	internal unsafe static int RPCQuerySRetS(void* client, int cmdCode, sbyte* arg1, sbyte** respVal)
	{
		return DoRPCQuerySRetS((DPhyDecoderHSCtlRPCWrapper*)client, cmdCode, arg1, respVal);
	}

	internal unsafe static int RPCQueryIIRetS(void* client, int cmdCode, int arg1, int arg2, sbyte** respVal)
	{
		return DoRPCQueryIIRetS((DPhyDecoderHSCtlRPCWrapper*)client, cmdCode, arg1, arg2, respVal);
	}

	internal unsafe static int RPCQueryISRetS(void* client, int cmdCode, int arg1, sbyte* arg2, sbyte** respVal)
	{
		return DoRPCQueryISRetS((DPhyDecoderHSCtlRPCWrapper*)client, cmdCode, arg1, arg2, respVal);
	}

	/// <summary>
	/// The holder's first 8 bytes store the IntPtr form of a GCHandle. FromIntPtr rebuilds the
	/// handle and Target yields the object, which is null if the target was cleared. A stored value
	/// of 0 makes FromIntPtr throw InvalidOperationException.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static Msgs GetMsgs(gcroot_Msgs* holder)
	{
		GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)holder));
		return (Msgs)handle.Target;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void FreeMsgsHandle(gcroot_Msgs* holder)
	{
		GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)holder));
		handle.Free();
		*(long*)holder = 0L;
	}

	/// <summary>
	/// Reads the client the same way GetMsgs reads Msgs. The cast throws InvalidCastException if
	/// the handle targets another type.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static DPhyDecoderHSCtlRPCClient GetClient(gcroot_Client* holder)
	{
		GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)holder));
		return (DPhyDecoderHSCtlRPCClient)handle.Target;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void FreeClientHandle(gcroot_Client* holder)
	{
		GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)holder));
		handle.Free();
		*(long*)holder = 0L;
	}

	/// <summary>
	/// Swaps the object held by the handle and disposes the old one if it implements IDisposable.
	/// Passing the object already held does nothing, so a live object is never disposed. Passing
	/// null disposes the old object and clears the target.
	/// </summary>
	internal unsafe static void ResetMsgs(msclr.auto_gcroot_Msgs* holder, Msgs newValue)
	{
		if (GetMsgs((gcroot_Msgs*)holder) != newValue)
		{
			if (GetMsgs((gcroot_Msgs*)holder) != null)
			{
				IDisposable disposable = GetMsgs((gcroot_Msgs*)holder) as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
			SetMsgs((gcroot_Msgs*)holder, newValue);
		}
	}

	/// <summary>
	/// Client counterpart of ResetMsgs: the old client is disposed only when it differs from
	/// newValue.
	/// </summary>
	internal unsafe static void ResetClient(msclr.auto_gcroot_Client* holder, DPhyDecoderHSCtlRPCClient newValue)
	{
		if (GetClient((gcroot_Client*)holder) != newValue)
		{
			if (GetClient((gcroot_Client*)holder) != null)
			{
				IDisposable disposable = GetClient((gcroot_Client*)holder) as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
			SetClient((gcroot_Client*)holder, newValue);
		}
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static gcroot_Msgs* SetMsgs(gcroot_Msgs* holder, Msgs t)
	{
		GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)holder));
		handle.Target = t;
		return holder;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static gcroot_Client* SetClient(gcroot_Client* holder, DPhyDecoderHSCtlRPCClient t)
	{
		GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)holder));
		handle.Target = t;
		return holder;
	}

	/// <summary>
	/// Raised when cleanup after a failed load throws too. It carries both the original failure and
	/// the cleanup failure.
	/// </summary>
	internal static void ThrowNestedModuleLoadException(Exception innerException, Exception nestedException)
	{
		throw new ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
	}

	internal static void ThrowModuleLoadException(string errorMessage)
	{
		throw new ModuleLoadException(errorMessage);
	}

	internal static void ThrowModuleLoadException(string errorMessage, Exception innerException)
	{
		throw new ModuleLoadException(errorMessage, innerException);
	}

	internal static void AddUnloadHandler(EventHandler handler)
	{
		// Routes the handler to ModuleUninitializer, which RegisterUnloadEvents uses to hook
		// OnDomainUnload.
		ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool __scrt_is_safe_for_managed_code()
	{
		// Reports false while the recorded native entry reason is 0 or 1, and true for any other
		// value.
		return __scrt_native_dllmain_reason switch
		{
			0u => false, 
			1u => false, 
			_ => true, 
		};
	}

	[SecuritySafeCritical]
	[CLSCompliant(false)]
	internal unsafe static int BeforeNativeInit(void* cookie)
	{
		GC.KeepAlive(int.MaxValue);
		return 0;
	}

	[SecuritySafeCritical]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool NeedsNativeInit()
	{
		// Native init is needed either when HasPerProcessInit reports it and it has not started yet,
		// or when HasNativeInit reports it and no native startup has happened.
		return (HasPerProcessInit() && !perProcessInitialized) || (HasNativeInit() && !nativeInitialized && __scrt_current_native_startup_state == __scrt_native_startup_state.uninitialized);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsInitializedFlagSet()
	{
		return initialized;
	}

	/// <summary>
	/// Like the other Reset* helpers below, this only returns one static to its starting value.
	/// </summary>
	internal static void ResetModuleInitialized()
	{
		moduleInitialized = 0;
	}

	internal static void ResetUninitializing()
	{
		uninitializing = 0;
	}

	internal static void ResetEntered()
	{
		entered = false;
	}

	internal static void ResetPerProcessProgress()
	{
		perProcessProgress = Progress.NotAttempted;
	}

	internal static void ResetNativeProgress()
	{
		nativeProgress = Progress.NotAttempted;
	}

	internal static void ResetPerAppDomainProgress()
	{
		perAppDomainProgress = Progress.NotAttempted;
	}

	internal static void ResetVtableProgress()
	{
		vtableProgress = Progress.NotAttempted;
	}

	[SecuritySafeCritical]
	internal unsafe static void InitializeDefaultDomain(LanguageSupport* support)
	{
		// The message is set before the initializers run, so if they throw and the failure reaches
		// InitializeLanguageSupport's handler, the load error names this stage.
		SetMessage((gcroot_String*)support, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
		RunDefaultDomainInitializers();
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void RegisterUnloadEvents(LanguageSupport* support)
	{
		// Same message-first order as InitializeDefaultDomain, so a failure while hooking
		// OnDomainUnload is reported with this text.
		SetMessage((gcroot_String*)support, "The C++ module failed to load during registration for the unload events.\n");
		AddUnloadHandler(new EventHandler(OnDomainUnload));
	}

	[SecurityCritical]
	internal static void RunAppExitCallbacks()
	{
		_app_exit_callback();
	}

	[SecurityCritical]
	[CLSCompliant(false)]
	internal unsafe static int UninitializeNative(void* cookie)
	{
		// The native exit callbacks run first, then the flags that record native init are cleared.
		_exit_callback();
		perProcessInitialized = false;
		// When ownsNativeStartup is set, the CRT is shut down here and the startup state is reset,
		// so a later load starts native init from scratch.
		if (ownsNativeStartup)
		{
			_cexit();
			__scrt_current_native_startup_state = __scrt_native_startup_state.uninitialized;
			ownsNativeStartup = false;
		}
		nativeInitialized = false;
		return 0;
	}

	[SecurityCritical]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[PrePrepareMethod]
	internal static void OnDomainUnload(object source, EventArgs arguments)
	{
		// Exchange returns the previous value, so only the caller that flips uninitializing from 0
		// to 1 continues. Later notifications are ignored, and nothing runs if the module never
		// finished initializing.
		if (moduleInitialized != 0 && Interlocked.Exchange(ref uninitializing, 1) == 0)
		{
			// userCount counts live users of the module. Only the one that brings it to 0 runs the
			// process-wide CleanupProcess, after this domain's exit callbacks.
			bool last = Interlocked.Decrement(ref userCount) == 0;
			RunAppExitCallbacks();
			if (last)
			{
				CleanupProcess();
			}
		}
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	internal unsafe static void CleanupOnFailure(LanguageSupport* support, Exception innerException)
	{
		try
		{
			bool last = Interlocked.Decrement(ref userCount) == 0;
			RunAppExitCallbacks();
			if (last)
			{
				CleanupProcess();
			}
		}
		catch (Exception nestedException)
		{
			// A cleanup failure is wrapped together with the load failure, so neither exception is
			// lost.
			ThrowNestedModuleLoadException(innerException, nestedException);
		}
		catch
		{
			ThrowNestedModuleLoadException(innerException, null);
		}
	}

	[SecurityCritical]
	internal unsafe static LanguageSupport* ConstructLanguageSupport(LanguageSupport* support)
	{
		AllocMessageHandle((gcroot_String*)support);
		return support;
	}

	[SecurityCritical]
	internal unsafe static void DestroyLanguageSupport(LanguageSupport* support)
	{
		FreeMessageHandle((gcroot_String*)support);
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	internal unsafe static void InitializeLanguageSupport(LanguageSupport* support)
	{
		// Records whether userCount was raised, so the failure path knows whether it may undo
		// that.
		bool incremented = false;
		RuntimeHelpers.PrepareConstrainedRegions();
		try
		{
			// Default text, kept unless a later stage sets a more specific message before it
			// fails.
			SetMessage((gcroot_String*)support, "The C++ module failed to load.\n");
			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
			}
			finally
			{
				// Done inside finally, where thread aborts are deferred, so userCount and
				// incremented always change together.
				Interlocked.Increment(ref userCount);
				incremented = true;
			}
			RunStartupStages(support);
		}
		catch (Exception ex)
		{
			// Cleanup runs only when userCount was raised. Decrementing a count that was never
			// incremented would end too early and run CleanupProcess while other users remain.
			if (incremented)
			{
				CleanupOnFailure(support, ex);
			}
			// The thrown load exception carries whichever stage message was set last, plus the
			// original exception.
			ThrowModuleLoadException(GetMessage((gcroot_String*)support), ex);
		}
		catch
		{
			if (incremented)
			{
				CleanupOnFailure(support, null);
			}
			ThrowModuleLoadException(GetMessage((gcroot_String*)support), null);
		}
	}

	[SecuritySafeCritical]
	internal unsafe static string GetMessage(gcroot_String* holder)
	{
		// Returns the message string currently targeted by the handle in the first slot of the
		// holder.
		GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)holder));
		return (string)handle.Target;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static gcroot_String* SetMessage(gcroot_String* holder, string t)
	{
		GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)holder));
		handle.Target = t;
		return holder;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void FreeMessageHandle(gcroot_String* holder)
	{
		// Frees the message handle and zeroes the slot, so later reads through GetMessage throw.
		GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(long*)holder));
		handle.Free();
		*(long*)holder = 0L;
	}

	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal unsafe static gcroot_String* AllocMessageHandle(gcroot_String* holder)
	{
		*(void**)holder = ((IntPtr)GCHandle.Alloc(null)).ToPointer();
		return holder;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static ValueType GetLockHandle()
	{
		if (lockHandle != null)
		{
			return GCHandle.FromIntPtr(new IntPtr(lockHandle));
		}
		return null;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void SetLockObject(object value)
	{
		lockHandle = null;
		AllocLockHandle(value);
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsLockCreated()
	{
		return GetLockObject() != null;
	}

	/// <summary>
	/// The lock object is created on first use, and the count then tracks nested acquisitions. Each
	/// call must be paired with ReleaseLock, and FreeLockHandle runs when the count returns to 0.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void AcquireLock()
	{
		if (!IsLockCreated())
		{
			SetLockObject(new object());
			// The count restarts with each new lock object, so the first acquisition leaves it at
			// 1.
			lockCount = 0;
		}
		lockCount++;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void ReleaseLock()
	{
		// The count is not checked for going below 0, so an extra release drives it negative and
		// FreeLockHandle is not called again.
		lockCount--;
		// Two acquisitions followed by two releases run 2, 1, 0, and only the second release calls
		// FreeLockHandle.
		if (lockCount == 0)
		{
			FreeLockHandle();
		}
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool AcquireLockAndCheck()
	{
		AcquireLock();
		return IsLockCreated();
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void Unlock()
	{
		ReleaseLock();
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static int _initatexit_m()
	{
		int result = 0;
		if (AcquireLockAndCheck())
		{
			// 256 bytes hold 32 eight-byte function pointers, which matches the size set below.
			// The table starts empty, with its begin and end pointers equal.
			__onexitbegin_m = (delegate*<void>*)EncodePointer(Marshal.AllocHGlobal(256).ToPointer());
			__onexitend_m = __onexitbegin_m;
			__exit_list_size_m = 32UL;
			result = 1;
		}

		return result;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static int _initatexit_app_domain()
	{
		if (AcquireLockAndCheck())
		{
			__onexitbegin_app_domain = (delegate*<void>*)EncodePointer(Marshal.AllocHGlobal(256).ToPointer());

			__onexitend_app_domain = __onexitbegin_app_domain;
			__exit_list_size_app_domain = 32UL;
		}

		return 1;
	}

	[DebuggerStepThrough]
	internal static ModuleHandle GetThisModuleHandle()
	{
		return typeof(ThisModule).Module.ModuleHandle;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static delegate*<void*> ResolveMethodPointer(delegate*<void*> methodToken)
	{
		return (delegate*<void*>)GetThisModuleHandle().ResolveMethodHandle((int)(nint)methodToken).GetFunctionPointer().ToPointer();
	}
}
