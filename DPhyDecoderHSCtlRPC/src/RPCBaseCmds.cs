/*
 * Holds the ATTACH and DETACH command codes that RPCCmds inherits; at 100001 and 100002 they sit
 * far above the 1 to 254 codes RPCCmds declares.
 */
using System.Runtime.Remoting; // For ObjRef
using System.Runtime.Remoting.Channels; // For ChannelServices
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Remoting.Contexts; // For Context
using System.Runtime.Serialization.Formatters.Binary;


namespace DPhyDecoderHSCtlRPC
{
    public class RPCBaseCmds
    {
        public const int ATTACH = 100001;
        public const int DETACH = 100002;
    }
}//namespace DPhyDecoderHSCtlRPC
