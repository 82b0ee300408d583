/*
 * Replaces a client's counteragent (organization name, codes, address and the parts of a full
 * address) as one action of an edit session. PreCheckArguments requires Name and Client and then
 * runs a private check on which fields may be set without a name. CheckEntityStubs validates a
 * stub that refers to a newly created client. WriteChanges copies every property into locals,
 * resolves the client builder, builds a new Counteragent from all thirteen strings and registers
 * the builder as changed. The counteragent is replaced whole, not merged, so any field left null
 * in the request is null afterwards.
 */
namespace IxteMex.Api.V9Preview3.Editors.Actions
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using JetBrains.Annotations;
	using Brarovo.Data;
	using Brarovo.CashServer.Services;
	using Brarovo.CashServer.Services.Data;
	using Brarovo.CashServer.Services.EntityBuilders;
	using Brarovo.CashServer.Services.EntityBuilders.Common;
	using Brarovo.Framework.Data;
	using IxteMex.Api.Data.Brd;
	using IxteMex.Api.Data.Cooking;
	using IxteMex.Api.Data.Menu;
	using IxteMex.Api.Data.Menu.Guaranteed;
	using IxteMex.Api.Data.Menu.Order;
	using IxteMex.Api.Data.Orders;
	using IxteMex.Api.Data.Release2;
	using IxteMex.Api.Data.Security;
	using IxteMex.Api.Data.Stubs;
	using IxteMex.Api.Data.ViewModels;
	using IxteMex.Api.Editors;
	using IxteMex.Api.Editors.Stubs;
	using IxteMex.Api.Exceptions;
	using IxteMex.Api.Extensions;

	using BalanceThresholds = IxteMex.Api.Attributes.Stubs.BalanceThresholds;
	using GuestStub = IxteMex.Api.Data.Stubs.GuestStub;
	using ICashSession = IxteMex.Api.Data.Cash.ICashSession;
	using IDeliveryOrder = IxteMex.Api.Data.Orders.IDeliveryOrder;
	using IDishItem = IxteMex.Api.Data.Orders.IDishItem;
	using IModifier = IxteMex.Api.Data.Menu.IModifier;
	using IParallelGroup = IxteMex.Api.Data.Orders.IParallelGroup;
	using IPreorderInfo = IxteMex.Api.Data.Recipient.IPreorderInfo;
	using IWaitSheet = IxteMex.Api.Data.Cooking.IWaitSheet;
	using LoginResult = IxteMex.Api.Data.Security.LoginResult;
	using MaskChar = IxteMex.Api.Attributes.MaskChar;
	using GuaranteedLimitViewModel = IxteMex.Api.Data.ViewModels.GuaranteedLimitViewModel;
	using ReportedDateType = IxteMex.Api.Data.Orders.ReportedDateType;
	using BrarovoEventAttribute = IxteMex.Api.Attributes.BrarovoEventAttribute;
	using ServerRestrictionAttribute = IxteMex.Api.Attributes.ServerRestrictionAttribute;
	using ClientStub = IxteMex.Api.Data.Stubs.ClientStub;

	/// <summary>
	/// Represents a client counteragent details change.
	/// </summary>
	[Serializable]
	[UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
	internal sealed class ChangeClientOrganizationDetailsInfo : IEditActionBase
	{
		/// <summary>
		/// Builds one Counteragent from all thirteen strings, so earlier values on the client are
		/// not carried over. The constructor takes its arguments in its own order, with address
		/// ahead of accountingReasonCode. Anyone reordering this parameter list or the constructor
		/// call must keep the values matched.
		/// </summary>
		private static void Apply(string name, string code, string accountingReasonCode, string address, string recipientCode, string publicOrganizationProjectCode, string publicOrganizationTenderCode, string fullAddressPostCode, string fullAddressCountry, string fullAddressRegion, string fullAddressCity, string fullAddressStreet, string fullAddressHouse, ICustomerBuilder client, SessionContext context)
		{
			// Name alone decides between building and clearing. A non-null name with every other
			// field null still yields a Counteragent of nulls. A null name sets Counteragent to
			// null whatever the other values are.
			if (name != null)
			{
				// A new instance is assigned each time, so the builder never shares a counteragent
				// with an earlier action.
				client.Counteragent = new Counteragent(name, code, address, accountingReasonCode, recipientCode, publicOrganizationProjectCode, publicOrganizationTenderCode, fullAddressPostCode, fullAddressCountry, fullAddressRegion, fullAddressCity, fullAddressStreet, fullAddressHouse);
			}
			else
			{
				client.Counteragent = null;
			}
		}

		/// <summary>
		/// Gets new name.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Gets new code.
		/// </summary>
		public string Code { get; set; }

		/// <summary>
		/// Gets new accounting reason code.
		/// </summary>
		public string AccountingReasonCode { get; set; }

		/// <summary>
		/// Gets new address.
		/// </summary>
		public string Address { get; set; }

		/// <summary>
		/// Gets new counteragent recipient code.
		/// </summary>
		public string CounteragentRecipientCode { get; set; }

		/// <summary>
		/// Gets new public organization project code.
		/// </summary>
		public string PublicOrganizationProjectCode { get; set; }

		/// <summary>
		/// Gets new public organization tender code.
		/// </summary>
		public string PublicOrganizationTenderCode { get; set; }

		/// <summary>
		/// Gets new full address post code.
		/// </summary>
		public string FullAddressPostCode { get; set; }

		/// <summary>
		/// Gets new full address country.
		/// </summary>
		public string FullAddressCountry { get; set; }

		/// <summary>
		/// Gets new full address region.
		/// </summary>
		public string FullAddressRegion { get; set; }

		/// <summary>
		/// Gets new full address city.
		/// </summary>
		public string FullAddressCity { get; set; }

		/// <summary>
		/// Gets new full address street.
		/// </summary>
		public string FullAddressStreet { get; set; }

		/// <summary>
		/// Gets new full address house.
		/// </summary>
		public string FullAddressHouse { get; set; }

		/// <summary>
		/// Gets the client.
		/// </summary>
		public IClientStub Client { get; set; }

		/// <summary>
		/// Yields nothing, so the session locks no entities for this action.
		/// </summary>
		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
		{
			yield break;
		}

		/// <summary>
		/// No permission is required to change the client's organization details.
		/// </summary>
		IEnumerable<Brarovo.Data.Permission> IEditActionBase.GetRequiredPermissions()
		{
			return Enumerable.Empty<Brarovo.Data.Permission>();
		}

		void IEditActionBase.PreCheckArguments(SessionContext context)
		{
			// Name is checked before Client, so a request missing both reports Name.
			if (Name == null)
			{
				throw new ArgumentNullException("ChangeClientOrganizationDetailsInfo.Name");
			}

			// Client is required because WriteChanges resolves the builder from it.
			if (Client == null)
			{
				throw new ArgumentNullException("ChangeClientOrganizationDetailsInfo.Client");
			}

			// Passes every value to the private overload, which enforces the rule tying the code
			// fields to the name.
			PreCheckArguments(Name, Code, AccountingReasonCode, Address, CounteragentRecipientCode, PublicOrganizationProjectCode, PublicOrganizationTenderCode, FullAddressPostCode, FullAddressCountry, FullAddressRegion, FullAddressCity, FullAddressStreet, FullAddressHouse, Client);
		}
		
		/// <summary>
		/// Rule: code, accountingReasonCode and address may be non-null only when name is non-null.
		/// Recipient code, the public organization codes, the full-address parts and the client are
		/// not part of the rule. Example: name null with code set throws
		/// ConstraintViolationException, while name null with only fullAddressCity set passes.
		/// </summary>
		private void PreCheckArguments([AutoGenerated] string name, [AutoGenerated] string code, [AutoGenerated] string accountingReasonCode, [AutoGenerated] string address, [AutoGenerated] string counteragentRecipientCode, [AutoGenerated] string publicOrganizationProjectCode, [AutoGenerated] string publicOrganizationTenderCode, [AutoGenerated] string fullAddressPostCode, [AutoGenerated] string fullAddressCountry, [AutoGenerated] string fullAddressRegion, [AutoGenerated] string fullAddressCity, [AutoGenerated] string fullAddressStreet, [AutoGenerated] string fullAddressHouse, [AutoGenerated] IClientStub client)
		{
			if (name == null && (code != null || accountingReasonCode != null || address != null))
			{
				throw new ConstraintViolationException("Client's organization informations must be null if Client's organization name is null.");
			}

		}

		void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
		{
			// Properties are copied into locals in the order of Apply's parameters.
			// CounteragentRecipientCode becomes recipientCode.
			var name = Name;
			var code = Code;
			var accountingReasonCode = AccountingReasonCode;
			var address = Address;
			var recipientCode = CounteragentRecipientCode;
			var publicOrganizationProjectCode = PublicOrganizationProjectCode;
			var publicOrganizationTenderCode = PublicOrganizationTenderCode;
			var fullAddressPostCode = FullAddressPostCode;
			var fullAddressCountry = FullAddressCountry;
			var fullAddressRegion = FullAddressRegion;
			var fullAddressCity = FullAddressCity;
			var fullAddressStreet = FullAddressStreet;
			var fullAddressHouse = FullAddressHouse;
			// Resolves the stub against both the entities created in this session and the cached
			// ones.
			var client = EditSessionWriter.GetClient(createdEntities, context.CachedEntities, Client);
			Apply(name, code, accountingReasonCode, address, recipientCode, publicOrganizationProjectCode, publicOrganizationTenderCode, fullAddressPostCode, fullAddressCountry, fullAddressRegion, fullAddressCity, fullAddressStreet, fullAddressHouse, client, context);
			// Runs after Apply, so the builder registered as changed already holds the new
			// counteragent.
			context.CachedEntities.AddChangedClient(client);
		}

		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			// Only stubs for new entities are validated. The cast requires such a stub to be a
			// NewEntityStub.
			if (Client is INewEntityStub)
			{
				EditSessionWriter.CheckNewEntityStub((NewEntityStub)Client, sessionNumber, actionIndex);
			}
		}
	}
}
