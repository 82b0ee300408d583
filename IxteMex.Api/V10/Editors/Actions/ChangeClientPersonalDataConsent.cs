/*
 * Builds an edit action that sets a client's personal-data consent flag during an edit session.
 * PreCheckArguments rejects a missing client. WriteChanges resolves the client builder, then Apply
 * stores the nullable flag and queues a consent-changed user event. Finally, the client is
 * registered as changed in the session cache.
 */
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.Data;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Editors.Stubs;
using System;
using System.Collections.Generic;

namespace IxteMex.Api.V10.Editors.Actions
{
    /// <summary>
    ///     Разрешает или запрещает использование и распространение персональных данных.
    /// </summary>
    [Serializable]
    internal sealed class ChangeClientPersonalDataConsent : IEditActionBase
    {
        private static void Apply(bool? consent, ICustomerBuilder client, SessionContext context)
        {
            // Stores true, false or null as given, with no comparison to the previous value. The
            // event is queued even when nothing changes.
            client.PersonalDataConsent = consent;
            // The event is built from the client after the new value has been written.
            context.UserEvents.Add(ServiceFactory.Instance.FrontEvents.CreateConsentChanged(client));
        }

        /// <summary>
        ///     Значение true/false: разрешает или запрещает использование и распространение персональных данных, null: согласие разрешено, но время действия не указано.
        /// </summary>
        public bool? Consent { get; set; }

        /// <summary>
        ///     Клиент, для которого нужно изменить данное разрешение.
        /// </summary>
        public IClientStub Client { get; set; }

        string IEditActionBase.Description => GetType().Name;

        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            yield break;
        }

        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            return Array.Empty<Permission>();
        }

        /// <summary>
        /// Only the presence of the client is checked; every value of Consent, null included, is
        /// accepted.
        /// </summary>
        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            if (Client == null)
            {
                throw new ArgumentNullException(nameof(ChangeClientPersonalDataConsent) + "." + nameof(Client));
            }
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            var consent = Consent;
            // The client may be one created earlier in the same session or one found in the
            // context's cache.
            var client = EditSessionWriter.GetClient(createdEntities, context.CachedEntities, Client);
            Apply(consent, client, context);
            // Marks the client as changed only after Apply, so the stored consent is part of the
            // change set.
            context.CachedEntities.AddChangedClient(client);
        }

        /// <summary>
        /// Only clients created within this session have their stubs checked.
        /// </summary>
        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            if (Client is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Client, sessionNumber, actionIndex);
        }

        public override string ToString()
        {
            // string.Format prints a null Consent as an empty string and the flags as True or
            // False.
            return string.Format("{0}: Consent=\"{1}\", Client=\"{2}\"", GetType().Name, Consent, ((Client as IEntity)?.Id.ToString()) ?? Client?.ToString() ?? "null");
        }
    }
}
