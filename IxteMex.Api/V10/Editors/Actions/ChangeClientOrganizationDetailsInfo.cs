/*
 * Builds an edit action that replaces or clears a client's legal-entity (counteragent) details as
 * one step of an edit session. The action is filled through its public properties, then validated
 * by PreCheckArguments, where only a null name combined with non-null code, accounting reason code
 * or address is rejected. WriteChanges resolves the client builder and calls Apply. Apply either
 * assigns a new Counteragent built from all fourteen string values or sets it to null. Finally,
 * WriteChanges registers the client as changed in the session cache. Unlike the other client
 * actions, this one adds no user event.
 */
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.Data;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Editors.Stubs;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxteMex.Api.V10.Editors.Actions
{
    /// <summary>
    ///     Изменяет информацию об организации клиента.
    /// </summary>
    [Serializable]
    internal sealed class ChangeClientOrganizationDetailsInfo : IEditActionBase
    {
#pragma warning disable 612,618
        /// <summary>
        /// Warnings 612 and 618 (use of obsolete members) are turned off for Apply only and
        /// restored right after it. The name alone decides between replacing and clearing the
        /// details. For example, Name "X" with Code null builds a Counteragent whose code is null.
        /// </summary>
        private static void Apply(
            string name,
            string code,
            string accountingReasonCode,
            string address,
            string recipientCode,
            string publicOrganizationProjectCode,
            string publicOrganizationTenderCode,
            string fullAddressPostCode,
            string fullAddressCountry,
            string fullAddressRegion,
            string fullAddressCity,
            string fullAddressStreet,
            string fullAddressHouse,
            string financiallyResponsiblePerson,
            ICustomerBuilder client,
            SessionContext context)
        {
            // Any non-null name, including an empty string, counts as present and produces a new
            // Counteragent.
            if (name != null)
            {
                // The constructor arguments are positional, and their order differs from Apply's:
                // address is passed third and accountingReasonCode fourth. Keep this order when
                // editing either signature.
                client.Counteragent = new Counteragent(
                    name,
                    code,
                    address,
                    accountingReasonCode,
                    recipientCode,
                    publicOrganizationProjectCode,
                    publicOrganizationTenderCode,
                    fullAddressPostCode,
                    fullAddressCountry,
                    fullAddressRegion,
                    fullAddressCity,
                    fullAddressStreet,
                    fullAddressHouse,
                    financiallyResponsiblePerson);
            }
            else
            {
                // A null name drops the whole counteragent. Any other field still set, such as
                // FullAddressCity, is discarded without an error.
                client.Counteragent = null;
            }
        }
#pragma warning restore 612,618

        /// <summary>
        ///     Name юр. лица клиента.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        ///     Code юр. лица клиента.
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        ///     Код причины постановки на учёт юр. лица клиента.
        /// </summary>
        public string AccountingReasonCode { get; set; }

        /// <summary>
        ///     Address юр. лица клиента.
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        ///     Код получателя платежей юр. лица клиента.
        /// </summary>
        public string CounteragentRecipientCode { get; set; }

        /// <summary>
        ///     Код контракта/проекта юр. лица клиента.
        /// </summary>
        public string PublicOrganizationProjectCode { get; set; }

        /// <summary>
        ///     Код тендера юр. лица клиента.
        /// </summary>
        public string PublicOrganizationTenderCode { get; set; }

        /// <summary>
        ///     Полный адрес: почтовый индекс юр. лица клиента.
        /// </summary>
        public string FullAddressPostCode { get; set; }

        /// <summary>
        ///     Полный адрес: страна юр. лица клиента.
        /// </summary>
        public string FullAddressCountry { get; set; }

        /// <summary>
        ///     Полный адрес: регион юр. лица клиента.
        /// </summary>
        public string FullAddressRegion { get; set; }

        /// <summary>
        ///     Полный адрес: город юр. лица клиента.
        /// </summary>
        public string FullAddressCity { get; set; }

        /// <summary>
        ///     Полный адрес: улица юр. лица клиента.
        /// </summary>
        public string FullAddressStreet { get; set; }

        /// <summary>
        ///     Полный адрес: дом юр. лица клиента.
        /// </summary>
        public string FullAddressHouse { get; set; }

        /// <summary>
        ///     Руководитель юр. лица клиента.
        /// </summary>
        public string FinanciallyResponsiblePerson { get; set; }

        /// <summary>
        ///     Клиент, информацию об организации которого необходимо изменить.
        /// </summary>
        public IClientStub Client { get; set; }

        /// <summary>
        /// The description is the class name, "ChangeClientOrganizationDetailsInfo".
        /// </summary>
        string IEditActionBase.Description => GetType().Name;

        /// <summary>
        /// The iterator with only yield break returns an empty sequence, so this action asks for no
        /// entity locks.
        /// </summary>
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            yield break;
        }

        /// <summary>
        /// An empty array means no permission is demanded for this action.
        /// </summary>
        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            return Array.Empty<Permission>();
        }

        /// <summary>
        /// Runs before any change is written. The null check comes first, so the detailed check
        /// below can assume that the client is present. A null name clears the organization
        /// details in Apply.
        /// </summary>
        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            // A missing client stops the session before the field check runs.
            if (Client == null)
            {
                // The parameter name reported is "ChangeClientOrganizationDetailsInfo.Client".
                throw new ArgumentNullException(nameof(ChangeClientOrganizationDetailsInfo) + "." + nameof(Client));
            }

            // Passes the current property values, so the check sees exactly what WriteChanges will
            // later read.
            PreCheckArguments(Name, Code, AccountingReasonCode, Address, CounteragentRecipientCode, PublicOrganizationProjectCode, PublicOrganizationTenderCode, FullAddressPostCode, FullAddressCountry, FullAddressRegion, FullAddressCity, FullAddressStreet, FullAddressHouse, FinanciallyResponsiblePerson, Client);
        }

        /// <summary>
        /// The client parameter is accepted but not consulted here; only the name rule is enforced.
        /// </summary>
        private void PreCheckArguments(
            [AutoGenerated] string name,
            [AutoGenerated] string code,
            [AutoGenerated] string accountingReasonCode,
            [AutoGenerated] string address,
            [AutoGenerated] string counteragentRecipientCode,
            [AutoGenerated] string publicOrganizationProjectCode,
            [AutoGenerated] string publicOrganizationTenderCode,
            [AutoGenerated] string fullAddressPostCode,
            [AutoGenerated] string fullAddressCountry,
            [AutoGenerated] string fullAddressRegion,
            [AutoGenerated] string fullAddressCity,
            [AutoGenerated] string fullAddressStreet,
            [AutoGenerated] string fullAddressHouse,
            [AutoGenerated] string financiallyResponsiblePerson,
            [AutoGenerated] IClientStub client)
        {
            // The rule covers just three fields. Name null with Code "123" throws. Name null with
            // only FullAddressCity or RecipientCode set passes, and Apply then clears the details.
            if ((name == null) && !new object[] { code, accountingReasonCode, address }.All(obj => obj == null))
            {
                throw new ConstraintViolationException("Client's organization informations must be null if Client's organization name is null.");
            }
        }

        /// <summary>
        /// Property values are copied into locals first, then the client builder is resolved, then
        /// Apply runs, and last the client is marked changed.
        /// </summary>
        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            var name = Name;
            var code = Code;
            var accountingReasonCode = AccountingReasonCode;
            var address = Address;
            var counteragentRecipientCode = CounteragentRecipientCode;
            var publicOrganizationProjectCode = PublicOrganizationProjectCode;
            var publicOrganizationTenderCode = PublicOrganizationTenderCode;
            var fullAddressPostCode = FullAddressPostCode;
            var fullAddressCountry = FullAddressCountry;
            var fullAddressRegion = FullAddressRegion;
            var fullAddressCity = FullAddressCity;
            var fullAddressStreet = FullAddressStreet;
            var fullAddressHouse = FullAddressHouse;
            var financiallyResponsiblePerson = FinanciallyResponsiblePerson;
            // Resolves the stub to a builder, looking in entities created earlier in this session
            // and in the context's cached entities.
            var client = EditSessionWriter.GetClient(createdEntities, context.CachedEntities, Client);
            Apply(name, code, accountingReasonCode, address, counteragentRecipientCode, publicOrganizationProjectCode, publicOrganizationTenderCode, fullAddressPostCode, fullAddressCountry, fullAddressRegion, fullAddressCity, fullAddressStreet, fullAddressHouse, financiallyResponsiblePerson, client, context);
            // Registering the builder after Apply ties the new or cleared counteragent to the
            // session's set of changed clients.
            context.CachedEntities.AddChangedClient(client);
        }

        /// <summary>
        /// Only stubs for clients created within the edit session are checked; references to
        /// existing clients pass untouched.
        /// </summary>
        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
            if (Client is INewEntityStub)
                EditSessionWriter.CheckNewEntityStub((NewEntityStub)Client, sessionNumber, actionIndex);
        }

        /// <summary>
        /// Null strings concatenate as empty, so a null Name and an empty Name both print as
        /// Name="".
        /// </summary>
        public override string ToString()
        {
            return GetType().Name +
                ": Name=\"" + Name +
                "\", Code=\"" + Code +
                "\", AccountingReasonCode=\"" + AccountingReasonCode +
                "\", Address=\"" + Address +
                "\", CounteragentRecipientCode=\"" + CounteragentRecipientCode +
                "\", PublicOrganizationProjectCode=\"" + PublicOrganizationProjectCode +
                "\", PublicOrganizationTenderCode=\"" + PublicOrganizationTenderCode +
                "\", FullAddressPostCode=\"" + FullAddressPostCode +
                "\", FullAddressCountry=\"" + FullAddressCountry +
                "\", FullAddressRegion=\"" + FullAddressRegion +
                "\", FullAddressCity=\"" + FullAddressCity +
                "\", FullAddressStreet=\"" + FullAddressStreet +
                "\", FullAddressHouse=\"" + FullAddressHouse +
                "\", FinanciallyResponsiblePerson=\"" + FinanciallyResponsiblePerson +
                "\", Client=\"" + (((Client as IEntity)?.Id.ToString()) ?? Client?.ToString() ?? "null") + "\"";
        }
    }
}
