/*
 * Wraps a .NET Remoting TCP connection to a server object. Connect registers a channel, gets a
 * proxy and sends ATTACH, and the server's reply becomes the client ID sent with every later
 * command. RPCCommand forwards a command code and optional byte payloads through that proxy and
 * returns the server's int result. Because the channel, proxy, host name and client ID are shared
 * instance state, Connect must succeed before commands reach the server, and a transport failure
 * tears the connection down.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Runtime.Remoting; // For ObjRef
using System.Runtime.Remoting.Channels; // For ChannelServices
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Remoting.Contexts; // For Context
using System.Runtime.Serialization.Formatters.Binary;

namespace DPhyDecoderHSCtlRPC
{
    public class RPCClient
    {

        /// <summary>
        /// Static so channel names stay distinct across all instances in the process: the first
        /// Connect registers DPhyDecoderHSCtlTCPChan0 and the next DPhyDecoderHSCtlTCPChan1, since
        /// registering a second channel under an existing name fails.
        /// </summary>
        private static int m_chanID;
        /// <summary>
        /// Non-null only after a successful Connect, and Connect uses it to decide whether an
        /// existing session must be detached first.
        /// </summary>
        public String m_hostName;

        /// <summary>
        /// Disconnect does not reset this, so a reconnect sends the previous ID with its ATTACH
        /// command.
        /// </summary>
        private int m_clientID;
        private TcpChannel m_tcpChannel;
        private RPCServerInterface m_server;

        private float m_version = 1.0F; // RPC Client API Version.

        public RPCClient()
        {
            // NOTE: Do not initialize anything in here as the class will be 
            //       destroyed and recreated multiple times.
        }

        public float GetVersion()
        {
            return m_version;
        }

        public int Connect(String hostName, int port)
        {
            int ret = 0;

            // Check if currently connected.
            if (m_hostName != null)
            {
                Disconnect(true);
            }

            // Translate hostName if needed.
            if (hostName.Trim().Equals("") || hostName.Equals("localhost"))
            {
                // The match on localhost is case-sensitive, so other spellings go into the URL
                // unchanged.
                hostName = Dns.GetHostName();
            }

            // Connect to the TCP channel
            try
            {
                Dictionary<String, String> dict = new Dictionary<String, String>();
                dict.Add("name", "DPhyDecoderHSCtlTCPChan" + m_chanID++);
                m_tcpChannel = new TcpChannel(dict, new BinaryClientFormatterSinkProvider(), new BinaryServerFormatterSinkProvider());
                ChannelServices.RegisterChannel(m_tcpChannel, false);
                String url = "tcp://" + hostName + ":" + port + "/DPhyDecoderHSCtlServer";

                // GetObject only builds a proxy and does not contact the server. The ATTACH call
                // is the first contact, so an unreachable host shows up there as an exception and
                // Connect returns -1.
                m_server = (RPCServerInterface)Activator.GetObject(typeof(RPCServerInterface), url);
                ret = m_server.RPCCmd(m_clientID, RPCBaseCmds.ATTACH);

                if (ret < 0)
                {
                    // A negative ATTACH reply goes back to the caller after the channel is
                    // released. DETACH is skipped because no session exists.
                    Disconnect(false);
                    return ret;
                }
                m_clientID = ret;
                m_hostName = hostName;
            }
            catch (Exception)
            {
                Disconnect(false);
                return -1;
            }
            return 0;
        }

        public void Disconnect()
        {
            Disconnect(true);
        }

        public void Disconnect(bool detach)
        {
            try
            {
                if (detach)
                {
                    try
                    {
                        // If m_server is null this also throws, and the inner catch lets the
                        // channel cleanup below still run.
                        m_server.RPCCmd(m_clientID, RPCBaseCmds.DETACH);
                    }
                    catch
                    {
                        // The server is unreachable: still unregister the channel below.
                    }
                }

                if (m_tcpChannel != null)
                {
                    m_tcpChannel.StopListening(null);
                    ChannelServices.UnregisterChannel(m_tcpChannel);
                }
            }
            catch
            {
                // Anything is a critical error if the connection is lost... so just make sure we get stuff unregisted
            }
            m_tcpChannel = null;
            m_hostName = null;
            m_server = null;
        }

        public int RPCCommand(int cmd)
        {
            return RPCCommand(cmd, null);
        }

        public int RPCCommand(int cmd, byte[] args)
        {
            byte[] unused = null;
            return RPCCommand(cmd, args, ref unused);
        }

        public int RPCCommand(int cmd, byte[] args, ref byte[] resp)
        {
            int ret = 0;

            if (m_server == null)
            {
                return RPCBaseErr.NO_SERVER_CONNECTION;
            }

            try
            {
                ret = m_server.RPCCmd(m_clientID, cmd, args, ref resp);
            }
            catch
            {
                // After a transport failure, later calls return NO_SERVER_CONNECTION until Connect
                // succeeds again.
                Disconnect(false);
                return RPCBaseErr.RPC_FAILED;
            }
            return ret;
        }
    }
}
