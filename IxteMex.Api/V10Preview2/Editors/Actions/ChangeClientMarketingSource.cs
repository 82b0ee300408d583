/*
 * Edit action that sets or clears a client's marketing source within an edit session. It follows
 * the same flow as the other client edit actions. PreCheckArguments requires a Client, and
 * CheckEntityStubs validates a client stub created earlier in the session. WriteChanges resolves
 * the client builder, applies the source and marks the client as changed.
 */
extern alias IxteMexApiV10;
namespace IxteMex.Api.V10Preview2.Editors.Actions;

using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.Data;
using IxteMexApiV10::IxteMex.Api.Data.Brd;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using IxteMexApiV10::IxteMex.Api.Editors.Stubs;
using IxteMex.Api.Extensions;
using IMarketingSource = IxteMexApiV10::IxteMex.Api.Data.Brd.IMarketingSource;

[Serializable]
internal sealed class ChangeClientMarketingSource : IEditActionBase
{
    public IMarketingSource MarketingSource { get; set; }

    public IClientStub Client { get; set; }

    string IEditActionBase.Description
    {
        get { return GetType().Name; }
    }

    private static void Apply(IMarketingSource marketingSource, ICustomerBuilder client, SessionContext context)
    {
        // A null MarketingSource clears the client's source. Otherwise the API object is converted
        // through EditSessionWriter.GetMarketingSource before it is assigned.
        client.MarketingSource = marketingSource != null ? EditSessionWriter.GetMarketingSource(marketingSource) : null;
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
        // Only Client is required. MarketingSource may be null, and a null value clears the
        // source.
        if (Client == null)
        {
            throw new ArgumentNullException("ChangeClientMarketingSource.Client");
        }
    }

    void IEditActionBase.WriteChanges(
        SessionContext context,
        IDictionary<int, object> createdEntities,
        IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities,
        int i)
    {
        var marketingSource = MarketingSource;
        var client = EditSessionWriter.GetClient(createdEntities, context.CachedEntities, Client);

        Apply(marketingSource, client, context);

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
        return string.Format(
            "{0}: MarketingSource=\"{1}\", Client=\"{2}\"",
            GetType().Name,
            (MarketingSource as IEntity)?.Id,
            (Client as IEntity)?.Id.ToString() ?? Client?.ToString() ?? "null");
    }
}
