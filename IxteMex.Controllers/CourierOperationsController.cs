using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common.Search;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;

namespace IxteMex.Controllers
{
    public sealed partial class CourierOperationsController : OperationsController, ICourierOperationsController
    {
        /// <summary>
        /// The matcher compares courier names by prefix, using Name as its only searched property.
        /// </summary>
        private readonly SearchAlgorithm<ICourier> courierSearchAlgorithm = new SearchAlgorithm<ICourier>()
            .AddProperty(o => o.Name, PropertySearchMode.StartsWith)
            .Freeze();

        /// <summary>
        /// Builds a courier from each workload entry and returns the first whose user Id equals the
        /// current user's. The result is null when no entry matches, and couriers without a user
        /// never match.
        /// </summary>
        public ICourier AssignCourierCurrentUser()
        {
            var courierList = new List<ICourier>();
            var couriersWorkloads = Services.Deliveries.GetCourierWorkload();
            courierList.AddRange(couriersWorkloads.Select(cw => new Courier(cw.Courier)));
            var userAsCourier = courierList.FirstOrDefault(u => u.User != null && u.User.Id == CurrentUser.Id);
            return userAsCourier;
        }

        /// <summary>
        /// The courier is built from the tuple's Id, service name, provider id and logo bytes, and
        /// the call is logged with the Id and name.
        /// </summary>
        private Courier ParseExternalCourierService((Guid Id, string ServiceName, string ProviderId, bool RequestableInThePast, byte[] LogoBinary, string ImageUrl) ecs)
        {
            Log.Info($"ECS with Id = {ecs.Id} name = {ecs.ServiceName}) will be added to а list of couriers.");
            return new Courier(new ExternalCourierServiceData(new ExternalCourierService(
                ecs.Id,
                ecs.ServiceName,
                providerId: ecs.ProviderId,
                image: ecs.LogoBinary
            )));
        }
    }
}
