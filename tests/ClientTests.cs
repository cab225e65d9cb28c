/*
 * Checks DPhyDecoderHSCtlRPCClient against the StandInServer fixture, which xUnit shares across
 * this class. The tests cover connect and disconnect, every fixed-signature command form,
 * set-then-get round trips for each query form, server error codes with their texts, and
 * client-side failures. The error and status fields are passed by ref into every call. xUnit
 * builds a new instance of the class for each test, so these fields start fresh in each test.
 */
using System;
using DPhyDecoderHSCtlRPC;
using Xunit;

namespace DPhyDecoderHSCtl.Tests
{
    public class ClientTests : IClassFixture<StandInServer>
    {
        private readonly StandInServer m_server;
        /// <summary>
        /// A call overwrites these fields only when a reply arrives, which the last test relies on.
        /// </summary>
        private String m_errMsg = "";
        private String m_statusMsg = "";

        public ClientTests(StandInServer server)
        {
            m_server = server;
        }

        /// <summary>
        /// Returns a new client that is already connected, and fails the test if Connect gives
        /// anything other than 0.
        /// </summary>
        private DPhyDecoderHSCtlRPCClient Connected()
        {
            DPhyDecoderHSCtlRPCClient client = new DPhyDecoderHSCtlRPCClient();
            Assert.Equal(0, client.Connect("localhost", m_server.m_port));
            return client;
        }

        [Fact]
        public void ConnectAttachesAndDisconnectDetaches()
        {
            DPhyDecoderHSCtlRPCClient client = Connected();
            // Connecting again on a client that is already connected also gives 0.
            Assert.Equal(0, client.Connect("localhost", m_server.m_port));
            Assert.Equal(0, client.RPCCmd(RPCCmds.CLEAR_STATS, ref m_errMsg, ref m_statusMsg));
            client.Disconnect();
            // Once disconnected, calls get NO_SERVER_CONNECTION, not a server code.
            Assert.Equal(RPCBaseErr.NO_SERVER_CONNECTION, client.RPCCmd(RPCCmds.CLEAR_STATS, ref m_errMsg, ref m_statusMsg));
            // Connecting to the port from StandInServer.FreePort is expected to fail with -1.
            Assert.Equal(-1, client.Connect("localhost", StandInServer.FreePort()));
        }

        [Fact]
        public void EveryCommandFormReachesTheServer()
        {
            DPhyDecoderHSCtlRPCClient client = Connected();
            // SEND_CONFIG is neither a SET_ nor a GET_ name, so any argument list is expected to
            // get 0 and the status "SEND_CONFIG done", as InstrumentServer answers.
            int cmd = RPCCmds.SEND_CONFIG;
            // The last form uses the generic four-argument RPCCmd to send a double and a long,
            // which no fixed-signature form takes.
            Func<int>[] forms =
            {
                () => client.RPCCmd(cmd, ref m_errMsg, ref m_statusMsg),
                () => client.RPCCmdS(cmd, "a", ref m_errMsg, ref m_statusMsg),
                () => client.RPCCmdIF(cmd, 1, 2.5F, ref m_errMsg, ref m_statusMsg),
                () => client.RPCCmdIII(cmd, 1, 2, 3, ref m_errMsg, ref m_statusMsg),
                () => client.RPCCmdIISI(cmd, 1, 2, "a", 4, ref m_errMsg, ref m_statusMsg),
                () => client.RPCCmdSIS(cmd, "a", 2, "b", ref m_errMsg, ref m_statusMsg),
                () => client.RPCCmdIIBA(cmd, 1, 2, new byte[] { 3 }, ref m_errMsg, ref m_statusMsg),
                () => client.RPCCmdIISS(cmd, 1, 2, "a", "b", ref m_errMsg, ref m_statusMsg),
                () => client.RPCCmdSISI(cmd, "a", 2, "b", 4, ref m_errMsg, ref m_statusMsg),
                () => client.RPCCmd(cmd, 1, 2.5, "a", 4L, ref m_errMsg, ref m_statusMsg),
            };
            foreach (Func<int> form in forms)
            {
                // Resetting the status to null makes the assertion prove that this form's reply
                // wrote it, rather than an earlier call.
                m_statusMsg = null;
                Assert.Equal(0, form());
                Assert.Equal("SEND_CONFIG done", m_statusMsg);
            }
            client.Disconnect();
        }

