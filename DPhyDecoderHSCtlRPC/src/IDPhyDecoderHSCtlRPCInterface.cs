/*
 * Declares the COM-visible contract for driving a remote server by numbered commands. Connect and
 * Disconnect bracket a session, and every other method takes a cmdCode plus a fixed set of typed
 * arguments and returns an int status. Each call also passes error and status text back through
 * its two ref strings, and query methods also return a value through a ref respVal placed before
 * those strings. The generic overloads cover the same call shapes with type parameters instead of
 * one named method per argument combination.
 */
using System;
using System.Runtime.InteropServices;

namespace DPhyDecoderHSCtlRPC
{
    /// <summary>
    /// The GUID fixes this interface's COM identity, so changing it breaks any COM client compiled
    /// or registered against the current value.
    /// </summary>
    [Guid("2a197f60-d3a9-4f98-9350-0f9a0991234b")]
    [ComVisibleAttribute(true)]
    public interface IDPhyDecoderHSCtlRPCInterface
    {
        int Connect(String hostName, int port);

        void Disconnect();

        /// <summary>
        /// Command methods without respVal report only through the return code and the errMsg and
        /// statusMsg strings, which are ref so the implementation can replace the caller's strings.
        /// </summary>
        int RPCCmd(int cmdCode, ref String errMsg, ref String statusMsg);

        int RPCCmdI(int cmdCode, int arg1, ref String errMsg, ref String statusMsg);

        int RPCCmdF(int cmdCode, float arg1, ref String errMsg, ref String statusMsg);

        int RPCCmdS(int cmdCode, String arg1, ref String errMsg, ref String statusMsg);

        int RPCCmdII(int cmdCode, int arg1, int arg2, ref String errMsg, ref String statusMsg);

        int RPCCmdIF(int cmdCode, int arg1, float arg2, ref String errMsg, ref String statusMsg);

        int RPCCmdIS(int cmdCode, int arg1, String arg2, ref String errMsg, ref String statusMsg);

        int RPCCmdIII(int cmdCode, int arg1, int arg2, int arg3, ref String errMsg, ref String statusMsg);

        int RPCCmdIIS(int cmdCode, int arg1, int arg2, String arg3, ref String errMsg, ref String statusMsg);

        int RPCCmdIISI(int cmdCode, int arg1, int arg2, String arg3, int arg4, ref String errMsg, ref String statusMsg);

        int RPCCmdSIS(int cmdCode, String arg1, int arg2, String arg3, ref String errMsg, ref String statusMsg);

        int RPCCmdIIBA(int cmdCode, int arg1, int arg2, byte[] arg3, ref String errMsg, ref String statusMsg);

        int RPCCmdIISS(int cmdCode, int arg1, int arg2, String arg3, String arg4, ref String errMsg, ref String statusMsg);

        int RPCCmdSISI(int cmdCode, String arg1, int arg2, String arg3, int arg4, ref String errMsg, ref String statusMsg);

        /// <summary>
        /// Query methods put the returned value in respVal, passed by ref, ahead of the two message
        /// strings; each method fixes its type, such as string, float, long or byte array.
        /// </summary>
        int RPCQueryIRetS(int cmdCode, int arg1, ref String respVal, ref String errMsg, ref String statusMsg);

        int RPCQueryRetF(int cmdCode, ref float respVal, ref String errMsg, ref String statusMsg);

        int RPCQueryIRetBA(int cmdCode, int arg1, ref byte[] respVal, ref String errMsg, ref String statusMsg);

        int RPCQueryIRetL(int cmdCode, int arg1, ref long respVal, ref String errMsg, ref String statusMsg);

        int RPCQuerySRetS(int cmdCode, String arg1, ref String respVal, ref String errMsg, ref String statusMsg);

        int RPCQueryIIRetS(int cmdCode, int arg1, int arg2, ref String respVal, ref String errMsg, ref String statusMsg);

        int RPCQueryISRetS(int cmdCode, int arg1, String arg2, ref String respVal, ref String errMsg, ref String statusMsg);

        //***********************************************************************************
        // NEW DEFINES
        //***********************************************************************************
        int RPCCmd<T1>(int cmdCode, T1 arg1, ref String errMsg, ref String statusMsg);

        int RPCCmd<T1, T2>(int cmdCode, T1 arg1, T2 arg2, ref String errMsg, ref String statusMsg);

        int RPCCmd<T1, T2, T3>(int cmdCode, T1 arg1, T2 arg2, T3 arg3, ref String errMsg, ref String statusMsg);

        int RPCCmd<T1, T2, T3, T4>(int cmdCode, T1 arg1, T2 arg2, T3 arg3, T4 arg4, ref String errMsg, ref String statusMsg);

        int RPCQuery<T1>(int cmdCode, ref T1 respVal, ref String errMsg, ref String statusMsg);

        int RPCQuery<T1, T2>(int cmdCode, T1 arg1, ref T2 respVal, ref String errMsg, ref String statusMsg);
        int RPCQuery<T1, T2, T3>(int cmdCode, T1 arg1, T2 arg2, ref T3 respVal, ref String errMsg, ref String statusMsg);
    }
}
