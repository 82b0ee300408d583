/*
 * Edit action that sets a client's BraratroBizId within an edit session. PreCheckArguments
 * requires a Client, CheckEntityStubs validates a client stub created earlier in the session, and
 * WriteChanges resolves the client builder, assigns the Guid and records the client as changed. It
 * declares no lockable entities and no required permissions.
 */
extern alias IxteMexApiV10;
namespace IxteMex.Api.V10Preview2.Editors.Actions;

using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.Data;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using IxteMexApiV10::IxteMex.Api.Editors.Stubs;
using IxteMex.Api.Extensions;

/// <summary>
/// Edit action that assigns the customer's BraratroBizId.
/// </summary>
[Serializable]
internal sealed class ChangeClientBraratroBizId : IEditActionBase
{
    public Guid BraratroBizId { get; set; }

    public IClientStub Client { get; set; }

    string IEditActionBase.Description
    {
        get { return GetType().Name; }
    }

    private static void Apply(Guid braratroBizId, ICustomerBuilder client, SessionContext context)
    {
        client.BraratroBizId = braratroBizId;
    }

    IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
    {
        yield break;
    }

    IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
    {
        return Array.Empty<Permission>();
    }

    /// <summary>
    /// Throws ArgumentNullException, naming the property, when Client is unset. BraratroBizId needs
    /// no such check because a Guid cannot be null.
    /// </summary>
    void IEditActionBase.PreCheckArguments(SessionContext context)
    {
        if (Client == null)
        {
            throw new ArgumentNullException("ChangeClientBraratroBizId.Client");
        }
    }

    void IEditActionBase.WriteChanges(
        SessionContext context,
        IDictionary<int, object> createdEntities,
        IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities,
        int i)
    {
        var braratroBizId = BraratroBizId;
        // Resolves the Client stub to its builder, using the entities created by earlier actions
        // and the session's cached entities.
        var client = EditSessionWriter.GetClient(createdEntities, context.CachedEntities, Client);

        Apply(braratroBizId, client, context);

        // Registers the builder as a changed client in the session cache.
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
            "{0}: BraratroBizId=\"{1}\", Client=\"{2}\"",
            GetType().Name,
            BraratroBizId,
            (Client as IEntity)?.Id.ToString() ?? Client?.ToString() ?? "null");
    }
}
