extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using Brarovo.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10Preview1.Data;

namespace IxteMex.Api.V10Preview1.Editors.Actions {
	using IxteMexApiV10Preview1::IxteMex.Api;
	/// <summary>
    /// Creates client with organization details in RMS and RK.
	/// </summary>
	[Serializable]
    internal sealed class CreateClientWithOrganizationDetails : IEditActionBase {
		/// <summary>
		/// Builds the customer from already checked values. Only the name, the creation time, the
		/// counteragent and an empty phone list are set here; every counteragent and full-address
		/// value goes into the single Counteragent object.
		/// </summary>
		static ActionResult<Brarovo.CashServer.Services.EntityBuilders.Common.ICustomerBuilder> Apply(Guid id, string name, string counteragentName, string counteragentCode, string counteragentAccountingReasonCode, string counteragentAddress, string counteragentRecipientCode, string publicOrganizationProjectCode, string publicOrganizationTenderCode, string fullAddressPostCode, string fullAddressCountry, string fullAddressRegion, string fullAddressCity, string fullAddressStreet, string fullAddressHouse, string financiallyResponsiblePerson, DateTime? dateCreated, SessionContext context) {
			var client = Brarovo.CashServer.Services.ServiceFactory.Instance.DataFactory.CreateCustomer(id);
			client.Name = name;
			client.DateCreated = dateCreated;
			// Counteragent takes the legal address before the accounting reason code, so its
			// argument order differs from this method's parameter order. Keep that order when
			// adding or moving parameters, because all of them are strings and a swap would still
			// compile.
			client.Counteragent = new Brarovo.CashServer.Services.Data.Counteragent(counteragentName, counteragentCode, counteragentAddress, counteragentAccountingReasonCode, counteragentRecipientCode, publicOrganizationProjectCode, publicOrganizationTenderCode, fullAddressPostCode, fullAddressCountry, fullAddressRegion, fullAddressCity, fullAddressStreet, fullAddressHouse, financiallyResponsiblePerson);
			// The new client starts with an empty phone array rather than being left unset. This
			// action takes no phone input.
			client.SetPhones(new Brarovo.CashServer.Services.Data.Phone[0]);
			// The result carries both the builder and an API entity made from its customer view,
			// and WriteChanges stores each of them separately.
			return ActionResult.FromEntity(client, p => p.CreateFrom(client.ToCustomer()));
		}

		/// <summary>
        /// Returns or sets id of client in RMS.
		/// <para>
        /// Client with this id will be created.
		/// </para>
		/// </summary>
		public Guid Id { get; set; }

		/// <summary>
        /// Returns or sets name of client in RMS.
		/// </summary>
		public String Name { get; set; }

		/// <summary>
        /// Returns or sets counteragent name of client in RMS.
		/// <para>
		/// Counteragent name length must be less than or equal to <see cref="BrarovoParameters.CounteragentSettings.MAX_COUNTERAGENT_NAME_LENGTH"/>.
		/// </para>
		/// </summary>
		public String CounteragentName { get; set; }

		/// <summary>
        /// Returns or sets counteragent inn of client in RMS.
		/// <para>
		/// Counteragent inn length must be less than or equal to <see cref="BrarovoParameters.CounteragentSettings.MAX_COUNTERAGENT_CODE_LENGTH"/>.
		/// </para>
		/// </summary>
		public String CounteragentCode { get; set; }

		/// <summary>
        /// Returns or sets counteragent certificate number of client in RMS.
		/// <para>
		/// Counteragent certificate number length must be less than or equal to <see cref="BrarovoParameters.CounteragentSettings.MAX_COUNTERAGENT_CERTIFICATE_NUMBER_LENGTH"/>.
		/// </para>
		/// </summary>
		public String CounteragentAccountingReasonCode { get; set; }

		/// <summary>
        /// Returns or sets counteragent legal address of client in RMS.
		/// <para>
		/// Counteragent legal address length must be less than or equal to <see cref="BrarovoParameters.CounteragentSettings.MAX_COUNTERAGENT_ADDRESS_LENGTH"/>.
		/// </para>
		/// </summary>
		public String CounteragentAddress { get; set; }

		/// <summary>
        /// Returns or sets counteragent receiver organization code of client in RMS.
		/// <para>
		/// Counteragent receiver organization code length must be less than or equal to <see cref="BrarovoParameters.CounteragentSettings.MAX_COUNTERAGENT_RECIPIENT_CODE_LENGTH"/>.
		/// </para>
		/// </summary>
		public String CounteragentRecipientCode { get; set; }

