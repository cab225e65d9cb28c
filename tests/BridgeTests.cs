/*
 * Drives the Module1 bridge the way a native caller would, against the StandInServer fixture that
 * xUnit shares across the tests of this class. The first test mixes a managed client and a bridge
 * client on the same server, so values written through one are read back through the other. The
 * other tests check ResolveAssembly, the start-up and unload counts of the module, and the nesting
 * count of the lock.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using DPhyDecoderHSCtlRPC;
using Xunit;

namespace DPhyDecoderHSCtl.Tests
{
    public unsafe class BridgeTests : IClassFixture<StandInServer>
    {
        private readonly StandInServer m_server;

        public BridgeTests(StandInServer server)
        {
            m_server = server;
        }

        /// <summary>
        /// The bridge takes zero-terminated ANSI strings as sbyte*.
        /// </summary>
        private static sbyte* Ansi(String text)
        {
            return (sbyte*)Marshal.StringToHGlobalAnsi(text);
        }

        [Fact]
        public void NativeCallerRunsAClientFromCreateToDelete()
        {
            String errMsg = "";
            String statusMsg = "";
            DPhyDecoderHSCtlRPCClient managed = new DPhyDecoderHSCtlRPCClient();
            Assert.Equal(0, managed.Connect("localhost", m_server.m_port));
            // These two values are set through the managed client as a byte[] and a long, so the
            // bridge queries further down can read them back as a byte buffer and a 64-bit value.
            Assert.Equal(0, managed.RPCCmd(RPCCmds.SET_CUSTOM_SHORT_DCS_COMMANDS, 1, new byte[] { 1, 2, 3 }, ref errMsg, ref statusMsg));
            Assert.Equal(0, managed.RPCCmd(RPCCmds.SET_MEMORY_DEPTH, 0, 5000000000L, ref errMsg, ref statusMsg));

            void* client = Module1.CreateClient();
            Assert.Equal(0, Module1.Connect(client, Ansi("localhost"), m_server.m_port));

            // 999 is not a known command code, which produces UNKNOWN_CMD together with an error
            // text that names it.
            Assert.Equal(RPCErrs.UNKNOWN_CMD, Module1.RPCCmdI(client, 999, 1));
            // With copy = false, repeated calls return the same kept pointer. With copy = true,
            // the call returns a separate allocation that holds the same text. Only the copy is
            // freed here, by the caller.
            sbyte* kept = Module1.GetLastErrMsg(client, false);
            sbyte* copy = Module1.GetLastErrMsg(client, true);
            Assert.True(kept == Module1.GetLastErrMsg(client, false));
            Assert.True(kept != copy);
            Assert.Contains("999", new String(copy));
            Assert.Equal(new String(kept), new String(copy));
            Module1.Free(client, copy);

            sbyte* text;
            Assert.Equal(0, Module1.RPCCmdIS(client, RPCCmds.SET_CUSTOM_SHORT_PACKETS, 1, Ansi("0x05")));
            // text receives a string that the bridge allocates, and it is released with
            // Module1.Free.
            Assert.Equal(0, Module1.RPCQueryIRetS(client, RPCCmds.GET_CUSTOM_SHORT_PACKETS, 1, &text));
            Assert.Equal("0x05", new String(text));
            Module1.Free(client, text);
            text = Module1.GetLastStatusMsg(client, true);
            Assert.Equal("GET_CUSTOM_SHORT_PACKETS done", new String(text));
            Module1.Free(client, text);

            byte[] sent = { 4, 5 };
            byte[] received = null;
            // fixed pins the array so that buffer stays valid for the whole call; its length is
            // passed separately.
            fixed (byte* buffer = sent)
            {
                Assert.Equal(0, Module1.RPCCmdIIBA(client, RPCCmds.SET_CUSTOM_LONG_DCS_COMMANDS, 1, 2, buffer, sent.Length));
            }
            // The managed read-back with the same two indexes returns exactly the bytes that were
            // sent, so the bridge sent an array and not a pointer.
            Assert.Equal(0, managed.RPCQuery(RPCCmds.GET_CUSTOM_LONG_DCS_COMMANDS, 1, 2, ref received, ref errMsg, ref statusMsg));
            Assert.Equal(sent, received);

            byte* bytes;
            int length;
            Assert.Equal(0, Module1.RPCQueryIRetBA(client, RPCCmds.GET_CUSTOM_SHORT_DCS_COMMANDS, 1, &bytes, &length));
            Assert.Equal(3, length);
            Assert.Equal(3, bytes[2]);
            // The byte buffer from RPCQueryIRetBA goes back through FreeClientMemory, with the
            // client cast to the wrapper pointer.
            Module1.FreeClientMemory((DPhyDecoderHSCtlRPCWrapper*)client, bytes);

            float rate;
            long depth;
            Assert.Equal(0, Module1.RPCCmdF(client, RPCCmds.SET_HS_BIT_RATE, 2.5F));
            Assert.Equal(0, Module1.RPCQueryRetF(client, RPCCmds.GET_HS_BIT_RATE, &rate));
            Assert.Equal(2.5F, rate);
            // 5000000000 is larger than any int, so this read proves the 64-bit value survives the
            // whole path.
            Assert.Equal(0, Module1.RPCQueryIRetL(client, RPCCmds.GET_MEMORY_DEPTH, 0, &depth));
            Assert.Equal(5000000000L, depth);

            Module1.Disconnect(client);
            // After Disconnect, and before DeleteClient, a call returns NO_SERVER_CONNECTION.
            Assert.Equal(RPCBaseErr.NO_SERVER_CONNECTION, Module1.RPCCmd(client, RPCCmds.RUN));
            Module1.DeleteClient(client);
            managed.Disconnect();
        }

        [Fact]
        public void ResolveAssemblyLoadsOnlyTheRpcAssemblyBesideTheBridge()
        {
            String folder = Path.GetDirectoryName(typeof(Module1).Assembly.Location);
            // The requested name includes a version part and still resolves to the DLL in the
            // bridge's own folder. A name of any other assembly gives null.
            Assembly rpc = Module1.ResolveAssembly(null, new ResolveEventArgs("DPhyDecoderHSCtlRPC, Version=1.0.0.0"));
            Assert.Equal(Path.Combine(folder, "DPhyDecoderHSCtlRPC.dll"), rpc.Location);
            Assert.Null(Module1.ResolveAssembly(null, new ResolveEventArgs("System.Xml")));
        }

        [Fact]
        public void ModuleStartedOnLoadAndUnloadCleansUpOnce()
        {
            // The module initializer ran once at load. Two unload events bring userCount from 1
            // down to 0 and no lower, and they set uninitializing.
            Assert.Equal(1, Module1.moduleInitialized);
            Assert.Equal(1, Module1.userCount);
            Module1.OnDomainUnload(null, EventArgs.Empty);
            Module1.OnDomainUnload(null, EventArgs.Empty);
            Assert.Equal(0, Module1.userCount);
            Assert.Equal(1, Module1.uninitializing);
        }

        [Fact]
        public void LockCountsNestingAndGoesAtTheLastRelease()
        {
            // Two acquires give a count of 2. The lock still exists after the first release and is
            // gone after the second.
            Module1.AcquireLock();
            Module1.AcquireLock();
            Assert.Equal(2, Module1.lockCount);
            Module1.ReleaseLock();
            Assert.True(Module1.IsLockCreated());
            Module1.ReleaseLock();
            Assert.False(Module1.IsLockCreated());
        }
    }
}
