/*
 * Runs one set-and-read-back in two ways against a host and port from the command line: first
 * through DPhyDecoderHSCtlRPCClient directly, then through the Module1 bridge functions with
 * native pointers. Every step's result goes through Report, which counts negative results. The
 * process exit code is 0 only when no step failed.
 */
using System;
using System.Runtime.InteropServices;
using DPhyDecoderHSCtlRPC;

namespace Example
{
    /// <summary>
    /// Sets a value and reads it back through both libraries: the managed client as a .NET caller
    /// uses it, and the bridge as a native program does. Usage: Example.exe host port
    /// </summary>
    public class Example
    {
        /// <summary>
        /// Counts Report calls whose result was negative.
        /// </summary>
        private static int m_failures;

        public static int Main(String[] args)
        {
            String host = args[0];
            int port = int.Parse(args[1]);
            String errMsg = "";
            String statusMsg = "";

            Console.WriteLine("== Managed client");
            DPhyDecoderHSCtlRPCClient client = new DPhyDecoderHSCtlRPCClient();
            // Connect fills no error text, so the report shows an empty one.
            Report("Connect", client.Connect(host, port), "");
            Report("SET_HS_BIT_RATE 1500", client.RPCCmdF(RPCCmds.SET_HS_BIT_RATE, 1500.0F, ref errMsg, ref statusMsg), errMsg);
            float bitRate = 0;
            Report("GET_HS_BIT_RATE", client.RPCQueryRetF(RPCCmds.GET_HS_BIT_RATE, ref bitRate, ref errMsg, ref statusMsg), errMsg);
            Console.WriteLine("  value: " + bitRate + ", status: " + statusMsg);
            client.Disconnect();

            Console.WriteLine("== Bridge");
            RunBridge(host, port);
            return m_failures == 0 ? 0 : 1;
        }

        private static unsafe void RunBridge(String host, int port)
        {
            // The bridge takes zero-terminated ANSI sbyte* strings, so these HGlobal copies stay
            // alive through every bridge call and are freed only after DeleteClient.
            sbyte* hostName = (sbyte*)Marshal.StringToHGlobalAnsi(host);
            sbyte* packets = (sbyte*)Marshal.StringToHGlobalAnsi("0x05 0x15");
            void* client = Module1.CreateClient();
            Report("Connect", Module1.Connect(client, hostName, port), "");
            // Arguments are evaluated left to right, so ErrMsg reads the text of the call that was
            // just made.
            Report("SET_CUSTOM_SHORT_PACKETS 1 \"0x05 0x15\"", Module1.RPCCmdIS(client, RPCCmds.SET_CUSTOM_SHORT_PACKETS, 1, packets), ErrMsg(client));
            sbyte* value = null;
            Report("GET_CUSTOM_SHORT_PACKETS 1", Module1.RPCQueryIRetS(client, RPCCmds.GET_CUSTOM_SHORT_PACKETS, 1, &value), ErrMsg(client));
            // copy = true gives a separate string, so it must go back through Module1.Free, as the
            // value from the query does.
            sbyte* status = Module1.GetLastStatusMsg(client, true);
            Console.WriteLine("  value: " + new String(value) + ", status: " + new String(status));
            Module1.Free(client, status);
            Module1.Free(client, value);
            Module1.Disconnect(client);
            Module1.DeleteClient(client);
            Marshal.FreeHGlobal((IntPtr)hostName);
            Marshal.FreeHGlobal((IntPtr)packets);
        }

        /// <summary>
        /// copy is false, so nothing is freed here. The String is built at once, before any further
        /// call on the client.
        /// </summary>
        private static unsafe String ErrMsg(void* client)
        {
            return new String(Module1.GetLastErrMsg(client, false));
        }

        private static void Report(String what, int result, String errMsg)
        {
            // A result of 0 prints as "what: 0". A negative result, such as -1, adds ", error: "
            // and the text.
            Console.WriteLine(what + ": " + result + (result < 0 ? ", error: " + errMsg : ""));
            if (result < 0)
            {
                m_failures++;
            }
        }
    }
}
