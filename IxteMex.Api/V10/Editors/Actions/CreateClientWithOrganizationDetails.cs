/*
 * Describes one edit-session action that creates a client record from a caller-chosen id, a name,
 * an optional creation date and a full set of counteragent, public-organization and address
 * strings. Validation is split in two. The explicit PreCheckArguments needs only the property
 * values; it rejects a null Name or CounteragentName, an empty id, a name that EditSessionWriter
 * refuses and a creation date that is not SQL-compatible. WriteChanges takes a snapshot of the
 * properties, records the id in the SessionContext, and builds the customer through the service
 * data factory. It then publishes the customer to the created-entity maps and the client cache.
 * The action locks nothing and demands no permission.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.Data;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Editors.Stubs;
using IxteMex.Api.Extensions;
using Brarovo.Framework;
using IxteMex.Api.V10.Data;

namespace IxteMex.Api.V10.Editors.Actions {
    /// <summary>
    /// Serializable, so the action can be serialized as a whole; its state is only the plain value
    /// and string properties below.
    /// </summary>
    [Serializable]
    internal sealed class CreateClientWithOrganizationDetails : IEditActionBase {
        /// <summary>
        /// Builds the customer from values already checked. It creates the customer with the given
        /// id, sets the name and optional creation date, attaches a single Counteragent holding
        /// every organization and address string, and gives it an empty phone list.
        /// </summary>
        private static ActionResult<ICustomerBuilder> Apply(Guid id, string name, string counteragentName, string counteragentCode, string counteragentAccountingReasonCode, string counteragentAddress, string counteragentRecipientCode,
            string publicOrganizationProjectCode, string publicOrganizationTenderCode, string fullAddressPostCode, string fullAddressCountry, string fullAddressRegion,
            string fullAddressCity, string fullAddressStreet, string fullAddressHouse, string financiallyResponsiblePerson, DateTime? dateCreated, SessionContext context)
        {
            var client = ServiceFactory.Instance.DataFactory.CreateCustomer(id, null);

            client.Name = name;
            client.DateCreated = dateCreated;

            // Apart from counteragentName, which PreCheckArguments rejects when null, these
            // strings reach the Counteragent unchecked, so any of them may be null.
            var counteragent =
                new Counteragent(
                    name: counteragentName,
                    code: counteragentCode,
                    address: counteragentAddress,
                    accountingReasonCode: counteragentAccountingReasonCode,
                    recipientCode: counteragentRecipientCode,
                    publicOrganizationProjectCode: publicOrganizationProjectCode,
                    publicOrganizationTenderCode: publicOrganizationTenderCode,
                    fullAddressPostCode: fullAddressPostCode,
                    fullAddressCountry: fullAddressCountry,
                    fullAddressRegion: fullAddressRegion,
                    fullAddressCity: fullAddressCity,
                    fullAddressStreet: fullAddressStreet,
                    fullAddressHouse: fullAddressHouse,
                    financiallyResponsiblePerson: financiallyResponsiblePerson);

            client.Counteragent = counteragent;
            // The new client always starts with an empty phone collection, because this action has
            // no phone input.
            client.SetPhones(Array.Empty<Brarovo.CashServer.Services.Data.Phone>(), null);

            // The lambda captures the builder, so the API-side customer is produced from
            // client.ToCustomer() at the time the projection is invoked, not at this point.
            return ActionResult.FromEntity(client, p => p.CreateFrom(client.ToCustomer()));
        }

        /// <summary>
        /// Becomes the customer's id. It must not be Guid.Empty, and WriteChanges records it in
        /// context.UsedPredefinedId.
        /// </summary>
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string CounteragentName { get; set; }
        public string CounteragentCode { get; set; }
        public string CounteragentAccountingReasonCode { get; set; }
        public string CounteragentAddress { get; set; }
        public string CounteragentRecipientCode { get; set; }
        public string PublicOrganizationProjectCode { get; set; }
        public string PublicOrganizationTenderCode { get; set; }
        public string FullAddressPostCode { get; set; }
        public string FullAddressCountry { get; set; }
        public string FullAddressRegion { get; set; }
        public string FullAddressCity { get; set; }
        public string FullAddressStreet { get; set; }
        public string FullAddressHouse { get; set; }
        public string FinanciallyResponsiblePerson { get; set; }
        /// <summary>
        /// Optional. When null, the client's DateCreated stays null. When set, it must pass
        /// EditSessionWriter's SQL date-time check.
        /// </summary>
        public DateTime? DateCreated { get; set; }

        /// <summary>
        /// Returns the runtime type name, here "CreateClientWithOrganizationDetails".
        /// </summary>
        string IEditActionBase.Description => GetType().Name;

        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds() {
            // An empty sequence, so no existing entity is locked before this action writes.
            yield break;
        }

        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions() {
            // No permission is demanded for creating a client through this action.
            return Array.Empty<Permission>();
        }

        void IEditActionBase.PreCheckArguments(SessionContext context) {
            // Check null on arguments that will raise exception immediately
            if (Name == null) throw new ArgumentNullException($"{nameof(CreateClientWithOrganizationDetails)}.{nameof(Name)}");
            if (CounteragentName == null) throw new ArgumentNullException($"{nameof(CreateClientWithOrganizationDetails)}.{nameof(CounteragentName)}");

            // After the two null checks, the remaining rules need only the values, so they run in
            // the overload that takes each property as an argument.
            PreCheckArguments(Id, Name, CounteragentName, CounteragentCode, CounteragentAccountingReasonCode, CounteragentAddress, CounteragentRecipientCode,
                PublicOrganizationProjectCode, PublicOrganizationTenderCode, FullAddressPostCode, FullAddressCountry, FullAddressRegion, FullAddressCity, FullAddressStreet,
                FullAddressHouse, FinanciallyResponsiblePerson, DateCreated);
        }

        private void PreCheckArguments([AutoGenerated] Guid id, [AutoGenerated] string name, [AutoGenerated] string counteragentName, [AutoGenerated] string counteragentCode, [AutoGenerated] string counteragentAccountingReasonCode, [AutoGenerated] string counteragentAddress, [AutoGenerated] string counteragentRecipientCode, [AutoGenerated] string publicOrganizationProjectCode, [AutoGenerated] string publicOrganizationTenderCode, [AutoGenerated] string fullAddressPostCode, [AutoGenerated] string fullAddressCountry, [AutoGenerated] string fullAddressRegion, [AutoGenerated] string fullAddressCity, [AutoGenerated] string fullAddressStreet, [AutoGenerated] string fullAddressHouse, [AutoGenerated] string financiallyResponsiblePerson, [AutoGenerated] DateTime? dateCreated) {
            // Example: Id = Guid.Empty throws ArgumentOutOfRangeException and carries the empty
            // Guid as the actual value.
            if(id == Guid.Empty) throw new ArgumentOutOfRangeException(nameof(id), id, "Id of client cannot be Guid.Empty.");
            EditSessionWriter.PrecheckClientName(name);
            // A null date skips the check, so only a supplied date can fail here.
            if(dateCreated != null) EditSessionWriter.CheckDateTimeIsSqlCompatible(dateCreated.Value, nameof(dateCreated));
        }

        private void CheckArguments([AutoGenerated] Guid id, [AutoGenerated] string name, [AutoGenerated] string counteragentName, [AutoGenerated] string counteragentCode, [AutoGenerated] string counteragentAccountingReasonCode, [AutoGenerated] string counteragentAddress, [AutoGenerated] string counteragentRecipientCode, [AutoGenerated] string publicOrganizationProjectCode, [AutoGenerated] string publicOrganizationTenderCode, [AutoGenerated] string fullAddressPostCode, [AutoGenerated] string fullAddressCountry, [AutoGenerated] string fullAddressRegion, [AutoGenerated] string fullAddressCity, [AutoGenerated] string fullAddressStreet, [AutoGenerated] string fullAddressHouse, [AutoGenerated] string financiallyResponsiblePerson, [AutoGenerated] DateTime? dateCreated, SessionContext context) {
            // This is the only check made at write time: the id is added to the session's
            // UsedPredefinedId set before Apply creates the customer with it.
            context.UsedPredefinedId.Add(id);
        }

        /// <summary>
        /// Index i is this action's position. The created builder is stored under it in
        /// createdEntities and the action result under it in actionNumbersToCreatedApiEntities.
        /// </summary>
        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i) {
            // All properties are copied once, so CheckArguments and Apply see the same values.
            var __Id = this.Id;
            var __Name = this.Name;
            var __CounteragentName = this.CounteragentName;
            var __CounteragentCode = this.CounteragentCode;
            var __CounteragentAccountingReasonCode = this.CounteragentAccountingReasonCode;
            var __CounteragentAddress = this.CounteragentAddress;
            var __CounteragentRecipientCode = this.CounteragentRecipientCode;
            var __PublicOrganizationProjectCode = this.PublicOrganizationProjectCode;
            var __PublicOrganizationTenderCode = this.PublicOrganizationTenderCode;
            var __FullAddressPostCode = this.FullAddressPostCode;
            var __FullAddressCountry = this.FullAddressCountry;
            var __FullAddressRegion = this.FullAddressRegion;
            var __FullAddressCity = this.FullAddressCity;
            var __FullAddressStreet = this.FullAddressStreet;
            var __FullAddressHouse = this.FullAddressHouse;
            var __FinanciallyResponsiblePerson = this.FinanciallyResponsiblePerson;
            var __DateCreated = this.DateCreated;

            CheckArguments(__Id, __Name, __CounteragentName, __CounteragentCode, __CounteragentAccountingReasonCode, __CounteragentAddress, __CounteragentRecipientCode, __PublicOrganizationProjectCode, __PublicOrganizationTenderCode, __FullAddressPostCode, __FullAddressCountry, __FullAddressRegion, __FullAddressCity, __FullAddressStreet, __FullAddressHouse, __FinanciallyResponsiblePerson, __DateCreated, context);
            var result = Apply(__Id, __Name, __CounteragentName, __CounteragentCode, __CounteragentAccountingReasonCode, __CounteragentAddress, __CounteragentRecipientCode, __PublicOrganizationProjectCode, __PublicOrganizationTenderCode, __FullAddressPostCode, __FullAddressCountry, __FullAddressRegion, __FullAddressCity, __FullAddressStreet, __FullAddressHouse, __FinanciallyResponsiblePerson, __DateCreated, context);
            // The order of these four steps only fills maps and the cache; the entity itself was
            // fully built by Apply.
            createdEntities[i] = result.Entity;
            // The client cache is keyed by the entity's own Id. A second action with the same id
            // would overwrite the entry.
            context.CachedEntities.Clients[result.Entity.Id] = result.Entity;
            actionNumbersToCreatedApiEntities[i] = result;
            context.CachedEntities.AddChangedClient(result.Entity);
        }

        /// <summary>
        /// No property here is an entity stub, so there is nothing to check.
        /// </summary>
        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex) {
        }

        public override string ToString() {
            // A null string or null DateCreated interpolates as empty text. For example, an unset
            // DateCreated prints as DateCreated="".
            return $"{GetType().Name}: Id=\"{Id}\", Name=\"{Name}\", CounteragentName=\"{CounteragentName}\", CounteragentCode=\"{CounteragentCode}\", CounteragentAccountingReasonCode=\"{CounteragentAccountingReasonCode}\", CounteragentAddress=\"{CounteragentAddress}\", CounteragentRecipientCode=\"{CounteragentRecipientCode}\", PublicOrganizationProjectCode=\"{PublicOrganizationProjectCode}\", PublicOrganizationTenderCode=\"{PublicOrganizationTenderCode}\", FullAddressPostCode=\"{FullAddressPostCode}\", FullAddressCountry=\"{FullAddressCountry}\", FullAddressRegion=\"{FullAddressRegion}\", FullAddressCity=\"{FullAddressCity}\", FullAddressStreet=\"{FullAddressStreet}\", FullAddressHouse=\"{FullAddressHouse}\", FinanciallyResponsiblePerson=\"{FinanciallyResponsiblePerson}\", DateCreated=\"{DateCreated}\"";
        }
    }
}
