/*
 * Changes a client's consent start and end dates and records a user event carrying the previous
 * dates. PreCheckArguments rejects a missing Client, CheckEntityStubs checks a client stub created
 * as a new entity, and WriteChanges resolves the client, applies the dates and adds it to the
 * session's changed clients. No entities are returned for locking and no permissions are required.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.Data;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.V10.Editors.Actions
{
  [Serializable]
  internal sealed class ChangeClientConsentDates : IEditActionBase
  {
    private static void Apply(DateTime? consentFrom, DateTime? consentTo, ICustomerBuilder client, SessionContext context)
    {
      // The old dates are read before assignment so the event can report them; reading them
      // afterwards would give the new values.
      var oldConsentFrom = client.ConsentDateFrom;
      var oldConsentTo = client.ConsentDateTo;

      // Nulls are written as given, so a null ConsentTo replaces any existing end date with null.
      client.ConsentDateFrom = consentFrom;
      client.ConsentDateTo = consentTo;

      context.UserEvents.Add(ServiceFactory.Instance.FrontEvents.CreateConsentDatesChanged(client, oldConsentFrom, oldConsentTo));
    }

    public DateTime? ConsentFrom { get; set; }

    public DateTime? ConsentTo { get; set; }

    public IClientStub Client { get; set; }

    string IEditActionBase.Description
    {
      get { return GetType().Name; }
    }

    IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
    {
      yield break;
    }

    IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
    {
      return Array.Empty<Permission>();
    }

    void IEditActionBase.PreCheckArguments(SessionContext context)
    {
      if (Client == null)
      {
        throw new ArgumentNullException("ChangeClientConsentDates.Client");
      }
    }

    void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
    {
      var consentFrom = ConsentFrom;
      var consentTo = ConsentTo;
      // Client may be a new-entity stub, so it is resolved through createdEntities and the session
      // cache rather than used directly.
      var client = EditSessionWriter.GetClient(createdEntities, context.CachedEntities, Client);
      Apply(consentFrom, consentTo, client, context);
      context.CachedEntities.AddChangedClient(client);
    }

    void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
    {
      if (Client is INewEntityStub)
      {
        EditSessionWriter.CheckNewEntityStub((NewEntityStub)Client, sessionNumber, actionIndex);
      }
    }

    public override string ToString()
    {
      var clientEntity = Client as IEntity;
      // An entity stub shows its Id, any other stub its own ToString, and an unset Client shows
      // "null".
      var clientText = clientEntity != null ? clientEntity.Id.ToString() : Client?.ToString() ?? "null";
      return String.Format("{0}: ConsentFrom=\"{1}\", ConsentTo=\"{2}\", Client=\"{3}\"", GetType().Name, ConsentFrom, ConsentTo, clientText);
    }
  }
}