		/// <summary>
        /// Returns or sets counteragent purchase code of client in RMS.
		/// <para>
		/// Counteragent purchase code length must be less than or equal to <see cref="BrarovoParameters.CounteragentSettings.MAX_COUNTERAGENT_CODE_LENGTH"/>.
		/// </para>
		/// </summary>
		public String PublicOrganizationProjectCode { get; set; }

		/// <summary>
        /// Returns or sets counteragent notification code of client in RMS.
		/// <para>
		/// Counteragent notification code length must be less than or equal to <see cref="BrarovoParameters.CounteragentSettings.MAX_COUNTERAGENT_CODE_LENGTH"/>.
		/// </para>
		/// </summary>
		public String PublicOrganizationTenderCode { get; set; }

		/// <summary>
        /// Returns or sets full address post code of client in RMS.
		/// </summary>
		public String FullAddressPostCode { get; set; }

		/// <summary>
        /// Returns or sets full address country of client in RMS.
		/// </summary>
		public String FullAddressCountry { get; set; }

		/// <summary>
        /// Returns or sets full address region of client in RMS.
		/// </summary>
		public String FullAddressRegion { get; set; }

		/// <summary>
        /// Returns or sets full address city of client in RMS.
		/// </summary>
		public String FullAddressCity { get; set; }

		/// <summary>
        /// Returns or sets full address street of client in RMS.
		/// </summary>
		public String FullAddressStreet { get; set; }

		/// <summary>
        /// Returns or sets full address house of client in RMS.
		/// </summary>
		public String FullAddressHouse { get; set; }

		/// <summary>
        /// Returns or sets person who is financially responsible for settlements with the supplier.
		/// <para>
		/// Financially responsible person length must be less than or equal to <see cref="ServerConstants.MAX_CLIENT_NAME_LENGTH"/>.
		/// </para>
		/// </summary>
		public String FinanciallyResponsiblePerson { get; set; }

		/// <summary>
        /// Returns or sets creation time of client in RMS.
		/// </summary>
		public DateTime? DateCreated { get; set; }

		String IEditActionBase.Description { get { return GetType().Name; } }

		/// <summary>
		/// Nothing is locked for a new client, so no existing entity is held while the session is
		/// written.
		/// </summary>
		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds() {
			yield break;
		}

		/// <summary>
		/// No permission is demanded for this action, unlike the delivery order action, which needs
		/// CAN_EDIT_DELIVERY.
		/// </summary>
		IEnumerable<Permission> IEditActionBase.GetRequiredPermissions() {
			return new Permission[0];
		}

		/// <summary>
		/// These checks run before any session state is used. Only Name and CounteragentName are
		/// rejected when null; every other string may be null here.
		/// </summary>
		void IEditActionBase.PreCheckArguments(SessionContext context) {
			if (Name == null) {
				throw new ArgumentNullException("CreateClientWithOrganizationDetails.Name");
			}
			if (CounteragentName == null) {
				throw new ArgumentNullException("CreateClientWithOrganizationDetails.CounteragentName");
			}
			// CounteragentName is passed on but gets no further check, so the length limits in the
			// property docs are not enforced by this class.
			PreCheckArguments(Id, Name, CounteragentName, CounteragentCode, CounteragentAccountingReasonCode, CounteragentAddress, CounteragentRecipientCode, PublicOrganizationProjectCode, PublicOrganizationTenderCode, FullAddressPostCode, FullAddressCountry, FullAddressRegion, FullAddressCity, FullAddressStreet, FullAddressHouse, FinanciallyResponsiblePerson, DateCreated);
		}

		void PreCheckArguments([AutoGenerated]Guid id, [AutoGenerated]String name, [AutoGenerated]String counteragentName, [AutoGenerated]String counteragentCode, [AutoGenerated]String counteragentAccountingReasonCode, [AutoGenerated]String counteragentAddress, [AutoGenerated]String counteragentRecipientCode, [AutoGenerated]String publicOrganizationProjectCode, [AutoGenerated]String publicOrganizationTenderCode, [AutoGenerated]String fullAddressPostCode, [AutoGenerated]String fullAddressCountry, [AutoGenerated]String fullAddressRegion, [AutoGenerated]String fullAddressCity, [AutoGenerated]String fullAddressStreet, [AutoGenerated]String fullAddressHouse, [AutoGenerated]String financiallyResponsiblePerson, [AutoGenerated]DateTime? dateCreated) {
			// An empty Guid is rejected because this id is the identity the new client is created
			// with.
			if (id == Guid.Empty) {
				throw new ArgumentOutOfRangeException(nameof(id), id, "Id of client cannot be Guid.Empty.");
			}
			EditSessionWriter.PrecheckClientName(name);
			// A null creation time is allowed and skips the SQL range check.
			if (dateCreated != null) {
				EditSessionWriter.CheckDateTimeIsSqlCompatible(dateCreated.Value, nameof(dateCreated));
			}
		}

