namespace DPhyDecoderHSCtlRPC
{
}//namespace DPhyDecoderHSCtlRPC
