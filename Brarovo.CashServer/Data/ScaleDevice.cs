/*
 * Maps a scale device between its Brarovo.Data transfer form and the server entity. ConvertFrom
 * reads the shared agent-device fields and resolves the linked terminal through the
 * deserialization context. ConvertTo rebuilds a transfer object from the same values.
 */
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Mutation;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Queries;
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.CashServer.Data
{
    public sealed class ScaleDevice : AgentDevice, IScaleDevice, IRmsAssignable<Brarovo.Data.ScaleDevice>
    {
        private ITerminal terminal;

        public void ConvertFrom(Brarovo.Data.ScaleDevice source, IDeserializationContext cache)
        {
            ReadAgentDeviceFields(source, cache);
            terminal = cache.GetServerEntityForIfNotNull<Terminal, Brarovo.Data.Terminal>(source.Terminal);
        }

        public Brarovo.Data.ScaleDevice ConvertTo()
        {
            // A null terminal, or one that does not implement IRmsCompatible, produces a null
            // terminal in the result instead of an exception.
            var device = new Brarovo.Data.ScaleDevice(Id, new LocalizableValue(FriendlyName), AgentId, Driver, (terminal as IRmsCompatible<Brarovo.Data.Terminal>)?.ConvertTo())
            {
                Settings = Settings
            };
            return device;
        }
    }
}
