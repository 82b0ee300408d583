/*
 * Declares a lookup of a session-closing event by session id.
 */
using System;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Data;

namespace Brarovo.CashServer.Services
{
  public interface IEventsService
  {
    CloseSessionEvent TryGetCloseSessionEventById(Guid sessionId);
  }
}
