/*
 * Records a request to create a client whose counteragent (organization) details arrive as flat
 * string fields, and writes that client into an edit session. The public PreCheckArguments
 * null-checks Name and CounteragentName. A private overload then rejects an empty Id, validates
 * the name and checks DateCreated against SQL date limits, without reading session data.
 * WriteChanges snapshots the properties into locals, registers the Id with the session context,
 * builds the customer in Apply and publishes the result into the caller's per-action maps and the
 * session's client cache. The action requires no permissions and locks no entities.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.Organization;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10;
using ApiDataFactory = IxteMex.Api.V9.Data.Projector;

namespace IxteMex.Api.V9.Editors.Actions {

	/// <summary>
	/// Marked serializable, so every auto-property below is part of its serialized state; none of
	/// the setters validate, so all checks happen in PreCheckArguments and CheckArguments.
	/// </summary>
	[Serializable]
	internal sealed class CreateClientWithOrganizationDetails : IEditActionBase {

		/// <see cref="IClientEditor.CreateClientWithOrganizationDetails"/>
		public Guid Id {
			// The caller supplies this id rather than having one generated; Guid.Empty is
			// rejected, and the value is recorded in the session's used predefined ids before the
			// customer is created with it.
			[System.Diagnostics.DebuggerStepThrough]
			get;
			set;
		}

		/// <see cref="IClientEditor.CreateClientWithOrganizationDetails"/>
		public string Name {
			[System.Diagnostics.DebuggerStepThrough]
			get;
			set;
		}

		/// <see cref="IClientEditor.CreateClientWithOrganizationDetails"/>
		public string CounteragentName {
			[System.Diagnostics.DebuggerStepThrough]
			get;
			set;
		}

		/// <see cref="IClientEditor.CreateClientWithOrganizationDetails"/>
		public string CounteragentCode {
			[System.Diagnostics.DebuggerStepThrough]
			get;
			set;
		}

		/// <see cref="IClientEditor.CreateClientWithOrganizationDetails"/>
		public string CounteragentAccountingReasonCode {
			[System.Diagnostics.DebuggerStepThrough]
			get;
			set;
		}

		/// <see cref="IClientEditor.CreateClientWithOrganizationDetails"/>
		public string CounteragentAddress {
			[System.Diagnostics.DebuggerStepThrough]
			get;
			set;
		}

		/// <see cref="IClientEditor.CreateClientWithOrganizationDetails"/>
		public string CounteragentRecipientCode {
			[System.Diagnostics.DebuggerStepThrough]
			get;
			set;
		}

		/// <see cref="IClientEditor.CreateClientWithOrganizationDetails"/>
		public string PublicOrganizationProjectCode {
			[System.Diagnostics.DebuggerStepThrough]
			get;
			set;
		}

		/// <see cref="IClientEditor.CreateClientWithOrganizationDetails"/>
		public string PublicOrganizationTenderCode {
			[System.Diagnostics.DebuggerStepThrough]
			get;
			set;
		}

		/// <see cref="IClientEditor.CreateClientWithOrganizationDetails"/>
		public string FullAddressPostCode {
			[System.Diagnostics.DebuggerStepThrough]
			get;
			set;
		}

		/// <see cref="IClientEditor.CreateClientWithOrganizationDetails"/>
		public string FullAddressCountry {
			[System.Diagnostics.DebuggerStepThrough]
			get;
			set;
		}

		/// <see cref="IClientEditor.CreateClientWithOrganizationDetails"/>
		public string FullAddressRegion {
			[System.Diagnostics.DebuggerStepThrough]
			get;
			set;
		}

		/// <see cref="IClientEditor.CreateClientWithOrganizationDetails"/>
		public string FullAddressCity {
			[System.Diagnostics.DebuggerStepThrough]
			get;
			set;
		}

		/// <see cref="IClientEditor.CreateClientWithOrganizationDetails"/>
		public string FullAddressStreet {
			[System.Diagnostics.DebuggerStepThrough]
			get;
			set;
		}

		/// <see cref="IClientEditor.CreateClientWithOrganizationDetails"/>
		public string FullAddressHouse {
			[System.Diagnostics.DebuggerStepThrough]
			get;
			set;
		}

		/// <see cref="IClientEditor.CreateClientWithOrganizationDetails"/>
		public string FinanciallyResponsiblePerson {
			[System.Diagnostics.DebuggerStepThrough]
			get;
			set;
		}

		/// <see cref="IClientEditor.CreateClientWithOrganizationDetails"/>
		public DateTime? DateCreated {
			// Optional: a null value skips the SQL date range check and is stored on the client as
			// null.
			[System.Diagnostics.DebuggerStepThrough]
			get;
			set;
		}

		/// <summary>
		/// Uses the runtime type name, so the description is simply
		/// CreateClientWithOrganizationDetails.
		/// </summary>
		string IEditActionBase.Description {
			[System.Diagnostics.DebuggerStepThrough]
			get { return GetType().Name; }
		}

		/// <summary>
		/// Returns an empty sequence because the action only creates a new client and references no
		/// existing entity to lock.
		/// </summary>
		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds() {
			yield break;
		}

		/// <summary>
		/// No permissions are required; an empty array rather than null lets callers enumerate it
		/// directly.
		/// </summary>
		IEnumerable<Permission> IEditActionBase.GetRequiredPermissions() {
			return Array.Empty<Permission>();
		}

		void IEditActionBase.PreCheckArguments(SessionContext context) {
			// Only Name and CounteragentName are mandatory; every other string field may be null
			// and reaches the Counteragent constructor unchanged. A null here throws with a
			// parameter name such as "CreateClientWithOrganizationDetails.Name".
			if (Name == null) {
				throw new ArgumentNullException(GetType().Name + ".Name");
			}
			if (CounteragentName == null) {
				throw new ArgumentNullException(GetType().Name + ".CounteragentName");
			}
			// Hands every field to the private overload, but only id, name and dateCreated are
			// inspected there.
			this.PreCheckArguments(Id, Name, CounteragentName, CounteragentCode, CounteragentAccountingReasonCode, CounteragentAddress, CounteragentRecipientCode, PublicOrganizationProjectCode, PublicOrganizationTenderCode, FullAddressPostCode, FullAddressCountry, FullAddressRegion, FullAddressCity, FullAddressStreet, FullAddressHouse, FinanciallyResponsiblePerson, DateCreated);
		}
		private void PreCheckArguments(
			[AutoGenerated]
			Guid id, 
			[AutoGenerated]
			string name, 
			[AutoGenerated]
			string counteragentName, 
			[AutoGenerated]
			string counteragentCode, 
			[AutoGenerated]
			string counteragentAccountingReasonCode, 
			[AutoGenerated]
			string counteragentAddress, 
			[AutoGenerated]
			string counteragentRecipientCode, 
			[AutoGenerated]
			string publicOrganizationProjectCode, 
			[AutoGenerated]
			string publicOrganizationTenderCode, 
			[AutoGenerated]
			string fullAddressPostCode, 
			[AutoGenerated]
			string fullAddressCountry, 
			[AutoGenerated]
			string fullAddressRegion, 
			[AutoGenerated]
			string fullAddressCity, 
			[AutoGenerated]
			string fullAddressStreet, 
			[AutoGenerated]
			string fullAddressHouse, 
			[AutoGenerated]
			string financiallyResponsiblePerson, 
			[AutoGenerated]
			DateTime? dateCreated			) {
			// An empty Guid cannot identify the new client, so it fails with
			// ArgumentOutOfRangeException carrying the rejected value.
			if (id.Equals(Guid.Empty)) {
				throw new ArgumentOutOfRangeException("id", id, "Id of client cannot be Guid.Empty.");
			}
			// Name validation is delegated to EditSessionWriter's shared client-name check.
			EditSessionWriter.PrecheckClientName(name);
			// Only a present date is checked; for example, DateCreated = null passes straight
			// through.
			if (dateCreated.HasValue) {
				EditSessionWriter.CheckDateTimeIsSqlCompatible(dateCreated.Value, "dateCreated");
			}
		}

		/// <summary>
		/// Runs at write time with the session context; unlike PreCheckArguments, it inspects no
		/// field values and only registers the id.
		/// </summary>
		private void CheckArguments(
			[AutoGenerated]
			Guid id, 
			[AutoGenerated]
			string name, 
			[AutoGenerated]
			string counteragentName, 
			[AutoGenerated]
			string counteragentCode, 
			[AutoGenerated]
			string counteragentAccountingReasonCode, 
			[AutoGenerated]
			string counteragentAddress, 
			[AutoGenerated]
			string counteragentRecipientCode, 
			[AutoGenerated]
			string publicOrganizationProjectCode, 
			[AutoGenerated]
			string publicOrganizationTenderCode, 
			[AutoGenerated]
			string fullAddressPostCode, 
			[AutoGenerated]
			string fullAddressCountry, 
			[AutoGenerated]
			string fullAddressRegion, 
			[AutoGenerated]
			string fullAddressCity, 
			[AutoGenerated]
			string fullAddressStreet, 
			[AutoGenerated]
			string fullAddressHouse, 
			[AutoGenerated]
			string financiallyResponsiblePerson, 
			[AutoGenerated]
			DateTime? dateCreated, 
			SessionContext context			) {
			// Records the predefined id in the session context before Apply creates the customer
			// with it.
			context.UsedPredefinedId.Add(id);
		}

		/// <summary>
		/// Copies each property into a local first, so CheckArguments and Apply work on one
		/// snapshot of the values for this call.
		/// </summary>
		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i) {
			Guid localId = Id;
			string localName = Name;
			string localCounteragentName = CounteragentName;
			string localCounteragentCode = CounteragentCode;
			string localCounteragentAccountingReasonCode = CounteragentAccountingReasonCode;
			string localCounteragentAddress = CounteragentAddress;
			string localCounteragentRecipientCode = CounteragentRecipientCode;
			string localPublicOrganizationProjectCode = PublicOrganizationProjectCode;
			string localPublicOrganizationTenderCode = PublicOrganizationTenderCode;
			string localFullAddressPostCode = FullAddressPostCode;
			string localFullAddressCountry = FullAddressCountry;
			string localFullAddressRegion = FullAddressRegion;
			string localFullAddressCity = FullAddressCity;
			string localFullAddressStreet = FullAddressStreet;
			string localFullAddressHouse = FullAddressHouse;
			string localFinanciallyResponsiblePerson = FinanciallyResponsiblePerson;
			DateTime? localDateCreated = DateCreated;
			this.CheckArguments(localId, localName, localCounteragentName, localCounteragentCode, localCounteragentAccountingReasonCode, localCounteragentAddress, localCounteragentRecipientCode, localPublicOrganizationProjectCode, localPublicOrganizationTenderCode, localFullAddressPostCode, localFullAddressCountry, localFullAddressRegion, localFullAddressCity, localFullAddressStreet, localFullAddressHouse, localFinanciallyResponsiblePerson, localDateCreated, context);
			// Apply builds the customer; the four writes below publish it under action index i and
			// under its id.
			ActionResult<ICustomerBuilder> result = Apply(localId, localName, localCounteragentName, localCounteragentCode, localCounteragentAccountingReasonCode, localCounteragentAddress, localCounteragentRecipientCode, localPublicOrganizationProjectCode, localPublicOrganizationTenderCode, localFullAddressPostCode, localFullAddressCountry, localFullAddressRegion, localFullAddressCity, localFullAddressStreet, localFullAddressHouse, localFinanciallyResponsiblePerson, localDateCreated, context);
			// createdEntities holds the builder itself, keyed by this action's index.
			createdEntities[i] = result.Entity;
			// Keyed by the entity id, so a later lookup by id in the same session finds this
			// client; the indexer overwrites any existing entry with the same id.
			context.CachedEntities.Clients[result.Entity.Id] = result.Entity;
			// The ActionResult, not the bare builder, goes into the API-side map.
			actionNumbersToCreatedApiEntities[i] = result;
			// Marks the client as changed in the session cache.
			context.CachedEntities.AddChangedClient(result.Entity);
		}

		/// <summary>
		/// Empty because this action holds no entity stub references to validate.
		/// </summary>
		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex) {
		}

		public override string ToString() {
			// Formats every field in declaration order; null strings and a null DateCreated render
			// as empty text between the quotes.
			return string.Format("{0}: Id=\"{1}\", Name=\"{2}\", CounteragentName=\"{3}\", CounteragentCode=\"{4}\", CounteragentAccountingReasonCode=\"{5}\", CounteragentAddress=\"{6}\", CounteragentRecipientCode=\"{7}\", PublicOrganizationProjectCode=\"{8}\", PublicOrganizationTenderCode=\"{9}\", FullAddressPostCode=\"{10}\", FullAddressCountry=\"{11}\", FullAddressRegion=\"{12}\", FullAddressCity=\"{13}\", FullAddressStreet=\"{14}\", FullAddressHouse=\"{15}\", FinanciallyResponsiblePerson=\"{16}\", DateCreated=\"{17}\"", GetType().Name, Id, Name, CounteragentName, CounteragentCode, CounteragentAccountingReasonCode, CounteragentAddress, CounteragentRecipientCode, PublicOrganizationProjectCode, PublicOrganizationTenderCode, FullAddressPostCode, FullAddressCountry, FullAddressRegion, FullAddressCity, FullAddressStreet, FullAddressHouse, FinanciallyResponsiblePerson, DateCreated);
		}

		private static ActionResult<ICustomerBuilder> Apply(Guid id, string name, string counteragentName, string counteragentCode, string counteragentAccountingReasonCode, string counteragentAddress, string counteragentRecipientCode, string publicOrganizationProjectCode, string publicOrganizationTenderCode, string fullAddressPostCode, string fullAddressCountry, string fullAddressRegion, string fullAddressCity, string fullAddressStreet, string fullAddressHouse, string financiallyResponsiblePerson, DateTime? dateCreated, SessionContext context) {

			// Creates the customer builder with the caller-chosen id through the shared service
			// factory.
			var client = ServiceFactory.Instance.DataFactory.CreateCustomer(id);
			client.Name = name;
			client.DateCreated = dateCreated;
			// Arguments follow the Counteragent constructor's order, which differs from the
			// property order: address comes third and the accounting reason code fourth.
			client.Counteragent = new Counteragent(counteragentName, counteragentCode, counteragentAddress, counteragentAccountingReasonCode, counteragentRecipientCode, publicOrganizationProjectCode, publicOrganizationTenderCode, fullAddressPostCode, fullAddressCountry, fullAddressRegion, fullAddressCity, fullAddressStreet, fullAddressHouse, financiallyResponsiblePerson);
			// Starts the new client with an empty phone list; the second argument is passed as
			// null.
			client.SetPhones(Array.Empty<Phone>(), null);
			// Pairs the builder with a callback that projects it to the API type through
			// ToCustomer and CreateFrom.
			return ActionResult.FromEntity(client, p => p.CreateFrom(client.ToCustomer()));
		}
	}
}
