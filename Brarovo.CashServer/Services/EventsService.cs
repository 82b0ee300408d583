/*
 * Passes a lookup of a session's close event through to the remote events service and returns the
 * result synchronously.
 */
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.CrossPlatformUtils;
using Brarovo.Data;
using Brarovo.Data.ApiRequests.Common;
using Brarovo.Data.V3;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Extensions;
using Brarovo.Framework.Data.Helpers;

namespace Brarovo.CashServer.Services
{
    class EventsService: ServiceBase, IEventsService
    {
        public EventsService() : base(null, null)
        {
        }

        public CloseSessionEvent TryGetCloseSessionEventById(Guid sessionId)
        {
            // Blocks the calling thread until the remote call returns.
            return ServiceClientFactory.EventsService.GetCloseEventBySessionId(sessionId).CallSync();
        }
    }
}