        [Fact]
        public void QueriesReadBackWhatCommandsSet()
        {
            DPhyDecoderHSCtlRPCClient client = Connected();
            // A SET stores its last argument under the name without SET_ plus its other arguments,
            // as InstrumentServer.Key builds them. For example, SET_CUSTOM_LONG_PACKETS 1, 2,
            // "0x29" is stored under "CUSTOM_LONG_PACKETS|1|2", and GET_CUSTOM_LONG_PACKETS 1, 2
            // builds the same key to read it.
            Assert.Equal(0, client.RPCCmdI(RPCCmds.SET_MAX_LANE_COUNT, 4, ref m_errMsg, ref m_statusMsg));
            Assert.Equal(0, client.RPCCmdF(RPCCmds.SET_HS_BIT_RATE, 2.5F, ref m_errMsg, ref m_statusMsg));
            Assert.Equal(0, client.RPCCmdII(RPCCmds.SET_OPTION, RPCDefs.OPT_ESCAPE_MODE, 1, ref m_errMsg, ref m_statusMsg));
            Assert.Equal(0, client.RPCCmdIS(RPCCmds.SET_CUSTOM_SHORT_PACKETS, 1, "0x05", ref m_errMsg, ref m_statusMsg));
            Assert.Equal(0, client.RPCCmdIIS(RPCCmds.SET_CUSTOM_LONG_PACKETS, 1, 2, "0x29", ref m_errMsg, ref m_statusMsg));
            // This is stored under "CUSTOM_LONG_DCS_COMMANDS|3|a" with the value "b", so the query
            // further down passes 3 and "a" and expects "b".
            Assert.Equal(0, client.RPCCmd(RPCCmds.SET_CUSTOM_LONG_DCS_COMMANDS, 3, "a", "b", ref m_errMsg, ref m_statusMsg));
            Assert.Equal(0, client.RPCCmd(RPCCmds.SET_DATA_LANE_MAP, "lanes", "0123", ref m_errMsg, ref m_statusMsg));
            Assert.Equal(0, client.RPCCmd(RPCCmds.SET_CUSTOM_SHORT_DCS_COMMANDS, 1, new byte[] { 1, 2 }, ref m_errMsg, ref m_statusMsg));
            // 5000000000 goes as a boxed long and is read back with a long reply type; it is
            // larger than any int.
            Assert.Equal(0, client.RPCCmd(RPCCmds.SET_MEMORY_DEPTH, 0, 5000000000L, ref m_errMsg, ref m_statusMsg));

            int count = 0;
            int option = 0;
            float rate = 0;
            String text = null;
            byte[] bytes = null;
            long depth = 0;
            // With no arguments, RPCQuery's single type parameter is the reply type, here int.
            Assert.Equal(0, client.RPCQuery(RPCCmds.GET_MAX_LANE_COUNT, ref count, ref m_errMsg, ref m_statusMsg));
            Assert.Equal(4, count);
            Assert.Equal("GET_MAX_LANE_COUNT done", m_statusMsg);
            Assert.Equal(0, client.RPCQueryRetF(RPCCmds.GET_HS_BIT_RATE, ref rate, ref m_errMsg, ref m_statusMsg));
            Assert.Equal(2.5F, rate);
            // The option code is part of the key, so the query must pass OPT_ESCAPE_MODE, just as
            // the SET did.
            Assert.Equal(0, client.RPCQuery(RPCCmds.GET_OPTION, RPCDefs.OPT_ESCAPE_MODE, ref option, ref m_errMsg, ref m_statusMsg));
            Assert.Equal(1, option);
            Assert.Equal(0, client.RPCQueryIRetS(RPCCmds.GET_CUSTOM_SHORT_PACKETS, 1, ref text, ref m_errMsg, ref m_statusMsg));
            Assert.Equal("0x05", text);
            Assert.Equal(0, client.RPCQueryIIRetS(RPCCmds.GET_CUSTOM_LONG_PACKETS, 1, 2, ref text, ref m_errMsg, ref m_statusMsg));
            Assert.Equal("0x29", text);
            Assert.Equal(0, client.RPCQueryISRetS(RPCCmds.GET_CUSTOM_LONG_DCS_COMMANDS, 3, "a", ref text, ref m_errMsg, ref m_statusMsg));
            Assert.Equal("b", text);
            Assert.Equal(0, client.RPCQuerySRetS(RPCCmds.GET_DATA_LANE_MAP, "lanes", ref text, ref m_errMsg, ref m_statusMsg));
            Assert.Equal("0123", text);
            Assert.Equal(0, client.RPCQueryIRetBA(RPCCmds.GET_CUSTOM_SHORT_DCS_COMMANDS, 1, ref bytes, ref m_errMsg, ref m_statusMsg));
            Assert.Equal(new byte[] { 1, 2 }, bytes);
            Assert.Equal(0, client.RPCQueryIRetL(RPCCmds.GET_MEMORY_DEPTH, 0, ref depth, ref m_errMsg, ref m_statusMsg));
            Assert.Equal(5000000000L, depth);
            client.Disconnect();
        }

