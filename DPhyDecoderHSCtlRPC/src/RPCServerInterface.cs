namespace DPhyDecoderHSCtlRPC
{
    /// <summary>
    /// The remote object the instrument application serves at "DPhyDecoderHSCtlServer".
    /// </summary>
    public interface RPCServerInterface
    {
        /// <summary>
        /// ATTACH returns a new client ID; DETACH releases clientID.
        /// </summary>
        int RPCCmd(int clientID, int cmd);

        /// <summary>
        /// args and resp are BinaryFormatter streams: args an object[] of the arguments, resp an
        /// object[] of { error text, status text, value }.
        /// </summary>
        int RPCCmd(int clientID, int cmd, byte[] args, ref byte[] resp);
    }
}
