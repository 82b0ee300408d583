// Stand-in for IpcServiceFramework.Abstractions.Server.KnownDataContractSerializerSignals: the
// known data contract channel names.
namespace IpcServiceFramework.Abstractions.Server
{
    public static class KnownDataContractSerializerSignals
    {
        public const string FrontEventsService = nameof(FrontEventsService);
    }
}