        [Fact]
        public void ServerCodesPassThroughWithTheirErrorText()
        {
            DPhyDecoderHSCtlRPCClient client = Connected();
            // The server's error code comes back as the result, and its error text lands in
            // m_errMsg.
            Assert.Equal(RPCErrs.UNKNOWN_CMD, client.RPCCmdI(999, 1, ref m_errMsg, ref m_statusMsg));
            Assert.Contains("999", m_errMsg);
            float delay = 7;
            // GET_CLOCK_DELAY was never set, so the server answers OBJECT_NOT_FOUND with a null
            // value, and delay keeps its 7.
            Assert.Equal(RPCErrs.OBJECT_NOT_FOUND, client.RPCQueryRetF(RPCCmds.GET_CLOCK_DELAY, ref delay, ref m_errMsg, ref m_statusMsg));
            Assert.Contains("GET_CLOCK_DELAY", m_errMsg);
            Assert.Equal(7, delay);
            client.Disconnect();
        }

        [Fact]
        public void ClientSideFailuresKeepTheCallersTextsAndValue()
        {
            // This client never connected, so there is no reply: the result is
            // NO_SERVER_CONNECTION and both "before" and 3 survive the call.
            DPhyDecoderHSCtlRPCClient client = new DPhyDecoderHSCtlRPCClient();
            m_errMsg = "before";
            long depth = 3;
            Assert.Equal(RPCBaseErr.NO_SERVER_CONNECTION, client.RPCQueryIRetL(RPCCmds.GET_MEMORY_DEPTH, 0, ref depth, ref m_errMsg, ref m_statusMsg));
            Assert.Equal("before", m_errMsg);
            Assert.Equal(3, depth);

            // The server is disposed right after Connect, so the next query gets RPC_FAILED, and
            // again no reply changes the text or the value.
            using (StandInServer server = new StandInServer())
            {
                Assert.Equal(0, client.Connect("localhost", server.m_port));
            }
            Assert.Equal(RPCBaseErr.RPC_FAILED, client.RPCQueryIRetL(RPCCmds.GET_MEMORY_DEPTH, 0, ref depth, ref m_errMsg, ref m_statusMsg));
            Assert.Equal("before", m_errMsg);
            Assert.Equal(3, depth);
            // After the RPC_FAILED, the client answers NO_SERVER_CONNECTION, so the failed call
            // left it unconnected.
            Assert.Equal(RPCBaseErr.NO_SERVER_CONNECTION, client.RPCCmd(RPCCmds.RUN, ref m_errMsg, ref m_statusMsg));
        }
    }
}
