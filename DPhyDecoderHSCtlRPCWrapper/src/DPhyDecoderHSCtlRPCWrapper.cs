using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using DPhyDecoderHSCtlRPC;

/// <summary>
/// The last error and status text of one client. The client writes them through its ref
/// parameters.
/// </summary>
internal class Msgs
{
	public string m_errMsg;

	public string m_statusMsg;
}

/// <summary>
/// The native object behind a void* client. Its first 8 bytes point to a block that holds the
/// client handle at offset 0 and the Msgs handle at offset 8. errMsg and statusMsg are the texts
/// that DoGetLastErrMsg and DoGetLastStatusMsg keep for a caller that asks for no copy of its own.
/// </summary>
internal struct DPhyDecoderHSCtlRPCWrapper
{
	internal unsafe long* handles;

	internal unsafe sbyte* errMsg;

	internal unsafe sbyte* statusMsg;
}

internal partial class Module1
{
	internal static bool isInitialized;

	/// <summary>
	/// Creates a client for native code; release it with DeleteClient. Initialize runs first so that
	/// ResolveAssembly is in place before NewClient touches any DPhyDecoderHSCtlRPC type.
	/// </summary>
	internal unsafe static void* CreateClient()
	{
		Initialize();
		return NewClient();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal unsafe static void* NewClient()
	{
		DPhyDecoderHSCtlRPCWrapper* wrapper = (DPhyDecoderHSCtlRPCWrapper*)@new((ulong)sizeof(DPhyDecoderHSCtlRPCWrapper));
		long* handles = (long*)@new(16uL);
		handles[0] = (long)(IntPtr)GCHandle.Alloc(null);
		handles[1] = (long)(IntPtr)GCHandle.Alloc(null);
		wrapper->handles = handles;
		wrapper->errMsg = null;
		wrapper->statusMsg = null;
		ResetClient((msclr.auto_gcroot_Client*)handles, new DPhyDecoderHSCtlRPCClient());
		ResetMsgs((msclr.auto_gcroot_Msgs*)(handles + 1), new Msgs());
		return wrapper;
	}

	/// <summary>
	/// A malloc copy of the text as a zero-terminated ANSI string, released with Free. A null text
	/// gives an empty string.
	/// </summary>
	internal unsafe static sbyte* CopyToNativeString(string text)
	{
		return (sbyte*)CopyToNativeBuffer(Encoding.Default.GetBytes(text + "\0"));
	}

	/// <summary>
	/// The texts kept for the previous call are stale once a call has run, so they are released
	/// here; the client's result goes back to native code unchanged.
	/// </summary>
	internal unsafe static int ReleaseKeptMessages(DPhyDecoderHSCtlRPCWrapper* wrapper, int result)
	{
		free(wrapper->errMsg);
		free(wrapper->statusMsg);
		wrapper->errMsg = null;
		wrapper->statusMsg = null;
		return result;
	}

	internal unsafe static sbyte* DoGetLastErrMsg(DPhyDecoderHSCtlRPCWrapper* wrapper, [MarshalAs(UnmanagedType.U1)] bool copy)
	{
		return GetText(GetMsgs((gcroot_Msgs*)(*(long*)wrapper + 8)).m_errMsg, &wrapper->errMsg, copy);
	}

	internal unsafe static sbyte* DoGetLastStatusMsg(DPhyDecoderHSCtlRPCWrapper* wrapper, [MarshalAs(UnmanagedType.U1)] bool copy)
	{
		return GetText(GetMsgs((gcroot_Msgs*)(*(long*)wrapper + 8)).m_statusMsg, &wrapper->statusMsg, copy);
	}

	/// <summary>
	/// With copy, a fresh copy for the caller to Free. Without, the copy the wrapper keeps in *kept,
	/// made once and valid until the next call on that client.
	/// </summary>
	internal unsafe static sbyte* GetText(string text, sbyte** kept, bool copy)
	{
		if (copy)
		{
			return CopyToNativeString(text);
		}
		if (*kept == null)
		{
			*kept = CopyToNativeString(text);
		}
		return *kept;
	}

	internal unsafe static int DoRPCQueryRetF(DPhyDecoderHSCtlRPCWrapper* wrapper, int cmdCode, float* respVal)
	{
		Msgs msgs = GetMsgs((gcroot_Msgs*)(*(long*)wrapper + 8));
		int result = GetClient((gcroot_Client*)(*(long*)wrapper)).RPCQueryRetF(cmdCode, ref *respVal, ref msgs.m_errMsg, ref msgs.m_statusMsg);
		return ReleaseKeptMessages(wrapper, result);
	}

	internal unsafe static int DoRPCQueryIRetL(DPhyDecoderHSCtlRPCWrapper* wrapper, int cmdCode, int arg1, long* respVal)
	{
		Msgs msgs = GetMsgs((gcroot_Msgs*)(*(long*)wrapper + 8));
		int result = GetClient((gcroot_Client*)(*(long*)wrapper)).RPCQueryIRetL(cmdCode, arg1, ref *respVal, ref msgs.m_errMsg, ref msgs.m_statusMsg);
		return ReleaseKeptMessages(wrapper, result);
	}
}
