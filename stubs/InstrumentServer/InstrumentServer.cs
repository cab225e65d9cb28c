// STAND-IN: a plain stand-in for the instrument application's RPC server, which drives the decoder
// hardware and is not part of this project. It answers the protocol so that the client can run:
// SET_x keeps its last argument under x and its other arguments, GET_x with the same other
// arguments answers it, and any other known command answers 0 with a status text.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using DPhyDecoderHSCtlRPC;

namespace InstrumentServer
{
    public class InstrumentServer : MarshalByRefObject, RPCServerInterface
    {
        private static int m_lastClientID;
        private static readonly HashSet<int> m_clients = new HashSet<int>();
        private static readonly Dictionary<String, object> m_values = new Dictionary<String, object>();

        public static void Main(String[] args)
        {
            int port = int.Parse(args[0]);
            ChannelServices.RegisterChannel(new TcpChannel(port), false);
            RemotingConfiguration.RegisterWellKnownServiceType(typeof(InstrumentServer), "DPhyDecoderHSCtlServer", WellKnownObjectMode.Singleton);
            Console.WriteLine("Stand-in instrument server listening on port " + port);
            Thread.Sleep(Timeout.Infinite);
        }

        public int RPCCmd(int clientID, int cmd)
        {
            lock (m_clients)
            {
                if (cmd == RPCBaseCmds.ATTACH)
                {
                    m_clients.Add(++m_lastClientID);
                    Console.WriteLine("Client " + m_lastClientID + " attached");
                    return m_lastClientID;
                }
                if (cmd == RPCBaseCmds.DETACH)
                {
                    m_clients.Remove(clientID);
                    Console.WriteLine("Client " + clientID + " detached, " + m_clients.Count + " still attached");
                    return 0;
                }
                return RPCErrs.UNKNOWN_CMD;
            }
        }

        public int RPCCmd(int clientID, int cmd, byte[] args, ref byte[] resp)
        {
            object[] argList = args == null ? new object[0] : (object[])new BinaryFormatter().Deserialize(new MemoryStream(args));
            String name = CommandName(cmd);
            String errMsg = "";
            String statusMsg = "";
            object value = null;
            int ret = 0;
            if (name == null)
            {
                ret = RPCErrs.UNKNOWN_CMD;
                errMsg = "Unknown command code " + cmd;
            }
            else
            {
                int count = argList.Length;
                lock (m_values)
                {
                    if (name.StartsWith("SET_") && count > 0)
                    {
                        m_values[Key(name.Substring(4), argList, count - 1)] = argList[count - 1];
                    }
                    else if (name.StartsWith("GET_") && !m_values.TryGetValue(Key(name.Substring(4), argList, count), out value))
                    {
                        ret = RPCErrs.OBJECT_NOT_FOUND;
                        errMsg = name + ": no value has been set";
                    }
                }
                if (ret == 0)
                {
                    statusMsg = name + " done";
                }
            }
            MemoryStream stream = new MemoryStream();
            new BinaryFormatter().Serialize(stream, new object[] { errMsg, statusMsg, value });
            resp = stream.ToArray();
            return ret;
        }

        private static String CommandName(int cmd)
        {
            foreach (FieldInfo field in typeof(RPCCmds).GetFields(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy))
            {
                if ((int)field.GetValue(null) == cmd)
                {
                    return field.Name;
                }
            }
            return null;
        }

        private static String Key(String name, object[] argList, int count)
        {
            String key = name;
            for (int i = 0; i < count; i++)
            {
                key += "|" + argList[i];
            }
            return key;
        }
    }
}
