/*
 * Lists streets that are live and belong to a live city, and builds new street entities or
 * builders, filling in the configured default delivery city when no city is given.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Brarovo.CashServer.Data.Entities.Common;
using Brarovo.CashServer.EntityBuilders.Common;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.Framework;

namespace Brarovo.CashServer.Services
{
    internal sealed class StreetsService : ServiceBase, IStreetsService
    {
        private IConfigService configService;
        private IEntitiesManager entitiesManager;

        public StreetsService(IConfigService configService, IEntitiesManager entitiesManager, IServiceProvider serviceProvider)
            : base(serviceProvider)
        {
            this.configService = configService;
            this.entitiesManager = entitiesManager;
        }

        public IEnumerable<IStreetEntity> GetAllNotDeleted()
        {
            // Deferred LINQ filter: both flags are checked when the result is enumerated, not when
            // this method returns.
            return entitiesManager.CommonEntities.GetAllStreets().Where(street => !street.IsDeleted && !street.City.Deleted);
        }

        public IStreetEntity GetNewStreet(string name, ICity city)
        {
            if (name == null) throw new ArgumentNullException(nameof(name));
            // Only name is checked; city is passed through as given and the id is a fresh Guid.
            return new Street(Guid.NewGuid(), name, city);
        }

        public IStreetBuilder CreateStreet(Guid id, string name, ICity city)
        {
            if (name == null) throw new ArgumentNullException(nameof(name));
            if (city == null) throw new ArgumentNullException(nameof(city));
            return new StreetBuilder(id)
            {
                Name = name,
                City = city
            };
        }

        public IStreetBuilder CreateStreet(Guid id, string name)
        {
            if (name == null) throw new ArgumentNullException(nameof(name));
            // Takes the default city from the delivery settings; if that lookup yields null, the
            // three-argument overload throws ArgumentNullException for city.
            var city = entitiesManager.ServerEntities.Get<ICity>(configService.DeliverySettings.DefaultCityId);
            return CreateStreet(id, name, city);
        }
    }
}
