/*
 * Supplies entities providers by building a new EntitiesManager on each Create call, passing along
 * the serializable config service received in the constructor.
 */
using JetBrains.Annotations;
using Brarovo.CashServer.Services;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer
{
    [UsedImplicitly]
    public sealed class FrontEntitiesProviderFactory : IEntitiesProviderFactory
    {

        readonly ISerializableConfigService cmf;

        public FrontEntitiesProviderFactory(ISerializableConfigService serializableConfigService)
        {
            cmf = serializableConfigService;
        }


	    public IEntitiesProvider Create()
        {
            return new EntitiesManager(cmf);
        }

    }
}