		/// <summary>
		/// Marks the id as used in this session. Another action in the same session that uses the
		/// same predefined id can then be told apart from this one.
		/// </summary>
		void CheckArguments([AutoGenerated]Guid id, [AutoGenerated]String name, [AutoGenerated]String counteragentName, [AutoGenerated]String counteragentCode, [AutoGenerated]String counteragentAccountingReasonCode, [AutoGenerated]String counteragentAddress, [AutoGenerated]String counteragentRecipientCode, [AutoGenerated]String publicOrganizationProjectCode, [AutoGenerated]String publicOrganizationTenderCode, [AutoGenerated]String fullAddressPostCode, [AutoGenerated]String fullAddressCountry, [AutoGenerated]String fullAddressRegion, [AutoGenerated]String fullAddressCity, [AutoGenerated]String fullAddressStreet, [AutoGenerated]String fullAddressHouse, [AutoGenerated]String financiallyResponsiblePerson, [AutoGenerated]DateTime? dateCreated, SessionContext context) {
			context.UsedPredefinedId.Add(id);
		}

		/// <summary>
		/// Reads every property once into a local, so the check and the build see the same values.
		/// </summary>
		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, Object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, Int32 i) {
			var id = Id;
			var name = Name;
			var counteragentName = CounteragentName;
			var counteragentCode = CounteragentCode;
			var counteragentAccountingReasonCode = CounteragentAccountingReasonCode;
			var counteragentAddress = CounteragentAddress;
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
			var dateCreated = DateCreated;
			// The id is recorded before the entity is built. If building fails, the id still stays
			// marked as used in the context.
			CheckArguments(id, name, counteragentName, counteragentCode, counteragentAccountingReasonCode, counteragentAddress, counteragentRecipientCode, publicOrganizationProjectCode, publicOrganizationTenderCode, fullAddressPostCode, fullAddressCountry, fullAddressRegion, fullAddressCity, fullAddressStreet, fullAddressHouse, financiallyResponsiblePerson, dateCreated, context);
			var res = Apply(id, name, counteragentName, counteragentCode, counteragentAccountingReasonCode, counteragentAddress, counteragentRecipientCode, publicOrganizationProjectCode, publicOrganizationTenderCode, fullAddressPostCode, fullAddressCountry, fullAddressRegion, fullAddressCity, fullAddressStreet, fullAddressHouse, financiallyResponsiblePerson, dateCreated, context);
			// Results are stored under the action index i, so later actions can find this client
			// through createdEntities.
			createdEntities[i] = res.Entity;
			context.CachedEntities.Clients[res.Entity.Id] = res.Entity;
			actionNumbersToCreatedApiEntities[i] = res;
			// Adding to the changed set after caching means the client is written when the session
			// commits.
			context.CachedEntities.AddChangedClient(res.Entity);
		}

		/// <summary>
		/// This action has no stub references to check.
		/// </summary>
		void IEditActionBase.CheckEntityStubs(Int32 sessionNumber, Int32 actionIndex) {}

		/// <summary>
		/// Returns string representation of object.
		/// </summary>
		/// <returns>Object properties values.</returns>
		public override string ToString() {
			return string.Format("{0}: Id=\"{1}\", Name=\"{2}\", CounteragentName=\"{3}\", CounteragentCode=\"{4}\", CounteragentAccountingReasonCode=\"{5}\", CounteragentAddress=\"{6}\", CounteragentRecipientCode=\"{7}\", PublicOrganizationProjectCode=\"{8}\", PublicOrganizationTenderCode=\"{9}\", FullAddressPostCode=\"{10}\", FullAddressCountry=\"{11}\", FullAddressRegion=\"{12}\", FullAddressCity=\"{13}\", FullAddressStreet=\"{14}\", FullAddressHouse=\"{15}\", FinanciallyResponsiblePerson=\"{16}\", DateCreated=\"{17}\"", GetType().Name, Id, Name, CounteragentName, CounteragentCode, CounteragentAccountingReasonCode, CounteragentAddress, CounteragentRecipientCode, PublicOrganizationProjectCode, PublicOrganizationTenderCode, FullAddressPostCode, FullAddressCountry, FullAddressRegion, FullAddressCity, FullAddressStreet, FullAddressHouse, FinanciallyResponsiblePerson, DateCreated);
		}
	}
}
