namespace DPhyDecoderHSCtlRPC
{
    public class RPCBaseErr
    {
        public const int RPC_FAILED = -100000;
        public const int NOT_LICENSED = -100001;   // Not licensed for RPC		
        public const int SERVER_BUSY = -100002;   // Server in a state -- not supporting the new client
        public const int NO_CALLBACK = -100003;   // Unrecognized callback during query
        public const int NO_SERVER_CONNECTION = -100004; // Client did not connect to a server
    }
}
