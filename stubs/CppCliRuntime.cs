// STAND-IN: the parts of the C++/CLI runtime that the Windows toolchain links into the bridge
// (module start-up, the CRT's start-up state and exit lists, and the gcroot/auto_gcroot handle
// holders), which no package serves. This plain stand-in, compiled into the bridge, lets the
// bridge's own start-up and shut-down code in Module1 run. There is no native code here, so nothing
// needs native initialisation and the exit lists are empty. It never touches the exit-list
// pointers or KERNEL32: _initatexit_m, _initatexit_app_domain and ResolveMethodPointer stay unused.
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using b;

namespace System.Runtime.CompilerServices
{
	[AttributeUsage(AttributeTargets.Method, Inherited = false)]
	internal sealed class ModuleInitializerAttribute : Attribute
	{
	}
}

namespace b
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
	internal struct d
	{
	}

	/// <summary>auto_gcroot of a DPhyDecoderHSCtlRPCClient.</summary>
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct e
	{
	}
}

/// <summary>gcroot of a Msgs.</summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct f
{
}

/// <summary>gcroot of a DPhyDecoderHSCtlRPCClient.</summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct g
{
}

/// <summary>gcroot of a string.</summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct o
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

	internal static bool dg;

	internal static bool dm;

	internal static bool de;

	internal static bool dj;

	/// <summary>Users of the module; the last one runs the process-wide clean-up.</summary>
	internal static int dh;

	internal unsafe static delegate*<void>* dz;

	internal unsafe static delegate*<void>* ed;

	internal static ulong ea;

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
	internal unsafe static void hf(LanguageSupport* support)
	{
		InitializeDefaultDomain(support);
		RegisterUnloadEvents(support);
		moduleInitialized = 1;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool gn()
	{
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool go()
	{
		return false;
	}

	/// <summary>No native initialisers to run in the default domain.</summary>
	internal static void gr()
	{
	}

	/// <summary>No process-wide native state to release.</summary>
	internal static void hi()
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

	internal unsafe static void hu(object value)
	{
		lockHandle = GCHandle.ToIntPtr(GCHandle.Alloc(value)).ToPointer();
	}

	internal static object hv()
	{
		ValueType handle = GetLockHandle();
		return handle == null ? null : ((GCHandle)handle).Target;
	}

	internal unsafe static void hw()
	{
		((GCHandle)GetLockHandle()).Free();
		lockHandle = null;
	}
}
