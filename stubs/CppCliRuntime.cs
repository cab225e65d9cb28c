// STAND-IN: the parts of the C++/CLI runtime that the Windows toolchain links into the bridge
// (module start-up, the CRT's start-up state and exit lists, and the gcroot/auto_gcroot handle
// holders), which no package serves. This plain stand-in, compiled into the bridge, lets the
// bridge's own start-up and shut-down code in Module1 run. There is no native code here, so nothing
// needs native initialisation and the exit lists are empty. It never touches the exit-list
// pointers or KERNEL32: _initatexit_m, _initatexit_app_domain and ResolveMethodPointer stay unused.
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using CrtImplementationDetails;

namespace System.Runtime.CompilerServices
{
	[AttributeUsage(AttributeTargets.Method, Inherited = false)]
	internal sealed class ModuleInitializerAttribute : Attribute
	{
	}
}

namespace CrtImplementationDetails
{
	internal enum Progress
	{
		NotAttempted
	}

	/// <summary>
	/// Holds the handle of the message that names the start-up stage running.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct LanguageSupport
	{
	}

	internal class ModuleLoadException : Exception
	{
		public ModuleLoadException(string message)
			: base(message)
		{
		}

		public ModuleLoadException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}

	internal class ModuleLoadExceptionHandlerException : ModuleLoadException
	{
		public Exception NestedException;

		public ModuleLoadExceptionHandlerException(string message, Exception innerException, Exception nestedException)
			: base(message, innerException)
		{
			NestedException = nestedException;
		}
	}

	/// <summary>
	/// Runs the registered handlers when the domain unloads or the process exits.
	/// </summary>
	internal class ModuleUninitializer
	{
		internal static ModuleUninitializer _ModuleUninitializer = new ModuleUninitializer();

		internal void AddHandler(EventHandler handler)
		{
			AppDomain.CurrentDomain.DomainUnload += handler;
			AppDomain.CurrentDomain.ProcessExit += handler;
		}
	}

	internal class ThisModule
	{
	}
}

namespace std
{
	[StructLayout(LayoutKind.Sequential, Size = 1)]
	internal struct nothrow_t
	{
	}
}

namespace msclr
{
	/// <summary>auto_gcroot of a Msgs.</summary>
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct auto_gcroot_Msgs
	{
	}

	/// <summary>auto_gcroot of a DPhyDecoderHSCtlRPCClient.</summary>
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct auto_gcroot_Client
	{
	}
}

/// <summary>gcroot of a Msgs.</summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct gcroot_Msgs
{
}

/// <summary>gcroot of a DPhyDecoderHSCtlRPCClient.</summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct gcroot_Client
{
}

/// <summary>gcroot of a string.</summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct gcroot_String
{
}

[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct __std_exception_data
{
}

[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct _EXCEPTION_POINTERS
{
}

internal enum __scrt_native_startup_state
{
	uninitialized
}

internal partial class Module1
{
	/// <summary>No DllMain call is in progress.</summary>
	internal static uint __scrt_native_dllmain_reason = uint.MaxValue;

	internal static __scrt_native_startup_state __scrt_current_native_startup_state;

	internal static bool perProcessInitialized;

	internal static bool nativeInitialized;

	internal static bool initialized;

	internal static bool ownsNativeStartup;

	/// <summary>Users of the module; the last one runs the process-wide clean-up.</summary>
	internal static int userCount;

	internal unsafe static delegate*<void>* __onexitbegin_m;

	internal unsafe static delegate*<void>* __onexitend_m;

	internal static ulong __exit_list_size_m;

	/// <summary>
	/// The module start the C++/CLI compiler emits: it runs InitializeLanguageSupport on load.
	/// </summary>
	[ModuleInitializer]
	internal unsafe static void StartModule()
	{
		LanguageSupport support;
		ConstructLanguageSupport(&support);
		try
		{
			InitializeLanguageSupport(&support);
		}
		finally
		{
			DestroyLanguageSupport(&support);
		}
	}

	/// <summary>
	/// The start-up stages, each of which sets the message it fails with.
	/// </summary>
	internal unsafe static void RunStartupStages(LanguageSupport* support)
	{
		InitializeDefaultDomain(support);
		RegisterUnloadEvents(support);
		moduleInitialized = 1;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool HasPerProcessInit()
	{
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool HasNativeInit()
	{
		return false;
	}

	/// <summary>No native initialisers to run in the default domain.</summary>
	internal static void RunDefaultDomainInitializers()
	{
	}

	/// <summary>No process-wide native state to release.</summary>
	internal static void CleanupProcess()
	{
	}

	/// <summary>The app-domain exit list is empty.</summary>
	internal static void _app_exit_callback()
	{
	}

	/// <summary>The native exit list is empty.</summary>
	internal static void _exit_callback()
	{
	}

	internal unsafe static void AllocLockHandle(object value)
	{
		lockHandle = GCHandle.ToIntPtr(GCHandle.Alloc(value)).ToPointer();
	}

	internal static object GetLockObject()
	{
		ValueType handle = GetLockHandle();
		return handle == null ? null : ((GCHandle)handle).Target;
	}

	internal unsafe static void FreeLockHandle()
	{
		((GCHandle)GetLockHandle()).Free();
		lockHandle = null;
	}
}
