/*
 * Passes the nomenclature request to the alcohol-marking plugin client from the injected factory
 * and waits for the result with CallSync, handing it the deserialization context. The constructor
 * only stores the factory; the service provider goes to the base class.
 */
using System;
using System.Collections.Generic;
using Brarovo.Data;
using Brarovo.Data.V3;
using Brarovo.Framework.Common.XmlSerialization;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services
{
    internal class AlcoholMarkingPluginService : ServiceBase, IAlcoholMarkingPluginService
    {
        public AlcoholMarkingPluginService(IServiceClientFactory serviceClientFactory, IServiceProvider serviceProvider)
            : base(serviceProvider)
        {
            this.serviceClientFactory = serviceClientFactory;
        }

        public IReadOnlyCollection<AlcoholMarkingPluginNomenclatureItemDto> GetNomenclature()
        {
            return serviceClientFactory.AlcoholMarkingPluginService.GetNomenclature().CallSync(GetEntitiesCache());
        }

        private readonly IServiceClientFactory serviceClientFactory;

        /// <summary>
        /// Returns a new context on every call, so each GetNomenclature request deserializes with
        /// its own context and no state is carried between requests.
        /// </summary>
        private static IDeserializationContext GetEntitiesCache()
        {
            return new DeserializationContext();
        }
    }
}
