/*
 * Each typed command or query becomes one round trip through the inherited RPCCommand. The
 * arguments are boxed into an object[] and serialized with BinaryFormatter, and the reply object[]
 * is unpacked into the caller's ref error text, status text and value. Each fixed-signature method
 * forwards to a generic RPCCmd or RPCQuery overload. Those overloads forward to Command or Call,
 * and Command is Call with the value thrown away. The code result from RPCCommand is handed back
 * to the caller unchanged, whether or not a reply came.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace DPhyDecoderHSCtlRPC
{
    /// <summary>
    /// The typed command and query surface over RPCClient.RPCCommand. The arguments go to the
    /// server as a BinaryFormatter object[]; the reply comes back as { error text, status text,
    /// value }. When RPCCommand fails on the client side (no connection, broken link) there is no
    /// reply, and the texts and the value keep what the caller passed in.
    /// </summary>
    public class DPhyDecoderHSCtlRPCClient : RPCClient, IDPhyDecoderHSCtlRPCInterface
    {
        /// <summary>
        /// Call is the single place where arguments are packed and replies unpacked. errMsg and
        /// statusMsg are overwritten whenever any reply arrives, even a reply that carries an error
        /// code. respVal is written only when the reply's third entry is non-null, so a query the
        /// server rejects leaves the caller's value as it was (ClientTests passes delay = 7 and
        /// still reads 7).
        /// </summary>
        private int Call<T>(int cmdCode, ref T respVal, ref String errMsg, ref String statusMsg, params object[] args)
        {
            BinaryFormatter formatter = new BinaryFormatter();
            MemoryStream stream = new MemoryStream();
            // The params array itself is serialized, so a call with no arguments still sends an
            // object[] of length 0 rather than nothing.
            formatter.Serialize(stream, args);
            // resp starts as null, so a call that gets no reply leaves it null and skips the
            // unpacking below.
            byte[] resp = null;
            int ret = RPCCommand(cmdCode, stream.ToArray(), ref resp);
            if (resp != null)
            {
                // The reply must be an object[] with at least three entries; a shorter array
                // throws IndexOutOfRangeException on the reads below.
                object[] reply = (object[])formatter.Deserialize(new MemoryStream(resp));
                errMsg = (String)reply[0];
                statusMsg = (String)reply[1];
                // Without this check, a null value would be unboxed to a value-type T and throw
                // NullReferenceException. For a reference-type T, the check keeps the caller's
                // value instead of overwriting it with null.
                if (reply[2] != null)
                {
                    // This is an unboxing cast, so the boxed type must match T exactly. A long
                    // such as 5000000000 must be read with T = long; reading it as int throws
                    // InvalidCastException rather than converting it.
                    respVal = (T)reply[2];
                }
            }
            return ret;
        }

        /// <summary>
        /// With T = object, the cast in Call always succeeds and any reply value is simply
        /// discarded, so commands hand no value back.
        /// </summary>
        private int Command(int cmdCode, ref String errMsg, ref String statusMsg, params object[] args)
        {
            object unused = null;
            return Call(cmdCode, ref unused, ref errMsg, ref statusMsg, args);
        }

        public int RPCCmd(int cmdCode, ref String errMsg, ref String statusMsg)
        {
            return Command(cmdCode, ref errMsg, ref statusMsg);
        }

        /// <summary>
        /// The argument keeps its static type through the generic overload, so the server receives
        /// a boxed Int32, Single or String as declared here.
        /// </summary>
        public int RPCCmdI(int cmdCode, int arg1, ref String errMsg, ref String statusMsg)
        {
            return RPCCmd(cmdCode, arg1, ref errMsg, ref statusMsg);
        }

        public int RPCCmdF(int cmdCode, float arg1, ref String errMsg, ref String statusMsg)
        {
            return RPCCmd(cmdCode, arg1, ref errMsg, ref statusMsg);
        }

        public int RPCCmdS(int cmdCode, String arg1, ref String errMsg, ref String statusMsg)
        {
            return RPCCmd(cmdCode, arg1, ref errMsg, ref statusMsg);
        }

        public int RPCCmdII(int cmdCode, int arg1, int arg2, ref String errMsg, ref String statusMsg)
        {
            return RPCCmd(cmdCode, arg1, arg2, ref errMsg, ref statusMsg);
        }

        public int RPCCmdIF(int cmdCode, int arg1, float arg2, ref String errMsg, ref String statusMsg)
        {
            return RPCCmd(cmdCode, arg1, arg2, ref errMsg, ref statusMsg);
        }

        public int RPCCmdIS(int cmdCode, int arg1, String arg2, ref String errMsg, ref String statusMsg)
        {
            return RPCCmd(cmdCode, arg1, arg2, ref errMsg, ref statusMsg);
        }

        public int RPCCmdIII(int cmdCode, int arg1, int arg2, int arg3, ref String errMsg, ref String statusMsg)
        {
            return RPCCmd(cmdCode, arg1, arg2, arg3, ref errMsg, ref statusMsg);
        }

        public int RPCCmdIIS(int cmdCode, int arg1, int arg2, String arg3, ref String errMsg, ref String statusMsg)
        {
            return RPCCmd(cmdCode, arg1, arg2, arg3, ref errMsg, ref statusMsg);
        }

        public int RPCCmdIISI(int cmdCode, int arg1, int arg2, String arg3, int arg4, ref String errMsg, ref String statusMsg)
        {
            return RPCCmd(cmdCode, arg1, arg2, arg3, arg4, ref errMsg, ref statusMsg);
        }

        public int RPCCmdSIS(int cmdCode, String arg1, int arg2, String arg3, ref String errMsg, ref String statusMsg)
        {
            return RPCCmd(cmdCode, arg1, arg2, arg3, ref errMsg, ref statusMsg);
        }

        /// <summary>
        /// The byte[] travels as one element of the argument list, because the generic overload
        /// wraps each argument separately.
        /// </summary>
        public int RPCCmdIIBA(int cmdCode, int arg1, int arg2, byte[] arg3, ref String errMsg, ref String statusMsg)
        {
            return RPCCmd(cmdCode, arg1, arg2, arg3, ref errMsg, ref statusMsg);
        }

        public int RPCCmdIISS(int cmdCode, int arg1, int arg2, String arg3, String arg4, ref String errMsg, ref String statusMsg)
        {
            return RPCCmd(cmdCode, arg1, arg2, arg3, arg4, ref errMsg, ref statusMsg);
        }

        public int RPCCmdSISI(int cmdCode, String arg1, int arg2, String arg3, int arg4, ref String errMsg, ref String statusMsg)
        {
            return RPCCmd(cmdCode, arg1, arg2, arg3, arg4, ref errMsg, ref statusMsg);
        }

        /// <summary>
        /// Each query form keeps the caller's respVal untouched unless the reply carries a non-null
        /// value.
        /// </summary>
        public int RPCQueryIRetS(int cmdCode, int arg1, ref String respVal, ref String errMsg, ref String statusMsg)
        {
            return RPCQuery(cmdCode, arg1, ref respVal, ref errMsg, ref statusMsg);
        }

        public int RPCQueryRetF(int cmdCode, ref float respVal, ref String errMsg, ref String statusMsg)
        {
            return RPCQuery(cmdCode, ref respVal, ref errMsg, ref statusMsg);
        }

        public int RPCQueryIRetBA(int cmdCode, int arg1, ref byte[] respVal, ref String errMsg, ref String statusMsg)
        {
            return RPCQuery(cmdCode, arg1, ref respVal, ref errMsg, ref statusMsg);
        }

        public int RPCQueryIRetL(int cmdCode, int arg1, ref long respVal, ref String errMsg, ref String statusMsg)
        {
            return RPCQuery(cmdCode, arg1, ref respVal, ref errMsg, ref statusMsg);
        }

        public int RPCQuerySRetS(int cmdCode, String arg1, ref String respVal, ref String errMsg, ref String statusMsg)
        {
            return RPCQuery(cmdCode, arg1, ref respVal, ref errMsg, ref statusMsg);
        }

        public int RPCQueryIIRetS(int cmdCode, int arg1, int arg2, ref String respVal, ref String errMsg, ref String statusMsg)
        {
            return RPCQuery(cmdCode, arg1, arg2, ref respVal, ref errMsg, ref statusMsg);
        }

        public int RPCQueryISRetS(int cmdCode, int arg1, String arg2, ref String respVal, ref String errMsg, ref String statusMsg)
        {
            return RPCQuery(cmdCode, arg1, arg2, ref respVal, ref errMsg, ref statusMsg);
        }

        /// <summary>
        /// T1 is an unconstrained type parameter, so it cannot convert to object[]. The params call
        /// therefore always uses the expanded form, and even an array argument becomes a single
        /// element instead of being spread into the list.
        /// </summary>
        public int RPCCmd<T1>(int cmdCode, T1 arg1, ref String errMsg, ref String statusMsg)
        {
            return Command(cmdCode, ref errMsg, ref statusMsg, arg1);
        }

        public int RPCCmd<T1, T2>(int cmdCode, T1 arg1, T2 arg2, ref String errMsg, ref String statusMsg)
        {
            return Command(cmdCode, ref errMsg, ref statusMsg, arg1, arg2);
        }

        public int RPCCmd<T1, T2, T3>(int cmdCode, T1 arg1, T2 arg2, T3 arg3, ref String errMsg, ref String statusMsg)
        {
            return Command(cmdCode, ref errMsg, ref statusMsg, arg1, arg2, arg3);
        }

        public int RPCCmd<T1, T2, T3, T4>(int cmdCode, T1 arg1, T2 arg2, T3 arg3, T4 arg4, ref String errMsg, ref String statusMsg)
        {
            return Command(cmdCode, ref errMsg, ref statusMsg, arg1, arg2, arg3, arg4);
        }

        /// <summary>
        /// In this overload the only type parameter is the reply type; the other RPCQuery overloads
        /// use their last type parameter for the reply.
        /// </summary>
        public int RPCQuery<T1>(int cmdCode, ref T1 respVal, ref String errMsg, ref String statusMsg)
        {
            return Call(cmdCode, ref respVal, ref errMsg, ref statusMsg);
        }

        public int RPCQuery<T1, T2>(int cmdCode, T1 arg1, ref T2 respVal, ref String errMsg, ref String statusMsg)
        {
            return Call(cmdCode, ref respVal, ref errMsg, ref statusMsg, arg1);
        }

        public int RPCQuery<T1, T2, T3>(int cmdCode, T1 arg1, T2 arg2, ref T3 respVal, ref String errMsg, ref String statusMsg)
        {
            return Call(cmdCode, ref respVal, ref errMsg, ref statusMsg, arg1, arg2);
        }
    }
}
